/*
 * Drives one randomly generated spectator avatar through a two-state cycle: it loops a random idle
 * clip until ActivarCelebracion switches it to a random cheer clip, and it goes back to idling
 * only once the timer reaches zero and the non-looping cheer has played to its end. Update must
 * run each frame before Draw, because Update advances the current animation and rebuilds the
 * renderer's world, view and projection matrices, while Draw only reads that animation's bones and
 * expression. Facing comes from TurnToFace, whose result is kept in lookAtAngleModel and fed back
 * as the current angle on the next frame.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
#endregion


public class cAmigoAvatar
{
    enum cEstadoAmigo { parado, celebrando };

    private cBase dBase;

    /// <summary>
    /// Starts as parado, the enum's first value, so a new spectator idles until ActivarCelebracion
    /// is called.
    /// </summary>
    private cEstadoAmigo estadoAmigo;
    private AvatarDescription avatarDescription;
    private AvatarRenderer avatarRenderer;
    private AvatarAnimation actualAnimation;
    /// <summary>
    /// Each preset is built once and reused, so a clip keeps its playback position between uses.
    /// </summary>
    private List<AvatarAnimation> listaAnimacionesCelebrando = new List<AvatarAnimation>();
    private List<AvatarAnimation> listaAnimacionesParado = new List<AvatarAnimation>();
    private ReadOnlyCollection<Matrix> boneTransforms;
    private AvatarExpression expression;

    // Temporizador interno
    private cTimer temporizadorCelebrando;
    /// <summary>
    /// Heading in radians carried between frames; it is both the input and the output of the turn
    /// in Update.
    /// </summary>
    private float lookAtAngleModel = 0.0f;
    private Vector3 position = Vector3.Zero;
    private float scale = 1f;

    public cAmigoAvatar(cBase dBase, Vector3 position, float scale)
    {
        this.dBase = dBase;
        this.position = position;
        this.scale = scale;

        temporizadorCelebrando = new cTimer();

        avatarDescription = AvatarDescription.CreateRandom();
        avatarRenderer = new AvatarRenderer(avatarDescription);

        listaAnimacionesCelebrando.Add(new AvatarAnimation(AvatarAnimationPreset.Celebrate));
        listaAnimacionesCelebrando.Add(new AvatarAnimation(AvatarAnimationPreset.Clap));
        listaAnimacionesCelebrando.Add(new AvatarAnimation(AvatarAnimationPreset.MaleLaugh));
        listaAnimacionesCelebrando.Add(new AvatarAnimation(AvatarAnimationPreset.MaleSurprised));
        listaAnimacionesCelebrando.Add(new AvatarAnimation(AvatarAnimationPreset.FemaleLaugh));
        listaAnimacionesCelebrando.Add(new AvatarAnimation(AvatarAnimationPreset.FemaleShocked));
        listaAnimacionesCelebrando.Add(new AvatarAnimation(AvatarAnimationPreset.Wave));

        listaAnimacionesParado.Add(new AvatarAnimation(AvatarAnimationPreset.FemaleConfused));
        listaAnimacionesParado.Add(new AvatarAnimation(AvatarAnimationPreset.FemaleIdleLookAround));
        listaAnimacionesParado.Add(new AvatarAnimation(AvatarAnimationPreset.FemaleIdleShiftWeight));
        listaAnimacionesParado.Add(new AvatarAnimation(AvatarAnimationPreset.Stand0));
        listaAnimacionesParado.Add(new AvatarAnimation(AvatarAnimationPreset.Stand1));
        listaAnimacionesParado.Add(new AvatarAnimation(AvatarAnimationPreset.Stand2));
        listaAnimacionesParado.Add(new AvatarAnimation(AvatarAnimationPreset.Stand3));
        listaAnimacionesParado.Add(new AvatarAnimation(AvatarAnimationPreset.Stand4));
        listaAnimacionesParado.Add(new AvatarAnimation(AvatarAnimationPreset.Stand5));
        listaAnimacionesParado.Add(new AvatarAnimation(AvatarAnimationPreset.Stand6));
        listaAnimacionesParado.Add(new AvatarAnimation(AvatarAnimationPreset.Stand7));

        // Next's upper bound is exclusive, so any of the 11 idle clips can be chosen.
        int aleat = dBase.random.Next(0, listaAnimacionesParado.Count);
        actualAnimation = listaAnimacionesParado[aleat];
        // Advancing 0 to 3 whole seconds with looping on starts spectators built together at
        // different points in their clips.
        actualAnimation.Update(new TimeSpan(0, 0, dBase.random.Next(0, 4)), true);
    }



    public void ActivarCelebracion(bool resetTimer)
    {
        // Only acts from idle, so repeated calls while cheering neither restart the clip nor reset
        // the timer.
        if (estadoAmigo == cEstadoAmigo.parado)
        {
            estadoAmigo = cEstadoAmigo.celebrando;

            // Timer
            if (resetTimer) temporizadorCelebrando.ActualTime = 2f;

            // Animación de celebración
            int aleat = dBase.random.Next(0, listaAnimacionesCelebrando.Count);
            actualAnimation = listaAnimacionesCelebrando[aleat];
            // Rewinds the reused clip, which may have finished an earlier cheer; otherwise it
            // could already be at its Length and the end check in Update would pass as soon as the
            // timer reaches zero.
            actualAnimation.CurrentPosition = TimeSpan.Zero;
        }
    }

    public void ActivarParado()
    {
        // Picks any idle clip, possibly the previous one, without rewinding it; idle clips loop,
        // so a leftover position just resumes mid-clip.
        int aleat = dBase.random.Next(0, listaAnimacionesParado.Count);
        actualAnimation = listaAnimacionesParado[aleat];
        estadoAmigo = cEstadoAmigo.parado;
    }



    public void Update(GameTime gameTime, Camera camera, Vector3 target)
    {
        switch (estadoAmigo)
        {
            case cEstadoAmigo.parado:
                // Animations advance only after the renderer has loaded; looping is on for idle
                // clips.
                if (avatarRenderer.IsLoaded) actualAnimation.Update(gameTime.ElapsedGameTime, true);
                break;
            case cEstadoAmigo.celebrando:
                // Looping is off here so CurrentPosition can reach Length, which the end check
                // below relies on.
                if (avatarRenderer.IsLoaded) actualAnimation.Update(gameTime.ElapsedGameTime, false);
                if (temporizadorCelebrando.GetZero())
                {
                    // Both conditions are needed: the timer must be at zero and the cheer clip
                    // finished, so a clip longer than the timer still plays through.
                    if (actualAnimation.CurrentPosition >= actualAnimation.Length) ActivarParado();
                }
                else
                {
                    // Mantiene la animación
                    ActivarCelebracion(false);
                }
                temporizadorCelebrando.Update(gameTime);
                break;
        }

        // Mirar a target
        Vector3 desiredHeading = target - position;
        Vector3.Normalize(desiredHeading);
        Vector2 posicionXZ = new Vector2(position.X, position.Z);
        if (desiredHeading != Vector3.Zero)
        {
            // A point 100 units along the heading lies in the same direction, so TurnToFace gets
            // the heading's angle in the XZ plane; e.g. heading (1, 0, 1) gives atan2(1, 1) = π/4.
            Vector2 puntoAMirar = posicionXZ + 100.0f * (new Vector2(desiredHeading.X, desiredHeading.Z));
            // Because the difference is wrapped into [-π, π], a turnSpeed of 100 never clamps, so
            // the full target angle is reached in one call; π/2 is then added before it is stored.
            lookAtAngleModel = MathHelper.PiOver2 + TurnToFace(posicionXZ, puntoAMirar, lookAtAngleModel, 100f);
        }

        // The angle is negated because rotating about +Y turns +X toward -Z, while Atan2(z, x)
        // measures toward +Z; XNA multiplies row vectors, so the avatar is rotated, then scaled,
        // then moved to position.
        avatarRenderer.World = Matrix.CreateFromAxisAngle(Vector3.UnitY, -lookAtAngleModel)
*
         Matrix.CreateScale(scale) *
         Matrix.CreateTranslation(position);

        avatarRenderer.View = camera.ViewMatrix;

        avatarRenderer.Projection = camera.ProjectionMatrix;
    }

    public void Draw()
    {

        // Reads the pose last set by Update, so Draw shows the frame that Update advanced.
        boneTransforms = actualAnimation.BoneTransforms;
        expression = actualAnimation.Expression;

        avatarRenderer.Draw(boneTransforms, expression);
    }




    #region private methods
    /// <summary>
    /// Brings an angle into [-π, π] by adding or removing whole turns; e.g. 4 becomes 4 - 2π ≈
    /// -2.28.
    /// </summary>
    private float WrapAngle(float radians)
    {
        while (radians < -MathHelper.Pi)
        {
            radians += MathHelper.TwoPi;
        }
        while (radians > MathHelper.Pi)
        {
            radians -= MathHelper.TwoPi;
        }
        return radians;
    }

    public float TurnToFace(Vector2 position, Vector2 faceThis,
        float currentAngle, float turnSpeed)
    {
        // consider the position we want to face
        // in 2 dimensions.

        // offset toward the target
        float x = faceThis.X - position.X;
        float y = faceThis.Y - position.Y;

        // calculate the angle toward the target
        float desiredAngle = (float)Math.Atan2(y, x);

        // difference to the current angle, so we know which direction
        // to turn in order to face the target
        float difference = WrapAngle(desiredAngle - currentAngle);

        // Limits a single call's turn to at most turnSpeed radians either way.
        difference = MathHelper.Clamp(difference, -turnSpeed, turnSpeed);

        // apply the change
        return WrapAngle(currentAngle + difference);
    }

    #endregion
}
