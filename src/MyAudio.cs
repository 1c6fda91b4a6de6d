/*
 * Plays XACT sound cues by name, after the constructor loads the audio engine and its wave and
 * sound banks from fixed content paths.
 */
using Microsoft.Xna.Framework.Audio;

namespace WindowsGame1
{
    class MyAudio
    {
        AudioEngine ae;
        WaveBank wb;
        SoundBank sb;

        public MyAudio()
        {
            // Both banks take this engine, so it is created first.
            ae = new AudioEngine(@"Content\newProject.xgs");
            wb = new WaveBank(ae, @"Content\Wave Bank.xwb");
            sb = new SoundBank(ae, @"Content\Sound Bank.xsb");
        }

        public void PlaySound(string name)
        {
            sb.PlayCue(name);
        }
    }
}
