/*
 * Drives a started game through GameHarness key presses and frames, then checks the menu state,
 * the drawn screen text, the volumes the audio engine applies and the settings XML written under
 * the storage root. StartWithStorage starts a game, can point XNA_STORAGE_ROOT at an earlier run's
 * folder, creates the game's container and lets a callback seed files before the intro ends.
 * Restarting with the same root shows what a new game reads back from the file the previous one
 * wrote.
 */
using System;
using System.IO;
using System.Reflection;
using BlockBUSTER.Game;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace BlockBUSTER.Tests
{
    public class SettingsTests
    {
        /// <summary>
        /// The settings file is named "GameSettings" plus this gamertag plus ".xml".
        /// </summary>
        static string Me
        {
            get { return Gamer.SignedInGamers[0].Gamertag; }
        }

        /// <summary>
        /// Built from the environment variable on every read, so it follows any root
        /// StartWithStorage sets.
        /// </summary>
        static string Container
        {
            get { return Path.Combine(Environment.GetEnvironmentVariable("XNA_STORAGE_ROOT"), "BBusterGame"); }
        }

        static float CategoryVolume(string name)
        {
            // Reads Sound's private static audioEngine by reflection, so the tests check the
            // volume the engine actually applies, not only the stored setting.
            AudioEngine engine = (AudioEngine)typeof(BlockBUSTER.Sounds.Sound)
                .GetField("audioEngine", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            return engine.GetCategory(name).Volume;
        }

        /// <summary>A fresh game whose storage root is the given one (files put there before the intro ends).</summary>
        static BlockBUSTERGame StartWithStorage(string root, Action beforeIntroEnds)
        {
            BlockBUSTERGame game = GameHarness.Start();
            // A null root leaves the variable as it is after Start; passing a root saved from an
            // earlier run makes this game read that run's files.
            if (root != null) Environment.SetEnvironmentVariable("XNA_STORAGE_ROOT", root);
            Directory.CreateDirectory(Container);
            if (beforeIntroEnds != null) beforeIntroEnds();
            // Enter ends the intro, as StartTests shows, and settings are read by then.
            GameHarness.Frames(5);
            GameHarness.Press(Keys.Enter);
            return game;
        }

        /// <summary>
        /// From the main menu, three Downs move from Training past Campaign and High Scores to
        /// Options; on the Options menu one Down and Enter open Settings.
        /// </summary>
        static void OpenSettings()
        {
            GameHarness.Press(Keys.Down);
            GameHarness.Press(Keys.Down);
            GameHarness.Press(Keys.Down);
            GameHarness.Press(Keys.Enter);
            GameHarness.Press(Keys.Down);
            GameHarness.Press(Keys.Enter);
        }

        [Fact]
        public void SettingsAreEditedDroppedWithBackSavedWithSelectAndReadOnTheNextStart()
        {
            BlockBUSTERGame game = StartWithStorage(null, null);
            string root = Environment.GetEnvironmentVariable("XNA_STORAGE_ROOT");
            OpenSettings();
            Assert.Equal(Menu.Menus.Settings, game.MenuManager.CurrentMenu);
            Assert.Contains("\"SoundFX: \"", GameHarness.Screen);
            Assert.Contains("sprite energybar [665,182,88,24]", GameHarness.Screen);

            // One Right raises the volume from 1.5 to 2.0 and the Default category hears it at
            // once; Back then discards the change, leaving the setting at 1.5.
            GameHarness.Press(Keys.Right);
            Assert.Equal(2.0f, CategoryVolume("Default"));
            GameHarness.Press(Keys.Back);
            Assert.Equal(Menu.Menus.Options, game.MenuManager.CurrentMenu);
            Assert.Equal(1.5f, game.gamesettings.Volume);

            // Enter reopens Settings. Two Rights take the volume from 1.5 to 2.5 and one Left
            // takes music from 0.5 to 0.
            GameHarness.Press(Keys.Enter);
            GameHarness.Press(Keys.Right);
            GameHarness.Press(Keys.Right);
            GameHarness.Press(Keys.Down);
            GameHarness.Press(Keys.Left);
            // Four rows, each toggled once by Right, become true: vibrate off, inverted paddle,
            // camera pitch and camera yaw.
            for (int row = 3; row <= 6; row++)
            {
                GameHarness.Press(Keys.Down);
                GameHarness.Press(Keys.Right);
            }
            Assert.Contains("\"OFF\"", GameHarness.Screen);
            // Enter saves the edits and returns to Options; the frames let the new volumes take
            // effect.
            GameHarness.Press(Keys.Enter);
            GameHarness.Frames(2);

            Assert.Equal(Menu.Menus.Options, game.MenuManager.CurrentMenu);
            Assert.Equal(0f, CategoryVolume("Music"));
            Assert.Equal(2.5f, CategoryVolume("Default"));
            string saved = File.ReadAllText(Path.Combine(Container, "GameSettings" + Me + ".xml"));
            Assert.Contains("<volume>2.5</volume>", saved);
            Assert.Contains("<invertedCameraYaw>true</invertedCameraYaw>", saved);

            // Same root as the first run, so the saved file is what this game loads.
            game = StartWithStorage(root, null);
            GameSettings s = game.gamesettings;
            Assert.Equal(GameSettings.eXMLFileLoaded.Loaded, s.xmlloadedstatus);
            Assert.Equal(new object[] { 2.5f, 0f, true, true, true, true },
                new object[] { s.Volume, s.Music, s.VibrateOff, s.InvertedPaddle, s.InvertedCameraPitch, s.InvertedCameraYaw });
            Assert.Equal(0f, CategoryVolume("Music"));
            OpenSettings();
            // The energybar's width differs from the 88 drawn with the defaults, so the screen
            // reflects the loaded values.
            Assert.Contains("sprite energybar [665,182,146,24]", GameHarness.Screen);
            Assert.Contains("\"Inverted\"", GameHarness.Screen);
        }

        [Fact]
        public void MissingOrUnreadableSettingsFileGivesTheDefaultsAndIsWrittenWithThem()
        {
            BlockBUSTERGame game = StartWithStorage(null, null);
            // With no file, the defaults are written at start.
            Assert.Contains("<volume>1.5</volume>", File.ReadAllText(Path.Combine(Container, "GameSettings" + Me + ".xml")));
            Assert.Equal(0.5f, game.gamesettings.Music);

            string file = null;
            // A truncated, unparsable file still reports Loaded, keeps the defaults and is
            // overwritten with them.
            game = StartWithStorage(null, delegate
            {
                file = Path.Combine(Container, "GameSettings" + Me + ".xml");
                File.WriteAllText(file, "<Settings><volume>not a number");
            });
            Assert.Equal(GameSettings.eXMLFileLoaded.Loaded, game.gamesettings.xmlloadedstatus);
            Assert.Equal(1.5f, game.gamesettings.Volume);
            Assert.False(game.gamesettings.InvertedPaddle);
            Assert.Contains("<music>0.5</music>", File.ReadAllText(file));
        }

        [Fact]
        public void SettingsBelongToTheSignedInGamerAndAreReadWhenTheGamerSignsInLater()
        {
            string mine = "<?xml version=\"1.0\"?><Settings><volume>3</volume><music>1</music><vibrateoff>false</vibrateoff>"
                + "<invertedPaddle>true</invertedPaddle><invertedCameraPitch>false</invertedCameraPitch><invertedCameraYaw>false</invertedCameraYaw></Settings>";
            // Differs only in volume, so a final volume of 3 proves the gamer's own file was read.
            string other = mine.Replace("<volume>3</volume>", "<volume>0</volume>");
            // Taken before sign-out, since Me reads the first signed-in gamer.
            string me = Me;
            SignedInGamer.SignOut(PlayerIndex.One);
            try
            {
                BlockBUSTERGame game = StartWithStorage(null, delegate
                {
                    File.WriteAllText(Path.Combine(Container, "GameSettings" + me + ".xml"), mine);
                    File.WriteAllText(Path.Combine(Container, "GameSettingsSomeoneElse.xml"), other);
                });
                GameHarness.Frames(3);
                // Signed out, the defaults stay, and saving writes no guest file.
                Assert.Equal(1.5f, game.gamesettings.Volume);
                game.gamesettings.Save();
                Assert.False(File.Exists(Path.Combine(Container, "GameSettingsGuest.xml")));

                // Campaign in the trial copy, Select, then A on the login screen signs the gamer in.
                GameHarness.Press(Keys.Down);
                GameHarness.Press(Keys.Enter);
                GameHarness.Press(Keys.Enter);
                GameHarness.Press(Keys.Enter);
                Assert.Equal(me, game.GetPlayer(1));
                GameHarness.Frames(3);

                Assert.Equal(GameSettings.eXMLFileLoaded.Loaded, game.gamesettings.xmlloadedstatus);
                Assert.Equal(3f, game.gamesettings.Volume);
                Assert.True(game.gamesettings.InvertedPaddle);
            }
            finally
            {
                // Signs the gamer back in so later tests can still read Me.
                SignedInGamer.SignIn(PlayerIndex.One);
            }
        }
    }
}
