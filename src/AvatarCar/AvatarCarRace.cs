/*
 * Runs the Race mode as a state machine held in estadosPartidaRace, and also builds the end-of-run
 * summary that Survivor uses. GestionarPartidaRace advances one step per update. It goes from
 * track and car selection, through a fade-in title card and a one-update reset of time limit,
 * lives and counters, then a 3-2-1-go countdown and the race itself. From there it reaches a
 * pre-summary pause, a time-out or destroyed screen, and finally the summary. Input checks here
 * are skipped while the system Guide is open or temporizadorFondoFinDeJuego is running.
 * GestionarResumen returns a small code that the resumen state turns into the next state.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace AvatarCar
{
    public partial class AvatarCar : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// Called each update while the summary is on screen. It returns 0 when nothing was chosen,
        /// 1 to go to the menu (B or Enter), 2 to pick another track (A button or A key) and 3 to
        /// replay the track (X button or X key). Text is revealed one character each time
        /// temporizadorEntreCaracteresTextoResumen reaches zero. Choices are read only once every
        /// character is shown, so an early press only speeds up the text. Each choice clears
        /// ultimoCheckpointRegistrado and restarts the menu-action delay.
        /// </summary>
        private int GestionarResumen(GameTime gameTime)
        {
            // Set to false when the summary is invisible or not fully written; the method then
            // returns 0 before any menu button is examined.
            bool mustUpdateResumen = true;

            // Gestionar el "fadding" si el resumen es visible
            fondoPause.DecrementarFading(gameTime.ElapsedGameTime.Milliseconds);
            // The summary panel fades in while the pause, menu and option panels fade out, each by
            // the milliseconds elapsed this frame.
            fondoResumen.IncrementarFading(gameTime.ElapsedGameTime.Milliseconds);
            fondoMenu.DecrementarFading(gameTime.ElapsedGameTime.Milliseconds);
            for (int iopc = 0; iopc < listaFondosOpcion.Count; iopc++ )
            {
                listaFondosOpcion[iopc].DecrementarFading(gameTime.ElapsedGameTime.Milliseconds);
            }

            // Gestionar el resumen si el resumen es visible
            if (fondoResumen.Fading > 0)
            {
                // Averiguar el texto que se debe mostrar
                string resumenVolatil = "";
                // The whole text is rebuilt every frame from live values, so only the prefix
                // length in caracterActualTextoResumen carries over between frames; a game type
                // other than race or survivor leaves the text empty.
                if (tipoPartida == cTipoPartida.race)
                {
                    // Race summary: stars and INSANE letters collected this run, points earned
                    // this run, and the local and global highscores stored for this track at the
                    // current difficulty.
                    resumenVolatil = "Stars taken... " + numEstrellasCogidas.ToString();
                    resumenVolatil += "\n";
                    resumenVolatil += "INSANE letters taken... " + numLetrasInsaneCogidas.ToString();
                    resumenVolatil += "\n";
                    // Points earned this run are the current local highscore for this track and
                    // difficulty minus the snapshot in numPuntosLocalesAlEmpezar taken at reset;
                    // for example 1500 now against 1200 at the start shows 300.
                    resumenVolatil += "Actual race points... "
                        + (dBase.numPuntosHigscoreLocalPorPista[dBase.indicePistaSeleccionadaActual, (int)dBase.dificultad] - numPuntosLocalesAlEmpezar);
                    resumenVolatil += "\n";
                    resumenVolatil += "Local circuit points... " 
                        + dBase.numPuntosHigscoreLocalPorPista[dBase.indicePistaSeleccionadaActual, (int)dBase.dificultad];
                    resumenVolatil += "\n";
                    resumenVolatil += "Global circuit points... " 
                        + dBase.numPuntosHigscoreGlobalPorPista[dBase.indicePistaSeleccionadaActual, (int)dBase.dificultad];
                }
                else if (tipoPartida == cTipoPartida.survivor)
                {
                    // Survivor reports the distance as the car's X position, the same axis the
                    // race mode compares against the finish line.
                    resumenVolatil = "Covered distance... " + (cocheActual.Position.X).ToString();
                    resumenVolatil += "\n";
                    resumenVolatil += "Actual survivor points... "
                        + (dBase.numPuntosHigscoreLocalPorPista[dBase.indicePistaSeleccionadaActual, (int)dBase.dificultad] - numPuntosLocalesAlEmpezar);
                    resumenVolatil += "\n";
                    resumenVolatil += "Local circuit points... "
                        + dBase.numPuntosHigscoreLocalPorPista[dBase.indicePistaSeleccionadaActual, (int)dBase.dificultad];
                    resumenVolatil += "\n";
                    resumenVolatil += "Global circuit points... "
                        + dBase.numPuntosHigscoreGlobalPorPista[dBase.indicePistaSeleccionadaActual, (int)dBase.dificultad];
                }

                // Avanzar el texto del resumen
                #region Avanzar el texto del resumen
                // Ir aumentando el número de caracteres mostrados
                if (
                    !Guide.IsVisible
                    && dBase.temporizadorFondoFinDeJuego.GetZero()
                    && temporizadorEntreCaracteresTextoResumen.GetZero()
                    )
                {
                    // Holding A, B, X or Enter reloads the per-character delay with 0.01 instead
                    // of 0.05, so the buttons that later choose an action first fast-forward the
                    // text.
                    if (gamepadState.Buttons.A == ButtonState.Pressed || gamepadState.Buttons.B == ButtonState.Pressed || gamepadState.Buttons.X == ButtonState.Pressed || keyState.IsKeyDown(Keys.Enter))
                    {
                        temporizadorEntreCaracteresTextoResumen.ActualTime = 0.01f;
                    }
                    else
                    {
                        temporizadorEntreCaracteresTextoResumen.ActualTime = 0.05f;
                    }
                    // One character is added only on a frame where the delay timer has reached
                    // zero and has just been reloaded above; the Update call below counts it down.
                    caracterActualTextoResumen += 1;
                }
                // Comprobar si se ha terminado de mostrar el resumen
                temporizadorEntreCaracteresTextoResumen.Update(gameTime);
                // The clamp keeps the prefix loop inside the string. Example: with a 120-character
                // text and the counter at 40, 40 characters show and mustUpdateResumen becomes
                // false; once the counter reaches 120 the menu input below is read.
                if (caracterActualTextoResumen >= resumenVolatil.Length)
                {
                    caracterActualTextoResumen = resumenVolatil.Length;
                }
                else
                {
                    mustUpdateResumen = false;
                }

                // Copiar el resumen en el escritor de texto
                string textoMostrarYaFormateado = "";
                // Builds the visible prefix one character at a time, giving the first
                // caracterActualTextoResumen characters of resumenVolatil.
                for (int i = 0; i < caracterActualTextoResumen; i++)
                {
                    textoMostrarYaFormateado += resumenVolatil[i];
                }
                manejadorDeTextoResumen.Text = textoMostrarYaFormateado;
                #endregion
            }
            else
            {
                // A summary whose panel still has Fading 0 never accepts a choice.
                mustUpdateResumen = false;
            }
            // The text follows the panel's fade so both appear and disappear together.
            manejadorDeTextoResumen.Fading = fondoResumen.Fading;

            // Gestionar la entrada del usuario en el resumen, con un "delay" entre cada acción
            if (!mustUpdateResumen)
            {
                return 0;
            }
            // Each branch below reloads temporizadorEntreAccionesDeMenus, so a held button cannot
            // act again until that delay runs out. B and Enter are checked before A and X, so on a
            // frame with several pressed the first match wins.
            if (
                (!Guide.IsVisible)
                && dBase.temporizadorFondoFinDeJuego.GetZero()
                && temporizadorEntreAccionesDeMenus.GetZero()
                )
            {
                // Salir al menu si se pulsa el botón B o el ENTER
                if (
                    gamepadState.Buttons.B == ButtonState.Pressed
                    || keyState.IsKeyDown(Keys.Enter)
                    )
                {
                    sonidoSeleccionHecha.RestartAndPlay();
                    temporizadorEntreAccionesDeMenus.ActualTime = tiempoEntreAccionesDeMenus;
                    ultimoCheckpointRegistrado = 0; // Para que si es jugable reaparezca...
                    return 1;
                }

                // Elegir otra pista
                if (
                    gamepadState.Buttons.A == ButtonState.Pressed
                    || keyState.IsKeyDown(Keys.A)
                    )
                {
                    sonidoSeleccionHecha.RestartAndPlay();
                    temporizadorEntreAccionesDeMenus.ActualTime = tiempoEntreAccionesDeMenus;
                    ultimoCheckpointRegistrado = 0; // Para que si es jugable reaparezca...
                    return 2;
                }

                // Volverse a jugar
                if (
                    gamepadState.Buttons.X == ButtonState.Pressed
                    || keyState.IsKeyDown(Keys.X)
                    )
                {
                    sonidoSeleccionHecha.RestartAndPlay();
                    temporizadorEntreAccionesDeMenus.ActualTime = tiempoEntreAccionesDeMenus;
                    ultimoCheckpointRegistrado = 0; // Para que si es jugable reaparezca...
                    return 3;
                }
            }

            // No se ha hecho nada
            return 0;
        }


        /// <summary>
        /// Advances the race state machine by one step per call. It returns true only in the
        /// corriendo state, while the car is racing; every other state returns false. A state sets
        /// estadosPartidaRace for the following call, so each transition takes effect on the next
        /// update. Most states also set dBase.estamosJugandoParaReproducirSonidosCarrera, which
        /// Draw2DAssets uses to choose between the in-race HUD (true) and the menu and selection
        /// panels (false).
        /// </summary>
        private bool GestionarPartidaRace(GameTime gameTime)
        {

            switch (estadosPartidaRace)
            {
                #region Eligiendo una pista (seleccionando la pista cogiendo coche en el modo Race)
                // Both selection states keep the hiding overlay fading in over the scene.
                // GestionarSeleccionDePista returns 1 for back and 2 for confirm.
                case cEstadosPartidaRace.eligiendoPista:

                    // Atenuar el fondo
                    fondoOcultadorCuandoNoJugando.IncrementarFading(gameTime.ElapsedGameTime.Milliseconds);

                    // Actualizar la lógica de la parada
                    dBase.estamosJugandoParaReproducirSonidosCarrera = false;
                    switch (GestionarSeleccionDePista(gameTime))
                    {
                        // Code 1 leaves Race mode by switching the top-level game state. Code 2
                        // swaps the stage selection sound for the car selection one.
                        case 1: // Irse al menu principal
                            estadosJuego = cEstadosJuego.menu;
                            break;
                        case 2: // Elegir un coche
                            estadosPartidaRace = cEstadosPartidaRace.eligiendoCoche;
                            sonidoSelectStage.Stop();
                            sonidoSelectCar.RestartAndPlay();
                            break;
                    }
                    return false;

                #endregion

                #region Eligiendo un coche (seleccionando coche en el modo Race)
                case cEstadosPartidaRace.eligiendoCoche:

                    // Atenuar el fondo
                    fondoOcultadorCuandoNoJugando.IncrementarFading(gameTime.ElapsedGameTime.Milliseconds);

                    // Actualizar la lógica de la parada
                    dBase.estamosJugandoParaReproducirSonidosCarrera = false;
                    // Code 1 goes back to track selection. Code 2 starts the title card with its
                    // own sound, stopping both selection sounds first so they do not overlap.
                    switch (GestionarSeleccionDeCoche(gameTime))
                    {
                        case 1: // Elegir una pista
                            estadosPartidaRace = cEstadosPartidaRace.eligiendoPista;
                            sonidoSelectStage.RestartAndPlay();
                            break;
                        case 2: // Empezar a correr con el coche elegido
                            estadosPartidaRace = cEstadosPartidaRace.haciaGentlemando;
                            sonidoSelectStage.Stop();
                            sonidoSelectCar.Stop();
                            sonidoGentlemenStart.RestartAndPlay();
                            break;
                    }
                    return false;

                #endregion

                #region Hacia Gentlemen start
                case cEstadosPartidaRace.haciaGentlemando:

                    // Fading a la diapositiva de GentlemenStart
                    fondoGentlemStart.IncrementarFading(gameTime.ElapsedGameTime.Milliseconds);
                    // The title card must be fully opaque (Fading 1) before the game starts
                    // waiting for the start button.
                    if (fondoGentlemStart.Fading >= 1)
                    {
                        estadosPartidaRace = cEstadosPartidaRace.gentlemando;
                    }
                    break;

                #endregion

                #region Gentlemen start
                case cEstadosPartidaRace.gentlemando:

                    // Realizar las comprobaciones a la espera de que se pulse...
                    dBase.estamosJugandoParaReproducirSonidosCarrera = false;
                    if (
                        (!Guide.IsVisible)
                        && dBase.temporizadorFondoFinDeJuego.GetZero()
                        )
                    {
                        // A, Start or Enter leaves the card and goes to the reset state, stopping
                        // the selection and title sounds.
                        if (
                            gamepadState.Buttons.A == ButtonState.Pressed
                            || gamepadState.Buttons.Start == ButtonState.Pressed
                            || keyState.IsKeyDown(Keys.Enter)
                            )
                        {
                            sonidoSelectStage.Stop();
                            sonidoSelectCar.Stop();
                            sonidoGentlemenStart.Stop();
                            estadosPartidaRace = cEstadosPartidaRace.resetearTodoLoNecesario;
                        }
                    }

                    break;

                #endregion

                #region Resetear todo lo necesario
                // Runs for a single update. It prepares everything the run needs and moves
                // straight to the first countdown state. The replay choice from the summary also
                // enters here, skipping selection.
                case cEstadosPartidaRace.resetearTodoLoNecesario:

                    // Resetear el diapositivo
                    fondoGentlemStart.Fading = 0;

                    // Resetear todo para poder partir
                    dBase.estamosJugandoParaReproducirSonidosCarrera = false;
                    // Physics is switched on here and stays on through the countdown;
                    // cocheActual.EnLineaDeSalida is cleared only at go. ActivarPistas and
                    // ActivarCocheActualParaCorrer run on every reset, replays included.
                    dBase.fisicaActiva = true;
                    ActivarPistas();
                    ActivarCocheActualParaCorrer();
                    // Establecer el tiempo para acabar la pista 
                    switch (dBase.dificultad)
                    {
                        // The time limit is the track's base time multiplied by 5, 4, 3, 2 or 1
                        // from very easy to very hard; a base of 30 on normal gives 90. A
                        // difficulty outside these five leaves the previous limit in place.
                        case cBase.cDificultad.veryEasy:
                            dBase.SetTiempoParaAcabarElCircuito(5 * listaTiemposInicialesPistas[dBase.indicePistaSeleccionadaActual]);
                            break;
                        case cBase.cDificultad.easy:
                            dBase.SetTiempoParaAcabarElCircuito(4 * listaTiemposInicialesPistas[dBase.indicePistaSeleccionadaActual]);
                            break;
                        case cBase.cDificultad.normal:
                            dBase.SetTiempoParaAcabarElCircuito(3 * listaTiemposInicialesPistas[dBase.indicePistaSeleccionadaActual]);
                            break;
                        case cBase.cDificultad.hard:
                            dBase.SetTiempoParaAcabarElCircuito(2 * listaTiemposInicialesPistas[dBase.indicePistaSeleccionadaActual]);
                            break;
                        case cBase.cDificultad.veryHard:
                            dBase.SetTiempoParaAcabarElCircuito(listaTiemposInicialesPistas[dBase.indicePistaSeleccionadaActual]);
                            break;
                    }
                    
                    // Resetear cuenta de estrellitas
                    numLetrasInsaneCogidas    = 0;
                    numEstrellasCogidas = 0;
                    // Snapshot of the local highscore for this track and difficulty; the summary
                    // subtracts it to show the points earned in this run.
                    numPuntosLocalesAlEmpezar = dBase.numPuntosHigscoreLocalPorPista[dBase.indicePistaSeleccionadaActual, (int)dBase.dificultad];

                    // Resetear número de vidas del coche
                    switch(dBase.dificultad)
                    {
                        // Lives are 9, 9, 6, 3 and 3 from very easy to very hard. The racing state
                        // ends the run as destroyed once they reach 0.
                        case cBase.cDificultad.veryEasy:
                            dBase.numLives = 9;
                            break;
                        case cBase.cDificultad.easy:
                            dBase.numLives = 9;
                            break;
                        case cBase.cDificultad.normal:
                            dBase.numLives = 6;
                            break;
                        case cBase.cDificultad.hard:
                            dBase.numLives = 3;
                            break;
                        case cBase.cDificultad.veryHard:
                            dBase.numLives = 3;
                            break;
                    }
                    
                    // Cambiar de estado
                    estadosPartidaRace = cEstadosPartidaRace.contadorAntesDeEmpezar_nulo;
                    return false;

                #endregion

                #region Contador antes de empezar: nulo
                case cEstadosPartidaRace.contadorAntesDeEmpezar_nulo:

                    // Comprobación de que el coche está quieto
                    dBase.estamosJugandoParaReproducirSonidosCarrera = false;

                    // Decrementar el gentlemanSingle que no nos deja ver nada
                    fondoGentlemStart.DecrementarFading(4 * gameTime.ElapsedGameTime.Milliseconds);
                    // The reset state has already put fondoGentlemStart at 0, so this test
                    // normally passes at once and the hiding overlay starts fading out. The factor
                    // of 4 makes the card fade four times faster than the overlay.
                    if (fondoGentlemStart.Fading <= 0)
                    {
                        // Cuando decrementen el del otro empezar la cuenta atrás
                        fondoOcultadorCuandoNoJugando.DecrementarFading(gameTime.ElapsedGameTime.Milliseconds);
                        if (fondoOcultadorCuandoNoJugando.Fading <= 0)
                        {
                           // Each countdown step reloads temporizadorEntreEstados with 1 and shows
                           // the next number at the same screen position; the following state
                           // waits for that timer to reach zero.
                           temporizadorEntreEstados.ActualTime = 1;
                           dBase.manejadorOnomatopeya.Enable(new Vector2(512, -384), cOnomatopeyaIndividual.cTipo.o_3);
                           estadosPartidaRace = cEstadosPartidaRace.contadorAntesDeEmpezar_3;
                        }
                    }

                    return false;

                #endregion

                #region Contador antes de empezar: 3
                case cEstadosPartidaRace.contadorAntesDeEmpezar_3:

                    // Comprobación de que el coche está quieto
                    dBase.estamosJugandoParaReproducirSonidosCarrera = true;

                    // Esperar
                    if (temporizadorEntreEstados.GetZero())
                    {
                        temporizadorEntreEstados.ActualTime = 1;
                        dBase.manejadorOnomatopeya.Enable(new Vector2(512, -384), cOnomatopeyaIndividual.cTipo.o_2);
                        estadosPartidaRace = cEstadosPartidaRace.contadorAntesDeEmpezar_2;
                    }

                    return false;

                #endregion

                #region Contador antes de empezar: 2
                case cEstadosPartidaRace.contadorAntesDeEmpezar_2:

                    // Comprobación de que el coche está quieto
                    dBase.estamosJugandoParaReproducirSonidosCarrera = true;

                    // Esperar
                    if (temporizadorEntreEstados.GetZero())
                    {
                        temporizadorEntreEstados.ActualTime = 1;
                        dBase.manejadorOnomatopeya.Enable(new Vector2(512, -384), cOnomatopeyaIndividual.cTipo.o_1);
                        estadosPartidaRace = cEstadosPartidaRace.contadorAntesDeEmpezar_1;
                    }

                    return false;

                #endregion

                #region Contador antes de empezar: 1
                case cEstadosPartidaRace.contadorAntesDeEmpezar_1:

                    // Comprobación de que el coche está quieto
                    dBase.estamosJugandoParaReproducirSonidosCarrera = true;

                    // Esperar
                    if (temporizadorEntreEstados.GetZero())
                    {
                        temporizadorEntreEstados.ActualTime = 1;
                        cocheActual.EnLineaDeSalida = false;
                        dBase.manejadorOnomatopeya.Enable(new Vector2(512, -384), cOnomatopeyaIndividual.cTipo.o_go);
                        estadosPartidaRace = cEstadosPartidaRace.corriendo;
                    }

                    return false;
                    
                #endregion

                #region Corriendo
                case cEstadosPartidaRace.corriendo:

                    // Comprobación de que el coche no está quieto
                    dBase.estamosJugandoParaReproducirSonidosCarrera = true;

                    // Gestionar las estrellitas que están en pista que puedan quedar patas arriba
                    GestionarEstrellasYLetrasEnPista(gameTime, true);
                    // The end-of-race checks and the time-limit countdown run only after the
                    // hiding overlay has fully faded out, so the clock does not run while the
                    // overlay is still visible.
                    fondoOcultadorCuandoNoJugando.DecrementarFading(gameTime.ElapsedGameTime.Milliseconds);
                    // Lives are checked before the time limit, so losing the last life on the
                    // frame the time runs out counts as destroyed.
                    if (fondoOcultadorCuandoNoJugando.Fading <= 0)
                    {
                        // Comprobar si se ha destruido a través de las vidas
                        if (dBase.numLives <= 0)
                        {
                            sonidoCocheDestruido.Play();
                            estadosPartidaRace = cEstadosPartidaRace.cocheDestruido;
                        }
                        // Comprobar si se ha excedido el tiempo
                        else if (dBase.GetTiempoParaAcabarCircuitoAZero())
                        {
                            // Reproducir el sonido del Time out
                            sonidoTimeOut.Play();
                            estadosPartidaRace = cEstadosPartidaRace.timeOut;
                        }
                        else
                        {
                            // Activar la física por si alguien mientras estaba atento habia reseteado el coche
                            dBase.fisicaActiva = true;
                            // Comprobar si se ha llegado a meta
                            if (cocheActual.Position.X > lineaLlegada_a.Position.X)
                            {
                                // Passing the finish line's X queues the pre-summary pause and
                                // resets the summary text to its first character. It also marks
                                // this track as completed, which raises by one the number of
                                // tracks the selector offers.
                                temporizadorEntreEstados.ActualTime = 2;
                                caracterActualTextoResumen = 0;
                                sonidoRaceOver.RestartAndPlay();
                                // With 6 INSANE letters collected the insane flag for this track
                                // is also set; each set insane flag adds one selectable car in
                                // GestionarSeleccionDeCoche.
                                if(numLetrasInsaneCogidas == 6)
                                {
                                    dBase.listaEscenariosInsaneDesbloqueados[dBase.indicePistaSeleccionadaActual] = 1;
                                }
                                dBase.listaEscenariosDesbloqueados[dBase.indicePistaSeleccionadaActual] = 1; // Por si no habia pasado por todos los check points
                                temporizadorEnPreResumen.ActualTime = tiempoEnPreResumen;
                                estadosPartidaRace = cEstadosPartidaRace.preResumen;
                            }
                        }
                        // Actualizar el temporizador para el tiempo de acabar el circuito
                        dBase.UpdateTemporizadorParaAcabarCircuito(gameTime);
                    }

                    return true; // true porque se está corriendo, que como se para el coche al llegar a meta
                                 //, no hace falta para que se pare la simulación mediante la física
                #endregion

                #region Pre-resumen
                case cEstadosPartidaRace.preResumen:

                    // Cuando se acabe se meterá en el resumen normal
                    if (temporizadorEnPreResumen.GetZero()) 
                    {
                        // Physics keeps running during the pre-summary pause and is switched off
                        // only when the summary begins. GetZero is tested before Update, so the
                        // switch happens on the call after the timer runs out.
                        dBase.fisicaActiva = false;
                        estadosPartidaRace = cEstadosPartidaRace.resumen;
                    }
                    temporizadorEnPreResumen.Update(gameTime);



                    break;

                #endregion
                
                #region Resumen
                case cEstadosPartidaRace.resumen:

                    // Comprobación de que el coche está quieto 
                    dBase.estamosJugandoParaReproducirSonidosCarrera= false;

                    // Gestionar el resumen
                    switch (GestionarResumen(gameTime))
                    {
                        // Leaving to the menu from track index 11 sets temporizadorFondoFinDeJuego
                        // to 22, only while finDeJuegoYaInformado is still false. While that timer
                        // runs, every input check in these methods ignores the player. 11 is the
                        // highest index the track selector can reach, since it caps the unlocked
                        // count at 12.
                        case 1: // Salir a menu
                            if (dBase.indicePistaSeleccionadaActual == 11 && !finDeJuegoYaInformado)
                            {
                                finDeJuegoYaInformado = true;
                                dBase.temporizadorFondoFinDeJuego.ActualTime = 22;
                            }
                            estadosJuego = cEstadosJuego.menu;
                            break;
                        case 2: // Elegir otra pista
                            estadosPartidaRace = cEstadosPartidaRace.eligiendoPista;
                            sonidoSelectStage.RestartAndPlay();
                            break;
                        // Replay skips selection. ResetearPartidas and ResetAllCars return
                        // everything to its initial state, then both mode states are pointed at
                        // their reset state and the top-level state goes back to playing. The
                        // track index is left unchanged, so the next update restarts the same
                        // track.
                        case 3: // Repetir la pista individual
                            // Activar las demás variables
                            sonidoSeleccionHecha.RestartAndPlay();
                            temporizadorEntreAccionesDeMenus.ActualTime = tiempoEntreAccionesDeMenus;
                            ResetearPartidas();
                            ResetAllCars();
                            // Resetear todo lo necesario para preparar la partida
                            estadosPartidaRace = cEstadosPartidaRace.resetearTodoLoNecesario;
                            estadosPartidaSurvivor = cEstadosPartidaSurvivor.resetearTodoLoNecesario;
                            estadosJuego = cEstadosJuego.jugando;
                            break;
                    }

                    // Gestionar el "fadding" si el resumen es visible
                    fondoPause.DecrementarFading(gameTime.ElapsedGameTime.Milliseconds);
                    fondoResumen.IncrementarFading(gameTime.ElapsedGameTime.Milliseconds);
                    fondoMenu.DecrementarFading(gameTime.ElapsedGameTime.Milliseconds);
                    for (int iopc = 0; iopc < listaFondosOpcion.Count; iopc++)
                    {
                        listaFondosOpcion[iopc].DecrementarFading(gameTime.ElapsedGameTime.Milliseconds);
                    }

                    return false;

                #endregion
                
                #region Time out
                // Once fondoTimeOut reaches full opacity, the screen moves to the summary in two
                // ways: A or Enter, with the Guide closed and both delays at zero, or
                // temporizadorEnTimeOut running out. Because && binds tighter than ||, the timer
                // alone is enough even while the Guide is open.
                case cEstadosPartidaRace.timeOut:

                    // Comprobación de que el coche está quieto 
                    dBase.estamosJugandoParaReproducirSonidosCarrera = false;

                    // Gestionar la aparición del resumen
                    if (fondoTimeOut.Fading >= 1)
                    {
                        // Saltar al resumen
                        if (
                            (!Guide.IsVisible)
                            && dBase.temporizadorFondoFinDeJuego.GetZero()
                            && temporizadorEntreAccionesDeMenus.GetZero()
                            && (gamepadState.Buttons.A == ButtonState.Pressed || keyState.IsKeyDown(Keys.Enter))
                            || temporizadorEnTimeOut.GetZero()
                            )
                        {
                            // Activar las demás variables
                            sonidoSeleccionHecha.RestartAndPlay();
                            temporizadorEntreAccionesDeMenus.ActualTime = tiempoEntreAccionesDeMenus;
                            ultimoCheckpointRegistrado = 0; // Para que si es jugable reaparezca...
                            // Preparar la siguiente diapositiva
                            temporizadorEntreEstados.ActualTime = 2;
                            // Physics stops and the summary text restarts from its first character
                            // before the summary state takes over.
                            dBase.fisicaActiva = false;
                            caracterActualTextoResumen = 0;
                            estadosPartidaRace = cEstadosPartidaRace.resumen;
                        }
                        temporizadorEnTimeOut.Update(gameTime);
                    }
                    else // Igualar su tiempo para que no pierda el tiempo
                    {
                        // Until the overlay is fully opaque the auto-advance timer is held at 2,
                        // so its countdown starts only once the screen is readable.
                        temporizadorEnTimeOut.ActualTime = 2;
                    }

                    return false;

                #endregion

                #region Coche Destruido
                // Same flow as the time-out screen, driven by fondoCocheDestruido and
                // temporizadorEnCocheDestruido; here the parentheses make the grouping of the
                // conditions explicit.
                case cEstadosPartidaRace.cocheDestruido:

                    // Comprobación de que el coche está quieto 
                    dBase.estamosJugandoParaReproducirSonidosCarrera = false;

                    // Gestionar la aparición del resumen
                    if (fondoCocheDestruido.Fading >= 1f)
                    {
                        // Saltar al resumen
                        if (
                            (
                            (!Guide.IsVisible)
                            && dBase.temporizadorFondoFinDeJuego.GetZero()
                            && temporizadorEntreAccionesDeMenus.GetZero()
                            && (gamepadState.Buttons.A == ButtonState.Pressed || keyState.IsKeyDown(Keys.Enter))
                            )
                            || temporizadorEnCocheDestruido.GetZero()
                            )
                        {
                            // Activar las demás variables
                            sonidoSeleccionHecha.RestartAndPlay();
                            temporizadorEntreAccionesDeMenus.ActualTime = tiempoEntreAccionesDeMenus;
                            ultimoCheckpointRegistrado = 0; // Para que si es jugable reaparezca...
                            // Preparar la siguiente diapositiva
                            temporizadorEntreEstados.ActualTime = 2;
                            dBase.fisicaActiva = false;
                            caracterActualTextoResumen = 0;
                            estadosPartidaRace = cEstadosPartidaRace.resumen;
                        }
                        temporizadorEnCocheDestruido.Update(gameTime);
                    }
                    else // Igualar su tiempo para que no pierda el tiempo
                    {
                        // Held at 2 while the overlay is still fading in, so the automatic advance
                        // counts only from full opacity.
                        temporizadorEnCocheDestruido.ActualTime = 2f;
                    }
                    break;

                #endregion
            }
            // States that break out of the switch end here, all reporting that the car is not
            // racing.
            return false;
        }
    }
}
