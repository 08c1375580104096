// Stand-in for XNA 3.1: Microsoft.Xna.Framework.Graphics.Color (32-bit RGBA colour; XNA 3.1 keeps it in Graphics).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Microsoft.Xna.Framework.Graphics
{
    [Serializable]
    public struct Color : IEquatable<Color>
    {
        byte r, g, b, a;

        public Color(byte r, byte g, byte b) : this(r, g, b, (byte)255) { }
        public Color(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public Color(Vector4 vector) { r = ToByte(vector.X); g = ToByte(vector.Y); b = ToByte(vector.Z); a = ToByte(vector.W); }

        static byte ToByte(float value) { return (byte)Math.Round(Math.Clamp(value, 0f, 1f) * 255f); }

        /// <summary>
        /// This stub has no A property, unlike XNA's Color, which also exposes A; alpha is readable
        /// only through PackedValue or ToVector4.
        /// </summary>
        public byte R { get { return r; } set { r = value; } }
        public byte G { get { return g; } set { g = value; } }
        public byte B { get { return b; } set { b = value; } }
        public uint PackedValue { get { return (uint)(a << 24 | r << 16 | g << 8 | b); } }

        public Vector4 ToVector4() { return new Vector4(r / 255f, g / 255f, b / 255f, a / 255f); }

        public static bool operator ==(Color x, Color y) { return x.PackedValue == y.PackedValue; }
        public static bool operator !=(Color x, Color y) { return x.PackedValue != y.PackedValue; }
        public bool Equals(Color other) { return this == other; }
        public override bool Equals(object obj) { return obj is Color && this == (Color)obj; }
        public override int GetHashCode() { return (int)PackedValue; }
        public override string ToString() { return "{R:" + r + " G:" + g + " B:" + b + " A:" + a + "}"; }

        public static Color Aquamarine { get { return new Color(127, 255, 212); } }
        public static Color Black { get { return new Color(0, 0, 0); } }
        public static Color Blue { get { return new Color(0, 0, 255); } }
        public static Color DarkViolet { get { return new Color(148, 0, 211); } }
        public static Color LightSteelBlue { get { return new Color(176, 196, 222); } }
        public static Color Orange { get { return new Color(255, 165, 0); } }
        public static Color Orchid { get { return new Color(218, 112, 214); } }
        public static Color Red { get { return new Color(255, 0, 0); } }
        public static Color RoyalBlue { get { return new Color(65, 105, 225); } }
        public static Color White { get { return new Color(255, 255, 255); } }
        public static Color WhiteSmoke { get { return new Color(245, 245, 245); } }
        public static Color Yellow { get { return new Color(255, 255, 0); } }

        static Dictionary<uint, string> names;

        // The screen recorder writes a colour by its name when it has one, else as r,g,b,a.
        internal static string NameOf(Color color)
        {
            // Built once from every public static Color property, so Red maps to "Red", and an
            // unnamed colour such as (1,2,3,255) is written as "1,2,3,255".
            if (names == null)
            {
                Dictionary<uint, string> d = new Dictionary<uint, string>();
                foreach (PropertyInfo p in typeof(Color).GetProperties(BindingFlags.Public | BindingFlags.Static))
                    d[((Color)p.GetValue(null)).PackedValue] = p.Name;
                names = d;
            }
            string name;
            return names.TryGetValue(color.PackedValue, out name) ? name : color.r + "," + color.g + "," + color.b + "," + color.a;
        }
    }
}
