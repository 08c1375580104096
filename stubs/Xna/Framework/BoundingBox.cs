// Stand-in for XNA 3.1: Microsoft.Xna.Framework.BoundingBox (axis-aligned box) and ContainmentType.
using System;
using System.Globalization;

namespace Microsoft.Xna.Framework
{
    [Serializable]
    public struct BoundingBox : IEquatable<BoundingBox>
    {
        public Vector3 Min;
        public Vector3 Max;

        public BoundingBox(Vector3 min, Vector3 max) { Min = min; Max = max; }

        public bool Intersects(BoundingBox box)
        {
            return !(Max.X < box.Min.X || Min.X > box.Max.X || Max.Y < box.Min.Y || Min.Y > box.Max.Y
                || Max.Z < box.Min.Z || Min.Z > box.Max.Z);
        }

        public static bool operator ==(BoundingBox a, BoundingBox b) { return a.Min == b.Min && a.Max == b.Max; }
        public static bool operator !=(BoundingBox a, BoundingBox b) { return !(a == b); }
        public bool Equals(BoundingBox other) { return this == other; }
        public override bool Equals(object obj) { return obj is BoundingBox && this == (BoundingBox)obj; }
        public override int GetHashCode() { return Min.GetHashCode() + Max.GetHashCode(); }
        public override string ToString()
        {
            return string.Format(CultureInfo.CurrentCulture, "{{Min:{0} Max:{1}}}", Min, Max);
        }
    }
}
