// Stand-in for XNA Game Studio 2.0's XACT audio (Microsoft.Xna.Framework.Audio). There is no sound
// device here: each file is only opened, so a missing one throws as XACT does, and a cue that would
// play is written on standard output instead.
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Audio
{
    public class AudioEngine
    {
        public AudioEngine(string settingsFile)
        {
            File.OpenRead(settingsFile).Dispose();
        }

        public void Update()
        {
        }
    }

    public class WaveBank
    {
        public WaveBank(AudioEngine audioEngine, string nonStreamingWaveBankFilename)
        {
            File.OpenRead(nonStreamingWaveBankFilename).Dispose();
        }
    }

    public class SoundBank
    {
        public SoundBank(AudioEngine audioEngine, string filename)
        {
            File.OpenRead(filename).Dispose();
        }

        public void PlayCue(string name)
        {
            Console.WriteLine("cue " + name);
        }
    }
}
