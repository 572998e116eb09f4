/*
 * Draws a full-screen sun flare whose brightness depends on where the sun lands on screen and on
 * how far night has advanced. Draw places the sun relative to the current car and projects it to
 * the screen. It turns that into an offset from the screen centre, then hands the textures and the
 * offset to an effect that is active while a SpriteBatch draws the flare texture over 800x600.
 * Fading, kept between 0 and 1, becomes the sprite's alpha.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;

public class cLensFlare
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
    public cLensFlare(cBase dBase)
    {
        this.dBase = dBase;

        lenmap[0] = dBase.game.Content.Load<Texture2D>("Textures/LensFlare/flare");
        lenmap[1] = dBase.game.Content.Load<Texture2D>("Textures/LensFlare/flaredot1");
        lenmap[2] = dBase.game.Content.Load<Texture2D>("Textures/LensFlare/flaredot");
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

            // The increment and decrement methods go through this setter, so they are clamped too;
            // for example 0.9 plus 0.3 gives 1.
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

       // As moment goes from 0 to 1, the sun drops from 5000 units up to the ground. Its x stays
       // 3000 ahead of the car, so it travels with the car.
       Vector3 lightPosition3D = new Vector3(
            cocheActual.Position.X + 3000, 
            5000 * (1-moment) /*luz en el suelo mientras se hace noche*/ , 
            -9000);



        // Get screen position of the lightsource
        Vector3 projectedlightpos = dBase.game.GraphicsDevice.Viewport.Project(
            lightPosition3D, Camera.ProjectionMatrix, Camera.ViewMatrix,
            Matrix.Identity);

        // Get this into texture coordinate system
        Vector2 lightpos = Vector2.One / 2 - new Vector2(projectedlightpos.X / 800f,
            projectedlightpos.Y / 600f);

        // 0.5 - lightpos equals the projected pixel position divided by 800 and 600. On screen, a
        // is the smaller of the two ratios. Past the right or bottom edge, a is 1 minus the larger
        // ratio, so x at 960 pixels gives 1 - 1.2 = -0.2.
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
        effect.Parameters["o"].SetValue(1.25f);
        // Only a negative a dims the flare. At a = -0.1 the intensity is 0.8 - 0.4 = 0.4, and at a
        // = -0.2 or below it is 0; the result is then scaled by 1 - moment.
        effect.Parameters["intensy"].SetValue((0.8f + MathHelper.Clamp(a * 4f, -0.8f, 0.0f)) * (1 - moment)/*luz depende de luna*/);

        // With immediate sorting the sprite is drawn inside the effect pass, blended by its alpha.
        spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate,
                SaveStateMode.SaveState);
        effect.Begin();
        effect.CurrentTechnique.Passes[0].Begin();

        color = new Color(1, 1, 1, Fading);
        spriteBatch.Draw(lenmap[0], new Rectangle(0, 0, 800, 600), color);

        spriteBatch.End();
        effect.CurrentTechnique.Passes[0].End();
        effect.End();

    }
}
