// Stand-in for XNA 3.1: Microsoft.Xna.Framework.Quaternion (real math, XNA conventions).
using System;
using System.Globalization;

namespace Microsoft.Xna.Framework
{
    [Serializable]
    public struct Quaternion : IEquatable<Quaternion>
    {
        public float X;
        public float Y;
        public float Z;
        public float W;

        public Quaternion(float x, float y, float z, float w) { X = x; Y = y; Z = z; W = w; }

        public static Quaternion Identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

        public static Quaternion CreateFromAxisAngle(Vector3 axis, float angle)
        {
            float s = (float)Math.Sin(angle * 0.5f);
            return new Quaternion(axis.X * s, axis.Y * s, axis.Z * s, (float)Math.Cos(angle * 0.5f));
        }

        public float LengthSquared() { return X * X + Y * Y + Z * Z + W * W; }
        public float Length() { return (float)Math.Sqrt(LengthSquared()); }
        /// <summary>
        /// A zero-length quaternion is left unchanged here; XNA's Normalize divides by the length
        /// without a check, so its components become non-finite.
        /// </summary>
        public void Normalize() { float l = Length(); if (l != 0f) { X /= l; Y /= l; Z /= l; W /= l; } }
        public static Quaternion Normalize(Quaternion q) { q.Normalize(); return q; }

        public static Quaternion operator +(Quaternion a, Quaternion b) { return new Quaternion(a.X + b.X, a.Y + b.Y, a.Z + b.Z, a.W + b.W); }
        public static Quaternion operator *(Quaternion a, Quaternion b)
        {
            float cx = a.Y * b.Z - a.Z * b.Y, cy = a.Z * b.X - a.X * b.Z, cz = a.X * b.Y - a.Y * b.X;
            float dot = a.X * b.X + a.Y * b.Y + a.Z * b.Z;
            return new Quaternion(a.X * b.W + b.X * a.W + cx, a.Y * b.W + b.Y * a.W + cy,
                a.Z * b.W + b.Z * a.W + cz, a.W * b.W - dot);
        }
        public static bool operator ==(Quaternion a, Quaternion b) { return a.X == b.X && a.Y == b.Y && a.Z == b.Z && a.W == b.W; }
        public static bool operator !=(Quaternion a, Quaternion b) { return !(a == b); }

        public bool Equals(Quaternion other) { return this == other; }
        public override bool Equals(object obj) { return obj is Quaternion && this == (Quaternion)obj; }
        public override int GetHashCode() { return X.GetHashCode() + Y.GetHashCode() + Z.GetHashCode() + W.GetHashCode(); }
        public override string ToString()
        {
            return string.Format(CultureInfo.CurrentCulture, "{{X:{0} Y:{1} Z:{2} W:{3}}}", X, Y, Z, W);
        }
    }
}
