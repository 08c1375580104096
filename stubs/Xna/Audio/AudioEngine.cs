// Stand-in for XNA 3.1: Microsoft.Xna.Framework.Audio.AudioEngine (XACT). Needs its placeholder settings file;
// plays nothing; keeps each category's volume.
using System;
using System.Collections.Generic;
using System.IO;

namespace Microsoft.Xna.Framework.Audio
{
    public class AudioEngine : IDisposable
    {
        internal readonly Dictionary<string, float> volumes = new Dictionary<string, float>();

        public AudioEngine(string settingsFile)
        {
            if (!File.Exists(settingsFile))
                throw new FileNotFoundException("Could not find the audio engine settings file.", settingsFile);
        }

        public AudioCategory GetCategory(string name)
        {
            if (name == null) throw new ArgumentNullException("name");
            return new AudioCategory(this, name);
        }

        /// <summary>
        /// Update does nothing in this stub, unlike XNA, where it must be called each frame so XACT
        /// can do its periodic work.
        /// </summary>
        public void Update() { }
        public void Dispose() { }
    }

    public enum AudioStopOptions { Immediate = 1 }

    public struct AudioCategory
    {
        private readonly AudioEngine engine;
        private readonly string name;

        internal AudioCategory(AudioEngine engine, string name) { this.engine = engine; this.name = name; }

        /// <summary>Stand-in only (tests): the volume last set through SetVolume (1 if never set).</summary>
        public float Volume
        {
            get
            {
                float v;
                return engine != null && engine.volumes.TryGetValue(name, out v) ? v : 1f;
            }
        }

        public void SetVolume(float volume)
        {
            if (engine != null) engine.volumes[name] = volume;
        }

        /// <summary>
        /// Stop does nothing here; in XNA it stops the sounds playing in the category.
        /// </summary>
        public void Stop(AudioStopOptions options) { }
    }
}
