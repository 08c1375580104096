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
        public Vector4(Vector2 value, float z, float w) { X = value.X; Y = value.Y; Z = z; W = w; }
        public Vector4(Vector3 value, float w) { X = value.X; Y = value.Y; Z = value.Z; W = w; }
        public Vector4(float value) { X = value; Y = value; Z = value; W = value; }

        public static Vector4 Zero { get { return new Vector4(0f); } }
        public static Vector4 One { get { return new Vector4(1f); } }
        public static Vector4 UnitX { get { return new Vector4(1f, 0f, 0f, 0f); } }
        public static Vector4 UnitY { get { return new Vector4(0f, 1f, 0f, 0f); } }
        public static Vector4 UnitZ { get { return new Vector4(0f, 0f, 1f, 0f); } }
        public static Vector4 UnitW { get { return new Vector4(0f, 0f, 0f, 1f); } }

        public float Length() { return (float)Math.Sqrt(LengthSquared()); }
        public float LengthSquared() { return X * X + Y * Y + Z * Z + W * W; }
        public static float Dot(Vector4 a, Vector4 b) { return a.X * b.X + a.Y * b.Y + a.Z * b.Z + a.W * b.W; }
        public static Vector4 Lerp(Vector4 a, Vector4 b, float t) { return a + (b - a) * t; }

        public static Vector4 operator +(Vector4 a, Vector4 b) { return new Vector4(a.X + b.X, a.Y + b.Y, a.Z + b.Z, a.W + b.W); }
        public static Vector4 operator -(Vector4 a, Vector4 b) { return new Vector4(a.X - b.X, a.Y - b.Y, a.Z - b.Z, a.W - b.W); }
        public static Vector4 operator -(Vector4 a) { return new Vector4(-a.X, -a.Y, -a.Z, -a.W); }
        public static Vector4 operator *(Vector4 a, Vector4 b) { return new Vector4(a.X * b.X, a.Y * b.Y, a.Z * b.Z, a.W * b.W); }
        public static Vector4 operator *(Vector4 a, float s) { return new Vector4(a.X * s, a.Y * s, a.Z * s, a.W * s); }
        public static Vector4 operator *(float s, Vector4 a) { return a * s; }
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
