/*
 * Loads the XACT audio engine, wave bank and sound bank from fixed paths relative to the working
 * directory. It exposes the engine and the sound bank so other code can play cues, and keeps a
 * list of cSound objects registered through AddSound.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;

public class SoundManager
{
    private cBase dBase;

    private AudioEngine audioEngine;
    private WaveBank waveBank;
    private SoundBank soundBank;

    private List<cSound> soundList = new List<cSound>();

    /// <summary>
    /// Constructor
    /// </summary>
    public SoundManager(cBase dBase)
    {
        this.dBase = dBase;
        
        // The engine is created first because both bank constructors below take it as an argument.
        audioEngine = new AudioEngine(@"Content\Sound\bancoSonido.xgs");

        // Relative to the Main.exe and Content directory, where .xwb is stored
        waveBank = new WaveBank(audioEngine, @"Content\Sound\bancoWave.xwb");

        // Relative to the Main.exe and Content directory, where .xsb is stored
        soundBank = new SoundBank(audioEngine, @"Content\Sound\bancoCue.xsb");
    }

    public AudioEngine AudioEngine
    {
        get
        {
            return audioEngine;
        }
    }

    public SoundBank SoundBank
    {
        get
        {
            return soundBank;
        }
    }

    public void AddSound(cSound sound)
    {
        // The list accepts duplicates, and nothing in this class removes entries.
        soundList.Add(sound);
    }

    /// <summary>
    /// Actualizar los sonidos
    /// </summary>
    public void Update()
    {

    }

}
