// Stand-in for XNA 3.1: Microsoft.Xna.Framework.Rectangle.
using System;
using System.Globalization;

namespace Microsoft.Xna.Framework
{
    [Serializable]
    public struct Rectangle : IEquatable<Rectangle>
    {
        public int X;
        public int Y;
        public int Width;
        public int Height;

        public Rectangle(int x, int y, int width, int height) { X = x; Y = y; Width = width; Height = height; }

        public static Rectangle Empty { get { return new Rectangle(); } }
        public int Left { get { return X; } }
        public int Right { get { return X + Width; } }
        public int Top { get { return Y; } }
        public int Bottom { get { return Y + Height; } }

        public bool Contains(int x, int y) { return X <= x && x < X + Width && Y <= y && y < Y + Height; }
        public bool Intersects(Rectangle r) { return r.X < Right && X < r.Right && r.Y < Bottom && Y < r.Bottom; }

        public static bool operator ==(Rectangle a, Rectangle b) { return a.X == b.X && a.Y == b.Y && a.Width == b.Width && a.Height == b.Height; }
        public static bool operator !=(Rectangle a, Rectangle b) { return !(a == b); }
        public bool Equals(Rectangle other) { return this == other; }
        public override bool Equals(object obj) { return obj is Rectangle && this == (Rectangle)obj; }
        public override int GetHashCode() { return X ^ Y ^ Width ^ Height; }
        public override string ToString()
        {
            return string.Format(CultureInfo.CurrentCulture, "{{X:{0} Y:{1} Width:{2} Height:{3}}}", X, Y, Width, Height);
        }
    }
}
