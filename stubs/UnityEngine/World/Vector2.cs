// Stand-in for Unity's UnityEngine.Vector2: a 2D vector value, with its conversions to and from
// Vector3.
using System;

namespace UnityEngine
{
    /// <summary>
    /// A 2D vector or point.
    /// </summary>
    public struct Vector2
    {
        /// <summary>X component.</summary>
        public float x;
        /// <summary>Y component.</summary>
        public float y;

        /// <summary>
        /// Makes a vector from x and y.
        /// </summary>
        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        /// <summary>(0, 0).</summary>
        public static Vector2 zero => new Vector2(0f, 0f);
        /// <summary>(1, 1).</summary>
        public static Vector2 one => new Vector2(1f, 1f);

        /// <summary>
        /// Length of the vector.
        /// </summary>
        public float magnitude => (float)Math.Sqrt(x * x + y * y);

        /// <summary>Sum.</summary>
        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        /// <summary>Difference.</summary>
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        /// <summary>Negation.</summary>
        public static Vector2 operator -(Vector2 a) => new Vector2(-a.x, -a.y);
        /// <summary>Scaling.</summary>
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        /// <summary>Division by a number.</summary>
        public static Vector2 operator /(Vector2 a, float d) => new Vector2(a.x / d, a.y / d);

        /// <summary>
        /// True when the vectors are nearly equal (squared difference below 1e-10), as in Unity.
        /// </summary>
        public static bool operator ==(Vector2 lhs, Vector2 rhs)
        {
            Vector2 d = lhs - rhs;
            return d.x * d.x + d.y * d.y < 1e-10f;
        }

        /// <summary>
        /// Negation of ==.
        /// </summary>
        public static bool operator !=(Vector2 lhs, Vector2 rhs) => !(lhs == rhs);

        /// <summary>
        /// Drops z.
        /// </summary>
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);

        /// <summary>
        /// Adds z = 0.
        /// </summary>
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0f);
    }
}
