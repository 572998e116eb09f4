/*
 * Draws a full-screen moon overlay with the same flare effect and the same visibility and
 * intensity rules as the sun flare. It differs in the main texture, in loading one asset into both
 * secondary slots, in placing the light over the car's x, and in the value passed for o. Fading is
 * clamped to 0..1 and sets the overlay's alpha.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;

public class cLuna
{

    private cBase dBase;

    // Lens Flare
    private Effect effect;
    private Texture2D[] lenmap = new Texture2D[3];
    private Color color = Color.White;

    float fading = 1.0f;



    /// <summary>
    /// Constructor
    /// </summary>
    public cLuna(cBase dBase)
    {
        this.dBase = dBase;

        lenmap[0] = dBase.game.Content.Load<Texture2D>("Textures/LensFlare/luna");

        // Both secondary slots load the same asset, so A1 and A2 receive identical textures.
        lenmap[1] = dBase.game.Content.Load<Texture2D>("Textures/invisible");
        lenmap[2] = dBase.game.Content.Load<Texture2D>("Textures/invisible");

        effect = dBase.game.Content.Load<Effect>("Textures/LensFlare/flares");
    }

    public void IncrementarFading(float f)
    {
        Fading += f;
    }

    public void DecrementarFading(float f)
    {
        Fading -= f;
    }

    public float Fading
    {
        set
        {
            fading = value;

            if (fading < 0) fading = 0;
            if (fading > 1) fading = 1;
        }
        get
        {
            return fading;
        }
    }

    public void Draw(SpriteBatch spriteBatch, Camera Camera, cCoche cocheActual, float moment)
    {

       // The moon shares its x with the car and sinks from 5000 to 0 units as moment goes from 0
       // to 1, at a fixed depth of -9000.
       Vector3 lightPosition3D = new Vector3(
            cocheActual.Position.X, 
            5000 * (1-moment) /*luz en el suelo mientras se hace noche*/ , 
            -9000);



        // Get screen position of the lightsource
        Vector3 projectedlightpos = dBase.game.GraphicsDevice.Viewport.Project(
            lightPosition3D, Camera.ProjectionMatrix, Camera.ViewMatrix,
            Matrix.Identity);

        // Get this into texture coordinate system
        Vector2 lightpos = Vector2.One / 2 - new Vector2(projectedlightpos.X / 800f,
            projectedlightpos.Y / 600f);

        // If one screen ratio is exactly 1 and the other is below 1, neither branch matches and a
        // stays 0, which gives full intensity before the moment factor.
        float a = 0;
        if (0.5f-lightpos.X<1 && 0.5f-lightpos.Y<1)
        a = MathHelper.Min(0.5f - lightpos.X, 0.5f - lightpos.Y);
        else if (0.5f - lightpos.X > 1 || 0.5f - lightpos.Y > 1)
        a = 1-MathHelper.Max(0.5f - lightpos.X, 0.5f - lightpos.Y);

        effect.CurrentTechnique = effect.Techniques["lens"];

        effect.Parameters["A"].SetValue(lenmap[0]);
        effect.Parameters["A1"].SetValue(lenmap[1]);
        effect.Parameters["A2"].SetValue(lenmap[2]);
        effect.Parameters["lightpos"].SetValue(lightpos);
        effect.Parameters["n"].SetValue(3f);
        effect.Parameters["T"].SetValue(5f);
        effect.Parameters["o"].SetValue(999999f);
        // Because of the 1 - moment factor, the effect intensity reaches zero at moment 1, while
        // the sprite alpha still comes from Fading.
        effect.Parameters["intensy"].SetValue((0.8f + MathHelper.Clamp(a * 4f, -0.8f, 0.0f)) * (1 - moment)/*luz depende de luna*/);

        spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate,
                SaveStateMode.SaveState);
        // The pass begins after SpriteBatch.Begin and ends after SpriteBatch.End, so the immediate
        // sprite is drawn while the pass is active, blended by its alpha.
        effect.Begin();
        effect.CurrentTechnique.Passes[0].Begin();

        color = new Color(1, 1, 1, Fading);
        spriteBatch.Draw(lenmap[0], new Rectangle(0, 0, 800, 600), color);

        spriteBatch.End();
        effect.CurrentTechnique.Passes[0].End();
        effect.End();

    }
}
