// Stand-in for the XNA Framework 3.1, written for this game: Color (in the Graphics namespace, as in 3.1).
using System;
using System.Globalization;

namespace Microsoft.Xna.Framework.Graphics
{
    [Serializable]
    public struct Color : IEquatable<Color>
    {
        private byte r, g, b, a;

        public Color(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public Color(float r, float g, float b, float a) { this.r = ToByte(r); this.g = ToByte(g); this.b = ToByte(b); this.a = ToByte(a); }

        private static byte ToByte(float value)
        {
            if (float.IsNaN(value)) return 0;
            value = MathHelper.Clamp(value, 0f, 1f) * 255f;
            return (byte)Math.Round(value);
        }

        public byte R { get { return r; } set { r = value; } }
        public byte G { get { return g; } set { g = value; } }
        public byte B { get { return b; } set { b = value; } }
        public byte A { get { return a; } set { a = value; } }
        public uint PackedValue
        {
            // R goes in the low byte and A in the high one, so Red packs to 0xFF0000FF. XNA 3.1
            // keeps B lowest (0xAARRGGBB, Red as 0xFFFF0000), so packed values and hash codes
            // differ from it.
            get { return (uint)(r | (g << 8) | (b << 16) | (a << 24)); }
            set { r = (byte)value; g = (byte)(value >> 8); b = (byte)(value >> 16); a = (byte)(value >> 24); }
        }

        public Vector4 ToVector4() { return new Vector4(r / 255f, g / 255f, b / 255f, a / 255f); }

        public static bool operator ==(Color a, Color b) { return a.PackedValue == b.PackedValue; }
        public static bool operator !=(Color a, Color b) { return a.PackedValue != b.PackedValue; }
        public bool Equals(Color other) { return this == other; }
        public override bool Equals(object obj) { return obj is Color && this == (Color)obj; }
        public override int GetHashCode() { return PackedValue.GetHashCode(); }
        public override string ToString()
        {
            return string.Format(CultureInfo.CurrentCulture, "{{R:{0} G:{1} B:{2} A:{3}}}", r, g, b, a);
        }

        public static Color Black { get { return new Color(0, 0, 0, 255); } }
        public static Color Blue { get { return new Color(0, 0, 255, 255); } }
        public static Color Brown { get { return new Color(165, 42, 42, 255); } }
        public static Color CornflowerBlue { get { return new Color(100, 149, 237, 255); } }
        public static Color DarkGray { get { return new Color(169, 169, 169, 255); } }
        public static Color Gray { get { return new Color(128, 128, 128, 255); } }
        public static Color Green { get { return new Color(0, 128, 0, 255); } }
        public static Color LightGray { get { return new Color(211, 211, 211, 255); } }
        public static Color Orange { get { return new Color(255, 165, 0, 255); } }
        public static Color Red { get { return new Color(255, 0, 0, 255); } }
        public static Color SkyBlue { get { return new Color(135, 206, 235, 255); } }
        public static Color White { get { return new Color(255, 255, 255, 255); } }
        public static Color WhiteSmoke { get { return new Color(245, 245, 245, 255); } }
        public static Color Yellow { get { return new Color(255, 255, 0, 255); } }
    }
}
