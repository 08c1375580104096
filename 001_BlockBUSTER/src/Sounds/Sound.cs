/*
 * Wraps XACT audio in a static class: the static constructor loads the engine, wave bank and sound
 * bank from the sounds directory and looks up the Music and Default categories. Effects play by
 * cue name, with the Sounds enum names used as cue names. Music is the GameMusic cue in the Music
 * category. Volumes are applied to a category at play time, so a change takes effect on the next
 * play. Update has to be called regularly to drive the audio engine.
 */
using System;
using System.IO;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;
using BlockBUSTER.Helpers;

namespace BlockBUSTER.Sounds
{
    class Sound
    {
        #region Variables

        static AudioEngine audioEngine;
        static WaveBank waveBank;
        static SoundBank soundBank;

        static Microsoft.Xna.Framework.Audio.AudioCategory musicCategory;
        static Microsoft.Xna.Framework.Audio.AudioCategory defaultCategory;

        static float musicvolume;
        static float affectsvolume;

        static public float maxmusicvolume = 3;
        static public float maxaffectsvolume = 3;
        #endregion

        // AVAILABLE SOUNDS [sound cue names]
        public enum Sounds
        {
            Defeat,
            EMP,
            EnemyShoot,
            Explosion,
            GattlingShoot,
            Health,
            MgShoot,
            PlasmaShoot,
            Victory,

            GameMusic,

            Click,
            Highlight,
            Beep,
            MenuScroll,
            MenuSelect,

            Unbreakable,
            BombDrop,
            CaughtBomb,
            CaughtPowerUp

        }

        // CONSTRUCTOR, load AudioEngine, WaveBank and SoundBank. Set music ans sound volume levels.
        static Sound()
        {
            // Any exception while loading is logged. soundBank then stays null, which makes every
            // Play, StartMusic and StopMusic call a no-op.
            try
            {
                string songDir = Directories.SoundsDirectory;
                // Starting levels; they reach the categories only when StartMusic or Play runs.
                musicvolume = .5f;
                affectsvolume = 1.5f;
                audioEngine = new AudioEngine(Path.Combine(songDir, @"BlockBUSTER.xgs"));

                

                waveBank = new WaveBank(audioEngine, Path.Combine(songDir, @"Wave Bank.xwb"));

                if (waveBank != null)
                    soundBank = new SoundBank(audioEngine, Path.Combine(songDir, @"Sound Bank.xsb"));
                musicCategory = audioEngine.GetCategory("Music");
                defaultCategory = audioEngine.GetCategory("Default");
            }
            catch (Exception ex)
            {
                Log.Write("Failed to create sound class: " + ex.ToString());
            }
        }

        // SETTERS AND GETTERS.
        public static void Play(string soundName)
        {
            if (soundBank == null)
                return;

            try
            {
                // Sets the Default category to the effects volume on every play, which is how
                // changes to AffectsVolume reach the sound.
                defaultCategory.SetVolume(affectsvolume);
                soundBank.PlayCue(soundName);
            }
            catch (Exception ex)
            {
                Log.Write("Playing sound " + soundName + " failed: " + ex.ToString());
            }
        }


        public static float MusicVolume
        {
            get
            {
                return musicvolume;
            }
            set
            {
                // Restarting is how a new music volume is applied; it plays the GameMusic cue
                // anew, even if music was not playing before.
                StopMusic();
                musicvolume = value;
                StartMusic();
            }
        }

        public static float AffectsVolume
        {
            get
            {
                return affectsvolume;
            }
            set
            {
                // Only stored here; no category changes until the next Play.
                affectsvolume = value;
            }
        }

        public static void Play(Sounds sound)
        {
            // Enum member names double as cue names, so renaming a member changes which cue is
            // requested.
            Play(sound.ToString());
        }

        public static void PlayDefeatSound()
        {
            Play(Sounds.Defeat);
        }

        public static void PlayVictorySound()
        {
            Play(Sounds.Victory);
        }

        public static void PlayExplosionSound()
        {
            Play(Sounds.Explosion);
        }


        public static void StartMusic()
        {
            if (soundBank == null)
                return;

            musicCategory.SetVolume(musicvolume);
            Play(Sounds.GameMusic);
        }


        public static void StopMusic()
        {
            if (soundBank == null)
                return;

            // Stops every cue in the Music category at once, skipping any fade-out the cue may
            // define.
            musicCategory.Stop(AudioStopOptions.Immediate);
        }

        public static void Update()
        {
            // Skipped when the engine failed to load; otherwise it has to run each frame for XACT
            // cues to advance.
            if(audioEngine != null)
                audioEngine.Update();
        }
    }
}
