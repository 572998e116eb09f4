/*
 * Holds the game's shared state (input snapshots, render targets and effects, sound cues, HUD
 * sprites and digit counters, cameras, splines and game-mode constants) and loads the audio and 2D
 * interface assets from dBase. LoadMusicAndSound fills listaMusicasCarrera and the named cues.
 * LoadHUD builds the 2D layers, the parallel lists of stage and car thumbnails with their padlock
 * overlays and bobbing splines, and the track name list. Both need dBase set first, because every
 * asset constructor receives it. Each frame, UpdateMusicas passes the GameTime to
 * HiloGestionMusicas, which either plays the race track picked by
 * dBase.indicePistaSeleccionadaActual or fades the menu music back in; the two fade helpers share
 * volumenMusicas.
 */
using System.Xml.Serialization;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Storage;

using JigLibX.Collision;
using JigLibX.Geometry;
using JigLibX.Math;
using JigLibX.Physics;



namespace AvatarCar
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public partial class AvatarCar : Microsoft.Xna.Framework.Game
    {
        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;
        GamePadState gamepadState;
        KeyboardState keyState;
        MouseState mouseState;
        GamePadState gamepadLastState;
        KeyboardState keyLastState;
        StorageDeviceManager deviceManager;
        Texture2D shadowMap;

        RenderTarget2D shadowRenderTarget;
        DepthStencilBuffer shadowDepthBuffer;
        Matrix lightViewProjection;
        RenderTarget2D renderTargetDecoracion;
        RenderTarget2D renderTargetEspecial;
        RenderTarget2D renderTarget1;
        RenderTarget2D renderTarget2;
        Effect stereo;
        Effect combine;

        /// <summary>
        /// Floor for the menu-music fade-out in BajarvolumenMusicaMenuPrincipal; at 0 the
        /// MenuPrincipal category is fully silenced while racing.
        /// </summary>
        const float volumenMinimoMusicaPrincipal = 0.0f;
        
        public const int MAX_OBSTACULOS_SECCION_NIVEL = 40;

        const int DISTANCIA_MINIMA_RESPECTO_A_CHECKPOINTS = 130;

        const int NUM_ESTRELLAS = 9;

        const int MAX_DEFINICIONES_SECCION_NIVEL = 999;

        const float STEREO_FACTOR_ENABLED = 0.02f;
        const float STEREO_FACTOR_DISABLED = 0.0f;
        float stereoFactor;
        Entity stereoScene;

        public const int DISTANCIA_ENTRE_CHECKPOINTS_SURVIVOR = 1000;
        const int TIEMPO_MAXIMO_EN_SURVIVOR = 40;

        /// <summary>
        /// One life in survivor mode, against three in race mode.
        /// </summary>
        const int NUM_VIDAS_EN_SURVIVOR = 1;
        const int NUM_VIDAS_EN_RACE = 3;

        /// <summary>
        /// 90000 / 1000 = 90, so this limit spans ninety DISTANCIA_ENTRE_CHECKPOINTS_SURVIVOR
        /// spacings.
        /// </summary>
        const int DISTANCIA_MAXIMA_SURVIVOR = 90000;

        cSound musicaMenuPrincipal;
        cSound sonidoCambioSeleccion;
        cSound sonidoSeleccionHecha;
        cSound sonidoSeleccionErronea;
        cSound sonidoMina;

        cSound sonidoSelectStage;
        cSound sonidoSelectCar;
        cSound sonidoGentlemenStart;
        cSound sonidoTimeOut;
        cSound sonidoCocheDestruido;
        cSound sonidoRaceOver;
        cSound sonidoHurryUp;

        cObject2D fondoOcultadorCuandoNoJugando;

        c2DAnimation animacionMenu;

        cObject2D fondoGentlemStart;

        cObject2D fondoMenu;

        cObject2D fondoBarraTurbo;
        cObject2D fondoContenedorBarraTurbo;

        cCypher2D marcadorLives;

        cObject2D fondoHudEnCarrera;

        cObject2D fondoEstrellas;
        cCypher2D marcadorEstrellas;

        cCypher2D marcadorDistanciaRecorrida;
        cObject2D representacionCocheHUD;

        cObject2D fondoTimeOut;

        cObject2D fondoCocheDestruido;

        cObject2D fondoPurchase;

        cObject2D fondoPause;

        cObject2D fondoResumen;

        int caracterActualTextoResumen;
        cTextWriter manejadorDeTextoResumen;

        cTextWriter manejadorDeTextoHighscoresA;
        cTextWriter manejadorDeTextoHighscoresB;
        cTextWriter manejadorDeTextoDebug;

        cObject2D logoGarvovik;

        cObject2D fondoPressStart;
        cObject2D fondoPressStartParpadeo;

        cObject2D fondoInsertGamepad;

        cObject2D fondoLockedInDemo;

        cObject2D fondoEresUnGuest;

        cTextWriter manejadorDeTextoEstadosCarga;

        cObject2D fondoFinDeJuego;

        cCypher2D marcadorHighscoreLocal;
        cCypher2D marcadorHighscoreGlobal;
        cCypher2D marcadorTiempoParaAcabarCircuito;

        cObject2D fondoSeleccionarCoche;
        cObject2D fondoSeleccionarCarrera;

        cObject2D avisoPosibilidadDeAcrobacia1;
        cObject2D avisoPosibilidadDeAcrobacia2;

        cObject2D fondoCreditos;

        cObject2D fondoHighscores;

        cAvatarMenu avatarMenu;

        ChaseCamera Camera;

        cSpline splineCameraPosition;
        cSpline splineCameraLookAt;
        cSpline splineConvulsionCamera;

        bool savedataDisabled;

        cWaterTipeA planoAgua;

        cProbabilidadNivel probabilidadesNivelSurvivorFacil;
        cProbabilidadNivel probabilidadesNivelSurvivorNormal;
        cProbabilidadNivel probabilidadesNivelSurvivorDificil;

        int ultimoCheckpointRegistrado;

        cSpline splineIluminacion;
        Entity skyboxDeDia;
        Entity skyboxDeNoche;
        cLensFlare lensFlare;
        cLuna luna;

        Entity lineaCheckpoint;
        Entity lineaSalida_a;
        Entity lineaLlegada_a;

        CollisionSkin skinTerreno;

        StaticCamera staticCamera;

        BloomComponent bloom;
        int bloomSettingsIndex; 
        
        cTipoPartida tipoPartida;

        GameTime actualGameTime;

        cEstadosPartidaRace estadosPartidaRace;
        cEstadosPartidaSurvivor estadosPartidaSurvivor;

        int numLetrasInsaneCogidas;
        int numEstrellasCogidas;
        // The local points when the run started: the summary shows what the run added to them.
        int numPuntosLocalesAlEmpezar;

        bool finDeJuegoYaInformado;

        int indiceCocheMenu;

        cCoche cocheActual;

        cBase dBase;

        cEstadosGlobales estadosGlobales;

        cEstadosDeCarga estadosDeCarga;

        /// <summary>
        /// Fills listaMusicasCarrera with 13 entries whose positions match listaNombrePistas in
        /// LoadHUD. Beach, ice, panda and cactus cycle three times and get playa, nieve, desierto
        /// and desierto; index 12 (Insane Highway) gets the survivor theme. HiloGestionMusicas
        /// indexes this list directly and hard-codes 12 for survivor, so the order and count must
        /// stay aligned.
        /// </summary>
        void LoadMusicAndSound()
        {
            listaMusicasCarrera.Add(new cSound(dBase, "musica_playa"));
            listaMusicasCarrera.Add(new cSound(dBase, "musica_nieve"));
            listaMusicasCarrera.Add(new cSound(dBase, "musica_desierto"));
            listaMusicasCarrera.Add(new cSound(dBase, "musica_desierto"));
            listaMusicasCarrera.Add(new cSound(dBase, "musica_playa"));
            listaMusicasCarrera.Add(new cSound(dBase, "musica_nieve"));
            listaMusicasCarrera.Add(new cSound(dBase, "musica_desierto"));
            listaMusicasCarrera.Add(new cSound(dBase, "musica_desierto"));
            listaMusicasCarrera.Add(new cSound(dBase, "musica_playa"));
            listaMusicasCarrera.Add(new cSound(dBase, "musica_nieve"));
            listaMusicasCarrera.Add(new cSound(dBase, "musica_desierto"));
            listaMusicasCarrera.Add(new cSound(dBase, "musica_desierto"));
            listaMusicasCarrera.Add(new cSound(dBase, "musica_modoSurvivor"));

            sonidoCambioSeleccion = new cSound(dBase, "sonido_cambioSeleccion");
            sonidoSeleccionHecha = new cSound(dBase, "sonido_cambioSeleccion");
            sonidoSeleccionErronea = new cSound(dBase, "sonido_cambioSeleccion");
            sonidoMina = new cSound(dBase, "mina");


            sonidoSelectStage = new cSound(dBase, "sonido_selectstage");
            sonidoSelectCar = new cSound(dBase, "sonido_selectcar");
            sonidoGentlemenStart = new cSound(dBase, "sonido_gentleman");
            sonidoTimeOut = new cSound(dBase, "sonido_timeout");
            // The destroyed-car sound uses the mine explosion cue.
            sonidoCocheDestruido = new cSound(dBase, "explosionMina");
            sonidoRaceOver = new cSound(dBase, "sonido_raceover");
            sonidoHurryUp = new cSound(dBase, "sonido_hurry");

            
        }
        /// <summary>
        /// Called every frame to settle which music plays, choosing the race branch or the menu
        /// branch from dBase.estamosJugandoParaReproducirSonidosCarrera. Play, Stop and the
        /// category volumes are reapplied on each call. Apart from the fade level carried in
        /// volumenMusicas, the result therefore depends only on the current state, not on earlier
        /// frames.
        /// </summary>
        void HiloGestionMusicas(GameTime gameTime)
        {
            // Any state other than jugando forces the flag off, so the menu branch runs there
            // whoever set the flag; this method never sets it true.
            if (estadosJuego != cEstadosJuego.jugando)
            {
                dBase.estamosJugandoParaReproducirSonidosCarrera = false;
            }


            if (dBase.estamosJugandoParaReproducirSonidosCarrera == true)
            {
                BajarvolumenMusicaMenuPrincipal(gameTime);
                
                // The Carrera audio category is held at 0.6 here and at 0 in the menu branch, so
                // race music is also muted through its category whenever the menu branch runs.
                AudioCategory audioCategory;
                audioCategory = dBase.soundManager.AudioEngine.GetCategory("Carrera");
                audioCategory.SetVolume(0.6f);

                int i;
                // Normal races play the entry at the selected track index; survivor always plays
                // entry 12, the musica_modoSurvivor cue. The index must lie within 0 to 12, the
                // range listaMusicasCarrera covers.
                int IndexDeLaMusicaAReproducir = dBase.indicePistaSeleccionadaActual;
                if (tipoPartida == cTipoPartida.survivor)
                {
                    IndexDeLaMusicaAReproducir = 12;
                }

                // Every other race entry is stopped so only the chosen one is asked to play: with
                // index 2 selected, entries 0, 1 and 3 to 12 get Stop.
                for (i = 0; i < listaMusicasCarrera.Count; i++)
                {
                    if (i != IndexDeLaMusicaAReproducir) listaMusicasCarrera[i].Stop();
                }

                listaMusicasCarrera[IndexDeLaMusicaAReproducir].Play();


                
                
                musicaMenuPrincipal.Stop();
            }
            else
            {
                
                // Mirror of the race branch: fade the menu category up, silence Carrera, stop all
                // 13 race entries and keep the menu music playing.
                SubirvolumenMusicaMenuPrincipal(gameTime);

                AudioCategory audioCategory;
                audioCategory = dBase.soundManager.AudioEngine.GetCategory("Carrera");
                audioCategory.SetVolume(0);

                int i;
                for (i = 0; i < listaMusicasCarrera.Count; i++)
                {
                    listaMusicasCarrera[i].Stop();
                }
                

                
                musicaMenuPrincipal.Play();

                // The hurry-up cue is stopped as well, so it is cut whenever the menu branch takes
                // over.
                sonidoHurryUp.Stop();

            }
        }

        /// <summary>
        /// Raises volumenMusicas by the frame's elapsed milliseconds over 1000, so a full fade from
        /// 0 to 1 takes about one second of game time. At 60 frames per second (about 16 ms each)
        /// that is roughly 62 frames. The value is clamped at 1 and written to the MenuPrincipal
        /// category on every call. ElapsedGameTime.Milliseconds is only the millisecond part of the
        /// TimeSpan, so a frame longer than a second adds just its remainder.
        /// </summary>
        void SubirvolumenMusicaMenuPrincipal(GameTime gameTime)
        {
            volumenMusicas += (gameTime.ElapsedGameTime.Milliseconds)/1000f;
            if (volumenMusicas >= 1) volumenMusicas = 1;
            dBase.soundManager.AudioEngine.GetCategory("MenuPrincipal").SetVolume(volumenMusicas);
        }

        /// <summary>
        /// Same step in the opposite direction, clamped at volumenMinimoMusicaPrincipal. Both
        /// helpers share volumenMusicas, so switching branches mid-fade reverses from the current
        /// level: if the race branch has brought it down to 0.4, a return to the menu climbs from
        /// 0.4, not from 0.
        /// </summary>
        void BajarvolumenMusicaMenuPrincipal(GameTime gameTime)
        {
            volumenMusicas -= (gameTime.ElapsedGameTime.Milliseconds)/1000f;
            if (volumenMusicas <= volumenMinimoMusicaPrincipal) volumenMusicas = volumenMinimoMusicaPrincipal;
            dBase.soundManager.AudioEngine.GetCategory("MenuPrincipal").SetVolume(volumenMusicas);
        }

        /// <summary>
        /// Per-frame music entry point; it only forwards the GameTime to HiloGestionMusicas.
        /// </summary>
        void UpdateMusicas(GameTime gameTime)
        {
            HiloGestionMusicas(gameTime);

        }

        /// <summary>
        /// Creates the 2D interface elements. Full-screen layers all use position (512, -384) and
        /// size (1024, 768): half the layout on each axis, with y negated, so everything below the
        /// top edge has a negative y. Many elements get Fading 0 right after construction; the rest
        /// keep whatever Fading the cObject2D constructor gives them. The loops index several lists
        /// in parallel by i, so those lists must be empty when LoadHUD starts for entry i in each
        /// to belong to the same item.
        /// </summary>
        void LoadHUD()
        {
            fondoOcultadorCuandoNoJugando = new cObject2D(
                dBase,
                "otros/fondoOcultadorCuandoNoJugando",
                new Vector2(512, -384),
                new Vector2(1024, 768));

            animacionMenu = new c2DAnimation(
                dBase,
                "otros/fondoPrincipal_",
                15,
                new Vector2(512, -384),
                new Vector2(1024, 768));

            fondoGentlemStart = new cObject2D(
                dBase,
                "otros/fondoGentlemStart",
                new Vector2(512, -384),
                new Vector2(1024, 768));
            fondoGentlemStart.Fading = 0.0f;

            fondoFinDeJuego = new cObject2D(
                dBase,
                "otros/fondoFinDeJuego",
                new Vector2(512, -384),
                new Vector2(1024, 768));
            fondoFinDeJuego.Fading = 0.0f;

            fondoMenu = new cObject2D(
                dBase,
                "otros/fondoMenu",
                new Vector2(512, -384),
                new Vector2(1024, 768));

            // Five difficulty labels, otros/fondoDificultad_0 to _4, all placed at (200, -450);
            // they differ only in texture.
            for (int i = 0; i < 5; i++)
            {
                listaFondosDificultad.Add(new cObject2D(
                    dBase,
                    "otros/fondoDificultad_" + i.ToString(),
                    new Vector2(200,-450),
                    new Vector2(200,50)));
            }
            // Three option labels, textures numbered 1 to 3, each stepped 20 right and 110 down
            // from the last: (650, -265), (670, -375), (690, -485).
            for (int i = 0; i < 3; i++)
            {
                listaFondosOpcion.Add(new cObject2D(
                    dBase,
                    "otros/fondoOpcion_" + (i+1).ToString(),
                    new Vector2(650 + i*20, -265-(110 * i)),
                    new Vector2(300, 100)));
                listaFondosOpcion[i].rot = -0.2617994f; //-15 grados
                // Each option gets a four-point 2D spline: its rest position, then +10 on y, then
                // -10 on y, then rest again, with true passed only for the last point. This traces
                // a small bob around the label's start, and the same pattern is reused for the
                // stage and car thumbnails.
                listaSplinesFondosOpcion.Add(new cSpline());
                listaSplinesFondosOpcion[i].AddPoint2D(listaFondosOpcion[i].Position, false);
                listaSplinesFondosOpcion[i].AddPoint2D(listaFondosOpcion[i].Position + new Vector2(0, 10), false);
                listaSplinesFondosOpcion[i].AddPoint2D(listaFondosOpcion[i].Position + new Vector2(0, -10), false);
                listaSplinesFondosOpcion[i].AddPoint2D(listaFondosOpcion[i].Position, true);
            }
            
            fondoContenedorBarraTurbo = new cObject2D(
                dBase,
                "otros/fondoContenedorBarraTurbo",
                new Vector2(700, -650),
                new Vector2(400, 64));

            // The turbo bar copies the container's position and scale, so both images cover the
            // same rectangle.
            fondoBarraTurbo = new cObject2D(
                dBase,
                "otros/barraTurbo",
                fondoContenedorBarraTurbo.Position,
                fondoContenedorBarraTurbo.Scale);

            marcadorLives = new cCypher2D(
                dBase,
                new Vector2(220, -200),
                31 * Vector2.One,
                1);
            marcadorLives.SetValue(0);

            // Six letter sprites spelling INSANE are created at the origin and then laid out from
            // (560, -150) in steps of 24 on x: 560, 584, 608, 632, 656 and 680.
            Vector2 pos = new Vector2(560, -150);
            Vector2 escala = 40 * Vector2.One;
            listaFondosLetrasInsane.Add(new cObject2D(dBase, "otros/letra_i", Vector2.Zero, escala));
            listaFondosLetrasInsane.Add(new cObject2D(dBase, "otros/letra_n", Vector2.Zero, escala));
            listaFondosLetrasInsane.Add(new cObject2D(dBase, "otros/letra_s", Vector2.Zero, escala));
            listaFondosLetrasInsane.Add(new cObject2D(dBase, "otros/letra_a", Vector2.Zero, escala));
            listaFondosLetrasInsane.Add(new cObject2D(dBase, "otros/letra_n", Vector2.Zero, escala));
            listaFondosLetrasInsane.Add(new cObject2D(dBase, "otros/letra_e", Vector2.Zero, escala));
            for (int i = 0; i < listaFondosLetrasInsane.Count; i++)
            {
                listaFondosLetrasInsane[i].Position = pos + new Vector2(24 * i, 0);
            }
            
            // The stars icon reuses the letters' scale of 40; its counter sits at (370, -150),
            // just left of the icon's 387.
            fondoEstrellas = new cObject2D(
                dBase,
                "otros/fondoEstrellas",
                new Vector2(387, -150),
                escala);

            marcadorEstrellas = new cCypher2D(
                dBase,
                new Vector2(370, -150),
                31 * Vector2.One,
                1);
            marcadorEstrellas.SetValue(0);

            marcadorDistanciaRecorrida = new cCypher2D(
                dBase,
                new Vector2(840, -200),
                31 * Vector2.One,
                9);
            // This is the only counter in LoadHUD that sets tipoReposicionado; the others keep the
            // cCypher2D default.
            marcadorDistanciaRecorrida.tipoReposicionado = cCypher2D.cTipoReposicionado.left;
            marcadorDistanciaRecorrida.SetValue(0);

            fondoHudEnCarrera = new cObject2D(
                dBase,
                "otros/fondoHudEnCarrera",
                new Vector2(512, -384),
                new Vector2(1024, 768));

            representacionCocheHUD = new cObject2D(
                dBase,
                "otros/cocheEnHUD",
                cObject2D.POSICIONATOMARPORCULO2D,
                32 * Vector2.One);

            // The time-out and destroyed-car panels are 650 by 650 at the same (512, -384)
            // position as the full-screen layers.
            fondoTimeOut = new cObject2D(
                dBase,
                "otros/fondoTimeOut",
                new Vector2(512, -384),
                650 * Vector2.One);

            fondoCocheDestruido = new cObject2D(
                dBase,
                "otros/fondoCocheDestruido",
                new Vector2(512, -384),
                650 * Vector2.One);

            // The two stunt warnings share the spot (270, -650); only the second is set to Fading
            // 0.
            avisoPosibilidadDeAcrobacia1 = new cObject2D(
                dBase,
                "otros/avisoPosibilidadDeAcobracia_1",
                new Vector2(270, -650),
                new Vector2(260, 100));

            avisoPosibilidadDeAcrobacia2 = new cObject2D(
                dBase,
                "otros/avisoPosibilidadDeAcobracia_2",
                new Vector2(270, -650),
                new Vector2(260, 100));
            avisoPosibilidadDeAcrobacia2.Fading = 0.0f;

            fondoPurchase = new cObject2D(
                dBase,
                "otros/fondoPurchase",
                new Vector2(840, -580),
                new Vector2(200, 200));
            fondoPurchase.Fading = 0.0f;

            fondoPause = new cObject2D(
                dBase,
                "otros/fondoPause",
                new Vector2(512, -384),
                new Vector2(600, 600));
            fondoPause.Fading = 0.0f;

            fondoResumen = new cObject2D(
                dBase,
                "otros/fondoResumen",
                new Vector2(512, -384),
                new Vector2(1024, 768));
            fondoResumen.Fading = 0.0f;


            fondoSeleccionarCarrera = new cObject2D(
                dBase,
                "otros/fondoSeleccionarCarrera",
                new Vector2(512, -384),
                new Vector2(1024, 768));
            fondoSeleccionarCarrera.Fading = 0.0f;

            // Stage thumbnails form a 4 by 3 grid: columns at x 200, 350, 500 and 650 plus xOffset
            // (240 to 690), rows at y -250, -400 and -550. Textures are numbered down each column,
            // so list index i = 4 * row + column loads file 3 * column + row + 1. Index 5 (row 1,
            // column 1) loads fondoEscenario_5, and index 1 (row 0, column 1) loads
            // fondoEscenario_4.
            float xOffset = 40.0f;
            
            listaFondosEscenario.Add(new cObject2D(
                dBase,
                "fondosEscenario/fondoEscenario_1",
                new Vector2(200 + xOffset, -250),
                escalaFondosEscenarioSinSeleccionar));
            listaFondosEscenario.Add(new cObject2D(
                dBase,
                "fondosEscenario/fondoEscenario_4",
                new Vector2(350 + xOffset, -250),
                escalaFondosEscenarioSinSeleccionar));
            listaFondosEscenario.Add(new cObject2D(
                dBase,
                "fondosEscenario/fondoEscenario_7",
                new Vector2(500 + xOffset, -250),
                escalaFondosEscenarioSinSeleccionar));
            listaFondosEscenario.Add(new cObject2D(
                dBase,
                "fondosEscenario/fondoEscenario_10",
                new Vector2(650 + xOffset, -250),
                escalaFondosEscenarioSinSeleccionar));
            listaFondosEscenario.Add(new cObject2D(
                dBase,
                "fondosEscenario/fondoEscenario_2",
                new Vector2(200 + xOffset, -400),
                escalaFondosEscenarioSinSeleccionar));
            listaFondosEscenario.Add(new cObject2D(
                dBase,
                "fondosEscenario/fondoEscenario_5",
                new Vector2(350 + xOffset, -400),
                escalaFondosEscenarioSinSeleccionar));
            listaFondosEscenario.Add(new cObject2D(
                dBase,
                "fondosEscenario/fondoEscenario_8",
                new Vector2(500 + xOffset, -400),
                escalaFondosEscenarioSinSeleccionar));
            listaFondosEscenario.Add(new cObject2D(
                dBase,
                "fondosEscenario/fondoEscenario_11",
                new Vector2(650 + xOffset, -400),
                escalaFondosEscenarioSinSeleccionar));
            listaFondosEscenario.Add(new cObject2D(
                dBase,
                "fondosEscenario/fondoEscenario_3",
                new Vector2(200 + xOffset, -550),
                escalaFondosEscenarioSinSeleccionar));
            listaFondosEscenario.Add(new cObject2D(
                dBase,
                "fondosEscenario/fondoEscenario_6",
                new Vector2(350 + xOffset, -550),
                escalaFondosEscenarioSinSeleccionar));
            listaFondosEscenario.Add(new cObject2D(
                dBase,
                "fondosEscenario/fondoEscenario_9",
                new Vector2(500 + xOffset, -550),
                escalaFondosEscenarioSinSeleccionar));
            listaFondosEscenario.Add(new cObject2D(
                dBase,
                "fondosEscenario/fondoEscenario_12",
                new Vector2(650 + xOffset, -550),
                escalaFondosEscenarioSinSeleccionar));
            // For each thumbnail: set Fading 0, add its bob spline, and add an insane overlay and
            // a padlock overlay at the same position. listaFondosEscenario,
            // listaSplinesFondosEscenario, listaFondosEscenarioInsane and
            // listaCandadosFondosEscenario therefore share index i.
            for (int i = 0; i < listaFondosEscenario.Count; i++)
            {
                listaFondosEscenario[i].Fading = 0.0f;

                listaSplinesFondosEscenario.Add(new cSpline());
                listaSplinesFondosEscenario[i].AddPoint2D(listaFondosEscenario[i].Position, false);
                listaSplinesFondosEscenario[i].AddPoint2D(listaFondosEscenario[i].Position + new Vector2(0, 10), false);
                listaSplinesFondosEscenario[i].AddPoint2D(listaFondosEscenario[i].Position + new Vector2(0, -10), false);
                listaSplinesFondosEscenario[i].AddPoint2D(listaFondosEscenario[i].Position, true);

                listaFondosEscenarioInsane.Add(
                    new cObject2D(dBase,
                    "otros/fondoEscenarioInsane",
                    listaFondosEscenario[i].Position,
                    escalaFondosCocheSinSeleccionar));
                listaFondosEscenarioInsane[i].Fading = 0.0f;

                listaCandadosFondosEscenario.Add(
                    new cObject2D(dBase,
                    "otros/candado",
                    listaFondosEscenario[i].Position,
                    escalaFondosCocheSinSeleccionar));
                listaCandadosFondosEscenario[i].Fading = 0.0f;
            }

            fondoSeleccionarCoche = new cObject2D(
                dBase,
                "otros/fondoSeleccionarCoche",
                new Vector2(512, -384),
                new Vector2(1024, 768));
            fondoSeleccionarCoche.Fading = 0.0f;

            
            // Car thumbnails use the same 4 by 3 grid without xOffset, so they sit 40 left of the
            // stage thumbnails. The first digit of the suffix follows x and the second follows y:
            // "3_2" lands at (500, -400). The thirteenth car, "5_1", stands alone at (850, -395),
            // right of the grid.
            LoadFondoCoche("1_1", new Vector2(200, -250));
            LoadFondoCoche("2_1", new Vector2(350, -250));
            LoadFondoCoche("3_1", new Vector2(500, -250));
            LoadFondoCoche("4_1", new Vector2(650, -250));
            LoadFondoCoche("1_2", new Vector2(200, -400));
            LoadFondoCoche("2_2", new Vector2(350, -400));
            LoadFondoCoche("3_2", new Vector2(500, -400));
            LoadFondoCoche("4_2", new Vector2(650, -400));
            LoadFondoCoche("1_3", new Vector2(200, -550));
            LoadFondoCoche("2_3", new Vector2(350, -550));
            LoadFondoCoche("3_3", new Vector2(500, -550));
            LoadFondoCoche("4_3", new Vector2(650, -550));
            LoadFondoCoche("5_1", new Vector2(850, -395));
            // listaCandadosFondoCoche[i] is a valid index here because LoadFondoCoche appends to
            // both car lists together.
            for (int i = 0; i < listaFondosCoche.Count; i++)
            {
                listaFondosCoche[i].Fading = 0.0f;

                listaSplinesFondosCoche.Add(new cSpline());
                listaSplinesFondosCoche[i].AddPoint2D(listaFondosCoche[i].Position, false);
                listaSplinesFondosCoche[i].AddPoint2D(listaFondosCoche[i].Position + new Vector2(0, 10), false);
                listaSplinesFondosCoche[i].AddPoint2D(listaFondosCoche[i].Position + new Vector2(0, -10), false);
                listaSplinesFondosCoche[i].AddPoint2D(listaFondosCoche[i].Position, true);

                listaCandadosFondoCoche[i].Fading = 0.0f;
            }
            

            // The insert-gamepad layer is full-screen; the locked-in-demo and guest notices are
            // smaller squares (512 and 450) at the same position.
            fondoInsertGamepad = new cObject2D(
                dBase,
                "otros/fondoInsertGamepad",
                new Vector2(512, -384),
                new Vector2(1024, 768));
            fondoInsertGamepad.Fading = 0.0f;

            fondoLockedInDemo = new cObject2D(
                dBase,
                "otros/fondoLockedInDemo",
                new Vector2(512, -384),
                new Vector2(512, 512));
            fondoLockedInDemo.Fading = 0.0f;

            fondoEresUnGuest = new cObject2D(
                dBase,
                "otros/fondoEresUnGuest",
                new Vector2(512, -384),
                new Vector2(450, 450));
            fondoEresUnGuest.Fading = 0.0f;

            // Local and global highscore counters sit at either end of the y -150 row (x 200 and
            // 840), with the time counter at x 505 between them.
            marcadorHighscoreLocal = new cCypher2D(
                dBase,
                new Vector2(200, -150),
                31 * Vector2.One,
                9);
            marcadorHighscoreLocal.SetValue(0);

            marcadorHighscoreGlobal = new cCypher2D(
                dBase,
                new Vector2(840, -150),
                31 * Vector2.One,
                9);
            marcadorHighscoreGlobal.SetValue(0);

            marcadorTiempoParaAcabarCircuito = new cCypher2D(
                dBase,
                new Vector2(505, -150),
                31 * Vector2.One,
                6);
            marcadorTiempoParaAcabarCircuito.SetValue(0);

            // The credits and highscores pages are placed symmetrically, 1500 units left and right
            // of the x = 512 used by the on-screen layers: -1024 + 36 = -988 and 2048 - 36 = 2012.
            fondoCreditos = new cObject2D(
                dBase,
                "otros/fondoCreditos",
                new Vector2(-1024 + 36, -384),
                new Vector2(1024, 768));

            fondoHighscores = new cObject2D(
                dBase,
                "otros/fondoHighscores",
                new Vector2(2048 - 36, -384),
                new Vector2(1024, 768));

            // Track names in list order: four locations cycling through variants A, B and C, then
            // Insane Highway at index 12. These positions match listaMusicasCarrera in
            // LoadMusicAndSound, where 12 is the entry HiloGestionMusicas picks for survivor.
            listaNombrePistas.Add("Sunset Beach A");
            listaNombrePistas.Add("Ice Road A");
            listaNombrePistas.Add("Panda Way A");
            listaNombrePistas.Add("Cactus Land A");
            listaNombrePistas.Add("Sunset Beach B");
            listaNombrePistas.Add("Ice Road B");
            listaNombrePistas.Add("Panda Way B");
            listaNombrePistas.Add("Cactus Land B");
            listaNombrePistas.Add("Sunset Beach C");
            listaNombrePistas.Add("Ice Road C");
            listaNombrePistas.Add("Panda Way C");
            listaNombrePistas.Add("Cactus Land C");
            listaNombrePistas.Add("Insane Highway");
            
            avatarMenu = new cAvatarMenu(dBase);
        }
        /// <summary>
        /// Appends one car thumbnail and its locked variant (the same texture name with off_
        /// inserted) at the same position and scale. This keeps listaFondosCoche and
        /// listaCandadosFondoCoche equal in length and aligned by index, which the loop in LoadHUD
        /// relies on.
        /// </summary>
        void LoadFondoCoche(string sufix, Vector2 pos)
        {            
            listaFondosCoche.Add(
                        new cObject2D(dBase,
                        "fondosCoche/fondoCoche_" + sufix,
                        pos,
                        escalaFondosCocheSinSeleccionar));
            listaCandadosFondoCoche.Add(
                        new cObject2D(dBase,
                        "fondosCoche/fondoCoche_off_" + sufix,
                        pos,
                        escalaFondosCocheSinSeleccionar));
        }
    }
}
