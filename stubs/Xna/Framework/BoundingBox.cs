// Stand-in for XNA 3.1: Microsoft.Xna.Framework.BoundingBox (axis-aligned box) and ContainmentType.
using System;
using System.Globalization;

namespace Microsoft.Xna.Framework
{
    public enum ContainmentType { Disjoint, Contains, Intersects }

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
        public ContainmentType Contains(Vector3 point)
        {
            if (point.X < Min.X || point.X > Max.X || point.Y < Min.Y || point.Y > Max.Y || point.Z < Min.Z || point.Z > Max.Z)
                return ContainmentType.Disjoint;
            return ContainmentType.Contains;
        }
        public ContainmentType Contains(BoundingBox box)
        {
            if (!Intersects(box)) return ContainmentType.Disjoint;
            if (box.Min.X >= Min.X && box.Max.X <= Max.X && box.Min.Y >= Min.Y && box.Max.Y <= Max.Y
                && box.Min.Z >= Min.Z && box.Max.Z <= Max.Z) return ContainmentType.Contains;
            return ContainmentType.Intersects;
        }
        public static BoundingBox CreateMerged(BoundingBox a, BoundingBox b)
        {
            return new BoundingBox(Vector3.Min(a.Min, b.Min), Vector3.Max(a.Max, b.Max));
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
