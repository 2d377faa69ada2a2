using System;
using System.Collections.Generic;
using System.Linq;

namespace GameLibrary
{
    public static class MathLibrary
    {
        static Random random = new Random();
        /// <summary>
        /// Finds and calculates current ratio of a value against a maximum value
        /// </summary>
        /// <param name="value">Value to compare</param>
        /// <param name="maxValue">Maximum value to compare against</param>
        /// <returns>0 to 1 ratio of value</returns>
        public static float GetRatio(float value, float maxValue)
        {
            // Equivalent to value / maxValue, e.g. 50 and 200 give 0.25; results are not clamped,
            // so values above max exceed 1.
            return value / (maxValue / 100) / 100;
        }

        /// <summary>
        /// Returns default(T) for an empty list instead of throwing; the shared Random instance is
        /// not locked for concurrent callers.
        /// </summary>
        public static T GetRandom<T>(this IList<T> list)
        {
            if (!list.Any()) return default(T);
            return list[random.Next(0, list.Count())];
        }
    }
}
