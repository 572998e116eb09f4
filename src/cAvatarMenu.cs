/*
 * Shows the player's avatar seated in the menu and slides it toward or away from a fixed camera,
 * depending on whether the menu is active. Update must run before Draw each frame: it loads the
 * avatar when none exists, sets the lighting and matrices, advances the animation, and sets the
 * flag Draw relies on. The avatar description is stored on dBase and shared with other code. If a
 * signed-in gamer's description is not usable, a random avatar is used instead.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;

public class cAvatarMenu
{
    cBase dBase;

    AvatarRenderer avatarRenderer;
    cManejadorAnimacionesAvatar manejadorAnimaciones;
    /// <summary>
    /// Z moves between -20 (hidden) and 0 (fully in); the avatar starts fully in.
    /// </summary>
    Vector3 position = new Vector3(-5, -13.5f, 0);
    Vector3 scale = new Vector3(4, 6, 1);

    float lookAtAngleModel;
    StaticCamera camera;

    /// <summary>
    /// Set to false once the avatar has slid all the way out, so Draw skips it.
    /// </summary>
    bool dibujar = true;
    
    public cAvatarMenu(cBase dBase)
    {
        this.dBase = dBase;

        manejadorAnimaciones = new cManejadorAnimacionesAvatar(dBase);

        camera = new StaticCamera(dBase.pp.BackBufferWidth,
                                          dBase.pp.BackBufferHeight); 
        
        // The camera sits 40 units behind the origin, so the avatar at Z 0 is at its nearest point
        // to the camera.
        camera.Position = new Vector3(0, 0, -40);

        //La cámara mira al personaje
        camera.LookAt = new Vector3(0, 0, 0);

    }
    
    /// <summary>
    /// With no renderer yet, each call retries loading. Otherwise Z moves by elapsed milliseconds
    /// divided by 10: a 16 ms frame moves it 1.6 units, so the full 20-unit slide takes about 13
    /// frames.
    /// </summary>
    public void Update(GameTime gameTime, bool activo)
    {
        if (avatarRenderer != null)
        {
            // The seated animation is requested every frame, whichever way the avatar is sliding.
            manejadorAnimaciones.Activate(cManejadorAnimacionesAvatar.cAnimationAction.sentado, false);
            dibujar = true;
            if (activo)
            {
                position.Z += gameTime.ElapsedGameTime.Milliseconds / 10f;
                if (position.Z >= 0)
                {
                    position.Z = 0;
                }
            }
            else
            {
                position.Z -= gameTime.ElapsedGameTime.Milliseconds / 10f;

                // Reaching -20 pins the avatar there and turns drawing off until the menu becomes
                // active again.
                if (position.Z <= -20)
                {
                    dibujar = false;
                    position.Z = -20;
                }
            }

            if (dibujar)
            {


                camera.Update();

                avatarRenderer.AmbientLightColor = .7f * Vector3.One;
                avatarRenderer.LightColor = .7f*Vector3.One;
                avatarRenderer.LightDirection = - Vector3.UnitZ;

                // The avatar is rotated about Y first, then scaled, then translated, so the scale
                // does not stretch the translation.
                avatarRenderer.World =
                    Matrix.CreateFromAxisAngle(Vector3.UnitY, -lookAtAngleModel) *
                    Matrix.CreateScale(scale) *
                    Matrix.CreateTranslation(position);

                avatarRenderer.View = camera.ViewMatrix;

                avatarRenderer.Projection = camera.ProjectionMatrix;

                // The animation only advances while the avatar is visible.
                manejadorAnimaciones.Update(gameTime);
            }
        }
        else
        {
            TryToLoadUserAvatar();
        }
        
    }

    /// <summary>
    /// A random description is made only when none is stored or the stored one is invalid; a
    /// valid one is reused.
    /// </summary>
    private void LoadRandomAvatar()
    {
        UnloadAvatar();

        
        if (dBase.avatarDescription == null || !dBase.avatarDescription.IsValid)
        {
            dBase.avatarDescription =
                AvatarDescription.CreateRandom();
        }

        avatarRenderer = new AvatarRenderer(dBase.avatarDescription);
    }

    void UnloadAvatar()
    {
        if (avatarRenderer != null)
        {
            avatarRenderer.Dispose();
            avatarRenderer = null;
        }
    }

    /// <summary>
    /// Nothing happens until dBase reports a player index, so Update keeps retrying. The gamer's
    /// own avatar is used when that gamer is signed in and the description is valid; otherwise a
    /// random avatar is loaded.
    /// </summary>
    private void TryToLoadUserAvatar()
    {

        if (dBase.indicePlayerPasado)
        {
            UnloadAvatar();
            if (Gamer.SignedInGamers[dBase.GetIndicePlayer("TryToLoadUserAvatar C")] != null)
            {
                if (dBase.avatarDescription == null)
                {
                    dBase.avatarDescription =
                        Gamer.SignedInGamers[dBase.GetIndicePlayer("TryToLoadUserAvatar D")].Avatar;
                }

                if (dBase.avatarDescription.IsValid)
                {
                    avatarRenderer = new AvatarRenderer(dBase.avatarDescription);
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

    public void Draw()
    {
        if (dibujar)
        {
            // The renderer can exist before its model is loaded, so IsLoaded is checked before
            // drawing.
            if ((avatarRenderer != null) && (avatarRenderer.IsLoaded))
            {
                avatarRenderer.Draw(manejadorAnimaciones.CurrentBoneTransforms, manejadorAnimaciones.CustomExpression);
            }
        }
    }

    

    /// <summary>
    /// Brings an angle into the range -π to π; for example, 4 becomes about -2.28.
    /// </summary>
    float WrapAngle(float radians)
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

    /// <summary>
    /// Turns currentAngle toward faceThis by at most turnSpeed. For example, from (0,0) facing 0
    /// toward (0,1), the desired angle is about 1.571; with a turnSpeed of 0.1 the difference is
    /// clamped and the method returns 0.1.
    /// </summary>
    public float TurnToFace(Vector2 position, Vector2 faceThis,
                          float currentAngle, float turnSpeed)
    {
        // consider this diagram:

        //         C
        //        /|
        //      /  |
        //    /   y|
        //  / o    |
        // M--------
        //     x

        // where M is my position and C is the position to face, 
        // o is the angle that I'm facing and we want to know
        // the angle that I should be facing. The solution, o', is:
        // o' = o + delta
        // o' = o + (o' - o)
        // The let's solve for (o' - o),
        // tan(o) = y/x = (Cy - My) / (Cx - Mx)
        // o = atan2(Cy - My, Cx - Mx)
        // we've got our two angles, now just subtract and return!

        float x = faceThis.X - position.X;
        float y = faceThis.Y - position.Y;
        float desiredAngle = (float)Math.Atan2(y, x);
        // Wrapping the difference makes the turn take the shorter way around the circle.
        float difference = WrapAngle(desiredAngle - currentAngle);

        difference = MathHelper.Clamp(difference, -turnSpeed, turnSpeed);

        return WrapAngle(currentAngle + difference);
    }
}
