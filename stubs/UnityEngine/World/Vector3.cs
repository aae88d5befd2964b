// Stand-in for Unity's UnityEngine.Vector3: a 3D vector value (left-handed, y up, z forward)
// with the arithmetic and helpers the game and the other engine stand-ins use.
using System;

namespace UnityEngine
{
    /// <summary>
    /// A 3D vector or point.
    /// </summary>
    public struct Vector3
    {
        /// <summary>X component.</summary>
        public float x;
        /// <summary>Y component.</summary>
        public float y;
        /// <summary>Z component.</summary>
        public float z;

        /// <summary>
        /// Makes a vector from x, y and z.
        /// </summary>
        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        /// <summary>
        /// Makes a vector from x and y with z 0.
        /// </summary>
        public Vector3(float x, float y)
        {
            this.x = x;
            this.y = y;
            z = 0f;
        }

        /// <summary>(0, 0, 0).</summary>
        public static Vector3 zero => new Vector3(0f, 0f, 0f);
        /// <summary>(1, 1, 1).</summary>
        public static Vector3 one => new Vector3(1f, 1f, 1f);
        /// <summary>(0, 1, 0).</summary>
        public static Vector3 up => new Vector3(0f, 1f, 0f);
        /// <summary>(0, -1, 0).</summary>
        public static Vector3 down => new Vector3(0f, -1f, 0f);
        /// <summary>(1, 0, 0).</summary>
        public static Vector3 right => new Vector3(1f, 0f, 0f);
        /// <summary>(0, 0, 1).</summary>
        public static Vector3 forward => new Vector3(0f, 0f, 1f);
        /// <summary>(0, 0, -1).</summary>
        public static Vector3 back => new Vector3(0f, 0f, -1f);

        /// <summary>
        /// Length of the vector.
        /// </summary>
        public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);

        /// <summary>
        /// Squared length of the vector.
        /// </summary>
        public float sqrMagnitude => x * x + y * y + z * z;

        /// <summary>
        /// This vector with length 1, or zero when it is too short to normalize.
        /// </summary>
        public Vector3 normalized => Normalize(this);

        /// <summary>
        /// The vector with length 1, or zero when it is too short to normalize.
        /// </summary>
        public static Vector3 Normalize(Vector3 value)
        {
            float m = value.magnitude;
            return m > 1e-5f ? value / m : zero;
        }

        /// <summary>
        /// Distance between two points.
        /// </summary>
        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;

        /// <summary>
        /// Dot product.
        /// </summary>
        public static float Dot(Vector3 lhs, Vector3 rhs) => lhs.x * rhs.x + lhs.y * rhs.y + lhs.z * rhs.z;

        /// <summary>
        /// Cross product.
        /// </summary>
        public static Vector3 Cross(Vector3 lhs, Vector3 rhs)
        {
            return new Vector3(lhs.y * rhs.z - lhs.z * rhs.y, lhs.z * rhs.x - lhs.x * rhs.z, lhs.x * rhs.y - lhs.y * rhs.x);
        }

        /// <summary>
        /// Angle in degrees (0..180) between two directions; 0 when either is zero.
        /// </summary>
        public static float Angle(Vector3 from, Vector3 to)
        {
            float d = (float)Math.Sqrt(from.sqrMagnitude * to.sqrMagnitude);
            if (d < 1e-15f)
            {
                return 0f;
            }
            return (float)Math.Acos(Mathf.Clamp(Dot(from, to) / d, -1f, 1f)) * Mathf.Rad2Deg;
        }

        /// <summary>
        /// Linear interpolation from a to b, t clamped to 0..1.
        /// </summary>
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            t = Mathf.Clamp01(t);
            return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
        }

        /// <summary>
        /// Component-wise product.
        /// </summary>
        public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);

        /// <summary>Sum.</summary>
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        /// <summary>Difference.</summary>
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        /// <summary>Negation.</summary>
        public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
        /// <summary>Scaling.</summary>
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        /// <summary>Division by a number.</summary>
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);

        /// <summary>
        /// True when the vectors are nearly equal (squared difference below 1e-10), as in Unity.
        /// </summary>
        public static bool operator ==(Vector3 lhs, Vector3 rhs) => (lhs - rhs).sqrMagnitude < 1e-10f;

        /// <summary>
        /// Negation of ==.
        /// </summary>
        public static bool operator !=(Vector3 lhs, Vector3 rhs) => !(lhs == rhs);

        /// <summary>
        /// Exact component equality.
        /// </summary>
        public override bool Equals(object other) => other is Vector3 v && x == v.x && y == v.y && z == v.z;

        /// <summary>
        /// Hash of the components.
        /// </summary>
        public override int GetHashCode() => HashCode.Combine(x, y, z);
    }
}
