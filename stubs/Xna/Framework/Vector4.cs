// Stand-in for XNA 3.1: Microsoft.Xna.Framework.Vector4 (real math, XNA conventions).
using System;
using System.Globalization;

namespace Microsoft.Xna.Framework
{
    [Serializable]
    public struct Vector4 : IEquatable<Vector4>
    {
        public float X;
        public float Y;
        public float Z;
        public float W;

        public Vector4(float x, float y, float z, float w) { X = x; Y = y; Z = z; W = w; }

        public static Vector4 operator /(Vector4 a, float s) { return new Vector4(a.X / s, a.Y / s, a.Z / s, a.W / s); }
        public static bool operator ==(Vector4 a, Vector4 b) { return a.X == b.X && a.Y == b.Y && a.Z == b.Z && a.W == b.W; }
        public static bool operator !=(Vector4 a, Vector4 b) { return !(a == b); }

        public bool Equals(Vector4 other) { return this == other; }
        public override bool Equals(object obj) { return obj is Vector4 && this == (Vector4)obj; }
        public override int GetHashCode() { return X.GetHashCode() + Y.GetHashCode() + Z.GetHashCode() + W.GetHashCode(); }
        public override string ToString()
        {
            return string.Format(CultureInfo.CurrentCulture, "{{X:{0} Y:{1} Z:{2} W:{3}}}", X, Y, Z, W);
        }
    }
}
