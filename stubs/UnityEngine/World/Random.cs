// Stand-in for Unity's UnityEngine.Random: one shared pseudo-random generator.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Shared pseudo-random numbers.
    /// </summary>
    public static class Random
    {
        private static System.Random generator = new System.Random();

        /// <summary>Starts the sequence again from seed.</summary>
        public static void InitState(int seed)
        {
            generator = new System.Random(seed);
        }

        /// <summary>
        /// An int from minInclusive up to but not including maxExclusive; minInclusive when the
        /// range is empty.
        /// </summary>
        public static int Range(int minInclusive, int maxExclusive)
        {
            return maxExclusive > minInclusive ? generator.Next(minInclusive, maxExclusive) : minInclusive;
        }

        /// <summary>
        /// A float between minInclusive and maxInclusive, both ends included.
        /// </summary>
        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (maxInclusive - minInclusive) * (float)(generator.Next(0, 16777217) / 16777216.0);
        }

        /// <summary>
        /// A point inside the sphere of radius 1.
        /// </summary>
        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    Vector3 p = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                    if (p.sqrMagnitude <= 1f)
                    {
                        return p;
                    }
                }
            }
        }
    }
}
