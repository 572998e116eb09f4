/*
 * Loads, switches and updates the race and survivor scenery, and runs the game's top-level
 * per-frame state machine. Each race track is loaded as four entities (physical base, near
 * decoration, far decoration, vegetation) plus per-track settings, all appended at the same index.
 * DesactivarTodosLosEscenarios, ActivarEscenarioActual and UpdateEscenarios then reach a track
 * through dBase.indicePistaSeleccionadaActual. Scenery not in use is moved far away with fading 0
 * and physics off, and each frame the decorations copy their base's LocalWorld so they move with
 * it. Update steps from a logo and loading phase, through a press-start screen, into the running
 * game, where UpdateAllAssets runs the per-frame updates in a fixed order. Draw follows the same
 * states.
 */
#region Using Statements
using System;
using System.Linq;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Content;
using AvatarAnimationCustom;
#endregion

namespace AvatarCar
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public partial class AvatarCar : Microsoft.Xna.Framework.Game
    {
        #region Init Class

        /// <summary>
        /// Adds one entry to every per-track list, so all those lists stay parallel and the same
        /// index addresses the same track in each. All four models are read from "Escenarios/" +
        /// typeName + "/&lt;part&gt;". Only the base is created with f_fisica and the "terreno"
        /// skin, so it is the only part that collides. The decorations are drawn with shadows or
        /// normal mode, and the vegetation with normalAlpha. AutoLocalWorld is switched off on all
        /// four because their LocalWorld is copied from the base elsewhere.
        /// </summary>
        private void LoadNewScenery(bool desbloqueado, bool desbloqueadoInsane, string typeName, int index, cProbabilidadNivel probabilidadNivel, Vector3 offsetAgua, float iluminacionPista, int tiempoInicialPista, int tiempoMaximoPista)
        {
            // The base carries the physics and the "terreno" skin; later code copies its
            // LocalWorld to the three decorative layers.
            Entity escenarioCargado = new Entity(dBase, Entity.cTipoEscena.te_simple, Entity.cTipoFisica.f_fisica, "Escenarios/" + typeName + "/base", cTipoRender.shadows);
            escenarioCargado.AutoLocalWorld = false;
            escenarioCargado.SkinName = "terreno";
            listaEscenariosBase.Add(escenarioCargado);

            Entity escenarioCargadoDecoracionCercana = new Entity(dBase, Entity.cTipoEscena.te_simple, Entity.cTipoFisica.f_noFisica, "Escenarios/" + typeName + "/decoracionCercana", cTipoRender.shadows);
            escenarioCargadoDecoracionCercana.AutoLocalWorld = false;
            listaEscenariosDecoracionCercana.Add(escenarioCargadoDecoracionCercana);

            Entity escenarioCargadoDecoracionLejana = new Entity(dBase, Entity.cTipoEscena.te_simple, Entity.cTipoFisica.f_noFisica, "Escenarios/" + typeName + "/decoracionLejana", cTipoRender.normal);
            escenarioCargadoDecoracionLejana.AutoLocalWorld = false;
            listaEscenariosDecoracionLejana.Add(escenarioCargadoDecoracionLejana);

            Entity escenarioCargadoVegetacion = new Entity(dBase, Entity.cTipoEscena.te_simple, Entity.cTipoFisica.f_noFisica, "Escenarios/" + typeName + "/vegetacion", cTipoRender.normalAlpha);
            escenarioCargadoVegetacion.AutoLocalWorld = false;

            listaEscenariosVegetacion.Add(escenarioCargadoVegetacion);

            // These five lists are indexed by track. Calling this once per track, in order, is
            // what keeps them aligned with the entity lists above.
            listaProbabilidadesNivel.Add(probabilidadNivel);
            listaOffsetsAguaEnEscenarios.Add(offsetAgua);
            listaIluminacionesPista.Add(iluminacionPista);
            listaTiemposInicialesPistas.Add(tiempoInicialPista);
            listaTiemposMaximosPistas.Add(tiempoMaximoPista);

        }

        /// <summary>
        /// Builds two identical copies of the survivor base and near decoration, so
        /// UpdateEscenarios can leapfrog one copy ahead of the other as the car drives on. It also
        /// sets the three survivor difficulty presets.
        /// </summary>
        private void LoadEscenarioSurvivor()
        {
            // Primer escenario del survivor
            Entity escenarioCargado2 = new Entity(dBase, Entity.cTipoEscena.te_simple, Entity.cTipoFisica.f_fisica, "Escenarios/EscenarioSurvivor/base", cTipoRender.shadows);
            // As with race tracks, the decoration copies its LocalWorld from the base, so
            // automatic LocalWorld is disabled here.
            escenarioCargado2.AutoLocalWorld = false;
            escenarioCargado2.SkinName = "terreno";
            listaEscenarioSurvivorBase.Add(escenarioCargado2);

            Entity escenarioCargadoDecoracion = new Entity(dBase, Entity.cTipoEscena.te_simple, Entity.cTipoFisica.f_noFisica, "Escenarios/EscenarioSurvivor/decoracionCercana", cTipoRender.shadows);
            escenarioCargadoDecoracion.AutoLocalWorld = false;
            listaEscenarioSurvivorDecoracion.Add(escenarioCargadoDecoracion);

            // Segundo escenario del survivor

            Entity escenarioCargado3 = new Entity(dBase, Entity.cTipoEscena.te_simple, Entity.cTipoFisica.f_fisica, "Escenarios/EscenarioSurvivor/base", cTipoRender.shadows);
            escenarioCargado3.AutoLocalWorld = false;
            escenarioCargado3.SkinName = "terreno";
            listaEscenarioSurvivorBase.Add(escenarioCargado3);

            Entity escenarioCargadoDecoracion2 = new Entity(dBase, Entity.cTipoEscena.te_simple, Entity.cTipoFisica.f_noFisica, "Escenarios/EscenarioSurvivor/decoracionCercana", cTipoRender.shadows);
            escenarioCargadoDecoracion2.AutoLocalWorld = false;
            listaEscenarioSurvivorDecoracion.Add(escenarioCargadoDecoracion2);

            // Three presets, one per survivor difficulty, each created with five fixed arguments.
            probabilidadesNivelSurvivorFacil = new cProbabilidadNivel(99, 10, 55, 30, 5);
            probabilidadesNivelSurvivorNormal = new cProbabilidadNivel(99, 30, 50, 15, 5);
            probabilidadesNivelSurvivorDificil = new cProbabilidadNivel(99, 60, 20, 10, 10);
        }

        /// <summary>
        /// Parks every scenery piece so nothing from a previous game is visible or collidable. Each
        /// race base goes to its own far position: X = -100000 - 100000*i at Y -100000, so track 2
        /// sits at X -300000. Its fading is set to 0 and its physics is turned off. The decorations
        /// copy the base's LocalWorld and fade out. Survivor pieces use the same X formula at Y
        /// -300000, so they do not overlap the race tracks. Insane letters and stars are sent to
        /// Entity.POSICIONATOMARPORCULO. The loops index the decoration lists with the base list's
        /// count, so those lists must be at least as long.
        /// </summary>
        private void DesactivarTodosLosEscenarios()
        {
            for (int i = 0; i < listaEscenariosBase.Count; i++)
            {
                // Distinct X per track keeps the parked bases from overlapping each other.
                listaEscenariosBase[i].Position = new Vector3(-100000 - 100000 * i, -100000, 0);
                listaEscenariosBase[i].Fading = 0;
                listaEscenariosBase[i].DesactivarFisica();

                // Done after moving the base so the decorative layers follow it to the parked
                // spot.
                listaEscenariosVegetacion[i].LocalWorld = listaEscenariosBase[i].LocalWorld;
                listaEscenariosVegetacion[i].Fading = 0;

                listaEscenariosDecoracionCercana[i].LocalWorld = listaEscenariosBase[i].LocalWorld;
                listaEscenariosDecoracionCercana[i].Fading = 0;

                listaEscenariosDecoracionLejana[i].LocalWorld = listaEscenariosBase[i].LocalWorld;
                listaEscenariosDecoracionLejana[i].Fading = 0;
            }

            for (int i = 0; i < listaLetrasInsane.Count; i++)
            {
                listaLetrasInsane[i].Position = Entity.POSICIONATOMARPORCULO;
            }

            for (int i = 0; i < listaEstrellas.Count; i++)
            {
                listaEstrellas[i].Position = Entity.POSICIONATOMARPORCULO;
            }

            //survivor
            for (int i = 0; i < listaEscenarioSurvivorBase.Count; i++)
            {
                listaEscenarioSurvivorBase[i].Position = new Vector3(-100000 - 100000 * i, -300000, 0);
                listaEscenarioSurvivorBase[i].Fading = 0;
                listaEscenarioSurvivorBase[i].DesactivarFisica();

                listaEscenarioSurvivorDecoracion[i].LocalWorld = listaEscenarioSurvivorBase[i].LocalWorld;
                listaEscenarioSurvivorDecoracion[i].Fading = 0;
            }
        }

        /// <summary>
        /// Parks only the selected race track, at Y -400000 (a row no other piece uses), with
        /// fading 0 and physics off. Its three decoration layers take the base's LocalWorld and
        /// fade out. It touches no survivor pieces, stars or letters.
        /// dBase.indicePistaSeleccionadaActual must still be a valid index into all four track
        /// lists.
        /// </summary>
        private void DesactivarEscenarioActual()
        {
            listaEscenariosBase[dBase.indicePistaSeleccionadaActual].Position = new Vector3(-100000 - 100000 * dBase.indicePistaSeleccionadaActual, -400000, 0);
            listaEscenariosBase[dBase.indicePistaSeleccionadaActual].Fading = 0;
            listaEscenariosBase[dBase.indicePistaSeleccionadaActual].DesactivarFisica();

            listaEscenariosVegetacion[dBase.indicePistaSeleccionadaActual].LocalWorld = listaEscenariosBase[dBase.indicePistaSeleccionadaActual].LocalWorld;
            listaEscenariosVegetacion[dBase.indicePistaSeleccionadaActual].Fading = 0;

            listaEscenariosDecoracionCercana[dBase.indicePistaSeleccionadaActual].LocalWorld = listaEscenariosBase[dBase.indicePistaSeleccionadaActual].LocalWorld;
            listaEscenariosDecoracionCercana[dBase.indicePistaSeleccionadaActual].Fading = 0;

            listaEscenariosDecoracionLejana[dBase.indicePistaSeleccionadaActual].LocalWorld = listaEscenariosBase[dBase.indicePistaSeleccionadaActual].LocalWorld;
            listaEscenariosDecoracionLejana[dBase.indicePistaSeleccionadaActual].Fading = 0;
        }

        /// <summary>
        /// Always parks everything first, then shows only what the current game mode needs. For
        /// exit nothing is shown after that.
        /// </summary>
        private void ActivarEscenarioActual()
        {
            DesactivarTodosLosEscenarios();

            switch (tipoPartida)
            {
                // Race: the selected track is moved to the origin with physics on. The water plane
                // is reset, the lighting spline gets a new length, stars go to their race
                // positions, and the finish line is placed according to the track's group.
                case cTipoPartida.race:

                    // Activo el escenario actual

                    listaEscenariosBase[dBase.indicePistaSeleccionadaActual].ActivarFisica();
                    listaEscenariosBase[dBase.indicePistaSeleccionadaActual].Position = Vector3.Zero;
                    listaEscenariosBase[dBase.indicePistaSeleccionadaActual].Fading = 1;

                    listaEscenariosVegetacion[dBase.indicePistaSeleccionadaActual].Fading = 1;

                    listaEscenariosDecoracionCercana[dBase.indicePistaSeleccionadaActual].Fading = 1;

                    listaEscenariosDecoracionLejana[dBase.indicePistaSeleccionadaActual].Fading = 1;

                    planoAgua.offset = Vector3.Zero;
                    // Water plane for race tracks: 20000 by 10000 with no offset. Survivor uses a
                    // lower, much larger plane.
                    planoAgua.scale = new Vector3(20000, 0, 10000);

                    //iluminacion
                    velocidadActualizacionIluminacion = 0.1f;
                    splineIluminacion.SetAleatLength(dBase);

                    //Estrellas
                    for (int j = 0; j < listaEstrellas.Count; j++)
                    {
                        // Reads listaPosicionesEstrellasEnRace at the same index, so that list
                        // must be at least as long as listaEstrellas.
                        listaEstrellas[j].Position = listaPosicionesEstrellasEnRace[j];
                    }

                    // lineaLlegada
                    if (dBase.indicePistaSeleccionadaActual < 4)
                    {
                        // Nivel 1
                        lineaLlegada_a.Position = new Vector3(3000, 10.6f, 0);
                    }
                    else
                    {
                        if (dBase.indicePistaSeleccionadaActual < 8)
                        {
                            // Nivel 2
                            lineaLlegada_a.Position = new Vector3(5500, 10.6f, 0);
                        }
                        else
                        {
                            // Nivel 3
                            lineaLlegada_a.Position = new Vector3(9500, 10.6f, 0);
                        }
                    }

                    break;

                // Survivor: both base copies get physics. The first sits at the origin and the
                // second one piece behind at X -2000. UpdateEscenarios later moves them ahead of
                // the car.
                case cTipoPartida.survivor:

                    // Activo los escenarios del survivor
                    
                    // 1
                    listaEscenarioSurvivorBase[0].ActivarFisica();
                    listaEscenarioSurvivorBase[0].Position = Vector3.Zero;
                    listaEscenarioSurvivorBase[0].Fading = 1;

                    // 2
                    listaEscenarioSurvivorBase[1].ActivarFisica();
                    listaEscenarioSurvivorBase[1].Position = -2000 * Vector3.UnitX;
                    listaEscenarioSurvivorBase[1].Fading = 1;

                    listaEscenarioSurvivorDecoracion[0].Fading = 1;
                    listaEscenarioSurvivorDecoracion[1].Fading = 1;

                    // The water is lowered 90 units and made 100000 by 100000, so it still covers
                    // the ground as the pieces move forward.
                    planoAgua.offset = -90 * Vector3.UnitY;
                    planoAgua.scale = new Vector3(100000, 0, 100000);

                    //iluminacion
                    velocidadActualizacionIluminacion = 0.1f;
                    splineIluminacion.SetAleatLength(dBase);

                    // lineaLlegada
                    lineaLlegada_a.Position = Entity.POSICIONATOMARPORCULO;

                    break;

                case cTipoPartida.exit:

                    break;
            }
        }

        /// <summary>
        /// Runs every frame during a game. It works out which checkpoint the car has reached and
        /// places the visible checkpoint line. When the checkpoint index rises, obstacles are
        /// placed again. Decorations are synced to their bases, survivor pieces are rolled forward,
        /// obstacles are updated, and the mine warning sound is driven by the nearest mine. Finally
        /// the skybox follows the car and lighting and smoke are updated. actualCheckpoint stays -1
        /// in exit mode, so the repositioning test below never fires there.
        /// </summary>
        private void UpdateEscenarios(GameTime gameTime)
        {
            int actualCheckpoint = -1;

            switch (tipoPartida)
            {
                case cTipoPartida.race:

                    // Race checkpoint index from the car's X: below 3000 is 0, below 5500 is 1,
                    // below 8000 is 2, and anything further is 3. A car at X 6200 gets 2.
                    if (cocheActual.Position.X < 3000)
                    {
                        actualCheckpoint = 0;
                        // Nivel 1
                    }
                    else
                    {
                        if (cocheActual.Position.X < 5500)
                        {
                            actualCheckpoint = 1;
                            // Nivel 2
                        }
                        else
                        {
                            if (cocheActual.Position.X < 8000)
                            {
                                actualCheckpoint = 2;
                                // Nivel 3
                            }
                            else
                            {
                                actualCheckpoint = 3;
                                // Nivel 4
                            }
                        }
                    }

                    Vector3 tempPos = Vector3.Zero;

                    // The line uses thresholds 500 units past the checkpoints, so it stays on a
                    // checkpoint the car just crossed until the car is 500 past it. At X 3200 the
                    // line stays at 3000; at X 3600 it jumps to 5500. Past 8500 it goes to 999999.
                    if (cocheActual.Position.X < 3500)
                    {
                        tempPos.X = 3000;
                    }
                    else
                    {
                        if (cocheActual.Position.X < 6000)
                        {
                            tempPos.X = 5500;
                        }
                        else
                        {
                            if (cocheActual.Position.X < 8500)
                            {
                                tempPos.X = 8000;
                            }
                            else
                            {
                                tempPos.X = 999999;
                            }
                        }
                    }

                    lineaCheckpoint.Fading = 1;
                    lineaCheckpoint.Position = tempPos;

                    // When the checkpoint line would sit exactly on the finish line (3000 or 5500
                    // for the shorter tracks), it is moved away so the two lines are not drawn on
                    // top of each other.
                    if (lineaCheckpoint.Position.X == lineaLlegada_a.Position.X)
                    {
                        lineaCheckpoint.Position = Entity.POSICIONATOMARPORCULO;
                    }

                    break;

                case cTipoPartida.survivor:

                    Vector3 tempVector3 = Vector3.Zero;

                    // The car's X divided by the checkpoint spacing gives a level count. Its
                    // integer part is the checkpoint index, and its fraction picks which
                    // checkpoint line to show. With spacing D and the car at 2.7·D, the index is 2
                    // and the fraction 0.7, so the line is placed at 3·D. At 2.3·D the line stays
                    // at 2·D. A cast to int truncates toward zero, so a slightly negative X still
                    // gives level 0.
                    float nivelActual_punto0Km_2Km = cocheActual.Position.X / DISTANCIA_ENTRE_CHECKPOINTS_SURVIVOR;
                    
                    int nivelActual_int = (int)nivelActual_punto0Km_2Km;

                    float resto = nivelActual_punto0Km_2Km - nivelActual_int;

                    actualCheckpoint = nivelActual_int;

                    if (resto < 0.5)
                    {
                        tempVector3.X = DISTANCIA_ENTRE_CHECKPOINTS_SURVIVOR * nivelActual_int;

                    }
                    else
                    {

                        tempVector3.X = DISTANCIA_ENTRE_CHECKPOINTS_SURVIVOR * (nivelActual_int + 1);

                    }

                    // The line at X 0 would mark the start, so it is hidden there and shown at
                    // every later checkpoint.
                    if (tempVector3.X == 0)
                    {
                        lineaCheckpoint.Fading = 0;
                    }
                    else
                    {
                        lineaCheckpoint.Fading = 1;
                    }
                    
                    lineaCheckpoint.Position = tempVector3;

                    break;
            }
            
            

            // Obstacles are placed again only when the checkpoint index rises above the last
            // registered one. A repeat or a lower value does nothing, and ActivarPistas resets the
            // counter to 0 for each new game. In race mode the start area gives 0, so the first
            // call here happens on reaching checkpoint 1.
            if (actualCheckpoint > ultimoCheckpointRegistrado)
            {
                ultimoCheckpointRegistrado = actualCheckpoint;
                PosicionarTodosLosObjetosEnPista(0, 22, tipoPartida == cTipoPartida.race);
            }

            switch (tipoPartida)
            {
                case cTipoPartida.race:

                    // Copies each race base's LocalWorld to its three decoration layers every
                    // frame, so they stay exactly on top of the base. Every track is synced,
                    // including parked ones.
                    for (int i = 0; i < listaEscenariosBase.Count; i++)
                    {
                        listaEscenariosVegetacion[i].LocalWorld = listaEscenariosBase[i].LocalWorld;

                        listaEscenariosDecoracionCercana[i].LocalWorld = listaEscenariosBase[i].LocalWorld;

                        listaEscenariosDecoracionLejana[i].LocalWorld = listaEscenariosBase[i].LocalWorld;
                    }
                    break;

                case cTipoPartida.survivor:

                    // Actualizo la posicion de las decoraciones de los escenarios del survivor
                    for (int i = 0; i < listaEscenarioSurvivorBase.Count; i++)
                    {
                        listaEscenarioSurvivorDecoracion[i].LocalWorld = listaEscenarioSurvivorBase[i].LocalWorld;
                    }

                    // Hago el roll over de los escenarios del survivor
                    float nivelActual_coefActual = cocheActual.Position.X / 2000;

                    int nivelActual_coefActual_int = (int)nivelActual_coefActual;

                    float nivelActual_coefActual_resto = nivelActual_coefActual - nivelActual_coefActual_int;

                    // Below the halfway point nothing moves, so each jump happens while the car is
                    // in the second half of a piece.
                    if (nivelActual_coefActual_resto > 0.5f)
                    {
                        if (nivelActual_coefActual_int % 2 == 0)
                        {
                            listaEscenarioSurvivorBase[0].Position = (2000 * nivelActual_coefActual_int) * Vector3.UnitX;
                            listaEscenarioSurvivorBase[1].Position = (2000 * (nivelActual_coefActual_int + 1)) * Vector3.UnitX;
                        }
                        else
                        {
                            listaEscenarioSurvivorBase[0].Position = (2000 * (nivelActual_coefActual_int + 1)) * Vector3.UnitX;
                            listaEscenarioSurvivorBase[1].Position = (2000 * nivelActual_coefActual_int) * Vector3.UnitX;
                           
                        }
                    }

                    break;

                case cTipoPartida.exit:

                    break;
            }
           

            // Actualizo los objetos de la pista
            float distanciaMinimaObjetoCoche = 100;

            for (int i = 0; i < listaObstaculos.Count; i++)
            {
                if (listaObstaculos[i].esUnaMina)
                {
                    if (listaObstaculos[i].DistanciaRespectoACoche(cocheActual) < distanciaMinimaObjetoCoche)
                    {
                        distanciaMinimaObjetoCoche = listaObstaculos[i].DistanciaRespectoACoche(cocheActual);
                    }
                }

                listaObstaculos[i].Update(gameTime, cocheActual);
            }

            // The mine sound plays only during a race when some mine is within 100 units; in every
            // other case it is stopped.
            if(dBase.estamosJugandoParaReproducirSonidosCarrera && distanciaMinimaObjetoCoche < 100)
            {
                sonidoMina.Play();
            }
            else
            {
                sonidoMina.Stop();
            }

            // The mine sound category volume is 1 - distance/100: 0 with no mine in range, 0.75 at
            // distance 25, and close to 1 right next to a mine.
            dBase.soundManager.AudioEngine.GetCategory("Mina").SetVolume(1 - distanciaMinimaObjetoCoche / 100);

            // Posicion del skybox
            Vector3 posSkybox = skyboxDeDia.Position;
            posSkybox.X = cocheActual.Position.X;
            skyboxDeDia.Position = posSkybox;
            skyboxDeNoche.Position = posSkybox;

            // Actualiza iluminacion
            UpdateIluminacion(gameTime);

            // Seteo del humo y las particulas
            SetIndiceHumoParticulaPistaActual();

            // In race mode the start, checkpoint and finish lines and the insane letters are set
            // visible every frame. This runs after the checkpoint code above, so it undoes the
            // fading that code would leave at 0.
            if (tipoPartida == cTipoPartida.race)
            {
                lineaCheckpoint.Fading = 1;
                lineaSalida_a.Fading = 1;
                lineaLlegada_a.Fading = 1;

                for (int i = 0; i < listaLetrasInsane.Count; i++)
                {
                    listaLetrasInsane[i].Fading = 1;
                }
            }
        }

        /// <summary>
        /// Chooses a lighting amount p in 0..1. Race mode reads the per-track value stored by
        /// LoadNewScenery. Survivor mode advances the lighting spline and reads its X. In exit mode
        /// p stays 1. p then drives ambient darkness (0.3·p on each component), a crossfade between
        /// the day and night skyboxes, and the Y of the light direction, which runs from 0.5 at p 0
        /// to 1.0 at p 1.
        /// </summary>
        private void UpdateIluminacion(GameTime gameTime)
        {
            float porcentajeIluminacionActual = 1;
            switch (tipoPartida)
            {
                case cTipoPartida.race:

                    porcentajeIluminacionActual = listaIluminacionesPista[dBase.indicePistaSeleccionadaActual];

                    break;

                case cTipoPartida.survivor:

                    splineIluminacion.Update(velocidadActualizacionIluminacion, gameTime);
                    porcentajeIluminacionActual = splineIluminacion.GetActualPoint().X;

                    break;
            }

            dBase.globalAmbientDarkness = 0.3f * new Vector4(porcentajeIluminacionActual, porcentajeIluminacionActual, porcentajeIluminacionActual, porcentajeIluminacionActual);

            // Crossfade: at p 0.25 the day sky has fading 0.75 and the night sky 0.25.
            skyboxDeDia.Fading = 1 - porcentajeIluminacionActual;
            skyboxDeNoche.Fading = porcentajeIluminacionActual;

            lightDir = new Vector3(0.5f, (0.5f + porcentajeIluminacionActual/2), -1);
        }

        /// <summary>
        /// Calls DesactivateTotal on every obstacle. ActivarPistas calls this before working out
        /// new positions.
        /// </summary>
        private void DesactivarTodosLosObstaculos()
        {
            for (int i = 0; i < listaObstaculos.Count; i++)
            {
                listaObstaculos[i].DesactivateTotal();
            }
        }

        /// <summary>
        /// Picks the wheel smoke and particle set. For race tracks 0-11 the index is the track
        /// number mod 4, so track 6 gives 2. Any other track number gives 0, and survivor always
        /// uses 3. In exit mode the value is left unchanged. It runs every frame from
        /// UpdateEscenarios.
        /// </summary>
        private void SetIndiceHumoParticulaPistaActual()
        {
            switch (tipoPartida)
            {
                case cTipoPartida.race:

                    switch (dBase.indicePistaSeleccionadaActual)
                    {
                        case 0:
                            dBase.indiceDeHumoDeRuedas = 0;
                            break;

                        case 1:
                            dBase.indiceDeHumoDeRuedas = 1;
                            break;

                        case 2:
                            dBase.indiceDeHumoDeRuedas = 2;
                            break;

                        case 3:
                            dBase.indiceDeHumoDeRuedas = 3;
                            break;


                        case 4:
                            dBase.indiceDeHumoDeRuedas = 0;
                            break;

                        case 5:
                            dBase.indiceDeHumoDeRuedas = 1;
                            break;

                        case 6:
                            dBase.indiceDeHumoDeRuedas = 2;
                            break;

                        case 7:
                            dBase.indiceDeHumoDeRuedas = 3;
                            break;


                        case 8:
                            dBase.indiceDeHumoDeRuedas = 0;
                            break;

                        case 9:
                            dBase.indiceDeHumoDeRuedas = 1;
                            break;

                        case 10:
                            dBase.indiceDeHumoDeRuedas = 2;
                            break;

                        case 11:
                            dBase.indiceDeHumoDeRuedas = 3;
                            break;

                        default:
                            dBase.indiceDeHumoDeRuedas = 0;
                            break;
                    }

                    break;

                case cTipoPartida.survivor:

                    dBase.indiceDeHumoDeRuedas = 3;

                    break;
            }
        }

        /// <summary>
        /// Prepares a new game in a fixed order. The checkpoint counter is reset first, so
        /// UpdateEscenarios can place obstacles again later. Then the scenery for the mode is shown
        /// and the obstacles are cleared. Their positions are calculated before any is placed, and
        /// finally the whole obstacle list is placed, passing true for the last argument whatever
        /// the mode.
        /// </summary>
        private void ActivarPistas()
        {
            ultimoCheckpointRegistrado = 0;
            ActivarEscenarioActual();
            DesactivarTodosLosObstaculos();
            CalcularPosicionesDeTodosLosObjetosEnPista();
            PosicionarTodosLosObjetosEnPista(0, listaObstaculos.Count, true);
        }

        #endregion Init Class


        #region Gestion avatares

        private void LoadAvatars()
        {
        }

        private void CrearHiloDeGestionDeAvatares()
        {
        }

        private void HiloGestionAvatares()
        {
            

        }

        private void UpdateAmigosAvatar(GameTime gameTime)
        {
        }

        private void DrawAmigosAvatar()
        {
        }

        #endregion Gestion avatares

        /// <summary>
        /// Thread.Join(0) returns at once: true if the thread has ended, false if it is still
        /// running. Negating it gives true while the thread runs. Join throws if the thread was
        /// never started.
        /// </summary>
        public bool IsAlive(Thread t)
        {
            return !t.Join(0);
        }
        #region Update
        
        /// <summary>
        /// First half of a frame update: frame counter, text reset, optional input read, debug
        /// keys, then physics. When updateInputState is false, the gamepad, keyboard and mouse
        /// states from an earlier frame are kept and used again.
        /// </summary>
        private void UpdateBasicsA(GameTime gameTime, bool updateInputState)
        {
            frameRateCounter.Update(gameTime);
            ResetTextos();
            if (updateInputState)
            {
                // Reads only the gamepad of the player chosen on the press-start screen.
                gamepadState = GamePad.GetState(dBase.GetIndicePlayer("UpdateBasicsA"));
                
                keyState = Keyboard.GetState();
                mouseState = Mouse.GetState();
            }
            // Allows the game to exit
            if (keyState.IsKeyDown(Keys.Escape))
                this.Exit();

            // K steps through the bloom presets, and after the last preset it goes back to 0. Both
            // K and L check the same timer with GetZero and set it to 0.5 when they act, so
            // holding a key does not change bloom on every frame.
            if (keyState.IsKeyDown(Keys.K) && temporizadorEntreCambioDeBloom.GetZero())
            {
                temporizadorEntreCambioDeBloom.ActualTime = 0.5f;

                bloomSettingsIndex++;

                if (bloomSettingsIndex >= BloomSettings.PresetSettings.Length)
                {
                    bloomSettingsIndex = 0;
                }

                System.Console.WriteLine("bloomSettingsIndex: " + bloomSettingsIndex.ToString());

                this.bloom.Settings = BloomSettings.PresetSettings[bloomSettingsIndex];
            }

            if (keyState.IsKeyDown(Keys.L) && temporizadorEntreCambioDeBloom.GetZero())
            {
                temporizadorEntreCambioDeBloom.ActualTime = 0.5f;

                this.bloom.enabled = !this.bloom.enabled;
            }

            // The timer is updated after the key checks, so a value just set to 0.5 is only
            // counted down from the next call.
            temporizadorEntreCambioDeBloom.Update(gameTime);

            UpdatePhys(gameTime);

        }

        /// <summary>
        /// Stores gameTime in a field because UpdateThreadedPhys takes no parameters and reads the
        /// time from there.
        /// </summary>
        private void UpdatePhys(GameTime gameTime)
        {
            actualGameTime = gameTime;
            UpdateThreadedPhys();
        }

        private void UpdateThreadedPhys()
        {
            dBase.Update(actualGameTime, cocheActual);
        }

        // Poco sofisticado... pero en algun sitio tengo que acabar haciendo Update

        private void UpdateBasicsB(GameTime gameTime)
        {
            
            // Runs after the car, save and HUD updates in UpdateAllAssets. The current input
            // states are copied into the "last" fields here, so code run earlier in the frame can
            // compare current input with the previous frame's.
            UpdateAmigosAvatar(gameTime);
            planoAgua.Update(gameTime.ElapsedGameTime.Milliseconds);
            gamepadLastState = gamepadState;
            keyLastState = keyState;
            // The real update
            base.Update(gameTime);
        }

        /// <summary>
        /// Fixed order for each frame of play. Input, debug keys and physics come first, then the
        /// car, saving and HUD. UpdateBasicsB then stores the previous input and calls base.Update,
        /// and highscores and music update last.
        /// </summary>
        private void UpdateAllAssets(GameTime gameTime, bool updateInputState)
        {
            UpdateBasicsA(gameTime, updateInputState);
            UpdateCocheActual(gameTime);
            UpdateSaveGameManager(gameTime);
            UpdateHUD(gameTime);
            UpdateBasicsB(gameTime);
            UpdateHighscores(gameTime);
            UpdateMusicas(gameTime);
        }

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {
            // Top-level states in order: build the logo screen, wait 0.5 on the timer, load assets
            // until LoadAssets returns true, wait for press start, fade the start screens out,
            // then run the game. Each step sets estadosGlobales for the next frame.
            switch (estadosGlobales)
            {
                // Runs once. It creates the logo, the two press-start backgrounds and the
                // "LOADING... SCENE" text, then sets the logo timer to 0.5. Draw in the next state
                // draws nothing.
                case cEstadosGlobales.eg_logoGarvovik:

                    // Configuro logo
                    logoGarvovik = new cObject2D(dBase, "otros/logoGarvovik", new Vector2(512, -384), new Vector2(1024, 768));
                    logoGarvovik.Fading = 1;

                    // Configuro fondo press start
                    fondoPressStart = new cObject2D(dBase, "otros/fondoPressStart", new Vector2(512, -384), new Vector2(1024, 768));
                    fondoPressStart.Fading = 1;

                    // Configuro fondo press start parpadeo
                    fondoPressStartParpadeo = new cObject2D(dBase, "otros/fondoPressStart_parpadeo", new Vector2(512, -384), new Vector2(1024, 768));
                    fondoPressStartParpadeo.Fading = 1;

                    // Textos manejador de carga
                    manejadorDeTextoEstadosCarga = new cTextWriter(dBase, new Vector2(400, -650), cTextWriter.cSize.z_24);
                    manejadorDeTextoEstadosCarga.C1 = Color.Black;
                    manejadorDeTextoEstadosCarga.C2 = Color.Black;
                    manejadorDeTextoEstadosCarga.Fading = 1;
                    manejadorDeTextoEstadosCarga.Text = "LOADING... SCENE";

                    temporizadorLogoGarvovik.ActualTime = 0.5f;

                    estadosGlobales = cEstadosGlobales.eg_pasandoACargar;

                    break;

                case cEstadosGlobales.eg_pasandoACargar:

                    // The state moves on only after the timer reports zero. The timer is updated
                    // after the check, so the move happens on a later frame.
                    if (temporizadorLogoGarvovik.GetZero())
                    {
                        estadosGlobales = cEstadosGlobales.eg_cargando;
                    }

                    temporizadorLogoGarvovik.Update(gameTime);

                    break;

                case cEstadosGlobales.eg_cargando:

                    // LoadAssets is called every frame until it reports true, so loading can be
                    // spread across frames while Draw shows the loading screen.
                    if (LoadAssets(gameTime))
                    {
                        estadosGlobales = cEstadosGlobales.eg_pidiendoPressStart;
                    }

                    break;

                case cEstadosGlobales.eg_pidiendoPressStart:

                    // The logo fades by 2 × the frame's milliseconds, and the loading text copies
                    // the logo's fading so both disappear together.
                    logoGarvovik.DecrementarFading(2 * gameTime.ElapsedGameTime.Milliseconds);
                    manejadorDeTextoEstadosCarga.Fading = logoGarvovik.Fading;

                    // Every 0.4 the two press-start backgrounds swap their fadings (1 and 0),
                    // which makes the screen blink.
                    if (temporizadorParpadeoPressStart.GetZero())
                    {
                        temporizadorParpadeoPressStart.ActualTime = 0.4f;
                        if (fondoPressStart.Fading >= 1)
                        {
                            fondoPressStartParpadeo.Fading = 1;
                            fondoPressStart.Fading = 0;
                        }
                        else
                        {
                            fondoPressStartParpadeo.Fading = 0;
                            fondoPressStart.Fading = 1;
                        }
                    }

                    temporizadorParpadeoPressStart.Update(gameTime);

                    // Input is only accepted once the logo has fully faded. Pads 0-3 are checked
                    // in order, and Start or A on a pad selects that pad's player. The keyboard
                    // Enter test is part of the pad 0 check, so Enter always selects player one.
                    if (logoGarvovik.Fading <= 0)
                    {
                        for (int i = 0; i < 4; i++)
                        {
                            if (GamePad.GetState((PlayerIndex)i).Buttons.Start == ButtonState.Pressed ||
                                GamePad.GetState((PlayerIndex)i).Buttons.A == ButtonState.Pressed ||
                                Keyboard.GetState().IsKeyDown(Keys.Enter))
                            {
                                sonidoSeleccionHecha.RestartAndPlay();

                                switch (i)
                                {
                                    case 0:
                                        dBase.IndicePlayer = PlayerIndex.One;
                                        break;

                                    case 1:
                                        dBase.IndicePlayer = PlayerIndex.Two;
                                        break;

                                    case 2:
                                        dBase.IndicePlayer = PlayerIndex.Three;
                                        break;

                                    case 3:
                                        dBase.IndicePlayer = PlayerIndex.Four;
                                        break;
                                }

                                // Runs after IndicePlayer is set, so the device manager is
                                // activated for the chosen player.
                                ActivarDeviceManager();

                                dBase.actualizarSonidos = true;

                                estadosGlobales = cEstadosGlobales.eg_pasandoARefrescando;

                                // Setting i above 3 ends the pad loop, so only the first pressing
                                // pad is taken.
                                i = 99999;
                            }
                        }
                    }

                    // Assets update with input reading off. Input states gathered in an earlier
                    // frame are used again until the game is running.
                    UpdateAllAssets(gameTime, false);
                    break;

                case cEstadosGlobales.eg_pasandoARefrescando:

                    // Fades all three start screens and the loading text at the same rate. The
                    // game moves to the running state only when all three have reached zero.
                    logoGarvovik.DecrementarFading(2 * gameTime.ElapsedGameTime.Milliseconds);
                    manejadorDeTextoEstadosCarga.Fading = logoGarvovik.Fading;
                    fondoPressStart.DecrementarFading(2 * gameTime.ElapsedGameTime.Milliseconds);
                    fondoPressStartParpadeo.DecrementarFading(2 * gameTime.ElapsedGameTime.Milliseconds);

                    if (logoGarvovik.Fading <= 0 && fondoPressStart.Fading <= 0 && fondoPressStartParpadeo.Fading <= 0)
                    {
                        estadosGlobales = cEstadosGlobales.eg_refrescando;
                    }

                    UpdateAllAssets(gameTime, false);
                    break;

                case cEstadosGlobales.eg_refrescando:

                    // The only state that reads new input each frame.
                    UpdateAllAssets(gameTime, true);
                    break;
            }
        }

        #endregion Update


        #region Draw

        /// <summary>
        /// Creates the single car object that every other car method here uses.
        /// </summary>
        private void LoadCars()
        {
            cocheActual = new cCoche(dBase);
        }

        private void ResetAllCars()
        {
            cocheActual.Reset(true, tipoPartida == cTipoPartida.race);
        }

        /// <summary>
        /// Picks the car model chosen in the menu, activates it, then resets it. The second Reset
        /// argument tells it whether this is a race.
        /// </summary>
        private void ActivarCocheActualParaCorrer()
        {
            cocheActual.ActivarCochePorIndiceMenu(indiceCocheMenu);
            cocheActual.Activate();
            cocheActual.Reset(true, tipoPartida == cTipoPartida.race);
        }

        /// <summary>
        /// Passes the race flag, camera, input states and obstacle list to the car's update.
        /// </summary>
        private void UpdateCocheActual(GameTime gameTime)
        {
            cocheActual.Update(gameTime, tipoPartida == cTipoPartida.race, this.Camera, gamepadState, keyState, listaObstaculos);
        }

        private void UpdateCarsWorld(GameTime gameTime)
        {
            cocheActual.UpdateCarWorld(gameTime, this.Camera);
        }

        private void DrawAvatarsConduciendo(GameTime gameTime)
        {
            cocheActual.DrawAvatarConduciendo(gameTime, this.Camera);
        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            // Draw follows Update's states. The logo and loading states draw only the logo and
            // loading text, the short wait before loading draws nothing, and the last three states
            // draw the full scene.
            switch (estadosGlobales)
            {

                case cEstadosGlobales.eg_logoGarvovik:

                    DrawLoadingAssets();

                    break;

                case cEstadosGlobales.eg_cargando:

                    DrawLoadingAssets();

                    break;

                case cEstadosGlobales.eg_pasandoACargar:

                    break;

                case cEstadosGlobales.eg_pidiendoPressStart:
                case cEstadosGlobales.eg_pasandoARefrescando:
                case cEstadosGlobales.eg_refrescando:

                    // The 3D scene is drawn first, then 2D elements in two sprite batches.
                    // avatarMenu.Draw runs between the batches, so the menu appears above the
                    // first 2D layer and below the text, highscores and overlay screens.
                    DrawAssets(gameTime);

                    // In XNA, SaveStateMode.SaveState makes End restore the device state that
                    // Begin changed, so 3D drawing is not affected by the sprite pass.
                    spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);
                    Draw2DAssets();

                    fondoPressStartParpadeo.Draw(spriteBatch);
                    fondoPressStart.Draw(spriteBatch);
                    logoGarvovik.Draw(spriteBatch);
                    manejadorDeTextoEstadosCarga.Draw(spriteBatch);
                    
                    // The batch must be ended before avatarMenu.Draw, because XNA does not allow
                    // other drawing while a SpriteBatch is open.
                    spriteBatch.End();

                    avatarMenu.Draw();
                    
                    spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);

                    manejadorDeTextoResumen.Draw(spriteBatch);
                    manejadorDeTextoDebug.Draw(spriteBatch);
                    fondoHighscores.Draw(spriteBatch);
                    manejadorDeTextoHighscoresA.Draw(spriteBatch);
                    manejadorDeTextoHighscoresB.Draw(spriteBatch);
                    fondoCreditos.Draw(spriteBatch);
                    fondoInsertGamepad.Draw(spriteBatch);
                    fondoLockedInDemo.Draw(spriteBatch);
                    fondoEresUnGuest.Draw(spriteBatch);
                    fondoFinDeJuego.Draw(spriteBatch);
                    spriteBatch.End();

                    break;
            }
        }

        /// <summary>
        /// Draws just the logo and loading text in one sprite batch. It is used while assets are
        /// not yet loaded.
        /// </summary>
        private void DrawLoadingAssets()
        {
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);
            logoGarvovik.Draw(spriteBatch);
            manejadorDeTextoEstadosCarga.Draw(spriteBatch);
            spriteBatch.End();
        }


        #endregion Draw

    }
}
