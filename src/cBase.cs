/*
 * The game's shared state (dBase): the device's presentation parameters, the chance generator,
 * difficulty, track, lives and scores, the scene and obstacle lists, the physics, sound, screen
 * splat and pop-up managers, the timers, and the race clock. Update runs once a frame: it steps
 * the physics while fisicaActiva, updates the pop-ups and the screen splats, runs the pad's
 * vibration and the XACT engine, joins the car with the barrels and mines, and keeps each global
 * score at least the local one. The race clock is kept here in seconds (it must also go down when
 * set, which cTimer's setter does not do).
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using JigLibX.Physics;
using Particle3DSample;

public class cBase
{
    public enum cDificultad
    {
        veryEasy,
        easy,
        normal,
        hard,
        veryHard,
        Insane,
        NUM_TOTAL
    }

    private const int NUM_PISTAS = 13;
    // Alcance con el que el coche toca barriles y minas (el mismo que las manchas de aceite)
    private const float DISTANCIA_CONTACTO_OBSTACULO = 10;

    public Game game;
    public PresentationParameters pp;
    public Random random = new Random();

    public cDificultad dificultad;
    public int indicePistaSeleccionadaActual;
    public int indicePaginaHigscoreActual;
    public int numLives;

    public bool fisicaActiva;
    public bool estamosJugandoParaReproducirSonidosCarrera;
    public bool actualizarSonidos;
    public int indiceDeHumoDeRuedas;
    public Vector4 globalAmbientDarkness = Vector4.Zero;
    public AvatarDescription avatarDescription;

    #region Puntuaciones y records
    public int[,] numPuntosHigscoreLocalPorPista = new int[NUM_PISTAS, (int)cDificultad.NUM_TOTAL];
    public int[,] numPuntosHigscoreGlobalPorPista = new int[NUM_PISTAS, (int)cDificultad.NUM_TOTAL];
    public int distanciaMasLargaRecorrida;
    public int saltoMasAltoRealizado;
    public int[] listaEscenariosDesbloqueados = new int[NUM_PISTAS];
    public int[] listaEscenariosInsaneDesbloqueados = new int[NUM_PISTAS];
    #endregion

    #region Listas de entidades
    public List<Entity> sceneSimple = new List<Entity>();
    public List<Entity> sceneFondo = new List<Entity>();
    public List<Entity> listaFlechasVelocidad = new List<Entity>();
    public List<Entity> listaManchasTerreno = new List<Entity>();
    public List<Entity> listaBarrilesExplosivos = new List<Entity>();
    public List<Entity> listaMinasExplosivas = new List<Entity>();
    public List<ParticleSystem> particleList = new List<ParticleSystem>();
    #endregion

    #region Temporizadores
    public cTimer temporizadorFondoFinDeJuego = new cTimer();
    public cTimer temporizadorVibracionMando = new cTimer();

    // Tiempo que queda para acabar el circuito, en segundos
    private float tiempoParaAcabarCircuito;
    public int tiempoMaximoActualTemporizadorParaAcabarCircuito;
    public cSpline splineLatidoTemporizadorParaAcabarCircuito = new cSpline();
    #endregion

    #region Manejadores
    public PhysicsSystem manejadorFisica;
    public SoundManager soundManager;
    public cManejadorManchasPantalla manejadorManchasPantalla;
    public cOnomatopeya manejadorOnomatopeya;
    #endregion

    private PlayerIndex indicePlayer = PlayerIndex.One;
    public bool indicePlayerPasado;

    // Barriles y minas que el coche esta tocando ahora, para que cada uno actue una sola vez
    private List<Entity> listaObstaculosTocados = new List<Entity>();

    public cBase(Game game)
    {
        this.game = game;

        // La fisica tiene que existir antes de que ninguna Entity cree su malla de colision
        manejadorFisica = new PhysicsSystem();

        // Latido del marcador de tiempo: la escala del numero sube y vuelve cada vez que cambia el segundo
        splineLatidoTemporizadorParaAcabarCircuito.AddPoint2D(31 * Vector2.One, false);
        splineLatidoTemporizadorParaAcabarCircuito.AddPoint2D(40 * Vector2.One, false);
        splineLatidoTemporizadorParaAcabarCircuito.AddPoint2D(31 * Vector2.One, true);
    }

    /// <summary>
    /// Al asignarlo queda constancia de que el jugador ha pulsado start
    /// </summary>
    public PlayerIndex IndicePlayer
    {
        get { return indicePlayer; }
        set
        {
            indicePlayer = value;
            indicePlayerPasado = true;
        }
    }

    /// <summary>
    /// El texto solo dice quien lo pide
    /// </summary>
    public PlayerIndex GetIndicePlayer(string quienLoPide)
    {
        return indicePlayer;
    }

    public void LoadContent()
    {
        pp = game.GraphicsDevice.PresentationParameters;

        // Las manchas y las onomatopeyas cargan sonidos, asi que el soundManager va primero
        soundManager = new SoundManager(this);
        manejadorManchasPantalla = new cManejadorManchasPantalla(this);
        manejadorOnomatopeya = new cOnomatopeya(this);
    }

    #region Temporizador para acabar el circuito
    public void SetTiempoParaAcabarElCircuito(int segundos)
    {
        tiempoParaAcabarCircuito = segundos;
    }

    public void IncrementarTiempoParaAcabarElCircuito(int segundos)
    {
        tiempoParaAcabarCircuito += segundos;
        if (tiempoParaAcabarCircuito > tiempoMaximoActualTemporizadorParaAcabarCircuito)
            tiempoParaAcabarCircuito = tiempoMaximoActualTemporizadorParaAcabarCircuito;
    }

    public void UpdateTemporizadorParaAcabarCircuito(GameTime gameTime)
    {
        int segundoAnterior = GetTiempoParaAcabarCircuitoEnEntero();
        tiempoParaAcabarCircuito -= (float)gameTime.ElapsedGameTime.TotalSeconds;
        if (tiempoParaAcabarCircuito < 0)
            tiempoParaAcabarCircuito = 0;

        if (GetTiempoParaAcabarCircuitoEnEntero() != segundoAnterior)
            splineLatidoTemporizadorParaAcabarCircuito.Restart();
        splineLatidoTemporizadorParaAcabarCircuito.UpdateUntilEnd(6.0f, gameTime);
    }

    public bool GetTiempoParaAcabarCircuitoAZero()
    {
        return tiempoParaAcabarCircuito <= 0;
    }

    public int GetTiempoParaAcabarCircuitoEnEntero()
    {
        return (int)Math.Ceiling(tiempoParaAcabarCircuito);
    }
    #endregion

    public void Update(GameTime gameTime, cCoche coche)
    {
        if (fisicaActiva)
        {
            manejadorFisica.Integrate((float)gameTime.ElapsedGameTime.TotalSeconds);
        }

        manejadorOnomatopeya.Update(gameTime);
        manejadorManchasPantalla.Update(gameTime, coche);

        // Vibracion del mando mientras quede tiempo
        if (temporizadorVibracionMando.GetZero())
            GamePad.SetVibration(indicePlayer, 0, 0);
        else
            GamePad.SetVibration(indicePlayer, 0.8f, 0.8f);
        temporizadorVibracionMando.Update(gameTime);

        if (actualizarSonidos)
        {
            soundManager.AudioEngine.Update();
        }

        // Barriles: manchan la pantalla una vez por barril
        for (int i = 0; i < listaBarrilesExplosivos.Count; i++)
        {
            if (TocaPorPrimeraVez(listaBarrilesExplosivos[i], coche))
                manejadorManchasPantalla.ActivarManchasEnPantalla();
        }

        // Minas: destruyen el coche, como el muro de cObstaculo
        for (int i = 0; i < listaMinasExplosivas.Count; i++)
        {
            if (TocaPorPrimeraVez(listaMinasExplosivas[i], coche))
                coche.Destruir(new Vector3(-0.75f * coche.Velocidad.X, 25, 0));
        }

        // El global es el mejor de todas las sesiones, asi que nunca queda por debajo del local
        for (int i = 0; i < NUM_PISTAS; i++)
        {
            for (int j = 0; j < (int)cDificultad.NUM_TOTAL; j++)
            {
                if (numPuntosHigscoreGlobalPorPista[i, j] < numPuntosHigscoreLocalPorPista[i, j])
                    numPuntosHigscoreGlobalPorPista[i, j] = numPuntosHigscoreLocalPorPista[i, j];
            }
        }
    }

    /// <summary>
    /// Cierto solo en el frame en que el coche entra en el alcance del obstaculo
    /// </summary>
    private bool TocaPorPrimeraVez(Entity obstaculo, cCoche coche)
    {
        if (Vector3.Distance(obstaculo.Position, coche.Position) < DISTANCIA_CONTACTO_OBSTACULO)
        {
            if (!listaObstaculosTocados.Contains(obstaculo))
            {
                listaObstaculosTocados.Add(obstaculo);
                return true;
            }
        }
        else
        {
            listaObstaculosTocados.Remove(obstaculo);
        }
        return false;
    }
}
