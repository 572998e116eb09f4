/*
 * Text on screen. Position is the text's top-left corner in the same virtual 1024x768 space
 * cObject2D uses (Y up, so negative Y goes down the screen) and is scaled to the back buffer when
 * drawn. C2 is drawn first, two pixels down and to the right, as the text's shadow, and C1 over
 * it. Fading is the alpha, clamped to 0..1; nothing is drawn while it is 0 or the text is empty.
 * The font of each size is loaded once, when the writer is made.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

public class cTextWriter
{
    public enum cSize
    {
        z_18,
        z_24,
        z_40
    }

    cBase dBase;
    SpriteFont fuente;
    string text = "";
    Vector2 pos;
    Color c1 = Color.White;
    Color c2 = Color.Black;
    float fading = 1.0f;
    Vector2 desplazamientoSombra = new Vector2(2, 2);

    public cTextWriter(cBase dBase, Vector2 pos, cSize size)
    {
        this.dBase = dBase;
        this.pos = pos;
        fuente = dBase.game.Content.Load<SpriteFont>("Fonts/" + size.ToString());
    }

    public string Text
    {
        get { return text; }
        set { text = value; }
    }

    public Vector2 Position
    {
        get { return pos; }
        set { pos = value; }
    }

    public Color C1
    {
        get { return c1; }
        set { c1 = value; }
    }

    public Color C2
    {
        get { return c2; }
        set { c2 = value; }
    }

    public float Fading
    {
        get { return fading; }
        set
        {
            fading = value;
            if (fading < 0) fading = 0;
            if (fading > 1) fading = 1;
        }
    }

    private Color ConFading(Color c)
    {
        Vector4 v = c.ToVector4();
        return new Color(v.X, v.Y, v.Z, fading);
    }

    public void Draw(SpriteBatch spriteBatch)
    {
        if (fading > 0 && !string.IsNullOrEmpty(text))
        {
            Vector2 posicionReal = new Vector2(
                dBase.pp.BackBufferWidth * pos.X / 1024f,
                dBase.pp.BackBufferHeight * pos.Y / -768f);

            spriteBatch.DrawString(fuente, text, posicionReal + desplazamientoSombra, ConFading(c2));
            spriteBatch.DrawString(fuente, text, posicionReal, ConFading(c1));
        }
    }
}
