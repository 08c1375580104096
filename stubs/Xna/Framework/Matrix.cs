// Stand-in for XNA 3.1: Microsoft.Xna.Framework.Matrix (real math, XNA conventions: row vectors, right-handed).
using System;
using System.Globalization;
using N = System.Numerics;

namespace Microsoft.Xna.Framework
{
    [Serializable]
    public struct Matrix : IEquatable<Matrix>
    {
        public float M11, M12, M13, M14;
        public float M21, M22, M23, M24;
        public float M31, M32, M33, M34;
        public float M41, M42, M43, M44;

        public Matrix(float m11, float m12, float m13, float m14, float m21, float m22, float m23, float m24,
            float m31, float m32, float m33, float m34, float m41, float m42, float m43, float m44)
        {
            M11 = m11; M12 = m12; M13 = m13; M14 = m14;
            M21 = m21; M22 = m22; M23 = m23; M24 = m24;
            M31 = m31; M32 = m32; M33 = m33; M34 = m34;
            M41 = m41; M42 = m42; M43 = m43; M44 = m44;
        }

        public static Matrix Identity { get { return new Matrix(1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1); } }

        public Vector3 Translation { get { return new Vector3(M41, M42, M43); } set { M41 = value.X; M42 = value.Y; M43 = value.Z; } }
        public Vector3 Right { get { return new Vector3(M11, M12, M13); } set { M11 = value.X; M12 = value.Y; M13 = value.Z; } }
        public Vector3 Up { get { return new Vector3(M21, M22, M23); } set { M21 = value.X; M22 = value.Y; M23 = value.Z; } }
        public Vector3 Backward { get { return new Vector3(M31, M32, M33); } set { M31 = value.X; M32 = value.Y; M33 = value.Z; } }
        public Vector3 Forward { get { return -Backward; } set { Backward = -value; } }

        public static Matrix CreateTranslation(Vector3 position) { return CreateTranslation(position.X, position.Y, position.Z); }
        public static Matrix CreateTranslation(float x, float y, float z)
        {
            Matrix m = Identity; m.M41 = x; m.M42 = y; m.M43 = z; return m;
        }
        public static Matrix CreateScale(float scale) { return CreateScale(scale, scale, scale); }
        public static Matrix CreateScale(float x, float y, float z)
        {
            Matrix m = Identity; m.M11 = x; m.M22 = y; m.M33 = z; return m;
        }
        public static Matrix CreateRotationX(float radians)
        {
            float c = (float)Math.Cos(radians), s = (float)Math.Sin(radians);
            Matrix m = Identity; m.M22 = c; m.M23 = s; m.M32 = -s; m.M33 = c; return m;
        }
        public static Matrix CreateRotationY(float radians)
        {
            float c = (float)Math.Cos(radians), s = (float)Math.Sin(radians);
            Matrix m = Identity; m.M11 = c; m.M13 = -s; m.M31 = s; m.M33 = c; return m;
        }
        public static Matrix CreateFromQuaternion(Quaternion q)
        {
            float xx = q.X * q.X, yy = q.Y * q.Y, zz = q.Z * q.Z;
            float xy = q.X * q.Y, zw = q.Z * q.W, zx = q.Z * q.X, yw = q.Y * q.W, yz = q.Y * q.Z, xw = q.X * q.W;
            Matrix m = Identity;
            m.M11 = 1f - 2f * (yy + zz); m.M12 = 2f * (xy + zw); m.M13 = 2f * (zx - yw);
            m.M21 = 2f * (xy - zw); m.M22 = 1f - 2f * (zz + xx); m.M23 = 2f * (yz + xw);
            m.M31 = 2f * (zx + yw); m.M32 = 2f * (yz - xw); m.M33 = 1f - 2f * (yy + xx);
            return m;
        }
        public static Matrix CreatePerspectiveFieldOfView(float fieldOfView, float aspectRatio, float nearPlaneDistance, float farPlaneDistance)
        {
            // No argument checks here; XNA throws ArgumentOutOfRangeException for a field of view
            // outside (0, π), for a near or far distance that is not positive and for a near
            // distance that is not smaller than the far one.
            float ys = 1f / (float)Math.Tan(fieldOfView * 0.5f);
            Matrix m = new Matrix();
            m.M11 = ys / aspectRatio; m.M22 = ys;
            m.M33 = farPlaneDistance / (nearPlaneDistance - farPlaneDistance); m.M34 = -1f;
            m.M43 = nearPlaneDistance * farPlaneDistance / (nearPlaneDistance - farPlaneDistance);
            return m;
        }

        public static Matrix Invert(Matrix matrix)
        {
            N.Matrix4x4 r;
            N.Matrix4x4.Invert(matrix.ToNumerics(), out r);
            return FromNumerics(r);
        }

        public static Matrix operator *(Matrix a, Matrix b) { return FromNumerics(a.ToNumerics() * b.ToNumerics()); }
        public static bool operator ==(Matrix a, Matrix b) { return a.ToNumerics() == b.ToNumerics(); }
        public static bool operator !=(Matrix a, Matrix b) { return !(a == b); }

        public bool Equals(Matrix other) { return this == other; }
        public override bool Equals(object obj) { return obj is Matrix && this == (Matrix)obj; }
        public override int GetHashCode() { return ToNumerics().GetHashCode(); }
        public override string ToString()
        {
            return string.Format(CultureInfo.CurrentCulture,
                "{{ {{M11:{0} M12:{1} M13:{2} M14:{3}}} {{M21:{4} M22:{5} M23:{6} M24:{7}}} {{M31:{8} M32:{9} M33:{10} M34:{11}}} {{M41:{12} M42:{13} M43:{14} M44:{15}}} }}",
                M11, M12, M13, M14, M21, M22, M23, M24, M31, M32, M33, M34, M41, M42, M43, M44);
        }

        private N.Matrix4x4 ToNumerics()
        {
            return new N.Matrix4x4(M11, M12, M13, M14, M21, M22, M23, M24, M31, M32, M33, M34, M41, M42, M43, M44);
        }
        private static Matrix FromNumerics(N.Matrix4x4 m)
        {
            return new Matrix(m.M11, m.M12, m.M13, m.M14, m.M21, m.M22, m.M23, m.M24,
                m.M31, m.M32, m.M33, m.M34, m.M41, m.M42, m.M43, m.M44);
        }
    }
}
