/*
 * Runs the per-frame HUD and menu logic for the game class. UpdateHUD reads the keyboard and
 * gamepad states held in fields and moves the game between the menu, playing and paused states.
 * Along the way it fades the overlay backgrounds in or out by elapsed milliseconds, derives the
 * round time limit from track and difficulty, and drives the trial-mode purchase prompt through
 * Guide. It then hands off to four helpers for the turbo bar, the HUD car, the stunt warning, and
 * the credits/highscore panels with difficulty changes. The shared menu debounce timer is ticked
 * only at the very end, so an action that sets it earlier in a frame blocks later input checks in
 * that same frame. ResetTextos clears the on-screen texts.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Net;

namespace AvatarCar
{
    public partial class AvatarCar : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// Works in a fixed order each call: global toggles and timers, scoreboards and time limit,
        /// overlay fades, the trial purchase check, the menu/playing/paused state machine (skipped
        /// on a frame that opened the marketplace), trial-only overlays, the four helper methods,
        /// and finally the menu debounce timer.
        /// </summary>
        private void UpdateHUD(GameTime gameTime)
        {
            // The second argument is true only while in the menu and while the end-of-game timer
            // reports zero.
            avatarMenu.Update(gameTime, estadosJuego == cEstadosJuego.menu && dBase.temporizadorFondoFinDeJuego.GetZero() );

            if (estadosJuego != cEstadosJuego.menu)
            {
                // Outside the menu the purchase timer is held at 1. It is ticked only in trial
                // mode, so after returning to the menu (for example with B from pause) the B-press
                // purchase path stays closed until this timer has run back to zero.
                temporizadorParaDejarHacerPurchase.ActualTime = 1;
            }

            // Stereo toggle on the 0 key or the Back button, read from the last-frame input
            // states. Setting the timer to 0.5 keeps the next toggle from passing until it reports
            // zero again, so holding the button flips the value only about twice a second.
            if (this.temporizadorEntreCambioDeEstereoFactor.GetZero() && (this.keyLastState.IsKeyDown(Keys.D0) || this.gamepadLastState.Buttons.Back == ButtonState.Pressed))
            {
                this.temporizadorEntreCambioDeEstereoFactor.ActualTime = 0.5f;
                if (this.stereoFactor == STEREO_FACTOR_ENABLED)
                    this.stereoFactor = STEREO_FACTOR_DISABLED;
                else
                    this.stereoFactor = STEREO_FACTOR_ENABLED;
            }
            // Ticked after the check, so the 0.5 set in this frame is first reduced on this same
            // call.
            temporizadorEntreCambioDeEstereoFactor.Update(gameTime);

            dBase.temporizadorFondoFinDeJuego.Update(gameTime);
            // B only shortens the end-of-game timer while it is between 1 and 20. The lower bound
            // stops the press from raising a timer already under 0.2. Example: at 12.0, pressing B
            // sets it to 0.2, so it reaches zero almost at once and the background starts fading
            // out.
            if (dBase.temporizadorFondoFinDeJuego.ActualTime > 1f && dBase.temporizadorFondoFinDeJuego.ActualTime < 20f && (keyState.IsKeyDown(Keys.B) || gamepadState.Buttons.B == ButtonState.Pressed))
            {
                dBase.temporizadorFondoFinDeJuego.ActualTime = 0.2f;
            }
            // The end-of-game background fades in while its timer runs and fades out once it is at
            // zero.
            if (dBase.temporizadorFondoFinDeJuego.GetZero())
            {
                this.fondoFinDeJuego.DecrementarFading(gameTime.ElapsedGameTime.Milliseconds);
            }
            else
            {
                this.fondoFinDeJuego.IncrementarFading(gameTime.ElapsedGameTime.Milliseconds);
            }

            this.marcadorLives.SetValue(dBase.numLives);

            // Both highscore tables are indexed by track and by the difficulty enum cast to int,
            // so every difficulty value must be a valid second index.
            this.marcadorHighscoreLocal.SetValue(dBase.numPuntosHigscoreLocalPorPista[dBase.indicePistaSeleccionadaActual, (int)dBase.dificultad]);
            this.marcadorHighscoreGlobal.SetValue(dBase.numPuntosHigscoreGlobalPorPista[dBase.indicePistaSeleccionadaActual, (int)dBase.dificultad]);

            // The round time limit is recomputed on every call and written into dBase. The exit
            // case and any other value leave the previous limit untouched.
            switch (tipoPartida)
            {
                case cTipoPartida.race:
                    // The track base time is multiplied by a factor from 5 down to 1 with
                    // difficulty. Example: a base of 30 gives 150 on veryEasy, 90 on normal and 30
                    // on veryHard. An unlisted difficulty keeps the base value.
                    int auxTiempoMaximo = listaTiemposMaximosPistas[dBase.indicePistaSeleccionadaActual];
                    switch (dBase.dificultad)
                    {
                        case cBase.cDificultad.veryEasy:
                            auxTiempoMaximo = 5 * listaTiemposMaximosPistas[dBase.indicePistaSeleccionadaActual];
                            break;
                        case cBase.cDificultad.easy:
                            auxTiempoMaximo = 4 * listaTiemposMaximosPistas[dBase.indicePistaSeleccionadaActual];                            
                            break;
                        case cBase.cDificultad.normal:
                            auxTiempoMaximo = 3 * listaTiemposMaximosPistas[dBase.indicePistaSeleccionadaActual];
                            break;
                        case cBase.cDificultad.hard:
                            auxTiempoMaximo = 2 * listaTiemposMaximosPistas[dBase.indicePistaSeleccionadaActual];
                            break;
                        case cBase.cDificultad.veryHard:
                            auxTiempoMaximo = listaTiemposMaximosPistas[dBase.indicePistaSeleccionadaActual];
                            break;
                        default:
                            break;
                    }
                    dBase.tiempoMaximoActualTemporizadorParaAcabarCircuito = auxTiempoMaximo;
                    break;                
                case cTipoPartida.survivor:
                    
                    // Survivor ignores the track. Its limit steps down by 40 from 200 (veryEasy)
                    // to 40 (veryHard). The constant is used only if the difficulty matches none
                    // of the five cases.
                    int tiempoMaximoSurvivor = TIEMPO_MAXIMO_EN_SURVIVOR;
                    switch (dBase.dificultad)
                    {
                        case cBase.cDificultad.veryEasy:
                            tiempoMaximoSurvivor = 200;
                            break;
                        case cBase.cDificultad.easy:
                            tiempoMaximoSurvivor = 160;
                            break;
                        case cBase.cDificultad.normal:
                            tiempoMaximoSurvivor = 120;
                            break;
                        case cBase.cDificultad.hard:
                            tiempoMaximoSurvivor = 80;
                            break;
                        case cBase.cDificultad.veryHard:
                            tiempoMaximoSurvivor = 40;
                            break;
                        default:
                            break;
                    }
                    dBase.tiempoMaximoActualTemporizadorParaAcabarCircuito = tiempoMaximoSurvivor;
                    break;                
                case cTipoPartida.exit:
                    break;
                default:
                    break;
            }
            int tiempoParaAcabarCircuito = dBase.GetTiempoParaAcabarCircuitoEnEntero();
            // The counter scale follows the heartbeat spline on every frame, while the value shown
            // is the whole-number remaining time.
            this.marcadorTiempoParaAcabarCircuito.Scale2D = dBase.splineLatidoTemporizadorParaAcabarCircuito.GetActualPoint2D();
            this.marcadorTiempoParaAcabarCircuito.SetValue(tiempoParaAcabarCircuito);
            if(dBase.estamosJugandoParaReproducirSonidosCarrera)
            {
                // Play is called on each frame in which the whole-number time equals 5 or 10, and
                // only while the race-sound flag is set.
                switch (tiempoParaAcabarCircuito)
                {
                    case 5:
                        sonidoHurryUp.Play();
                        break;
                    case 10:
                        sonidoHurryUp.Play();
                        break;
                    default:
                        break;
                }
            }

            // The menu animation advances only when race sounds are off. Its fading always copies
            // the hider background, so it appears and disappears with that layer.
            if (!dBase.estamosJugandoParaReproducirSonidosCarrera)
                this.animacionMenu.Update(gameTime, 15);
            
            this.animacionMenu.Fading = this.fondoOcultadorCuandoNoJugando.Fading;

            // Time-out overlay fades in at 1x and out at 4x elapsed time. Example: a 16 ms frame
            // adds 16 while timed out and removes 64 otherwise. The destroyed-car overlay below
            // uses the same rates.
            if (estadosPartidaRace == cEstadosPartidaRace.timeOut || estadosPartidaSurvivor == cEstadosPartidaSurvivor.timeOut)
            {
                this.fondoTimeOut.IncrementarFading(gameTime.ElapsedGameTime.Milliseconds);
            }
            else
            {
                this.fondoTimeOut.DecrementarFading(4 * gameTime.ElapsedGameTime.Milliseconds);
            }

            if (estadosPartidaRace == cEstadosPartidaRace.cocheDestruido || estadosPartidaSurvivor == cEstadosPartidaSurvivor.cocheDestruido)
            {
                this.fondoCocheDestruido.IncrementarFading(gameTime.ElapsedGameTime.Milliseconds);
            }
            else
            {
                this.fondoCocheDestruido.DecrementarFading(4 * gameTime.ElapsedGameTime.Milliseconds);
            }

            // The insert-gamepad overlay fades in only when no pad is connected and the global
            // state is eg_refrescando.
            if (gamepadState.IsConnected || estadosGlobales != cEstadosGlobales.eg_refrescando)
            {
                this.fondoInsertGamepad.DecrementarFading(2 * gameTime.ElapsedGameTime.Milliseconds);
            }
            else
            {
                this.fondoInsertGamepad.IncrementarFading(2 * gameTime.ElapsedGameTime.Milliseconds);
            }

            // Set to true only when the marketplace is actually opened. It then skips the whole
            // state machine for this frame.
            bool auxImpedirHacerPurchase = false;
            // The purchase background is visible only in trial mode while on the menu.
            if (Guide.IsTrialMode && estadosJuego == cEstadosJuego.menu)
            {
                this.fondoPurchase.IncrementarFading(2 * gameTime.ElapsedGameTime.Milliseconds);
            }
            else
            {
                this.fondoPurchase.DecrementarFading(2 * gameTime.ElapsedGameTime.Milliseconds);
            }
            //Para ver el simbolo de hazte eres un guest
            if (temporizadorEresUnGuest.GetZero() && temporizadorParaDejarHacerPurchase.GetZero())
            {
                // Pressing B in the trial menu sets the guest timer to 1, which fades in the guest
                // background further down. If the purchase below goes ahead, that timer is cleared
                // again, so the guest message appears only when no suitable signed-in gamer is
                // found.
                bool auxBotonPulsado = false;
                if (Guide.IsTrialMode && estadosJuego == cEstadosJuego.menu && this.gamepadState.Buttons.B == ButtonState.Pressed)
                {
                    temporizadorEresUnGuest.ActualTime = 1;
                    auxBotonPulsado = true;
                }
                try
                {
                    if (Guide.IsTrialMode && !Guide.IsVisible)
                    {
                        if (auxBotonPulsado)
                        {
                            bool auxExisteElegido = false;
                            int auxIndiceElegido = -1;
                            // Looks for a signed-in gamer whose PlayerIndex equals the index dBase
                            // returns for this key. If several match, the last one wins. If none
                            // match, the index stays -1 and nothing is opened.
                            for (int i = 0; i < Gamer.SignedInGamers.Count; ++i)
                            {
                                if (Gamer.SignedInGamers[i].PlayerIndex == dBase.GetIndicePlayer("PURCHASING A"))
                                {
                                    auxIndiceElegido = i;
                                    auxExisteElegido = true;
                                }
                            }
                            if (auxIndiceElegido != -1)
                            {
                                if (auxExisteElegido && Gamer.SignedInGamers.Count > 0 && Gamer.SignedInGamers[auxIndiceElegido].Privileges.AllowPurchaseContent)
                                {
                                    // The marketplace opens for the index dBase returns for a
                                    // second key. The key and pad states are then replaced with
                                    // neutral ones, so the B press that got here cannot also drive
                                    // the state machine or the helpers in this frame.
                                    Guide.ShowMarketplace(dBase.GetIndicePlayer("PURCHASING B"));
                                    auxImpedirHacerPurchase = true;
                                    this.keyState = this.keyNeutralState;
                                    this.gamepadState = this.gamepadNeutralState;
                                    temporizadorEresUnGuest.ActualTime = 0;
                                }
                            }
                        }
                    }
                }
                catch (GamerPrivilegeException)
                {
                    // A privilege error opens the sign-in guide with one pane, limited to online
                    // profiles.
                    Guide.ShowSignIn(1, true);
                }
            }


            if (!auxImpedirHacerPurchase)
            {
                switch (estadosJuego)
                {
                    case cEstadosJuego.menu:

                        // Physics is forced off on every menu frame, and on every pause frame too.
                        // The playing branch does not set it here.
                        dBase.fisicaActiva = false;
                        this.fondoPause.DecrementarFading(gameTime.ElapsedGameTime.Milliseconds);
                        this.fondoResumen.DecrementarFading(gameTime.ElapsedGameTime.Milliseconds);

                        // The Insane and lock lists are indexed with the count of
                        // listaFondosEscenario, and the car lock list with that of
                        // listaFondosCoche, so each must be at least as long as its base list.
                        for (int i = 0; i < listaFondosEscenario.Count; ++i)
                        {
                            this.listaFondosEscenario[i].DecrementarFading(4 * gameTime.ElapsedGameTime.Milliseconds);
                            this.listaFondosEscenarioInsane[i].DecrementarFading(4 * gameTime.ElapsedGameTime.Milliseconds);
                            this.listaCandadosFondosEscenario[i].DecrementarFading(4 * gameTime.ElapsedGameTime.Milliseconds);
                        }
                        for (int i = 0; i < listaFondosCoche.Count; ++i)
                        {
                            this.listaFondosCoche[i].DecrementarFading(4 * gameTime.ElapsedGameTime.Milliseconds);
                            this.listaCandadosFondoCoche[i].DecrementarFading(4 * gameTime.ElapsedGameTime.Milliseconds);
                        }

                        this.fondoOcultadorCuandoNoJugando.IncrementarFading(4 * gameTime.ElapsedGameTime.Milliseconds);

                        this.fondoMenu.IncrementarFading(gameTime.ElapsedGameTime.Milliseconds);
                        // Option and difficulty backgrounds, and all menu input, wait until the
                        // menu background has fully faded in.
                        if (fondoMenu.Fading >= fondoMenu.MaxFading)
                        {
                            for (int i = 0; i < listaFondosOpcion.Count; ++i)
                            {
                                this.listaFondosOpcion[i].IncrementarFading(gameTime.ElapsedGameTime.Milliseconds);
                            }
                            for (int i = 0; i < listaFondosDificultad.Count; ++i)
                            {
                                // Only the difficulty background whose index equals the current
                                // difficulty value fades in. The rest fade out.
                                if ((int)dBase.dificultad == i)
                                {
                                    this.listaFondosDificultad[i].IncrementarFading(4 * gameTime.ElapsedGameTime.Milliseconds);
                                }
                                else
                                {
                                    this.listaFondosDificultad[i].DecrementarFading(4 * gameTime.ElapsedGameTime.Milliseconds);
                                }
                            }
                            // Only the selected option moves along its spline. The others keep
                            // their last position.
                            this.listaSplinesFondosOpcion[(int)tipoPartida].Update(10, gameTime);
                            this.listaFondosOpcion[(int)tipoPartida].Position = this.listaSplinesFondosOpcion[(int)tipoPartida].GetActualPoint2D();

                            if (!Guide.IsVisible && dBase.temporizadorFondoFinDeJuego.GetZero() && temporizadorEntreAccionesDeMenus.GetZero())
                            {
                                // Any upward tilt of either stick counts, not just a full push. Up
                                // steps tipoPartida back by one, and down steps it forward.
                                if ((gamepadState.ThumbSticks.Left.Y > 0 || gamepadState.ThumbSticks.Right.Y > 0 || gamepadState.DPad.Up == ButtonState.Pressed || keyState.IsKeyDown(Keys.Up)))
                                {
                                    this.sonidoCambioSeleccion.RestartAndPlay();
                                    this.temporizadorEntreAccionesDeMenus.ActualTime = tiempoEntreAccionesDeMenus;
                                    this.tipoPartida = (cTipoPartida)(this.tipoPartida - 1);

                                }
                                else if ((gamepadState.ThumbSticks.Left.Y < 0 || gamepadState.ThumbSticks.Right.Y < 0 || gamepadState.DPad.Down == ButtonState.Pressed || keyState.IsKeyDown(Keys.Down)))
                                {
                                    this.sonidoCambioSeleccion.RestartAndPlay();
                                    this.temporizadorEntreAccionesDeMenus.ActualTime = tiempoEntreAccionesDeMenus;
                                    this.tipoPartida = (cTipoPartida)(this.tipoPartida + 1);
                                }
                                // Wraps by integer comparison, so this needs race to be the lowest
                                // and exit the highest of consecutive enum values. Example:
                                // pressing down on exit gives exit+1, which becomes race.
                                if ((int)this.tipoPartida > (int)cTipoPartida.exit)
                                {
                                    this.tipoPartida = cTipoPartida.race;
                                }
                                else if ((int)this.tipoPartida < (int)cTipoPartida.race)
                                {
                                    this.tipoPartida = cTipoPartida.exit;
                                }
                            }

                            // Confirm is also gated by the debounce timer. A direction handled
                            // just above has already set that timer, so in the same frame the
                            // direction wins over the confirm.
                            if (!Guide.IsVisible && dBase.temporizadorFondoFinDeJuego.GetZero() && temporizadorEntreAccionesDeMenus.GetZero() && (keyState.IsKeyDown(Keys.Enter) || gamepadState.Buttons.Start == ButtonState.Pressed || gamepadState.Buttons.A == ButtonState.Pressed))
                            {
                                this.temporizadorEntreAccionesDeMenus.ActualTime = tiempoEntreAccionesDeMenus;

                                // In trial mode only race and exit can be started. Any other
                                // choice sets the locked-message timer to 1, which fades in the
                                // locked background in the trial block below.
                                if (Guide.IsTrialMode && tipoPartida != cTipoPartida.race && tipoPartida != cTipoPartida.exit)
                                {
                                    //Estamos en modo Trial, por los que se le impide jugar
                                    this.sonidoSeleccionErronea.RestartAndPlay();
                                    this.temporizadorActivarMensajeLockedInTrial.ActualTime = 1;
                                }
                                else
                                {
                                    // The match is activated before the state changes to playing,
                                    // so the next frame's playing branch finds it set up.
                                    ActivarPartidaActual();
                                    this.sonidoSeleccionHecha.RestartAndPlay();
                                    this.estadosJuego = cEstadosJuego.jugando;
                                }
                            }
                        }
                        break;

                    case cEstadosJuego.jugando:

                        this.fondoPause.DecrementarFading(gameTime.ElapsedGameTime.Milliseconds);
                        this.fondoResumen.DecrementarFading(gameTime.ElapsedGameTime.Milliseconds);
                        this.fondoMenu.DecrementarFading(gameTime.ElapsedGameTime.Milliseconds);
                        for (int i = 0; i < listaFondosOpcion.Count; ++i)
                        {
                            this.listaFondosOpcion[i].DecrementarFading(gameTime.ElapsedGameTime.Milliseconds);
                        }
                        for (int i = 0; i < listaFondosDificultad.Count; ++i)
                        {
                            this.listaFondosDificultad[i].DecrementarFading(gameTime.ElapsedGameTime.Milliseconds);
                        }
                        // While the guide is visible or the end-of-game timer is running, the game
                        // drops straight into pause without waiting for the debounce timer.
                        if (!Guide.IsVisible && dBase.temporizadorFondoFinDeJuego.GetZero())
                        {
                            // A false result ends the playing branch for this frame, so the pause
                            // check is skipped.
                            if (!GestionarPartidaActual(gameTime))
                            {
                                break;
                            }
                            // A disconnected pad pauses just like pressing Start, but still only
                            // once the debounce timer is at zero.
                            bool auxCondicionIntroducirGamepad = !gamepadState.IsConnected; //Si no existe mando, se pausa la partida
                            if (temporizadorEntreAccionesDeMenus.GetZero() && (gamepadState.Buttons.Start == ButtonState.Pressed || keyState.IsKeyDown(Keys.Back) || auxCondicionIntroducirGamepad))
                            {
                                this.sonidoSeleccionHecha.RestartAndPlay();
                                this.temporizadorEntreAccionesDeMenus.ActualTime = tiempoEntreAccionesDeMenus;
                                this.estadosJuego = cEstadosJuego.pausado;
                            }
                        }
                        else
                        {
                            this.temporizadorEntreAccionesDeMenus.ActualTime = tiempoEntreAccionesDeMenus;
                            this.estadosJuego = cEstadosJuego.pausado;
                        }
                        break;

                    case cEstadosJuego.pausado:

                        dBase.fisicaActiva = false;
                        this.fondoPause.IncrementarFading(gameTime.ElapsedGameTime.Milliseconds);
                        this.fondoResumen.DecrementarFading(gameTime.ElapsedGameTime.Milliseconds);
                        this.fondoMenu.DecrementarFading(gameTime.ElapsedGameTime.Milliseconds);
                        for (int i = 0; i < listaFondosOpcion.Count; ++i)
                        {
                            this.listaFondosOpcion[i].DecrementarFading(gameTime.ElapsedGameTime.Milliseconds);
                        }
                        for (int i = 0; i < listaFondosDificultad.Count; ++i)
                        {
                            this.listaFondosDificultad[i].DecrementarFading(gameTime.ElapsedGameTime.Milliseconds);
                        }

                        // The three pause actions are checked in order A, B, X. The first match
                        // breaks out, so pressing several at once resumes.
                        if (!Guide.IsVisible && dBase.temporizadorFondoFinDeJuego.GetZero() && temporizadorEntreAccionesDeMenus.GetZero() && (gamepadState.Buttons.A == ButtonState.Pressed || keyState.IsKeyDown(Keys.Enter)))
                        {
                            this.sonidoSeleccionHecha.RestartAndPlay();
                            this.temporizadorEntreAccionesDeMenus.ActualTime = tiempoEntreAccionesDeMenus;
                            this.estadosJuego = cEstadosJuego.jugando;                            
                            break;
                        }
                        if (!Guide.IsVisible && dBase.temporizadorFondoFinDeJuego.GetZero() && temporizadorEntreAccionesDeMenus.GetZero() && (gamepadState.Buttons.B == ButtonState.Pressed || keyState.IsKeyDown(Keys.Back)))
                        {
                            this.sonidoSeleccionHecha.RestartAndPlay();
                            this.temporizadorEntreAccionesDeMenus.ActualTime = tiempoEntreAccionesDeMenus;
                            this.estadosJuego = cEstadosJuego.menu;
                            break;
                        }
                        if (!Guide.IsVisible && dBase.temporizadorFondoFinDeJuego.GetZero() && temporizadorEntreAccionesDeMenus.GetZero() && (gamepadState.Buttons.X == ButtonState.Pressed || keyState.IsKeyDown(Keys.X)))
                        {
                            this.sonidoSeleccionHecha.RestartAndPlay();
                            this.temporizadorEntreAccionesDeMenus.ActualTime = tiempoEntreAccionesDeMenus;
                            // Restart: matches and cars are reset, and both race and survivor
                            // sub-states are set to reset. Play then resumes directly without
                            // going through the menu.
                            ResetearPartidas();
                            ResetAllCars();
                            this.estadosPartidaRace = cEstadosPartidaRace.resetearTodoLoNecesario;
                            this.estadosPartidaSurvivor = cEstadosPartidaSurvivor.resetearTodoLoNecesario;
                            this.estadosJuego = cEstadosJuego.jugando;
                        }

                        break;
                }
            }

            // These timers are ticked only in trial mode, so outside it they stay frozen at
            // whatever they hold.
            if (Guide.IsTrialMode)
            {
                if (!temporizadorActivarMensajeLockedInTrial.GetZero())
                {
                    fondoLockedInDemo.IncrementarFading(2 * gameTime.ElapsedGameTime.Milliseconds);
                }
                else
                {
                    fondoLockedInDemo.DecrementarFading(2 * gameTime.ElapsedGameTime.Milliseconds);
                }

                temporizadorActivarMensajeLockedInTrial.Update(gameTime);
                temporizadorParaDejarHacerPurchase.Update(gameTime);

                if (!temporizadorEresUnGuest.GetZero())
                {
                    fondoEresUnGuest.IncrementarFading(2 * gameTime.ElapsedGameTime.Milliseconds);
                }
                else
                {
                    // The guest background fades in at 2x and out at 4x. Outside trial mode it is
                    // hidden at once by setting its fading to zero.
                    fondoEresUnGuest.DecrementarFading(4 * gameTime.ElapsedGameTime.Milliseconds);
                }
                temporizadorEresUnGuest.Update(gameTime);
            }
            else
            {
                this.fondoEresUnGuest.Fading = 0;
            }

            //he querido meter cuatro metodos aparte que gestionan otras cosas, por estrutura del codigo
            GestionarBarraTurbo(gameTime);
            GestionarCocheEnHUD(gameTime);
            GestionarAvisoAcrobaciaPosible(gameTime);
            GestionarCreditosYHighscoreYCambioDeDificultad(gameTime);

            // Ticked last, so any value set during this frame is first reduced here.
            temporizadorEntreAccionesDeMenus.Update(gameTime);
        }
        /// <summary>
        /// Menu-only handling of difficulty changes, credits and highscore panels. UpdateHighscores
        /// is called on every call regardless of state.
        /// </summary>
        private void GestionarCreditosYHighscoreYCambioDeDificultad(GameTime gameTime)
        {
            //Gestiona cambiar la dificultad, creditos y highscores. En el menu principal
            if (!Guide.IsVisible && estadosJuego == cEstadosJuego.menu)
            {
                //Codigo para cambiar la dificultad
                if (temporizadorEntreAccionesDeMenus.GetZero() && (gamepadState.DPad.Left == ButtonState.Pressed || gamepadState.Buttons.LeftShoulder == ButtonState.Pressed || gamepadState.Triggers.Left > 0 || keyState.IsKeyDown(Keys.Left)))
                {
                    // Left and right are exclusive through else-if, so left wins if both are held.
                    // Any trigger pressure counts. The new difficulty changes the time limit in
                    // the next UpdateHUD.
                    temporizadorEntreAccionesDeMenus.ActualTime = tiempoEntreAccionesDeMenus;
                    this.sonidoCambioSeleccion.RestartAndPlay();
                    switch (dBase.dificultad)
                    {
                        case cBase.cDificultad.veryEasy:
                            // Stepping left wraps from veryEasy to veryHard.
                            dBase.dificultad = cBase.cDificultad.veryHard;
                            break;
                        case cBase.cDificultad.easy:
                            dBase.dificultad = cBase.cDificultad.veryEasy;
                            break;
                        case cBase.cDificultad.normal:
                            dBase.dificultad = cBase.cDificultad.easy;
                            break;
                        case cBase.cDificultad.hard:
                            dBase.dificultad = cBase.cDificultad.normal;
                            break;
                        case cBase.cDificultad.veryHard:
                            dBase.dificultad = cBase.cDificultad.hard;
                            break;
                        default:
                            break;
                    }
                }
                else if (temporizadorEntreAccionesDeMenus.GetZero() && (gamepadState.DPad.Right == ButtonState.Pressed || gamepadState.Buttons.RightShoulder == ButtonState.Pressed || gamepadState.Triggers.Right > 0 || keyState.IsKeyDown(Keys.Right)))
                {
                    temporizadorEntreAccionesDeMenus.ActualTime = tiempoEntreAccionesDeMenus;
                    this.sonidoCambioSeleccion.RestartAndPlay();
                    switch (dBase.dificultad)
                    {
                        case cBase.cDificultad.veryEasy:
                            dBase.dificultad = cBase.cDificultad.easy;
                            break;
                        case cBase.cDificultad.easy:
                            dBase.dificultad = cBase.cDificultad.normal;
                            break;
                        case cBase.cDificultad.normal:
                            dBase.dificultad = cBase.cDificultad.hard;
                            break;
                        case cBase.cDificultad.hard:
                            dBase.dificultad = cBase.cDificultad.veryHard;
                            break;
                        case cBase.cDificultad.veryHard:
                            // Stepping right wraps from veryHard back to veryEasy.
                            dBase.dificultad = cBase.cDificultad.veryEasy;
                            break;
                        default:
                            break;
                    }
                }
            }

            //Codigo cambio de fondo de creditos
            if (!Guide.IsVisible && dBase.temporizadorFondoFinDeJuego.GetZero() && estadosJuego == cEstadosJuego.menu && (gamepadState.Buttons.Y == ButtonState.Pressed || keyState.IsKeyDown(Keys.Y)))
            {
                Vector2 auxPos = this.fondoCreditos.Position;
                if (auxPos.X < 512)
                {
                    // While Y is held, the credits panel slides right at 4 units per millisecond
                    // and is clamped at 512. From -988 that is 1500 units, about 375 ms. Releasing
                    // Y slides it back to -988 at the same speed.
                    auxPos.X += 4 * gameTime.ElapsedGameTime.Milliseconds;
                }
                if (auxPos.X > 512)
                {
                    auxPos.X = 512;
                }
                this.fondoCreditos.Position = auxPos;
            }
            else
            {
                Vector2 auxPos = this.fondoCreditos.Position;
                if (auxPos.X > -988)
                {
                    auxPos.X -= 4 * gameTime.ElapsedGameTime.Milliseconds;
                }
                if (auxPos.X < -988)
                {
                    auxPos.X = -988;
                }
                this.fondoCreditos.Position = auxPos;
            }
            //Codigo cambio de fondo de mejores marcas
            if (!Guide.IsVisible && dBase.temporizadorFondoFinDeJuego.GetZero() && estadosJuego == cEstadosJuego.menu && (gamepadState.Buttons.X == ButtonState.Pressed || keyState.IsKeyDown(Keys.X)))
            {
                Vector2 auxPos = this.fondoHighscores.Position;
                // While X is held, the highscores panel slides left from 2012 to 512 at the same 4
                // units per millisecond, and returns when X is released.
                if (auxPos.X > 512)
                {
                    auxPos.X -= 4 * gameTime.ElapsedGameTime.Milliseconds;
                }
                if (auxPos.X < 512)
                {
                    auxPos.X = 512;
                }
                this.fondoHighscores.Position = auxPos;
            }
            else
            {
                Vector2 auxPos = this.fondoHighscores.Position;
                if (auxPos.X < 2012)
                {
                    auxPos.X += 4 * gameTime.ElapsedGameTime.Milliseconds;
                }
                if (auxPos.X > 2012)
                {
                    auxPos.X = 2012;
                }
                this.fondoHighscores.Position = auxPos;
            }
            UpdateHighscores(gameTime);
        }
        /// <summary>
        /// On the ground, or when less than 3 above the terrain, both warnings are hidden and the
        /// blink timer is reset each frame. Once high enough, the timer runs down, and every 0.4 s
        /// the code swaps which of the two warnings is fully visible. The first one shows first.
        /// </summary>
        private void GestionarAvisoAcrobaciaPosible(GameTime gameTime)
        {
            if (!this.cocheActual.EnElAire || this.cocheActual.AlturaCocheRespectoATerreno < 3)
            {
                this.avisoPosibilidadDeAcrobacia1.Fading = 0;
                this.avisoPosibilidadDeAcrobacia2.Fading = 0;
                this.temporizadorParpadeoAvisoAcrobacia.ActualTime = 0.4f;
            }
            if (temporizadorParpadeoAvisoAcrobacia.GetZero())
            {
                temporizadorParpadeoAvisoAcrobacia.ActualTime = 0.4f;
                if (this.avisoPosibilidadDeAcrobacia1.Fading == 0)
                {
                    this.avisoPosibilidadDeAcrobacia1.Fading = 1;
                    this.avisoPosibilidadDeAcrobacia2.Fading = 0;
                }
                else
                {
                    this.avisoPosibilidadDeAcrobacia1.Fading = 0;
                    this.avisoPosibilidadDeAcrobacia2.Fading = 1;
                }
            }
            temporizadorParpadeoAvisoAcrobacia.Update(gameTime);
        }
        private void GestionarCocheEnHUD(GameTime gameTime)
        {
            //Codigo para actualizar el coche de la arriba, solo es visual
            this.posCocheHUD.X = 650;
            // 40 * (Z / 40) equals Z, so Y is -550 minus the car's Z. Example: Z = 200 gives Y =
            // -750, while X is fixed at 650.
            this.posCocheHUD.Y = -550 - 40 * (this.cocheActual.Position.Z / 40f);
            this.representacionCocheHUD.Position = this.posCocheHUD;
        }
        private void GestionarBarraTurbo(GameTime gameTime)
        {
            // Bar width is 4 times the current turbo level.
            this.fondoBarraTurbo.ScaleX = 4 * this.cocheActual.nivelTurboActual;
            // Places the bar so its left edge lines up with the container's left edge, treating
            // PositionX as the centre. Example: a container at 600 with width 400 and a turbo of
            // 25 gives width 100 and position 600 - 200 + 50 = 450.
            this.fondoBarraTurbo.PositionX = this.fondoContenedorBarraTurbo.PositionX - this.fondoContenedorBarraTurbo.ScaleX / 2 + this.fondoBarraTurbo.ScaleX / 2;
            // The bar fades out while its X scale is below 200 and fades in once it reaches 200.
            if (this.fondoBarraTurbo.Scale.X < 200)
            {
                this.fondoBarraTurbo.DecrementarFading(gameTime.ElapsedGameTime.Milliseconds);
            }
            else
            {
                this.fondoBarraTurbo.IncrementarFading(gameTime.ElapsedGameTime.Milliseconds);
            }
        }
        /// <summary>
        /// Leaves the summary and both highscore texts empty and puts the debug text at the origin.
        /// </summary>
        private void ResetTextos()
        {
            this.manejadorDeTextoResumen.Text = "";
            this.manejadorDeTextoHighscoresA.Text = "";
            this.manejadorDeTextoHighscoresB.Text = "";
            manejadorDeTextoDebug.Position = Vector2.Zero;
            manejadorDeTextoDebug.Text = "FPS: " + frameRateCounter.framesPerSecond.ToString() + "\nPosition: " + cocheActual.Position.ToString();
            manejadorDeTextoDebug.Text += "\nGroundPos: " + cocheActual.PosicionTerreno.ToString();

            if (cocheActual.destruido)
            {
                manejadorDeTextoDebug.Text += " \nDESTRUIDO\n";
            }
            if (cocheActual.EnElAire)
            {
                manejadorDeTextoDebug.Text += "\nEN EL AIRE";
            }
            manejadorDeTextoDebug.Text = "";
        }
    }
}
