/*
 * Drives the player's avatar seated in the car. Each Update places it in car space, plays the
 * animation for the current accionAvatar and moves a small state machine on, and Draw renders the
 * pose that the animation handler produced. Outside code starts an action by setting accionAvatar.
 * Steering, lament, celebration and quick stunts go back to neutral when their animation ends.
 * Long stunts run in, hold on a timer and run out, then award points and celebrate. Until a
 * renderer exists, Update only tries to load the avatar, from the signed-in player or from a
 * random description.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;

public class cAvatarConduciendo
{
    /// <summary>
    /// Set from outside to start an action; Update moves it on when an animation or the hold timer
    /// finishes.
    /// </summary>
    public cAccionAvatar accionAvatar;

    cBase dBase;
    AvatarRenderer avatarRenderer;
    cManejadorAnimacionesAvatar manejadorAnimaciones;
    /// <summary>
    /// This is the hold timer for long stunts, in seconds. Reaching a hold state arms it with 0.5,
    /// and the hold ends once GetZero reports that it has run down.
    /// </summary>
    cTimer temporizadorMantenerPirueta = new cTimer();
    float tiempoMantenerPirueta = 0.5f;

    /// <summary>
    /// Update sets this every frame: normal during any stage of the four long stunts, bajo during
    /// quick stunts, and ninguno otherwise. It starts as bajo and keeps that value until an Update
    /// runs with a renderer present.
    /// </summary>
    public cNivelPirueta nivelPirueta = cNivelPirueta.bajo;


    /////////////////////////////////////////////////////
    public enum cAccionAvatar
    {
        av_neutro,
        av_izquierda,
        av_derecha,
        av_celebrando,
        av_transicionHaciaPirueta1, 
        av_enPirueta1,
        av_transicionANormal1,
        av_transicionHaciaPirueta2,
        av_enPirueta2,
        av_transicionANormal2,
        av_transicionHaciaPirueta3,
        av_enPirueta3,
        av_transicionANormal3,
        av_transicionHaciaPirueta4,
        av_enPirueta4,
        av_transicionANormal4,
        av_PiruetaRapida_1,
        av_PiruetaRapida_2,
        av_lamento
    }

    /////////////////////////////////////////////////////
    public enum cNivelPirueta
    {
        ninguno,
        bajo,
        normal,
        alto
    }
  

    /////////////////////////////////////////////////////
    public cAvatarConduciendo(cBase dBase)
    {
        this.dBase = dBase;
        manejadorAnimaciones = new cManejadorAnimacionesAvatar(dBase);
    }

    /////////////////////////////////////////////////////
    public void MantenerPirueta()
    {
        temporizadorMantenerPirueta.ActualTime = tiempoMantenerPirueta;
    }


    /////////////////////////////////////////////////////
    public void Update(GameTime gameTime, Camera camera, Matrix carWorld, float offsetAvatarEnCoche)
    {
        // Without a renderer nothing is animated. The else branch tries to load one instead, so
        // animation starts only on a later frame.
        if (avatarRenderer != null)
        {
            nivelPirueta = cNivelPirueta.ninguno;

            // XNA multiplies row vectors, so these transforms apply left to right. The avatar is
            // scaled by 4.5, 2.5 and 2.5, turned 90 degrees about Z and then about X, shifted in
            // car space, and then moved with carWorld. The X shift is 1.1 minus
            // offsetAvatarEnCoche; for example, an offset of 0.2 seats the avatar at x 0.9.
            avatarRenderer.World = Matrix.CreateScale(new Vector3(4.5f, 2.5f, 2.5f)) * Matrix.CreateRotationZ(MathHelper.PiOver2) * Matrix.CreateRotationX(MathHelper.PiOver2) * Matrix.CreateTranslation(new Vector3(1.1f - offsetAvatarEnCoche, 0.3f, 0f)) * carWorld;
            avatarRenderer.View = camera.ViewMatrix;
            avatarRenderer.Projection = camera.ProjectionMatrix;

            switch (accionAvatar)
            {
                // Neutral has no exit of its own; it stays until outside code sets another action.
                case cAccionAvatar.av_neutro:
                    manejadorAnimaciones.Activate(cManejadorAnimacionesAvatar.cAnimationAction.conduciendoNeutro, false);
                    break;

                // Steering plays once and returns to neutral when the animation reports its end.
                case cAccionAvatar.av_izquierda:
                    manejadorAnimaciones.Activate(cManejadorAnimacionesAvatar.cAnimationAction.conduciendoIzquierda, false);
                    if (manejadorAnimaciones.GetEndState())
                        accionAvatar = cAccionAvatar.av_neutro;
                    break;

                case cAccionAvatar.av_derecha:
                    manejadorAnimaciones.Activate(cManejadorAnimacionesAvatar.cAnimationAction.conduciendoDerecha, false);
                    if (manejadorAnimaciones.GetEndState())
                        accionAvatar = cAccionAvatar.av_neutro;
                    break;

                // Every long stunt ends here; this state returns to neutral when the animation
                // ends.
                case cAccionAvatar.av_celebrando:
                    manejadorAnimaciones.Activate(cManejadorAnimacionesAvatar.cAnimationAction.conduciendoCelebrando, false);

                    if (manejadorAnimaciones.GetEndState())
                        accionAvatar = cAccionAvatar.av_neutro;
                    break;

                // Long stunt 1 shows the flow of stunts 2 to 4 below. When the lead-in animation
                // ends, the hold timer is armed with 0.5 seconds before the hold state begins, so
                // the hold lasts that long unless MantenerPirueta resets the timer.
                case cAccionAvatar.av_transicionHaciaPirueta1:
                    nivelPirueta = cNivelPirueta.normal;
                    manejadorAnimaciones.Activate(cManejadorAnimacionesAvatar.cAnimationAction.conduciendoTransicionHaciaPirueta1, false);
                    if (manejadorAnimaciones.GetEndState())
                    {                        
                        temporizadorMantenerPirueta.ActualTime = tiempoMantenerPirueta;
                        accionAvatar = cAccionAvatar.av_enPirueta1;
                    }
                    break;

                case cAccionAvatar.av_enPirueta1:
                    nivelPirueta = cNivelPirueta.normal;
                    manejadorAnimaciones.Activate(cManejadorAnimacionesAvatar.cAnimationAction.conduciendoEnPirueta1, false);
                    // Leaves the hold once the timer runs down; MantenerPirueta can put this off.
                    if (temporizadorMantenerPirueta.GetZero())
                        accionAvatar = cAccionAvatar.av_transicionANormal1;
                    break;

                case cAccionAvatar.av_transicionANormal1:
                    nivelPirueta = cNivelPirueta.normal;
                    manejadorAnimaciones.Activate(cManejadorAnimacionesAvatar.cAnimationAction.conduciendoTransicionHaciaNormal1, false);
                    // Points are granted only when the lead-out animation ends. A 25-point pop-up
                    // is shown, 25 is added to the local high score at [current track,
                    // difficulty], and the celebration follows.
                    if (manejadorAnimaciones.GetEndState())
                    {
                        dBase.manejadorOnomatopeya.EnableInDefaultPosition(cOnomatopeyaIndividual.cTipo.o_25Puntos);
                        dBase.numPuntosHigscoreLocalPorPista[dBase.indicePistaSeleccionadaActual, (int)dBase.dificultad] += 25;
                        accionAvatar = cAccionAvatar.av_celebrando;
                    }
                    break;



                // Same three stages as stunt 1, with the stunt 2 animations and the same 25
                // points.
                case cAccionAvatar.av_transicionHaciaPirueta2:
                    nivelPirueta = cNivelPirueta.normal;
                    manejadorAnimaciones.Activate(cManejadorAnimacionesAvatar.cAnimationAction.conduciendoTransicionHaciaPirueta2, false);
                    if (manejadorAnimaciones.GetEndState())
                    {
                        temporizadorMantenerPirueta.ActualTime = tiempoMantenerPirueta;
                        accionAvatar = cAccionAvatar.av_enPirueta2;
                    }
                    break;

                case cAccionAvatar.av_enPirueta2:
                    nivelPirueta = cNivelPirueta.normal;
                    manejadorAnimaciones.Activate(cManejadorAnimacionesAvatar.cAnimationAction.conduciendoEnPirueta2, false);
                    if (temporizadorMantenerPirueta.GetZero())
                        accionAvatar = cAccionAvatar.av_transicionANormal2;
                    break;

                case cAccionAvatar.av_transicionANormal2:
                    nivelPirueta = cNivelPirueta.normal;
                    manejadorAnimaciones.Activate(cManejadorAnimacionesAvatar.cAnimationAction.conduciendoTransicionHaciaNormal2, false);
                    if (manejadorAnimaciones.GetEndState())
                    {
                        dBase.manejadorOnomatopeya.EnableInDefaultPosition(cOnomatopeyaIndividual.cTipo.o_25Puntos);
                        dBase.numPuntosHigscoreLocalPorPista[dBase.indicePistaSeleccionadaActual, (int)dBase.dificultad] += 25;
                        accionAvatar = cAccionAvatar.av_celebrando;
                    }
                    break;

                // Stunt 3 follows the same flow for 25 points.
                case cAccionAvatar.av_transicionHaciaPirueta3:
                    nivelPirueta = cNivelPirueta.normal;
                    manejadorAnimaciones.Activate(cManejadorAnimacionesAvatar.cAnimationAction.conduciendoTransicionHaciaPirueta3, false);
                    if (manejadorAnimaciones.GetEndState())
                    {
                        temporizadorMantenerPirueta.ActualTime = tiempoMantenerPirueta;
                        accionAvatar = cAccionAvatar.av_enPirueta3;
                    }
                    break;

                case cAccionAvatar.av_enPirueta3:
                    nivelPirueta = cNivelPirueta.normal;
                    manejadorAnimaciones.Activate(cManejadorAnimacionesAvatar.cAnimationAction.conduciendoEnPirueta3, false);
                    if (temporizadorMantenerPirueta.GetZero())
                        accionAvatar = cAccionAvatar.av_transicionANormal3;
                    break;

                case cAccionAvatar.av_transicionANormal3:
                    nivelPirueta = cNivelPirueta.normal;
                    manejadorAnimaciones.Activate(cManejadorAnimacionesAvatar.cAnimationAction.conduciendoTransicionHaciaNormal3, false);
                    if (manejadorAnimaciones.GetEndState())
                    {
                        dBase.manejadorOnomatopeya.EnableInDefaultPosition(cOnomatopeyaIndividual.cTipo.o_25Puntos);
                        dBase.numPuntosHigscoreLocalPorPista[dBase.indicePistaSeleccionadaActual, (int)dBase.dificultad] += 25;
                        accionAvatar = cAccionAvatar.av_celebrando;
                    }
                    break;

                // Stunt 4 follows the same flow for 25 points.
                case cAccionAvatar.av_transicionHaciaPirueta4:
                    nivelPirueta = cNivelPirueta.normal;
                    manejadorAnimaciones.Activate(cManejadorAnimacionesAvatar.cAnimationAction.conduciendoTransicionHaciaPirueta4, false);
                    if (manejadorAnimaciones.GetEndState())
                    {
                        temporizadorMantenerPirueta.ActualTime = tiempoMantenerPirueta;
                        accionAvatar = cAccionAvatar.av_enPirueta4;
                    }
                    break;

                case cAccionAvatar.av_enPirueta4:
                    nivelPirueta = cNivelPirueta.normal;
                    manejadorAnimaciones.Activate(cManejadorAnimacionesAvatar.cAnimationAction.conduciendoEnPirueta4, false);
                    if (temporizadorMantenerPirueta.GetZero())
                        accionAvatar = cAccionAvatar.av_transicionANormal4;
                    break;

                case cAccionAvatar.av_transicionANormal4:
                    nivelPirueta = cNivelPirueta.normal;
                    manejadorAnimaciones.Activate(cManejadorAnimacionesAvatar.cAnimationAction.conduciendoTransicionHaciaNormal4, false);
                    if (manejadorAnimaciones.GetEndState())
                    {
                        dBase.manejadorOnomatopeya.EnableInDefaultPosition(cOnomatopeyaIndividual.cTipo.o_25Puntos);
                        dBase.numPuntosHigscoreLocalPorPista[dBase.indicePistaSeleccionadaActual, (int)dBase.dificultad] += 25;
                        accionAvatar = cAccionAvatar.av_celebrando;
                    }
                    break;


                // Lament plays once and returns to neutral, with no points.
                case cAccionAvatar.av_lamento:
                    manejadorAnimaciones.Activate(cManejadorAnimacionesAvatar.cAnimationAction.conduciendoLamento, false);
                    if (manejadorAnimaciones.GetEndState())
                        accionAvatar = cAccionAvatar.av_neutro;
                    break;

                // Quick stunts have no hold stage. When the animation ends they show a 5-point
                // pop-up, add 5 to the same high-score slot and go straight back to neutral, with
                // no celebration.
                case cAccionAvatar.av_PiruetaRapida_1:
                    nivelPirueta = cNivelPirueta.bajo;
                    manejadorAnimaciones.Activate(cManejadorAnimacionesAvatar.cAnimationAction.conduciendoPiruetaRapida1, false);
                    if (manejadorAnimaciones.GetEndState())
                    {
                        dBase.manejadorOnomatopeya.EnableInDefaultPosition(cOnomatopeyaIndividual.cTipo.o_5Puntos);
                        dBase.numPuntosHigscoreLocalPorPista[dBase.indicePistaSeleccionadaActual, (int)dBase.dificultad] += 5;
                        accionAvatar = cAccionAvatar.av_neutro;
                    }
                    break;

                // Same as quick stunt 1, with its own animation.
                case cAccionAvatar.av_PiruetaRapida_2:
                    nivelPirueta = cNivelPirueta.bajo;
                    manejadorAnimaciones.Activate(cManejadorAnimacionesAvatar.cAnimationAction.conduciendoPiruetaRapida2, false);
                    if (manejadorAnimaciones.GetEndState())
                    {
                        dBase.manejadorOnomatopeya.EnableInDefaultPosition(cOnomatopeyaIndividual.cTipo.o_5Puntos);
                        dBase.numPuntosHigscoreLocalPorPista[dBase.indicePistaSeleccionadaActual, (int)dBase.dificultad] += 5;
                        accionAvatar = cAccionAvatar.av_neutro;
                    }
                    break;
            }

            // The animations and the hold timer advance after the switch, so the state chosen this
            // frame is the one that gets stepped forward.
            manejadorAnimaciones.Update(gameTime);
            temporizadorMantenerPirueta.Update(gameTime);
        }
        else
            TryToLoadUserAvatar();

    }

    /////////////////////////////////////////////////////
    public void Draw()
    {
        // The renderer can exist before its assets have loaded, and IsLoaded keeps Draw from
        // drawing it before then.
        if (avatarRenderer != null && avatarRenderer.IsLoaded)
        {
            // The pose and facial expression come from the animation handler that Update steps.
            avatarRenderer.Draw(manejadorAnimaciones.CurrentBoneTransforms, manejadorAnimaciones.CustomExpression);
        }
    }


    /////////////////////////////////////////////////////
    private void TryToLoadUserAvatar()
    {
        // Does nothing until dBase.indicePlayerPasado is set, and any old renderer is disposed
        // before a new one is made.
        if (dBase.indicePlayerPasado)
        {
            UnloadAvatar();

            if (Gamer.SignedInGamers[dBase.GetIndicePlayer("TryToLoadUserAvatar A")] != null)
            {
                // The player's avatar description is cached in dBase and reused on later loads.
                if (dBase.avatarDescription == null)
                    dBase.avatarDescription = Gamer.SignedInGamers[dBase.GetIndicePlayer("TryToLoadUserAvatar B")].Avatar;

                // An invalid description, or no signed-in gamer at that index, falls back to
                // LoadRandomAvatar.
                if (dBase.avatarDescription.IsValid)
                {
                    this.avatarRenderer = new AvatarRenderer(dBase.avatarDescription);
                }
                else
                {
                    LoadRandomAvatar();
                }
            }
            else
            {
                LoadRandomAvatar();
            }
        }
    }

    /////////////////////////////////////////////////////
    private void LoadRandomAvatar()
    {
        // A random description is created only when dBase has none cached or an invalid one, so
        // once a valid one exists it is kept for later loads.
        UnloadAvatar();

        // Pick a random avatar and ask AvatarRenderer to load it.
        if (dBase.avatarDescription == null || !dBase.avatarDescription.IsValid)
            dBase.avatarDescription = AvatarDescription.CreateRandom();

        this.avatarRenderer = new AvatarRenderer(dBase.avatarDescription);
    }

    /////////////////////////////////////////////////////
    private void UnloadAvatar()
    {
        // If we already have an avatar, dispose of it now.
        if (this.avatarRenderer != null)
        {
            // Disposed and set to null, so Update treats the avatar as not loaded.
            this.avatarRenderer.Dispose();
            this.avatarRenderer = null;
        }
    }
}
