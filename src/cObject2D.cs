/*
 * A screen sprite whose position is its centre and whose size is given in a virtual 1024×768 space
 * with Y pointing up, so negative Y goes down the screen. Draw scales both to the actual back
 * buffer. Fading is an alpha clamped between minFading (0) and maxFading. Draw skips the sprite
 * when fading is zero, and the fade helpers divide by 1000, so a 0-to-1 fade over elapsed
 * milliseconds takes one second.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;

public class cObject2D
{
    cBase dBase;
    /// <summary>
    /// The defaults describe a full-screen sprite centred at (512, -384).
    /// </summary>
    Vector2 pos = new Vector2(1024f * 0.5f, -768f * 0.5f);
    Vector2 sca = new Vector2(1024f, 768f);
    Texture2D texture;
    Vector3 diffuseColor = new Vector3(1f, 1f, 1f);
    float minFading, maxFading = 1f, fading = 1f;
    Color color = Color.White;
    Vector2 realScale = Vector2.Zero;
    Vector2 realPosition = Vector2.Zero;
    Rectangle destinationRect = Rectangle.Empty;
    public float rot;
    Vector2 origin = Vector2.Zero;

    public static Vector2 POSICIONATOMARPORCULO2D = new Vector2(999999, 999999);

    public cObject2D(cBase dBase, string textureName, Vector2 pos, Vector2 sca)
    {
        this.dBase = dBase;
        texture = dBase.game.Content.Load<Texture2D>("Textures/" + textureName);
        this.pos = pos;
        this.sca = sca;
        color = new Color(diffuseColor.X, diffuseColor.Y, diffuseColor.Z, 1);
    }
    public Texture2D Texture
    {
        set { texture = value; }
    }
    public float MaxFading
    {
        get { return maxFading; }
        set { maxFading = value; }
    }
    public void IncrementarFading(float f)
    {
        Fading += f / 1000f;
    }
    public void DecrementarFading(float f)
    {
        Fading -= f / 1000f;
    }
    /// <summary>
    /// Every assignment is clamped; with the defaults, 1.3 becomes 1 and -0.2 becomes 0.
    /// </summary>
    public float Fading
    {
        get { return fading; }
        set
        {
            fading = value;
            if (fading < minFading)
            {
                fading = minFading;
            }
            if (fading > maxFading)
            {
                fading = maxFading;
            }
        }
    }
    public Vector2 Position
    {
        get { return pos; }
        set { pos = value; }
    }
    public float PositionX
    {
        get { return pos.X; }
        set { pos.X = value; }
    }
    public float PositionY
    {
        get { return pos.Y; }
        set { pos.Y = value; }
    }
    public Vector2 Scale
    {
        get { return sca; }
        set { sca = value; }
    }
    public float ScaleX
    {
        get { return sca.X; }
        set { sca.X = value; }
    }
    public float ScaleY
    {
        get { return sca.Y; }
        set { sca.Y = value; }
    }
    public void Draw(SpriteBatch spriteBatch)
    {
        if (fading > 0)
        {
            // The colour is rebuilt on every draw so the current fade becomes the alpha.
            color = new Color(diffuseColor.X, diffuseColor.Y, diffuseColor.Z, Fading);
            // Example: on a 1280×720 back buffer, sca 32×32 at pos (650, -550) gives a 40×30 size.
            // X is 812.5 - 20 = 792.5, which becomes 792, and Y is 515.625 - 15 = 500.625, which
            // becomes 500.
            realScale.X = dBase.pp.BackBufferWidth * sca.X / 1024f;
            realScale.Y = dBase.pp.BackBufferHeight * sca.Y / 768f;
            realPosition.X = dBase.pp.BackBufferWidth * pos.X / 1024f - realScale.X * 0.5f;
            realPosition.Y = dBase.pp.BackBufferHeight * pos.Y / -768f - realScale.Y * 0.5f;
            destinationRect.X = (int)realPosition.X;
            destinationRect.Y = (int)realPosition.Y;
            destinationRect.Width = (int)realScale.X;
            destinationRect.Height = (int)realScale.Y;
            // Origin is zero, so a nonzero rot turns the sprite about the rectangle's top-left
            // corner, not its centre.
            spriteBatch.Draw(texture, destinationRect, null, color, rot, origin, SpriteEffects.None, 0);
        }
    }
}
