// Stand-in for Unity's UnityEngine.Mathf: float maths helpers.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Float maths helpers.
    /// </summary>
    public static class Mathf
    {
        /// <summary>Pi.</summary>
        public const float PI = (float)Math.PI;
        /// <summary>Degrees to radians factor.</summary>
        public const float Deg2Rad = PI / 180f;
        /// <summary>Radians to degrees factor.</summary>
        public const float Rad2Deg = 180f / PI;
        /// <summary>Positive infinity.</summary>
        public const float Infinity = float.PositiveInfinity;

        /// <summary>Sine of f radians.</summary>
        public static float Sin(float f) => (float)Math.Sin(f);
        /// <summary>Cosine of f radians.</summary>
        public static float Cos(float f) => (float)Math.Cos(f);
        /// <summary>Arc-sine in radians.</summary>
        public static float Asin(float f) => (float)Math.Asin(f);
        /// <summary>Arc-cosine in radians.</summary>
        public static float Acos(float f) => (float)Math.Acos(f);
        /// <summary>Absolute value.</summary>
        public static float Abs(float f) => Math.Abs(f);
        /// <summary>Smallest integer value not below f.</summary>
        public static float Ceil(float f) => (float)Math.Ceiling(f);
        /// <summary>Largest integer value not above f.</summary>
        public static float Floor(float f) => (float)Math.Floor(f);
        /// <summary>Largest integer not above f.</summary>
        public static int FloorToInt(float f) => (int)Math.Floor(f);
        /// <summary>f rounded to the nearest integer, halves to even.</summary>
        public static float Round(float f) => (float)Math.Round(f);
        /// <summary>The smaller of a and b.</summary>
        public static float Min(float a, float b) => a < b ? a : b;

        /// <summary>
        /// The smallest of values; 0 when there are none.
        /// </summary>
        public static float Min(params float[] values)
        {
            if (values.Length == 0)
            {
                return 0f;
            }
            float m = values[0];
            foreach (float v in values)
            {
                m = v < m ? v : m;
            }
            return m;
        }

        /// <summary>
        /// value limited to min..max.
        /// </summary>
        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;

        /// <summary>
        /// value limited to 0..1.
        /// </summary>
        public static float Clamp01(float value) => Clamp(value, 0f, 1f);

        /// <summary>
        /// Linear interpolation from a to b, t clamped to 0..1.
        /// </summary>
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
    }
}
