// Stand-in for Unity's UnityEngine.Ray and UnityEngine.RaycastHit: a half-line and what a
// raycast hit.
namespace UnityEngine
{
    /// <summary>
    /// A half-line from origin along direction.
    /// </summary>
    public struct Ray
    {
        /// <summary>Start point.</summary>
        public Vector3 origin;
        /// <summary>Unit direction.</summary>
        public Vector3 direction;

        /// <summary>
        /// Makes a ray; direction is normalized.
        /// </summary>
        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }

        /// <summary>
        /// The point distance units along the ray.
        /// </summary>
        public Vector3 GetPoint(float distance) => origin + direction * distance;
    }

    /// <summary>
    /// The nearest collider a raycast hit.
    /// </summary>
    public struct RaycastHit
    {
        /// <summary>The collider hit.</summary>
        public Collider collider;

        /// <summary>
        /// The transform of the collider hit (null when nothing was hit).
        /// </summary>
        public Transform transform => collider != null ? collider.transform : null;
    }
}
