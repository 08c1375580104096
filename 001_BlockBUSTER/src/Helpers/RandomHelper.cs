using System;

namespace BlockBUSTER.Helpers
{
    /// <summary>
    /// Random numbers from one shared generator.
    /// </summary>
    static class RandomHelper
    {
        static Random random = new Random();

        /// <summary>
        /// Returns 0 to max - 1, or 0 when max is 0 or less.
        /// </summary>
        public static int GetRandomInt(int max)
        {
            if (max <= 0)
                return 0;
            return random.Next(max);
        }

        /// <summary>
        /// Returns a value from min to max.
        /// </summary>
        public static float GetRandomFloat(float min, float max)
        {
            return min + (float)random.NextDouble() * (max - min);
        }
    }
}
