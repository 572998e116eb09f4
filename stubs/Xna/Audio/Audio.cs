// Stand-in for the XNA Framework 3.1, written for this game: XACT audio that makes no sound and
// opens no file. A cue is playing from Play until Stop; Pause pauses it, Resume goes on.
using System;

namespace Microsoft.Xna.Framework.Audio
{
    public enum AudioStopOptions { Immediate }

    public struct AudioCategory
    {
        /// <summary>
        /// The volume is ignored here; XNA sets the volume of every sound in the category.
        /// </summary>
        public void SetVolume(float volume) { }
    }

    public class AudioEngine : IDisposable
    {
        /// <summary>
        /// Only a null name is checked here; XNA reads the settings file and throws when it cannot
        /// be loaded.
        /// </summary>
        public AudioEngine(string settingsFile)
        {
            if (settingsFile == null) throw new ArgumentNullException("settingsFile");
        }

        public bool IsDisposed { get; private set; }

        public AudioCategory GetCategory(string name) { return new AudioCategory(); }

        public void Update() { }
        public void Dispose() { IsDisposed = true; }
    }

    public class WaveBank : IDisposable
    {
        public WaveBank(AudioEngine audioEngine, string nonStreamingWaveBankFilename)
        {
            if (audioEngine == null) throw new ArgumentNullException("audioEngine");
        }
        public bool IsDisposed { get; private set; }
        public void Dispose() { IsDisposed = true; }
    }

    public class SoundBank : IDisposable
    {
        public SoundBank(AudioEngine audioEngine, string filename)
        {
            if (audioEngine == null) throw new ArgumentNullException("audioEngine");
        }

        public bool IsDisposed { get; private set; }
        public Cue GetCue(string name) { return new Cue(name); }
        public void Dispose() { IsDisposed = true; }
    }

    public sealed class Cue : IDisposable
    {
        private bool playing, paused, stopped;

        internal Cue(string name) { Name = name; }

        public string Name { get; private set; }
        public bool IsPlaying { get { return playing; } }
        public bool IsPaused { get { return paused; } }
        public bool IsStopped { get { return stopped; } }
        public bool IsDisposed { get; private set; }

        public void Play()
        {
            if (playing || stopped) throw new InvalidOperationException("A cue can be played once; get a new cue to play it again.");
            playing = true;
        }
        public void Pause()
        {
            if (playing) paused = true;
        }
        public void Resume() { paused = false; }
        public void Stop(AudioStopOptions options)
        {
            playing = false;
            paused = false;
            stopped = true;
        }
        public void Dispose() { IsDisposed = true; }
    }
}
