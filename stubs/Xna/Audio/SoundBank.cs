// Stand-in for XNA 3.1: Microsoft.Xna.Framework.Audio.SoundBank (XACT). Needs its placeholder file; a cue played
// is noted as a line ("cue <name>") on the current screen frame.
using System;
using System.IO;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.Audio
{
    public class SoundBank : IDisposable
    {
        public SoundBank(AudioEngine audioEngine, string filename)
        {
            if (audioEngine == null) throw new ArgumentNullException("audioEngine");
            if (!File.Exists(filename))
                throw new FileNotFoundException("Could not find the sound bank file.", filename);
        }

        public void PlayCue(string cueName)
        {
            if (cueName == null) throw new ArgumentNullException("cueName");
            GraphicsDevice.NoteLine("cue " + cueName);
        }

        public void Dispose() { }
    }
}
