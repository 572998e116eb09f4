/*
 * Loads the game's content, first in one pass and then in timed stages, and places the track's
 * pickups and obstacles. LoadContent builds the text writers, first input snapshots, render
 * targets, effects and bloom. LoadAssets is called repeatedly and steps a state machine through
 * track parts, cars, music, HUD and avatars, one stage each time a countdown reaches zero, until
 * it reports completion. The track setup creates letter and star pickups, each paired by index
 * with a stored position and a particle emitter, plus a pool of obstacles.
 * CalcularPosicionesDeTodosLosObjetosEnPista precomputes positions for a match,
 * PosicionarTodosLosObjetosEnPista copies them onto the entities, and
 * GestionarEstrellasYLetrasEnPista animates the pickups and collects them.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using AvatarCar;
using JigLibX.Geometry;
using JigLibX.Physics;
using JigLibX.Collision;
using JigLibX.Math;
using JigLibX.Vehicles;
using JigLibX.Utils;

namespace AvatarCar
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public partial class AvatarCar : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// Builds the objects the staged loader and renderer need before LoadAssets runs: text
        /// writers, input snapshots, render targets, the stereo and combine effects, the stereo
        /// scene entity and bloom.
        /// </summary>
        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(graphics.GraphicsDevice);

            manejadorDeTextoResumen = new cTextWriter(dBase,
                new Vector2(180, -240), cTextWriter.cSize.z_40);
            manejadorDeTextoResumen.C1 = Color.Black;
            manejadorDeTextoResumen.C2 = Color.White;
            manejadorDeTextoResumen.Fading = 0.0f;

            // Both highscore writers are given the same position, size and colours, so they start
            // out identical.
            manejadorDeTextoHighscoresA = new cTextWriter(dBase,
                new Vector2(1730, -195), cTextWriter.cSize.z_18);
            manejadorDeTextoHighscoresA.C1 = Color.White;
            manejadorDeTextoHighscoresA.C2 = Color.Black;
            manejadorDeTextoHighscoresB = new cTextWriter(dBase,
                new Vector2(1730, -195), cTextWriter.cSize.z_18);
            manejadorDeTextoHighscoresB.C1 = Color.White;
            manejadorDeTextoHighscoresB.C2 = Color.Black;
            manejadorDeTextoDebug = new cTextWriter(dBase,
                new Vector2(220, -370), cTextWriter.cSize.z_24);

            // Stores a first snapshot of each input device in the state fields, so the fields hold
            // real device state from the start.
            gamepadState = GamePad.GetState(PlayerIndex.One);
            keyState = Keyboard.GetState();
            mouseState = Mouse.GetState();

            // dBase loads its own content here, before the render targets below read dBase.game
            // and dBase.pp.
            dBase.LoadContent();

            // All three render targets take the back buffer's width, height and multisample type
            // and quality from dBase.pp, with one mip level and Color format, so they match the
            // back buffer in size and sampling.
            renderTargetEspecial = new RenderTarget2D(dBase.game.GraphicsDevice,
                dBase.pp.BackBufferWidth, dBase.pp.BackBufferHeight, 1,
                    SurfaceFormat.Color,
                    dBase.pp.MultiSampleType, dBase.pp.MultiSampleQuality);
            renderTarget1 = new RenderTarget2D(dBase.game.GraphicsDevice,
                    dBase.pp.BackBufferWidth, dBase.pp.BackBufferHeight, 1,
                    SurfaceFormat.Color,
                    dBase.pp.MultiSampleType, dBase.pp.MultiSampleQuality);
            renderTarget2 = new RenderTarget2D(dBase.game.GraphicsDevice,
                dBase.pp.BackBufferWidth, dBase.pp.BackBufferHeight, 1,
                SurfaceFormat.Color,
                    dBase.pp.MultiSampleType, dBase.pp.MultiSampleQuality);

            spriteBatch = new SpriteBatch(dBase.game.GraphicsDevice);
            // Both effects come through the game's content manager by asset path, so the paths
            // must match the built content.
            stereo = dBase.game.Content.Load<Effect>("Effects/StereoMode");
            combine = dBase.game.Content.Load<Effect>("Effects/Combine");
            // A scene entity with no scene type and no physics, drawn in the stereo render mode.
            stereoScene = new Entity(dBase, Entity.cTipoEscena.te_ninguna,
                Entity.cTipoFisica.f_noFisica, "Otros/stereoScene", cTipoRender.stereo);

            bloom = new BloomComponent(dBase);

            base.LoadContent();
        }

        /// <summary>
        /// Staged loader, called repeatedly with the frame's time. Each call handles only the
        /// current state: when the countdown reads zero it is rearmed to tiempoEntreCargas, that
        /// stage's loaders run, the state advances and the status text is set for the next stage.
        /// The countdown is updated on every call whether or not a stage ran. It returns true only
        /// from finalizado, after one more countdown expiry, so the caller must keep calling until
        /// it gets true. From scene_a that takes nine expiries: eight loading stages and the final
        /// wait.
        /// </summary>
        private bool LoadAssets(GameTime gameTime)
        {
            switch(estadosDeCarga)
            {
                case cEstadosDeCarga.scene_a:
                    {
                        if (temporizadorEntreCargas.GetZero())
                        {
                            // The menu music is created and started in the first stage, before any
                            // track part loads, so it keeps playing through the later stages.
                            musicaMenuPrincipal = new cSound(dBase, "musicaMenuPrincipal");
                            musicaMenuPrincipal.Play();
                            // Rearming before the stage's loading work means the next stage waits
                            // a full interval after this one.
                            temporizadorEntreCargas.ActualTime = tiempoEntreCargas;
                            LoadPistasParte_A();
                            estadosDeCarga = cEstadosDeCarga.scene_b;
                            // The text is set after the stage has loaded, so it names the stage
                            // that will run on the next expiry.
                            manejadorDeTextoEstadosCarga.Text = "LOADING... SCENE BASE";
                        }
                        temporizadorEntreCargas.Update(gameTime);

                        break;
                    }
                case cEstadosDeCarga.scene_b:
                    {
                        if (temporizadorEntreCargas.GetZero())
                        {
                            temporizadorEntreCargas.ActualTime = tiempoEntreCargas;
                            LoadPistasParte_B();
                            estadosDeCarga = cEstadosDeCarga.scene_c;
                            manejadorDeTextoEstadosCarga.Text = "LOADING... SCENE PHYSICS";
                        }
                        temporizadorEntreCargas.Update(gameTime);

                        break;
                    }
                case cEstadosDeCarga.scene_c:
                    {
                        if (temporizadorEntreCargas.GetZero())
                        {
                            temporizadorEntreCargas.ActualTime = tiempoEntreCargas;
                            LoadPistasParte_C();
                            estadosDeCarga = cEstadosDeCarga.scene_d;
                            manejadorDeTextoEstadosCarga.Text =
                                "LOADING... SCENE ASSETS";
                        }
                        temporizadorEntreCargas.Update(gameTime);

                        break;
                    }
                case cEstadosDeCarga.scene_d:
                    {
                        if (temporizadorEntreCargas.GetZero())
                        {
                            temporizadorEntreCargas.ActualTime = tiempoEntreCargas;
                            LoadPistasParte_D();
                            estadosDeCarga = cEstadosDeCarga.cars;
                            manejadorDeTextoEstadosCarga.Text =
                                "LOADING... CARS";
                        }
                        temporizadorEntreCargas.Update(gameTime);

                        break;
                    }
                case cEstadosDeCarga.cars:
                    {
                        if (temporizadorEntreCargas.GetZero())
                        {
                            temporizadorEntreCargas.ActualTime = tiempoEntreCargas;
                            LoadCars();
                            estadosDeCarga = cEstadosDeCarga.music;
                            manejadorDeTextoEstadosCarga.Text =
                                "LOADING... MUSIC";
                        }
                        temporizadorEntreCargas.Update(gameTime);

                        break;
                    }
                case cEstadosDeCarga.music:
                    {
                        if (temporizadorEntreCargas.GetZero())
                        {
                            temporizadorEntreCargas.ActualTime = tiempoEntreCargas;
                            LoadMusicAndSound();
                            estadosDeCarga = cEstadosDeCarga.hud;
                            manejadorDeTextoEstadosCarga.Text =
                                "LOADING... HUD";
                        }
                        temporizadorEntreCargas.Update(gameTime);

                        break;
                    }
                case cEstadosDeCarga.hud:
                    {
                        if (temporizadorEntreCargas.GetZero())
                        {
                            temporizadorEntreCargas.ActualTime = tiempoEntreCargas;
                            LoadHUD();
                            estadosDeCarga = cEstadosDeCarga.avatars;
                            manejadorDeTextoEstadosCarga.Text =
                                "LOADING... AVATARS";
                        }
                        temporizadorEntreCargas.Update(gameTime);

                        break;
                    }
                case cEstadosDeCarga.avatars:
                    {
                        if (temporizadorEntreCargas.GetZero())
                        {
                            temporizadorEntreCargas.ActualTime = tiempoEntreCargas;
                            // Camera, lights and shadows, then avatars load in this order within
                            // one stage.
                            LoadCamera();
                            LoadLightsAndShadows();
                            LoadAvatars();
                            estadosDeCarga = cEstadosDeCarga.finalizado;
                            manejadorDeTextoEstadosCarga.Text =
                                "LOADING FINISHED";
                            // The base class's LoadContent runs again here, once the last loading
                            // stage is done.
                            base.LoadContent();
                        }
                        temporizadorEntreCargas.Update(gameTime);

                        break;
                    }
                case cEstadosDeCarga.finalizado:
                    {
                        // The finished state waits one more interval before reporting completion,
                        // so "LOADING FINISHED" stays on screen for tiempoEntreCargas.
                        if (temporizadorEntreCargas.GetZero()) return true;
                        temporizadorEntreCargas.Update(gameTime);

                        break;
                    }
                default: break;
            }

            // Every stage that ran this call, and every call that was still waiting, reports not
            // finished.
            return false;
        }

        /// <summary>
        /// First track stage: creates the section definitions, checkpoint line, day and night
        /// skyboxes, letter and star pickups with their emitters, lens flare, moon, water plane and
        /// start and finish lines, then the first scenery.
        /// </summary>
        private void LoadPistasParte_A()
        {
            // One section definition per level section; CalcularPosicionesDeTodosLosObjetosEnPista
            // later indexes them by section number and PosicionarTodosLosObjetosEnPista by
            // ultimoCheckpointRegistrado.
            for (int i = 0; i < MAX_DEFINICIONES_SECCION_NIVEL; i++)
            {
                listaDefinicionesSeccionNivel.Add(new cDefinicionSeccionNivel(dBase));
            }

            lineaCheckpoint = new Entity(dBase, Entity.cTipoEscena.te_simple,
                Entity.cTipoFisica.f_noFisica, "Otros/checkpoint_a", cTipoRender.shadows);
            lineaCheckpoint.Position = new Vector3(2500, 10, 0);
            skyboxDeDia = new Entity(dBase, Entity.cTipoEscena.te_fondo,
                Entity.cTipoFisica.f_noFisica, "Otros/skyboxDeDia", cTipoRender.normalAlpha);
            skyboxDeDia.Position = new Vector3(0, -10, 0);
            skyboxDeDia.Fading = 0.0f; 
            skyboxDeNoche = new Entity(dBase, Entity.cTipoEscena.te_fondo,
                Entity.cTipoFisica.f_noFisica, "Otros/skyboxDeNoche", cTipoRender.normalAlpha);
            skyboxDeNoche.Position = new Vector3(0, -10, 0);


            // Six letter entities in the order i, n, s, a, n, e; the pickup switch in
            // GestionarEstrellasYLetrasEnPista picks the onomatopoeia by this index, so the two
            // must stay in step.
            listaLetrasInsane.Add(new Entity(dBase, Entity.cTipoEscena.te_simple,
                Entity.cTipoFisica.f_noFisica, "Otros/letra_i", cTipoRender.shadows));
            listaLetrasInsane.Add(new Entity(dBase, Entity.cTipoEscena.te_simple,
                Entity.cTipoFisica.f_noFisica, "Otros/letra_n", cTipoRender.shadows));
            listaLetrasInsane.Add(new Entity(dBase, Entity.cTipoEscena.te_simple,
                Entity.cTipoFisica.f_noFisica, "Otros/letra_s", cTipoRender.shadows));
            listaLetrasInsane.Add(new Entity(dBase, Entity.cTipoEscena.te_simple,
                Entity.cTipoFisica.f_noFisica, "Otros/letra_a", cTipoRender.shadows));
            listaLetrasInsane.Add(new Entity(dBase, Entity.cTipoEscena.te_simple,
                Entity.cTipoFisica.f_noFisica, "Otros/letra_n", cTipoRender.shadows));
            listaLetrasInsane.Add(new Entity(dBase, Entity.cTipoEscena.te_simple,
                Entity.cTipoFisica.f_noFisica, "Otros/letra_e", cTipoRender.shadows));

            // Each letter is parked at Entity.POSICIONATOMARPORCULO and gets a stored position and
            // a particle emitter at the same index; the emitter is initialised, enabled and
            // registered in dBase.particleList. Later code reads these three lists with one shared
            // index.
            for (int j = 0; j < listaLetrasInsane.Count; j++)
            {
                listaLetrasInsane[j].Position = Entity.POSICIONATOMARPORCULO;
                listaPosicionesLetrasInsane.Add(Entity.POSICIONATOMARPORCULO);
                listaHumoEstrelladoLetras.Add(new Particle3DSample.HumoEstrelladoLetras(dBase));
                listaHumoEstrelladoLetras[j].Initialize();
                listaHumoEstrelladoLetras[j].Enabled = true;
                dBase.particleList.Add(listaHumoEstrelladoLetras[j]);
            }

            // NUM_ESTRELLAS stars are set up the same way as the letters: entity, stored position
            // and registered emitter share the index j.
            for (int j = 0; j < NUM_ESTRELLAS; j++)
            {
                listaEstrellas.Add(new Entity(dBase, Entity.cTipoEscena.te_simple,
                    Entity.cTipoFisica.f_noFisica, "Otros/estrella", cTipoRender.shadows));
                listaEstrellas[j].Position = Entity.POSICIONATOMARPORCULO;
                listaPosicionesEstrellasEnRace.Add(Entity.POSICIONATOMARPORCULO);
                listaHumoEstrelladoEstrellas.Add(new Particle3DSample.HumoEstrelladoEstrellas(dBase));
                listaHumoEstrelladoEstrellas[j].Initialize();
                listaHumoEstrelladoEstrellas[j].Enabled = true;
                dBase.particleList.Add(listaHumoEstrelladoEstrellas[j]);
            }

            lensFlare = new cLensFlare(dBase);
            luna = new cLuna(dBase);
            planoAgua = new cWaterTipeA(dBase, new Vector3(0, 0, 0),
                new Vector3(10000, 0, 10000));
            planoAgua.Enable = true;
            // Start and finish lines use the same model, placed at X 20 and X 9500 at the same
            // height.
            lineaSalida_a = new Entity(dBase, Entity.cTipoEscena.te_simple,
                Entity.cTipoFisica.f_noFisica, "Otros/lineaSalida_a", cTipoRender.shadows);
            lineaSalida_a.Position = new Vector3(20f, 10.6f, 0);
            lineaLlegada_a = new Entity(dBase, Entity.cTipoEscena.te_simple,
                Entity.cTipoFisica.f_noFisica, "Otros/lineaSalida_a", cTipoRender.shadows);
            lineaLlegada_a.Position = new Vector3(9500, 10.6f, 0);

            LoadEscenarios_A();
        }

        /// <summary>
        /// Second track stage: loads only the second scenery.
        /// </summary>
        private void LoadPistasParte_B()
        {
            LoadEscenarios_B();
        }

        /// <summary>
        /// Third track stage: loads only the third scenery.
        /// </summary>
        private void LoadPistasParte_C()
        {
            LoadEscenarios_C();
        }

        /// <summary>
        /// Last track stage: the remaining sceneries, the survivor scenery, the obstacle pool and
        /// the lighting spline, then ActivarEscenarioActual, which therefore runs only after every
        /// scenery and obstacle has been loaded.
        /// </summary>
        private void LoadPistasParte_D()
        {
            LoadEscenarios_D();
            LoadEscenarioSurvivor();
            LoadObstaculos();

            // Lighting spline of six 2D points; the four marked false carry the day comment and
            // the two marked true the night comment.
            splineIluminacion = new cSpline();
            
            splineIluminacion.AddPoint2D(new Vector2(0, 0), false); //día
            splineIluminacion.AddPoint2D(new Vector2(1, 0), false); //día
            splineIluminacion.AddPoint2D(new Vector2(1, 0), false); //día
            splineIluminacion.AddPoint2D(new Vector2(1, 0), false); //día
            
            splineIluminacion.AddPoint2D(new Vector2(0, 0), true); //noche
            splineIluminacion.AddPoint2D(new Vector2(0, 0), true); //noche

            ActivarEscenarioActual();
        }

        /// <summary>
        /// Across the four LoadEscenarios methods twelve sceneries load: escenario_1 to escenario_4
        /// for each of groups 1, 2 and 3. The first cProbabilidadNivel argument counts 0 to 11 in
        /// load order, and in every call its other four numbers add up to 100.
        /// </summary>
        private void LoadEscenarios_A()
        {
            LoadNewScenery(false, false, "escenario_1", 1, new cProbabilidadNivel(0, 15, 60, 20, 5), Vector3.Zero, 0f, 40, 60);
        }

        private void LoadEscenarios_B()
        {
            LoadNewScenery(false, false, "escenario_2", 1, new cProbabilidadNivel(1, 25, 50, 20, 5),
                new Vector3(0, -999999, 0), 1f, 40, 60);
        }

        private void LoadEscenarios_C()
        {
            LoadNewScenery(false, false, "escenario_3", 1, new cProbabilidadNivel(2, 25, 45, 20, 10),
                new Vector3(0, -999999, 0), 0f, 40, 60);
        }

        private void LoadEscenarios_D()
        {
            LoadNewScenery(false, false, "escenario_4", 1, new cProbabilidadNivel(3, 25, 45, 20, 10),
                new Vector3(0, -999999, 0), 1f, 40, 60);
            // Group 2 repeats the four sceneries with 30 and 50 as the last two arguments; group 3
            // below uses 20 and 40, against 40 and 60 in group 1. Only escenario_1 is placed at
            // Vector3.Zero, and the float argument alternates between 0 and 1.
            LoadNewScenery(false, false, "escenario_1", 2, new cProbabilidadNivel(4, 10, 40, 30, 20), Vector3.Zero, 1f, 30, 50);
            LoadNewScenery(false, false, "escenario_2", 2, new cProbabilidadNivel(5, 15, 35, 30, 20),
                new Vector3(0, -999999, 0), 0f, 30, 50);
            LoadNewScenery(false, false, "escenario_3", 2, new cProbabilidadNivel(6, 20, 25, 30, 25),
                new Vector3(0, -999999, 0), 1f, 30, 50);
            LoadNewScenery(false, false, "escenario_4", 2, new cProbabilidadNivel(7, 20, 25, 30, 25),
                new Vector3(0, -999999, 0), 0f, 30, 50);
            LoadNewScenery(false, false, "escenario_1", 3, new cProbabilidadNivel(8, 30, 15, 20, 35), Vector3.Zero, 0f, 20, 40);
            LoadNewScenery(false, false, "escenario_2", 3, new cProbabilidadNivel(9, 30, 15, 20, 35), 
                new Vector3(0, -999999, 0), 1f, 20, 40);
            LoadNewScenery(false, false, "escenario_3", 3, new cProbabilidadNivel(10, 30, 10, 20, 40),
                new Vector3(0, -999999, 0), 0f, 20, 40);
            LoadNewScenery(false, false, "escenario_4", 3, new cProbabilidadNivel(11, 30, 10, 20, 40),
                new Vector3(0, -999999, 0), 1f, 20, 40);
        }

        /// <summary>
        /// Fills the obstacle pool with MAX_OBSTACULOS_SECCION_NIVEL obstacles, each given the
        /// list's count at creation, which is its own index when the list starts empty.
        /// </summary>
        private void LoadObstaculos()
        {
            for (int i = 0; i < MAX_OBSTACULOS_SECCION_NIVEL; i++)
            {
                listaObstaculos.Add(new cObstaculo(dBase, listaObstaculos.Count));
            }
        }

        /// <summary>
        /// Finds the terrain point under pos: only the shared segment's origin is moved, to 1000
        /// above pos, and the rest of the segment stays as it was. The physics collision system is
        /// then queried with the terrain predicate, and the hit point is returned. skinTerreno is
        /// overwritten with the skin that was hit.
        /// </summary>
        private Vector3 ObtenerPosicionTerrenoEnCoordenadaConcreta(Vector3 pos)
        {
            rayoParaDetectarTerreno.Origin = pos + new Vector3(0, 1000, 0);
            float colFraccion; Vector3 colPunto; Vector3 colNormal;

            dBase.manejadorFisica.CollisionSystem.SegmentIntersect(out colFraccion,
                out skinTerreno, out colPunto, out colNormal,
                rayoParaDetectarTerreno, predicadoParaDetectarTerreno);

            return colPunto;
        }

        /// <summary>
        /// Picks a random X, Z on the track and drops it onto the terrain. Random.Next excludes its
        /// upper bound, so Z runs from -10 to 9 for letters and from -40 to 39 otherwise.
        /// </summary>
        private Vector3 ObtenerPosicionAleatoriaEnZonasSeguras(bool paraLetras)
        {
            Vector3 pos = Vector3.Zero;
            if (paraLetras)
                pos.Z = -10
                    + dBase.random.Next(0, 20);
            else
                pos.Z = -40
                    + dBase.random.Next(0, 80);

            // On tracks 9 and above, Next(0, 75) splits into three equal bands: below 25 gives X
            // 2000 to 2999, below 50 gives 4500 to 5399, otherwise 7000 to 7999. For example, a
            // roll of 60 places the pickup between 7000 and 7999.
            if (dBase.indicePistaSeleccionadaActual >= 9)
            {
                float porcentaje = dBase.random.Next(0, 75);
                if (porcentaje < 25)
                    pos.X = dBase.random.Next(2000, 3000);
                else if (porcentaje < 50)
                    pos.X = dBase.random.Next(4500, 5400);
                else
                    pos.X = dBase.random.Next(7000, 8000);
            }
            else if (dBase.indicePistaSeleccionadaActual >= 5)
            {
                // On tracks 5 to 8, Next(0, 50) is always below 50, so X lands in 2000 to 2799 or
                // 4500 to 5399 with equal chance.
                float porcentaje = dBase.random.Next(0, 50);
                if (porcentaje < 25)
                    pos.X = dBase.random.Next(2000, 2800);
                else if (porcentaje < 50)
                    pos.X = dBase.random.Next(4500, 5400);
            }
            else pos.X = dBase.random.Next(2000, 2900);

            return ObtenerPosicionTerrenoEnCoordenadaConcreta(pos);
        }

        /// <summary>
        /// Precomputes one match's layout from tipoPartida: stored positions for stars and letters,
        /// a type for each obstacle and obstacle positions for every section definition. Nothing
        /// moves yet; PosicionarTodosLosObjetosEnPista applies these values. Each section
        /// definition must have at least as many obstacle slots as there are obstacles.
        /// </summary>
        private void CalcularPosicionesDeTodosLosObjetosEnPista()
        {
            // SE COLOCAN LAS ESTRELLAS
            for (int i = 0; i < listaEstrellas.Count; i++)
            {
                switch (tipoPartida)
                {
                    case cTipoPartida.race:

                        // In race mode each star sits in a safe zone at terrain height plus 4 or
                        // 5, since Next(4, 6) excludes 6; in survivor mode it is parked.
                        listaPosicionesEstrellasEnRace[i] =
                            ObtenerPosicionAleatoriaEnZonasSeguras(false) + new Vector3(0, dBase.random.Next(4, 6), 0);
                        break;

                    case cTipoPartida.survivor:
                        listaPosicionesEstrellasEnRace[i] = Entity.POSICIONATOMARPORCULO;
                        break;
                }
            }

            // SE COLOCAN LAS LETRAS
            for (int i = 0; i < listaLetrasInsane.Count; i++)
            {
                switch (tipoPartida)
                {
                    case cTipoPartida.race:

                        // Letters get the narrower Z range of the safe-zone picker and the same 4
                        // or 5 lift.
                        listaPosicionesLetrasInsane[i] =
                            ObtenerPosicionAleatoriaEnZonasSeguras(true) + new Vector3(0, dBase.random.Next(4, 6), 0);
                        break;

                    case cTipoPartida.survivor:
                        listaPosicionesLetrasInsane[i] = Entity.POSICIONATOMARPORCULO;
                        break;
                }
            }


            // SE COLOCAN LOS OBJETOS
            for (int i = 0; i < listaObstaculos.Count; i++)
            {
                switch (tipoPartida)
                {
                    case cTipoPartida.race:

                        // In race mode an obstacle's type follows the probabilities stored for the
                        // selected track index.
                        listaObstaculos[i].ObtenerAleatorioEnBaseAprobabilidadYDificultad(
                            listaProbabilidadesNivel[dBase.indicePistaSeleccionadaActual]);
                        break;

                    case cTipoPartida.survivor:

                        // In survivor mode a roll from 0 up to
                        // DISTANCIA_MINIMA_RESPECTO_A_CHECKPOINTS minus 1 picks the easy set below
                        // 20, the normal set below 40 and the hard set otherwise.
                        float posOx = dBase.random.Next(0, DISTANCIA_MINIMA_RESPECTO_A_CHECKPOINTS);
                        if (posOx < 20)
                            listaObstaculos[i].ObtenerAleatorioEnBaseAprobabilidadYDificultad(
                                probabilidadesNivelSurvivorFacil);
                        else if (posOx < 40)
                            listaObstaculos[i].ObtenerAleatorioEnBaseAprobabilidadYDificultad(
                                probabilidadesNivelSurvivorNormal);
                        else
                            listaObstaculos[i].ObtenerAleatorioEnBaseAprobabilidadYDificultad(
                                probabilidadesNivelSurvivorDificil);

                        break;
                }
            }





            // Resets every slot of every section to X -100000 minus the section number times
            // DISTANCIA_ENTRE_CHECKPOINTS_SURVIVOR, Y -1000000, so any slot the placement loops
            // below leave unset keeps that far-off value.
            for (int o = 0; o < listaDefinicionesSeccionNivel.Count; o++)
            {
                for (int p = 0; p < listaObstaculos.Count; p++)
                {
                    listaDefinicionesSeccionNivel[o].listaPosicionesObstaculos[p] =
                        new Vector3(-100000 - (o * DISTANCIA_ENTRE_CHECKPOINTS_SURVIVOR), -1000000, 0);
                }
            }

            switch (tipoPartida)
            {
                case cTipoPartida.race:
                    {
                        // Race layout: obstacles are laid along X from
                        // DISTANCIA_MINIMA_RESPECTO_A_CHECKPOINTS, each step adding the obstacle's
                        // DistanciaSeguridad, at Y 0 and a random Z from -40 to 39. A slot is
                        // filled before the limit is checked, so the obstacle whose step crosses
                        // 1900 is still placed. With a start of 100 and steps of 300 it fills X
                        // 100, 400 and so on up to 1900, which is seven obstacles.
                        int minimoPuntoEstrellaObjeto = 100; int pos_x = DISTANCIA_MINIMA_RESPECTO_A_CHECKPOINTS;
                        for (int i = 0; i < listaObstaculos.Count; i++)
                        {
                            listaDefinicionesSeccionNivel[0].listaPosicionesObstaculos[i] =
                                new Vector3(pos_x, 0, -40 + dBase.random.Next(
                                0, 80));
                            pos_x += listaObstaculos[i].DistanciaSeguridad;
                            if (pos_x > 2000 - minimoPuntoEstrellaObjeto)
                                break;
                        }

                        // Track 4 and above adds section 1 from X 3130 up to past 4400; track 8
                        // and above also adds section 2 from 5630 up to past 6900 and section 3
                        // from 8130 up to past 9200.
                        if (dBase.indicePistaSeleccionadaActual >= 4)
                        {
                            int pos_x2 = 3130;
                            for (int i = 0; i < listaObstaculos.Count; i++)
                            {
                                listaDefinicionesSeccionNivel[1].listaPosicionesObstaculos[i] =
                                    new Vector3(pos_x2, 0, -40 + dBase.random.Next(
                                    0, 80));
                                pos_x2 += listaObstaculos[i].DistanciaSeguridad;
                                if (pos_x2 > 4500 - minimoPuntoEstrellaObjeto)
                                    break;
                            }

                            if (dBase.indicePistaSeleccionadaActual >= 8)
                            {
                                int pos_x3 = 5630;
                                for (int i = 0; i < listaObstaculos.Count; i++)
                                {
                                    listaDefinicionesSeccionNivel[2].listaPosicionesObstaculos[i] =
                                        new Vector3(pos_x3, 0, -40 + dBase.random.Next(
                                        0, 80));
                                    pos_x3 += listaObstaculos[i].DistanciaSeguridad;
                                    if (pos_x3 > 7000 - minimoPuntoEstrellaObjeto)
                                        break;
                                }
                                int pos_x4 = 8130;
                                for (int i = 0; i < listaObstaculos.Count; i++)
                                {
                                    listaDefinicionesSeccionNivel[3].listaPosicionesObstaculos[i] =
                                        new Vector3(pos_x4, 0, -40 + dBase.random.Next(
                                        0, 80));
                                    pos_x4 += listaObstaculos[i].DistanciaSeguridad;
                                    // return leaves the method here, with the same effect as
                                    // break, since nothing follows the switch.
                                    if (pos_x4 > 9300 - minimoPuntoEstrellaObjeto)
                                        return;
                                }
                            }
                        }

                        break;
                    }
                case cTipoPartida.survivor:
                    {
                        // Survivor layout: every section o starts at
                        // DISTANCIA_ENTRE_CHECKPOINTS_SURVIVOR times o plus
                        // DISTANCIA_MINIMA_RESPECTO_A_CHECKPOINTS and fills slots until X passes
                        // 100 short of the next section's start.
                        for (int o = 0; o < MAX_DEFINICIONES_SECCION_NIVEL; o++)
                        {
                            int minimoPuntoEstrellaObjeto = 100; int pos_x = DISTANCIA_ENTRE_CHECKPOINTS_SURVIVOR * o + DISTANCIA_MINIMA_RESPECTO_A_CHECKPOINTS;
                            for (int i = 0; i < listaObstaculos.Count; i++)
                            {
                                listaDefinicionesSeccionNivel[o].listaPosicionesObstaculos[i] =
                                    new Vector3(pos_x, 0, -40 + 
                                    dBase.random.Next(0, 80));
                                pos_x += listaObstaculos[i].DistanciaSeguridad;
                                if (pos_x > DISTANCIA_ENTRE_CHECKPOINTS_SURVIVOR*(o+1) - minimoPuntoEstrellaObjeto)
                                    break;
                            }
                        }
   
                        break;
                    }
            }
        }

        /// <summary>
        /// Hides the particle emitters of every letter and every star.
        /// </summary>
        private void HacerDesaparecerParticulasEstrellasYLetras(GameTime gameTime, bool enModoRace)
        {
            for (int i = 0; i < listaLetrasInsane.Count; i++)
            {
                listaHumoEstrelladoLetras[i].Visible = false;
            }
            for (int i = 0; i < listaEstrellas.Count; i++)
            {
                listaHumoEstrelladoEstrellas[i].Visible = false;
            }
        }

        /// <summary>
        /// Per-frame pickup handling. In race mode each letter emits a particle at its position,
        /// spins about Y by the elapsed milliseconds divided by 40, for example 0.4 rad in a 16 ms
        /// frame, wrapping to 0 past 2π, and is collected when the car comes within 18 units. Stars
        /// get the same treatment in every mode.
        /// </summary>
        private void GestionarEstrellasYLetrasEnPista(GameTime gameTime, bool enModoRace)
        {
            if (enModoRace)
            {
                for (int i = 0; i < listaLetrasInsane.Count; i++)
                {
                    listaHumoEstrelladoLetras[i].Visible = true;
                    listaHumoEstrelladoLetras[i].SetCamera(Camera.ViewMatrix, Camera.ProjectionMatrix);
                    listaHumoEstrelladoLetras[i].AddParticle(listaLetrasInsane[i].Position,
                        Vector3.Zero);
                    // ANIMACIÓN
                    Vector3 rot = listaLetrasInsane[i].Rotation; rot.Y +=
                        gameTime.ElapsedGameTime.Milliseconds / 40f;
                    if (rot.Y > MathHelper.TwoPi) rot.Y = 0;
                    listaLetrasInsane[i].Rotation = rot;

                    // COLISION CON COCHE
                    if (Vector3.Distance(cocheActual.Position, listaLetrasInsane[i].Position) < 18)
                    {
                        // Parking both the entity and its stored position keeps a collected letter
                        // from returning when PosicionarTodosLosObjetosEnPista copies the stored
                        // positions back.
                        listaLetrasInsane[i].Position = Entity.POSICIONATOMARPORCULO;
                        listaPosicionesLetrasInsane[i] = Entity.POSICIONATOMARPORCULO;
                        numLetrasInsaneCogidas++;

                        // The sixth letter collected shows the whole-word onomatopoeia instead of
                        // its own letter; earlier pickups show the letter that matches their
                        // index.
                        if (numLetrasInsaneCogidas == 6)
                        {
                            dBase.manejadorOnomatopeya.EnableInDefaultPosition(
                                cOnomatopeyaIndividual.cTipo.o_insane);
                        }
                        else
                        switch(i)
                        {
                            case 0:
                                dBase.manejadorOnomatopeya.EnableInDefaultPosition(
                                cOnomatopeyaIndividual.cTipo.o_i); break;
                            case 1:
                                dBase.manejadorOnomatopeya.EnableInDefaultPosition(
                                cOnomatopeyaIndividual.cTipo.o_n); break;
                            case 2:
                                dBase.manejadorOnomatopeya.EnableInDefaultPosition(
                                cOnomatopeyaIndividual.cTipo.o_s); break;
                            case 3:
                                dBase.manejadorOnomatopeya.EnableInDefaultPosition(
                                cOnomatopeyaIndividual.cTipo.o_a); break;
                            case 4:
                                dBase.manejadorOnomatopeya.EnableInDefaultPosition(
                                cOnomatopeyaIndividual.cTipo.o_n); break;
                            case 5:
                                dBase.manejadorOnomatopeya.EnableInDefaultPosition(
                                cOnomatopeyaIndividual.cTipo.o_e); break;
                        }
                    }
                }
            }

            for (int i = 0; i < listaEstrellas.Count; i++)
            {
                listaHumoEstrelladoEstrellas[i].Visible = true;
                listaHumoEstrelladoEstrellas[i].SetCamera(Camera.ViewMatrix, Camera.ProjectionMatrix);
                listaHumoEstrelladoEstrellas[i].AddParticle(listaEstrellas[i].Position,
                    Vector3.Zero);
                // ANIMACIÓN
                Vector3 rot = listaEstrellas[i].Rotation; rot.Y +=
                    gameTime.ElapsedGameTime.Milliseconds / 40f;
                if (rot.Y > MathHelper.TwoPi) rot.Y = 0;
                listaEstrellas[i].Rotation = rot;

                // COLISION CON COCHE
                if (Vector3.Distance(cocheActual.Position, listaEstrellas[i].Position) < 18)
                {
                    listaEstrellas[i].Position = Entity.POSICIONATOMARPORCULO;
                    // A star adds 25 to the local highscore points for the selected track and
                    // difficulty.
                    dBase.numPuntosHigscoreLocalPorPista
                        [dBase.indicePistaSeleccionadaActual,(int)dBase.dificultad] += 25;
                    dBase.manejadorOnomatopeya.EnableInDefaultPosition(
                                cOnomatopeyaIndividual.cTipo.o_10Puntos);
                    numEstrellasCogidas++;
                    // The star's stored position is parked only while the race state is corriendo;
                    // otherwise it keeps its stored position and the next call to
                    // PosicionarTodosLosObjetosEnPista brings the star back.
                    if (estadosPartidaRace == cEstadosPartidaRace.corriendo)
                        listaPosicionesEstrellasEnRace[i] = Entity.POSICIONATOMARPORCULO;
                }
            }
        }

        /// <summary>
        /// Applies precomputed positions. Obstacles x to y minus 1 take the slots of the section at
        /// ultimoCheckpointRegistrado; they are skipped when y exceeds the obstacle count, or when
        /// y is above 22 outside race mode. Letters and stars are always copied from their stored
        /// positions. For example, x 0 and y 10 in survivor mode place obstacles 0 to 9.
        /// </summary>
        private void PosicionarTodosLosObjetosEnPista(int x, int y, bool partidaRace)
        {
            bool result = true;
            if (y > listaObstaculos.Count)
                result = false;
            if ((partidaRace == false) && (y > 22)) // IMPORTANTE EN EL MODO SURVIVOR
                result = false;
            if (result)
            {
                for (int i = x; i < y; i++)
                {
                    if (partidaRace == false)
                    {
                        // Outside race mode each placed obstacle rerolls its type: Next(0, 75)
                        // gives easy, normal or hard in equal thirds. In race mode it keeps the
                        // type chosen in CalcularPosicionesDeTodosLosObjetosEnPista.
                        float porcentaje = dBase.random.Next(0, 75);
                        if (porcentaje < 25)
                            listaObstaculos[i].ObtenerAleatorioEnBaseAprobabilidadYDificultad(
                                probabilidadesNivelSurvivorFacil);
                        else if (porcentaje < 50)
                            listaObstaculos[i].ObtenerAleatorioEnBaseAprobabilidadYDificultad(
                                probabilidadesNivelSurvivorNormal);
                        else
                            listaObstaculos[i].ObtenerAleatorioEnBaseAprobabilidadYDificultad(
                                probabilidadesNivelSurvivorDificil);
                    }
                    
                    listaObstaculos[i].Position = listaDefinicionesSeccionNivel[ultimoCheckpointRegistrado].
                        listaPosicionesObstaculos[i];
                }
            }

            for (int i = 0; i < listaLetrasInsane.Count; i++)
            {
                listaLetrasInsane[i].Position = listaPosicionesLetrasInsane[i];
            }
            for (int i = 0; i < listaEstrellas.Count; i++)
            {
                listaEstrellas[i].Position = listaPosicionesEstrellasEnRace[i];
            }
        }
    }
}
