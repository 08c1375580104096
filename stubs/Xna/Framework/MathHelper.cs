// Stand-in for XNA 3.1: Microsoft.Xna.Framework.MathHelper.
using System;

namespace Microsoft.Xna.Framework
{
    public static class MathHelper
    {
        public const float E = 2.718282f;
        public const float Pi = 3.141593f;
        public const float TwoPi = 6.283185f;
        public const float PiOver2 = 1.570796f;
        public const float PiOver4 = 0.7853982f;

        public static float ToRadians(float degrees) { return degrees * (Pi / 180f); }
        public static float ToDegrees(float radians) { return radians * (180f / Pi); }
        public static float Clamp(float value, float min, float max) { return value < min ? min : (value > max ? max : value); }
        public static float Lerp(float value1, float value2, float amount) { return value1 + (value2 - value1) * amount; }
        public static float Min(float value1, float value2) { return Math.Min(value1, value2); }
        public static float Max(float value1, float value2) { return Math.Max(value1, value2); }
        public static float Distance(float value1, float value2) { return Math.Abs(value1 - value2); }
    }
}
