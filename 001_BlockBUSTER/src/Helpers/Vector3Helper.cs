using Microsoft.Xna.Framework;

namespace BlockBUSTER.Helpers
{
    class Vector3Helper
    {
        /// <summary>
        /// Returns the angle between the two supplied vectors.
        /// </summary>
        /// <param name="vec1">The first vector.</param>
        /// <param name="vec2">The second vector.</param>
        public static float GetAngleBetweenVectors(Vector3 vec1, Vector3 vec2)
        {
            // The result is an angle in radians only for unit vectors; a dot product outside -1..1
            // makes Acos return NaN.
            float dotproduct = Vector3.Dot(vec1, vec2);
            return (float)System.Math.Acos(dotproduct);
        }

        ///<summary>
        /// Calculate the distance between
        /// point and the line through linePos1 and linePos2.
        ///</summary>
        public static float DistanceToLine(Vector3 point,
                                              Vector3 linePos1,
                                              Vector3 linePos2)
        {
            Vector3 v = linePos2 - linePos1;
            Vector3 w = linePos1 - point;

            // The cross product's length is the parallelogram area, so dividing by the base |v|
            // gives the height. linePos1 and linePos2 must differ.
            Vector3 cross = Vector3.Cross(v, w);
            return cross.Length() / v.Length();
        }

        public static float SignedDistanceToPlane(Vector3 point, Vector3 planePosition, Vector3 planeNormal)
        {
            // Positive when the point lies behind the plane, against the normal. Point (0,0,0),
            // plane (0,2,0), normal (0,1,0) gives 2. It is a true distance only for a unit normal.
            Vector3 v = planePosition - point;
            return Vector3.Dot(planeNormal, v);
        }

    }
}
