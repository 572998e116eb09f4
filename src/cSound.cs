/*
 * Wraps one XACT cue, found by name, and keeps a playing, paused or stopped state beside it. The
 * constructor registers the object with dBase.soundManager and stops the sound. Play, Stop and
 * Pause forward to the Do methods, which act only when the cue is not already in that state. An
 * XACT cue can be played only once, so DoPlay takes a fresh cue from the sound bank each time it
 * starts a sound.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;

public class cSound 
{
    #region Declaramos variables
    private cBase dBase;
    private cSoundState soundState;
    private Cue soundCue;
    private String soundName;
    #endregion

    #region Constructor

    /// <summary>
    /// Inicializamos el sonido a partir de su nombre
    /// </summary>
    /// <param name="name"></param>
    public cSound(cBase dBase, String name)
    {
        this.dBase = dBase;
        this.soundName = name;
        // This first cue exists so that the IsPlaying and IsStopped checks have something to query
        // before the first Play.
        this.soundCue = this.dBase.soundManager.SoundBank.GetCue(soundName);
        this.soundState = cSoundState.stopped;
        dBase.soundManager.AddSound(this);
        this.Stop();
    }

    #endregion
    #region Métodos

    public void Update()
    {

    }

    public void Play()
    {
        DoPlay();
    }

    public void Stop()
    {
        DoStop();
    }

    public void Pause()
    {
        DoPause();
    }

    public void DoPlay()
    {

        // A paused cue still reports playing: it is resumed instead.
        if (soundCue.IsPaused)
        {
            soundCue.Resume();

            soundState = cSoundState.playing;
        }
        else if (!soundCue.IsPlaying)
        {
            // A new cue replaces the old one because a cue that has already played cannot start
            // again.
            soundCue = dBase.soundManager.SoundBank.GetCue(soundName);
            soundCue.Play();

            soundState = cSoundState.playing;
        }

    }

    public void DoStop()
    {
        // Evitar Lag si utilizamos el método .Stop()
        if (!soundCue.IsStopped)
        {
            // The Immediate option cuts the sound off at once instead of letting it finish as
            // authored.
            soundCue.Stop(AudioStopOptions.Immediate);

            soundState = cSoundState.stopped;
        }


    }

    public void DoPause()
    {
        if (!soundCue.IsPaused)
        {
            soundCue.Pause();

            soundState = cSoundState.paused;
        }
    }

    public void RestartAndPlay()
    {
        // Stopping first makes IsPlaying false, so DoPlay always fetches a new cue and the sound
        // starts from the beginning.
        Stop();
        Play();
    }

    /// <summary>
    /// Repite el sonido 
    /// </summary>
    public void DoLoop()
    {
        // This must be called repeatedly, for example each frame; it restarts the sound once the
        // current cue has ended.
        if (!soundCue.IsPlaying)
        {
            RestartAndPlay();
        }

    }
    #endregion
    #region Propiedades
    public Boolean IsPlaying()
    {
        return soundCue.IsPlaying;
    }

    public Boolean IsStopped()
    {
        return soundCue.IsStopped;
    }

    public Boolean IsPaused()
    {
        return soundCue.IsPaused;
    }

    /// <summary>
    /// The setter changes only the tracked value, not the cue itself.
    /// </summary>
    public cSoundState SoundState
    {
        get { return soundState; }
        set { soundState = value; }
    }

    #endregion

    public enum cSoundState
    {
        playing = 0,
        paused = 1,
        stopped = 2
    }
}
