/*
 * Runs the survivor-mode state machine once per frame. It goes through car selection, a start
 * screen that fades in and waits for a button, and a one-shot reset that arms the tracks, the car,
 * a difficulty-based clock and lives. Then come a three-two-one-go countdown driven by a
 * one-second step timer, the race, and timeout, wrecked-car and summary screens.
 * GestionarPartidaActual dispatches to the race or survivor handler by game type and advances
 * temporizadorEntreEstados after it. The handler's return value tells the caller whether to step
 * physics. All progress is kept in shared fields such as estadosPartidaSurvivor, dBase and the
 * fade backgrounds.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using JigLibX.Collision;
using JigLibX.Geometry;
using JigLibX.Math;
using Particle3DSample;

namespace AvatarCar
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public partial class AvatarCar : Microsoft.Xna.Framework.Game
    {
        enum cEstadosJuego
        {
            jugando = 0,
            menu = 1,
            pausado
        }

        enum cTipoPartida
        {
            race = 0, survivor = 1, exit = 2
        }

        /// <summary>
        /// Race-mode states; timeOut and cocheDestruido take the implicit values 12 and 13.
        /// </summary>
        enum cEstadosPartidaRace
        {
            eligiendoPista=0,
            eligiendoCoche=1,
            haciaGentlemando=2,
            gentlemando=3,
            
            resetearTodoLoNecesario=4,
            contadorAntesDeEmpezar_nulo=5,
            contadorAntesDeEmpezar_3 = 6,
            contadorAntesDeEmpezar_2=7,
            contadorAntesDeEmpezar_1 = 8,
            corriendo = 9,
            preResumen=10,
            resumen=11,
            timeOut,
            cocheDestruido
        }


        /// <summary>
        /// Survivor states follow the race ones in the same order but have no track choice and no
        /// preResumen step.
        /// </summary>
        enum cEstadosPartidaSurvivor
        {
            eligiendoCoche=0,
            haciaGentlemando = 1,
            gentlemando = 2,
            
            resetearTodoLoNecesario=3,
            contadorAntesDeEmpezar_nulo=4,
            contadorAntesDeEmpezar_3 = 5,
            contadorAntesDeEmpezar_2 = 6,
            contadorAntesDeEmpezar_1 = 7,
            corriendo = 8,
            resumen = 9,
            timeOut =10,
            cocheDestruido=11
        }


        enum eye { red = 0, blue = 1 }
        /* Carga de recursos y pantalla inicial */
        enum cEstadosGlobales
        {
            eg_logoGarvovik = 0, eg_pasandoACargar, eg_cargando,
            eg_pidiendoPressStart, eg_pasandoARefrescando,  eg_refrescando
        }
        /* Carga de recursos asincronicamente */
        enum cEstadosDeCarga
        {
            scene_a = 0,
            scene_b,
            scene_c,
            scene_d,
            cars,
            music,
            hud,
            avatars,
            finalizado
        }




        /// <summary>
        /// Each call runs only the case for the current state, and most cases just wait on input, a
        /// fade or a timer before moving estadosPartidaSurvivor on. Only corriendo returns true, so
        /// physics is stepped only while racing; cases that break fall through to the final false.
        /// </summary>
        private bool GestionarPartidaSurvivor(GameTime gameTime)
        {
            // Holds the code returned by the selection or summary screen: 1 goes back to the menu,
            // 2 and 3 are handled per case, and any other value keeps the current state.
            int accionResumen;

            int index;

            switch (estadosPartidaSurvivor)
            {
                case cEstadosPartidaSurvivor.eligiendoCoche:
                    // The cover background fades in while a car is being chosen, and the
                    // race-sound flag stays off outside racing.
                    fondoOcultadorCuandoNoJugando.IncrementarFading(gameTime.ElapsedGameTime.Milliseconds);
                    dBase.estamosJugandoParaReproducirSonidosCarrera = false;
                    accionResumen = GestionarSeleccionDeCoche(gameTime);

                    switch (accionResumen)
                    {
                        case 1: // Volver al menu
                            estadosJuego = cEstadosJuego.menu;
                            break;

                        case 2:
                            // Choosing a car stops both selection tunes and restarts the
                            // start-screen jingle, which plays during the fade-in below.
                            estadosPartidaSurvivor = cEstadosPartidaSurvivor.haciaGentlemando;
                            sonidoSelectStage.Stop();
                            sonidoSelectCar.Stop();
                            sonidoGentlemenStart.RestartAndPlay();
                            break;
                    }

                    return false;
               
                case cEstadosPartidaSurvivor.haciaGentlemando:
                    fondoGentlemStart.IncrementarFading(gameTime.ElapsedGameTime.Milliseconds);
                    // Fading reaching 1 means the start screen is fully shown, and the next state
                    // waits for a button press.
                    if (fondoGentlemStart.Fading >= 1)
                        estadosPartidaSurvivor = cEstadosPartidaSurvivor.gentlemando;

                    break;
                
                case cEstadosPartidaSurvivor.gentlemando:
                    dBase.estamosJugandoParaReproducirSonidosCarrera = false;
                    // A press is accepted only while the system Guide is hidden and the
                    // end-of-game background timer has run out.
                    if (!Guide.IsVisible && dBase.temporizadorFondoFinDeJuego.GetZero())
                    {
                        if (gamepadState.Buttons.A == ButtonState.Pressed ||
                            gamepadState.Buttons.Start == ButtonState.Pressed ||
                            keyState.IsKeyDown(Keys.Enter))
                        {

                            sonidoSelectStage.Stop();
                            sonidoSelectCar.Stop();
                            sonidoGentlemenStart.Stop();
                            estadosPartidaSurvivor = cEstadosPartidaSurvivor.resetearTodoLoNecesario;
                        }

                    }

                    break;

                case cEstadosPartidaSurvivor.resetearTodoLoNecesario:
                    // This case runs once per retry: it enables physics, arms the tracks and the
                    // current car, sets clock and lives, and moves straight to the countdown.
                    dBase.estamosJugandoParaReproducirSonidosCarrera = false;
                    dBase.fisicaActiva = true;
                    ActivarPistas();
                   
                    // Calcular el tiempo del survivor
                    ActivarCocheActualParaCorrer();

                    // Clock by difficulty: 120 for veryEasy, 60 easy, 50 normal, 40 hard, 30
                    // veryHard. Any other value leaves the previous clock untouched.
                    switch (dBase.dificultad)
                    {
                        case cBase.cDificultad.veryEasy:
                            dBase.SetTiempoParaAcabarElCircuito(120);
                            break;

                        case cBase.cDificultad.easy:
                            dBase.SetTiempoParaAcabarElCircuito(60);
                            break;

                        case cBase.cDificultad.normal:
                            dBase.SetTiempoParaAcabarElCircuito(50);
                            break;

                        case cBase.cDificultad.hard:
                            dBase.SetTiempoParaAcabarElCircuito(40);
                            break;

                        case cBase.cDificultad.veryHard:
                            dBase.SetTiempoParaAcabarElCircuito(30);
                            break;
                    }

                    // Collected letters and stars start from zero on every run, retries included.
                    numLetrasInsaneCogidas=0;
                    numEstrellasCogidas =0;
                    numPuntosLocalesAlEmpezar = dBase.numPuntosHigscoreLocalPorPista[dBase.indicePistaSeleccionadaActual, (int)dBase.dificultad];

                    // Lives by difficulty: 3 for veryEasy and easy, 2 for normal, 1 for hard and
                    // veryHard.
                    switch (dBase.dificultad)
                    {
                        case cBase.cDificultad.veryEasy:
                            dBase.numLives = 3;
                            break;

                        case cBase.cDificultad.easy:
                            dBase.numLives = 3;
                            break;

                        case cBase.cDificultad.normal:
                            dBase.numLives = 2;
                            break;

                        case cBase.cDificultad.hard:
                            dBase.numLives = 1;
                            break;

                        case cBase.cDificultad.veryHard:
                            dBase.numLives = 1;
                            break;
                    }

                    estadosPartidaSurvivor = cEstadosPartidaSurvivor.contadorAntesDeEmpezar_nulo;

                    return false;
                

                case cEstadosPartidaSurvivor.contadorAntesDeEmpezar_nulo:
                    dBase.estamosJugandoParaReproducirSonidosCarrera = false;
                    // The start screen fades out four times faster than the cover. The cover only
                    // starts fading once the start screen is fully gone, so the two fades run one
                    // after the other.
                    fondoGentlemStart.DecrementarFading(4 * gameTime.ElapsedGameTime.Milliseconds);
                    if (fondoGentlemStart.Fading <= 0)
                    {
                        fondoOcultadorCuandoNoJugando.DecrementarFading(gameTime.ElapsedGameTime.Milliseconds);
                        if (fondoOcultadorCuandoNoJugando.Fading <= 0)
                        {
                            // Setting ActualTime to 1 arms the step timer. GestionarPartidaActual
                            // advances it after this handler returns, and the next state's GetZero
                            // fires once it runs out, showing the "3" marker at (512, -384).
                            temporizadorEntreEstados.ActualTime = 1;
                            dBase.manejadorOnomatopeya.Enable(new Vector2(512, -384), cOnomatopeyaIndividual.cTipo.o_3);
                            estadosPartidaSurvivor = cEstadosPartidaSurvivor.contadorAntesDeEmpezar_3;
                        }
                    }

                    return false;

                case cEstadosPartidaSurvivor.contadorAntesDeEmpezar_3:
                    // Race sounds are switched on from the first countdown marker, so they play
                    // during the countdown and not only during the race.
                    dBase.estamosJugandoParaReproducirSonidosCarrera = true;
                    if (temporizadorEntreEstados.GetZero())
                    {
                        temporizadorEntreEstados.ActualTime = 1;
                        dBase.manejadorOnomatopeya.Enable(new Vector2(512, -384), cOnomatopeyaIndividual.cTipo.o_2);
                        estadosPartidaSurvivor = cEstadosPartidaSurvivor.contadorAntesDeEmpezar_2;
                    }

                    return false;

                case cEstadosPartidaSurvivor.contadorAntesDeEmpezar_2:
                    dBase.estamosJugandoParaReproducirSonidosCarrera = true;
                    if (temporizadorEntreEstados.GetZero())
                    {
                        temporizadorEntreEstados.ActualTime = 1;
                        dBase.manejadorOnomatopeya.Enable(new Vector2(512, -384), cOnomatopeyaIndividual.cTipo.o_1);
                        estadosPartidaSurvivor = cEstadosPartidaSurvivor.contadorAntesDeEmpezar_1;
                    }

                    return false;

                case cEstadosPartidaSurvivor.contadorAntesDeEmpezar_1:
                    dBase.estamosJugandoParaReproducirSonidosCarrera = true;
                    if (temporizadorEntreEstados.GetZero())
                    {
                        temporizadorEntreEstados.ActualTime = 1;
                        // On "go" the car is released from the start line; GetZero then no longer
                        // matters because corriendo does not read this timer.
                        cocheActual.EnLineaDeSalida = false;
                        dBase.manejadorOnomatopeya.Enable(new Vector2(512, -384), cOnomatopeyaIndividual.cTipo.o_go);
                        estadosPartidaSurvivor = cEstadosPartidaSurvivor.corriendo;
                    }

                    return false;

                case cEstadosPartidaSurvivor.corriendo:
                    dBase.estamosJugandoParaReproducirSonidosCarrera = true;
                    // Nothing else is checked until the cover has faded out. After that, lives are
                    // tested before the clock, so losing the last life and running out of time on
                    // the same frame shows the wrecked-car screen.
                    fondoOcultadorCuandoNoJugando.DecrementarFading(gameTime.ElapsedGameTime.Milliseconds);
                    if (fondoOcultadorCuandoNoJugando.Fading <= 0)
                    {
                        if (dBase.numLives <= 0)
                        {
                            sonidoCocheDestruido.Play();
                            estadosPartidaSurvivor = cEstadosPartidaSurvivor.cocheDestruido;
                        }
                        else if (dBase.GetTiempoParaAcabarCircuitoAZero())
                        {
                            sonidoTimeOut.Play();
                            estadosPartidaSurvivor = cEstadosPartidaSurvivor.timeOut;
                        }
                        else
                        {
                            dBase.fisicaActiva = true;
                            // The finish is any car position with X above DISTANCIA_MAXIMA_SURVIVOR;
                            // holding the D6 key ends the race the same way.
                            if ((cocheActual.Position.X > DISTANCIA_MAXIMA_SURVIVOR) || keyState.IsKeyDown(Keys.D6))
                            {
                                // Physics is switched off and the summary text restarts from its
                                // first character before the race-over sound plays.
                                temporizadorEntreEstados.ActualTime = tiempoEntreAccionesDeMenus;

                                dBase.fisicaActiva = false;
                                caracterActualTextoResumen = 0;
                                sonidoRaceOver.RestartAndPlay();
                                estadosPartidaSurvivor = cEstadosPartidaSurvivor.resumen;
                            }
                        }

                        // The clock advances only once the cover is gone, including on the frame
                        // that moves to an end screen.
                        dBase.UpdateTemporizadorParaAcabarCircuito(gameTime);
                    }
                    // True, even on the frame the race ends, so the caller steps physics this
                    // frame.
                    return true;

                case cEstadosPartidaSurvivor.resumen:
                    dBase.estamosJugandoParaReproducirSonidosCarrera = false;
                    // GestionarResumen returns 1 for the menu, 2 to choose another car and 3 to
                    // retry.
                    accionResumen = GestionarResumen(gameTime);

                    switch (accionResumen)
                    {
                        case 1: // Volver al menu
                            estadosJuego = cEstadosJuego.menu;
                            break;

                        case 2:
                            estadosPartidaSurvivor = cEstadosPartidaSurvivor.eligiendoCoche;
                            sonidoSelectStage.Stop();
                            sonidoSelectCar.RestartAndPlay();
                            break;

                        // A retry resets the race and survivor state machines to their reset step,
                        // and sets the game back to jugando.
                        case 3: // Volver a intentarlo
                            sonidoSeleccionHecha.RestartAndPlay();
                            temporizadorEntreAccionesDeMenus.ActualTime = tiempoEntreAccionesDeMenus;

                            ResetearPartidas();
                            ResetAllCars();
                            estadosPartidaRace = cEstadosPartidaRace.resetearTodoLoNecesario;
                            estadosPartidaSurvivor = cEstadosPartidaSurvivor.resetearTodoLoNecesario;
                            estadosJuego = cEstadosJuego.jugando;
                            break;
                    }

                    // These fades run on every summary frame whatever was chosen: the summary
                    // background fades in while the pause, menu and option backgrounds fade out.
                    fondoPause.DecrementarFading(gameTime.ElapsedGameTime.Milliseconds);
                    fondoResumen.IncrementarFading(gameTime.ElapsedGameTime.Milliseconds);
                    fondoMenu.DecrementarFading(gameTime.ElapsedGameTime.Milliseconds);
                    for (index = 0; index < listaFondosOpcion.Count; index++)
                    {
                        listaFondosOpcion[index].DecrementarFading(gameTime.ElapsedGameTime.Milliseconds);
                    }

                    return false;

                case cEstadosPartidaSurvivor.timeOut:
                    dBase.estamosJugandoParaReproducirSonidosCarrera = false;
                    // Until the timeout background is fully shown, its auto-advance timer is held
                    // at 2. Once shown, either a confirm press or that timer running out moves to
                    // the summary.
                    if (fondoTimeOut.Fading >= 1)
                    {
                        if (((!Guide.IsVisible) && (dBase.temporizadorFondoFinDeJuego.GetZero()) && (temporizadorEntreAccionesDeMenus.GetZero()) && ((gamepadState.Buttons.A == ButtonState.Pressed) || (keyState.IsKeyDown(Keys.Enter)))) ||
                            (temporizadorEnTimeOut.GetZero()))
                        {
                            sonidoSeleccionHecha.RestartAndPlay();
                            temporizadorEntreAccionesDeMenus.ActualTime = tiempoEntreAccionesDeMenus;


                            // The checkpoint counter is cleared and the step timer set to 2 before
                            // the summary starts.
                            ultimoCheckpointRegistrado = 0;
                            temporizadorEntreEstados.ActualTime = 2;

                            dBase.fisicaActiva = false;
                            caracterActualTextoResumen = 0;
                            estadosPartidaSurvivor = cEstadosPartidaSurvivor.resumen;
                        }

                        // The auto-advance timer is updated after the test, so it fires on the
                        // frame after it reaches zero.
                        temporizadorEnTimeOut.Update(gameTime);
                    }
                    else
                        temporizadorEnTimeOut.ActualTime = 2;

                    break;

                case cEstadosPartidaSurvivor.cocheDestruido:
                    dBase.estamosJugandoParaReproducirSonidosCarrera = false;
                    // This works the same way as the timeout screen but uses the wrecked-car
                    // background and its own timer.
                    if (fondoCocheDestruido.Fading >= 1)
                    {
                        if (((!Guide.IsVisible) && (dBase.temporizadorFondoFinDeJuego.GetZero()) && (temporizadorEntreAccionesDeMenus.GetZero()) && ((gamepadState.Buttons.A == ButtonState.Pressed) || (keyState.IsKeyDown(Keys.Enter)))) ||
                            (temporizadorEnCocheDestruido.GetZero()))
                        {
                            sonidoSeleccionHecha.RestartAndPlay();
                            temporizadorEntreAccionesDeMenus.ActualTime = tiempoEntreAccionesDeMenus;

                            ultimoCheckpointRegistrado = 0;
                            temporizadorEntreEstados.ActualTime = 2;

                            dBase.fisicaActiva = false;
                            caracterActualTextoResumen = 0;
                            estadosPartidaSurvivor = cEstadosPartidaSurvivor.resumen;
                        }

                        temporizadorEnCocheDestruido.Update(gameTime);
                    }
                    else
                        temporizadorEnCocheDestruido.ActualTime = 2;


                    break;

            }

            return false;
        }


        /// <summary>
        /// Actualización que depende de la partida actual. Sin incluir aspectos comunes como el
        /// control de las luces o el sonido
        /// </summary>
        /// <param name="gameTime">Ticks que han pasado desde la última ejecución</param>
        /// <returns></returns>
        private bool GestionarPartidaActual(GameTime gameTime)
        {
            // This starts as true, so the exit branch, which calls Exit without a handler, still
            // reports that physics should run.
            bool arrancarFisica=true;



            switch (tipoPartida)
            {
                case cTipoPartida.race:

                    arrancarFisica = GestionarPartidaRace(gameTime);
                    break;

                case cTipoPartida.survivor:
                    arrancarFisica = GestionarPartidaSurvivor(gameTime);
                    break;

                case cTipoPartida.exit:
                    Exit();
                    break;
            }

            // The step timer is advanced once per frame after the handler. This includes the frame
            // in which a countdown case set it to 1.
            temporizadorEntreEstados.Update(gameTime);

            return arrancarFisica;
        }


        /// <summary>
        /// Filtro para excluir la detección de colisión con todos los objetos
        /// que no sean mapas
        /// </summary>
        private class ImmovableSkinPredicate : CollisionSkinPredicate1
        {
            /// <summary>
            /// Only skins named "terreno" pass the filter; every other skin is excluded.
            /// </summary>
            public override bool ConsiderSkin(CollisionSkin skin0)
            {
                if (skin0.name == "terreno")
                    return true;

                return false;
            }
        }
    }
}
