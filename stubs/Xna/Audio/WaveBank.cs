// Stand-in for XNA 3.1: Microsoft.Xna.Framework.Audio.WaveBank (XACT). Needs its placeholder file; holds no sound.
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Audio
{
    public class WaveBank : IDisposable
    {
        public WaveBank(AudioEngine audioEngine, string nonStreamingWaveBankFilename)
        {
            if (audioEngine == null) throw new ArgumentNullException("audioEngine");
            if (!File.Exists(nonStreamingWaveBankFilename))
                throw new FileNotFoundException("Could not find the wave bank file.", nonStreamingWaveBankFilename);
        }

        public void Dispose() { }
    }
}
