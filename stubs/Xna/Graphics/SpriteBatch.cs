// Stand-in for the XNA Framework 3.1, written for this game: SpriteBatch and SpriteFont. Nothing
// is drawn; every sprite and string of a frame is recorded, and the input script's `shot` prints
// the record of the last drawn frame (format in ScreenRecord below and in the README).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace Microsoft.Xna.Framework.Graphics
{
    // The record of what SpriteBatch drew: cleared when a frame's Game.Draw begins, kept as the
    // last frame when it ends.
    internal static class ScreenRecord
    {
        private static List<string> current = new List<string>();
        private static List<string> last = new List<string>();
        private static int framesDrawn;

        internal static void Reset()
        {
            current = new List<string>();
            last = new List<string>();
            framesDrawn = 0;
        }

        internal static void BeginFrame() { current = new List<string>(); }

        internal static void EndFrame()
        {
            framesDrawn++;
            last = current;
        }

        private static string Number(float value)
        {
            double v = Math.Round((double)value, 2, MidpointRounding.AwayFromZero);
            if (v == 0.0) v = 0.0;
            return v.ToString("0.##", CultureInfo.InvariantCulture);
        }

        private static string Alpha(Color color)
        {
            return (color.A / 255f).ToString("0.00", CultureInfo.InvariantCulture);
        }

        internal static void Sprite(Texture2D texture, float x, float y, Color color)
        {
            if (texture == null) throw new ArgumentNullException("texture");
            if (color.A == 0) return;
            string name = texture.Name ?? texture.GetType().Name;
            current.Add("sprite " + name + " " + Number(x) + " " + Number(y) + " " + Alpha(color));
        }

        internal static void Text(SpriteFont font, string text, float x, float y, Color color)
        {
            if (font == null) throw new ArgumentNullException("spriteFont");
            if (text == null) throw new ArgumentNullException("text");
            if (color.A == 0) return;
            current.Add("text " + Number(x) + " " + Number(y) + " " + Alpha(color) + " " + text.Replace("\r\n", "\\n").Replace("\n", "\\n"));
        }

        internal static void PrintLastFrame(TextWriter writer)
        {
            writer.WriteLine("frame " + framesDrawn.ToString(CultureInfo.InvariantCulture));
            foreach (string line in last) writer.WriteLine(line);
            writer.WriteLine("end");
            writer.Flush();
        }
    }

    public class SpriteFont
    {
        internal SpriteFont() { }
    }

    public class SpriteBatch : GraphicsResource
    {
        public SpriteBatch(GraphicsDevice graphicsDevice) : base(graphicsDevice)
        {
            if (graphicsDevice == null) throw new ArgumentNullException("graphicsDevice");
        }

        /// <summary>
        /// Begin and End keep no state here. XNA throws InvalidOperationException on a second Begin
        /// without End, or on a Draw outside a Begin/End pair. Here calls succeed in any order, and
        /// each sprite is recorded as soon as it is drawn, in call order, whatever sortMode says.
        /// </summary>
        public void Begin(SpriteBlendMode blendMode, SpriteSortMode sortMode, SaveStateMode stateMode) { }
        public void End() { }

        public void Draw(Texture2D texture, Vector2 position, Color color)
        {
            ScreenRecord.Sprite(texture, position.X, position.Y, color);
        }
        public void Draw(Texture2D texture, Rectangle destinationRectangle, Color color)
        {
            ScreenRecord.Sprite(texture, destinationRectangle.X, destinationRectangle.Y, color);
        }
        public void Draw(Texture2D texture, Rectangle destinationRectangle, Rectangle? sourceRectangle, Color color, float rotation, Vector2 origin, SpriteEffects effects, float layerDepth)
        {
            ScreenRecord.Sprite(texture, destinationRectangle.X, destinationRectangle.Y, color);
        }

        public void DrawString(SpriteFont spriteFont, string text, Vector2 position, Color color)
        {
            ScreenRecord.Text(spriteFont, text, position.X, position.Y, color);
        }
    }
}
