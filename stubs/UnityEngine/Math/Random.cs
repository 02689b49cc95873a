// Stand-in for UnityEngine.Random: pseudo-random numbers with Unity's ranges.
using System;

namespace UnityEngine
{
    /// <summary>Shared random number source.</summary>
    public static class Random
    {
        private static readonly System.Random sRandom = new System.Random();

        /// <summary>Integer in [min, max); min when they are equal; in (max, min] when max is smaller.</summary>
        public static int Range(int min, int max)
        {
            if (max > min)
            {
                return sRandom.Next(min, max);
            }
            return max < min ? sRandom.Next(max + 1, min + 1) : min;
        }

        /// <summary>Float between min and max, both inclusive.</summary>
        public static float Range(float min, float max) => min + (max - min) * (sRandom.Next((1 << 24) + 1) / (float)(1 << 24));

        [Obsolete("Use Random.Range instead")]
        public static float RandomRange(float min, float max) => Range(min, max);

        /// <summary>Uniform point inside the unit circle.</summary>
        public static Vector2 insideUnitCircle
        {
            get
            {
                double r = Math.Sqrt(sRandom.NextDouble()), a = sRandom.NextDouble() * 2.0 * Math.PI;
                return new Vector2((float)(r * Math.Cos(a)), (float)(r * Math.Sin(a)));
            }
        }
    }
}
