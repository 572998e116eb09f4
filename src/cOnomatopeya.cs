/*
 * Shows a short pop-up word or number with a sound and grows it along a scale spline. cOnomatopeya
 * holds a list of cOnomatopeyaIndividual items and passes each Enable call to the next one in
 * turn; each item keeps its own sprite, timer and spline, while textures and sounds are static
 * lists shared by all items and loaded once. An item's Enable is also where the time bonus and
 * vibration are applied, and only during race play. Update must run every frame so items hide when
 * their timer reaches zero and sounds stop outside race play.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;

public class cOnomatopeya
{
    private const int NUM_ONOMATOPEYAS_SIMULTANEAS = 1;
    /// <summary>
    /// Next item to reuse, wrapping to 0 after the last; with the single item created below, every
    /// call reuses and restarts that item.
    /// </summary>
    int indiceOnomatopeyaActual;
    List<cOnomatopeyaIndividual> listaOnomatopeyas = new List<cOnomatopeyaIndividual>();
    
    /// <summary>
    /// Screen position used by EnableInDefaultPosition; the item's own offset is added on top.
    /// </summary>
    Vector2 DEFAULT_POSITION = new Vector2(712, -384);

    /// <summary>
    /// Only one item is created, at offset (0, 0), so a new Enable replaces whatever is showing.
    /// </summary>
    public cOnomatopeya(cBase dBase)
    {
        listaOnomatopeyas.Add(new cOnomatopeyaIndividual(dBase, new Vector2(0,0)));
    }

    private void IncrementarIndiceActual()
    {
        indiceOnomatopeyaActual++;
        if (indiceOnomatopeyaActual >= listaOnomatopeyas.Count)
        {
            indiceOnomatopeyaActual = 0;
        }
    }

    public void EnableInDefaultPosition(cOnomatopeyaIndividual.cTipo tipo)
    {
        listaOnomatopeyas[indiceOnomatopeyaActual].Enable(DEFAULT_POSITION, tipo);
        IncrementarIndiceActual();
    }

    public void Enable(Vector2 pos, cOnomatopeyaIndividual.cTipo tipo)
    {
        listaOnomatopeyas[indiceOnomatopeyaActual].Enable(pos, tipo);
        IncrementarIndiceActual();
    }

    public void Draw(SpriteBatch spriteBatch)
    {
        for (int i = 0; i < listaOnomatopeyas.Count; i++)
		{
            listaOnomatopeyas[i].Draw(spriteBatch);
		}
    }

    public void Update(GameTime gameTime)
    {
        for (int i = 0; i < listaOnomatopeyas.Count; i++)
        {
            listaOnomatopeyas[i].Update(gameTime);
        }
    }
}

public class cOnomatopeyaIndividual
{
    /// <summary>
    /// Each value indexes the static texture and sound lists, so this order must match the order of
    /// the Load calls in the constructor.
    /// </summary>
    public enum cTipo
    {
        o_1punto,
        o_5Puntos,
        o_10Puntos,
        o_15Puntos,
        o_20Puntos,
        o_25Puntos,
        o_x1,
        o_x2,
        o_x3,
        o_x4,
        o_x5,
        o_1,
        o_2,
        o_3,
        o_go,
        o_bam,
        o_crash,
        o_piruetaMal,
        o_hurry,
        o_respawn,
        o_i,
        o_n,
        o_s,
        o_a,
        o_e,
        o_insane        
    };
    cBase dBase;
    /// <summary>
    /// Static and filled only by the first instance; every later instance shares them.
    /// </summary>
    static List<Texture2D> listaTexturasOnomatopeyas = new List<Texture2D>();
    static List<cSound> listaSonidosOnomatopeyas = new List<cSound>();

    cTipo tipo;

    cObject2D fondoOnomatopeya;
    Vector2 offset = Vector2.Zero;

    /// <summary>
    /// Set to 1.0 by Enable and 0 by Disable; Update hides the item once it reports zero.
    /// </summary>
    cTimer temporizadorActivo = new cTimer();
    cSpline splineEscala = new cSpline();

    public cOnomatopeyaIndividual(cBase dBase, Vector2 offset)
    {
        this.dBase = dBase;
        this.offset = offset;
        fondoOnomatopeya = new cObject2D(dBase, "invisible", cObject2D.POSICIONATOMARPORCULO2D, Vector2.One);

        // Guard so the 26 textures and sounds load once for all instances.
        if (listaTexturasOnomatopeyas.Count < 1)
        {
            Load("1punto");
            Load("5puntos");
            Load("10puntos");
            Load("15puntos");
            Load("20puntos");
            Load("25puntos");
            Load("x1");
            Load("x2");
            Load("x3");
            Load("x4");
            Load("x5");
            Load("1");
            Load("2");
            Load("3");
            Load("go");
            Load("bam");
            Load("crash");
            Load("piruetaMal");
            Load("hurry");
            Load("respawn");
            Load("i");
            Load("n");
            Load("s");
            Load("a");
            Load("e");
            Load("insane");
        }

        // Scale curve from 1 up to 450 and back to 300, restarted on every Enable.
        splineEscala.AddPoint2D(Vector2.One, false);
        splineEscala.AddPoint2D(450 * Vector2.One, false);
        splineEscala.AddPoint2D(300 * Vector2.One, true);

        // Items start hidden until Enable.
        Disable();
    }
    /// <summary>
    /// Adds to both lists at the same position, keeping texture i and sound i paired with enum
    /// value i.
    /// </summary>
    private void Load(string name)
    {
        string strDir = "Textures/onomatopeyas/onomatopeya_";
        listaTexturasOnomatopeyas.Add(dBase.game.Content.Load<Texture2D>(strDir + name));

        listaSonidosOnomatopeyas.Add(new cSound(dBase, "sonido_" + name));
    }

    private void ReproducirSonidoCelebracionAleatorio()
    {
        // Next(0, 6) returns 0 to 5, and the cases cover the 25, 10 and 15 point sounds twice
        // each, so each plays with one chance in three.
        switch (dBase.random.Next(0, 6))
        { 
            case 0:
                listaSonidosOnomatopeyas[(int)cTipo.o_25Puntos].Play();
                break;

            case 1:
                listaSonidosOnomatopeyas[(int)cTipo.o_10Puntos].Play();
                break;
            
            case 2:
                listaSonidosOnomatopeyas[(int)cTipo.o_15Puntos].Play();                
                break;
            
            case 3:
                listaSonidosOnomatopeyas[(int)cTipo.o_25Puntos].Play();
                break;
            
            case 4:
                listaSonidosOnomatopeyas[(int)cTipo.o_10Puntos].Play();
                break;
            
            case 5:
                listaSonidosOnomatopeyas[(int)cTipo.o_15Puntos].Play();
                break;
        }
    }

    public void Enable(Vector2 pos, cTipo tipo)
    {
        // Outside race play nothing happens: no display, time bonus, vibration or sound.
        if (dBase.estamosJugandoParaReproducirSonidosCarrera)
        {
            this.tipo = tipo;

            splineEscala.Restart();
            fondoOnomatopeya.Scale = Vector2.One;
            fondoOnomatopeya.Position = pos + offset;
            fondoOnomatopeya.Texture = listaTexturasOnomatopeyas[(int)tipo];
            fondoOnomatopeya.Fading = 1.0f;
            temporizadorActivo.ActualTime = 1.0f;

            // Bonus multiplier: 3 on veryEasy and easy, 2 on normal, 1 on hard and veryHard, and 1
            // for any other value.
            int subida = 1;
            switch (dBase.dificultad)
            {
                case cBase.cDificultad.veryEasy:
                    subida = 3;
                    break;
                case cBase.cDificultad.easy:
                    subida = 3;
                    break;
                case cBase.cDificultad.normal:
                    subida = 2;
                    break;
                case cBase.cDificultad.hard:
                    subida = 1;
                    break;
                case cBase.cDificultad.veryHard:
                    subida = 1;
                    break;
            }

            // Only the point types, x4 and x5 add time; for example o_15Puntos adds 2 * 6 = 12 on
            // normal and 6 on hard.
            switch (tipo)
            {
                case cTipo.o_1punto:
                    dBase.IncrementarTiempoParaAcabarElCircuito(subida * 1);
                    break;
                case cTipo.o_5Puntos:
                    dBase.IncrementarTiempoParaAcabarElCircuito(subida * 2);
                    break;
                case cTipo.o_10Puntos:
                    dBase.IncrementarTiempoParaAcabarElCircuito(subida * 4);
                    break;
                case cTipo.o_15Puntos:
                    dBase.IncrementarTiempoParaAcabarElCircuito(subida * 6);
                    break;
                case cTipo.o_20Puntos:
                    dBase.IncrementarTiempoParaAcabarElCircuito(subida * 8);
                    break;
                case cTipo.o_25Puntos:
                    dBase.IncrementarTiempoParaAcabarElCircuito(subida * 10);
                    break;
                case cTipo.o_x4:
                    dBase.IncrementarTiempoParaAcabarElCircuito(subida * 5);
                    break;
                case cTipo.o_x5:
                    dBase.IncrementarTiempoParaAcabarElCircuito(subida * 10);
                    break;

            }

            // Large rewards set vibration to 1.0 and return after a random celebration sound, so
            // their own sound never plays; all other types set 0.2 and fall through to their own
            // sound.
            switch (tipo)
            {
                case cTipo.o_10Puntos:
                case cTipo.o_25Puntos:
                case cTipo.o_15Puntos:
                case cTipo.o_20Puntos:
                case cTipo.o_x5:                
                    dBase.temporizadorVibracionMando.ActualTime = 1.0f;
                    ReproducirSonidoCelebracionAleatorio();
                    return;
                case cTipo.o_1punto:
                case cTipo.o_5Puntos:
                case cTipo.o_x1:
                case cTipo.o_x2:
                case cTipo.o_x3:
                case cTipo.o_x4:
                case cTipo.o_1:
                case cTipo.o_2:
                case cTipo.o_3:
                case cTipo.o_go:
                case cTipo.o_bam:
                case cTipo.o_crash:
                case cTipo.o_piruetaMal:
                case cTipo.o_hurry:
                case cTipo.o_respawn:
                case cTipo.o_i:
                case cTipo.o_n:
                case cTipo.o_s:
                case cTipo.o_a:
                case cTipo.o_e:
                case cTipo.o_insane:
                    dBase.temporizadorVibracionMando.ActualTime = 0.2f;
                    break;
                default:
                    // Values outside the enum get no vibration or sound.
                    return;
            }
            listaSonidosOnomatopeyas[(int)tipo].Play();
        }
    }

    /// <summary>
    /// Moves the sprite to the off position, sets its fading to 0 and zeroes the timer; Draw still
    /// draws it there.
    /// </summary>
    public void Disable()
    {
        fondoOnomatopeya.Position = cObject2D.POSICIONATOMARPORCULO2D;
        fondoOnomatopeya.Fading = 0;
        temporizadorActivo.ActualTime = 0;
    }

    public Vector2 Position
    {
        set
        {
            fondoOnomatopeya.Position = value;
        }
    }

    public void Draw(SpriteBatch spriteBatch)
    {
        fondoOnomatopeya.Draw(spriteBatch);
    }

    public void Update(GameTime gameTime)
    {
        // Zero timer hides the item; otherwise the spline advances and drives the sprite's scale.
        if (temporizadorActivo.GetZero())
        {
            Disable();
        }
        else
        {
            splineEscala.UpdateUntilEnd(6.0f, gameTime);
            fondoOnomatopeya.Scale = splineEscala.GetActualPoint2D();
        }
        
        // Updated after the check, so the frame on which the timer reaches zero still shows the
        // last scale and the item hides on the next Update.
        temporizadorActivo.Update(gameTime);

        // Every item runs this, so all shared sounds are stopped each frame while race play is
        // off.
        if (!dBase.estamosJugandoParaReproducirSonidosCarrera)
        {
            for (int i = 0; i < listaSonidosOnomatopeyas.Count; i++)
            {
                listaSonidosOnomatopeyas[i].Stop();
            }
        }
    }
}
