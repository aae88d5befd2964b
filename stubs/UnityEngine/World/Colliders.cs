// Stand-in for Unity's UnityEngine.Collider, SphereCollider, CapsuleCollider,
// CharacterController, Rigidbody, Collision and ContactPoint. Colliders are approximated as
// world-space shapes: a sphere or an upright capsule (a segment with a radius) scaled by the
// largest component of the transform's lossy scale.
using System;

namespace UnityEngine
{
    /// <summary>
    /// A collision shape on a GameObject.
    /// </summary>
    public abstract class Collider : Component
    {
        /// <summary>
        /// The Rigidbody on this object or the nearest parent that has one, or null.
        /// </summary>
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody body = t.GetComponent<Rigidbody>();
                    if (body != null)
                    {
                        return body;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// True when the collider is on an active object.
        /// </summary>
        internal bool Live => this != null && gameObject.activeInHierarchy;

        /// <summary>
        /// The collider's world-space shape.
        /// </summary>
        internal abstract Shape GetShape();

        /// <summary>
        /// The largest absolute component of the world scale.
        /// </summary>
        internal float MaxScale()
        {
            Vector3 s = transform.lossyScale;
            return Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
        }

        /// <summary>
        /// A capsule of the given local center, radius and height along the local y axis.
        /// </summary>
        internal Shape CapsuleShape(Vector3 center, float radius, float height)
        {
            float r = radius * MaxScale();
            Vector3 c = transform.TransformPoint(center);
            Vector3 along = transform.rotation * Vector3.Scale(transform.lossyScale, Vector3.up);
            float half = Math.Max(0f, height * 0.5f * along.magnitude - r);
            Vector3 offset = along.normalized * half;
            return Shape.Capsule(c - offset, c + offset, r);
        }
    }

    /// <summary>
    /// A sphere collider.
    /// </summary>
    public class SphereCollider : Collider
    {
        /// <summary>Center in local space.</summary>
        public Vector3 center;
        /// <summary>Radius in local space.</summary>
        public float radius = 0.5f;

        internal override Shape GetShape()
        {
            Vector3 c = transform.TransformPoint(center);
            return Shape.Capsule(c, c, radius * MaxScale());
        }
    }

    /// <summary>
    /// A capsule collider, upright in local space.
    /// </summary>
    public class CapsuleCollider : Collider
    {
        /// <summary>Center in local space.</summary>
        public Vector3 center;
        /// <summary>Radius in local space.</summary>
        public float radius = 0.5f;
        /// <summary>Height, end to end, in local space.</summary>
        public float height = 2f;

        internal override Shape GetShape() => CapsuleShape(center, radius, height);
    }

    /// <summary>
    /// An upright capsule moved by the game's code.
    /// </summary>
    public class CharacterController : Collider
    {
        /// <summary>Center in local space.</summary>
        public Vector3 center;
        /// <summary>Radius in local space.</summary>
        public float radius = 0.5f;
        /// <summary>Height in local space.</summary>
        public float height = 2f;

        internal override Shape GetShape() => CapsuleShape(center, radius, height);

        /// <summary>
        /// Moves the transform by motion; nothing blocks the move (the game reads no collision
        /// flags).
        /// </summary>
        public void Move(Vector3 motion)
        {
            transform.position += motion;
        }
    }

    /// <summary>
    /// A physics body; here it only holds the velocities the game sets and marks its colliders
    /// as moving ones, whose overlaps raise collisions.
    /// </summary>
    public class Rigidbody : Component
    {
        /// <summary>Linear velocity.</summary>
        public Vector3 velocity;
        /// <summary>Angular velocity.</summary>
        public Vector3 angularVelocity;
    }

    /// <summary>
    /// Where two colliders touch.
    /// </summary>
    public struct ContactPoint
    {
        /// <summary>The contact point in world space.</summary>
        public Vector3 point;
        /// <summary>Unit normal pointing from the other collider toward this one.</summary>
        public Vector3 normal;
    }

    /// <summary>
    /// What OnCollisionEnter receives: the other side and the contacts.
    /// </summary>
    public class Collision
    {
        /// <summary>The other collider.</summary>
        public Collider collider;
        /// <summary>The contact points.</summary>
        public ContactPoint[] contacts;

        /// <summary>
        /// The other side's GameObject: its Rigidbody's if it has one, else its collider's.
        /// </summary>
        public GameObject gameObject
        {
            get
            {
                Rigidbody body = collider.attachedRigidbody;
                return body != null ? body.gameObject : collider.gameObject;
            }
        }
    }

    /// <summary>
    /// A world-space collision shape: the segment a..b swollen by radius.
    /// </summary>
    internal struct Shape
    {
        public Vector3 a;
        public Vector3 b;
        public float radius;

        public static Shape Capsule(Vector3 a, Vector3 b, float radius) => new Shape { a = a, b = b, radius = radius };

        public Vector3 Center => (a + b) * 0.5f;

        /// <summary>
        /// The point of the segment nearest to p.
        /// </summary>
        public Vector3 Closest(Vector3 p)
        {
            Vector3 ab = b - a;
            float len = ab.sqrMagnitude;
            return len < 1e-12f ? a : a + ab * Mathf.Clamp01(Vector3.Dot(p - a, ab) / len);
        }

        /// <summary>
        /// The nearest points of the two shapes' cores, found by alternate projection.
        /// </summary>
        public static void Nearest(Shape s, Shape t, out Vector3 ps, out Vector3 pt)
        {
            ps = s.Closest(t.Center);
            pt = t.Closest(ps);
            for (int i = 0; i < 8; i++)
            {
                ps = s.Closest(pt);
                pt = t.Closest(ps);
            }
        }

        /// <summary>
        /// True when s and t overlap; normal points from t toward s, point is on t's surface.
        /// </summary>
        public static bool Touch(Shape s, Shape t, out Vector3 normal, out Vector3 point)
        {
            Nearest(s, t, out Vector3 ps, out Vector3 pt);
            Vector3 d = ps - pt;
            normal = d.sqrMagnitude > 1e-10f ? d.normalized : (s.Center - t.Center).sqrMagnitude > 1e-10f ? (s.Center - t.Center).normalized : Vector3.up;
            point = pt + normal * t.radius;
            return d.magnitude <= s.radius + t.radius;
        }
    }
}
