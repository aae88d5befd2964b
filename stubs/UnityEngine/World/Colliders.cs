// Stand-in for Unity's UnityEngine.Collider, BoxCollider, SphereCollider, CapsuleCollider,
// CharacterController, CollisionFlags, Rigidbody, Collision and ContactPoint. Colliders are
// approximated as world-space shapes: a sphere or capsule (a segment with a radius) scaled by the
// largest component of the transform's lossy scale, or a box as the world-axis box around it.
using System;

namespace UnityEngine
{
    /// <summary>
    /// A collision shape on a GameObject.
    /// </summary>
    public class Collider : Component
    {
        /// <summary>
        /// A disabled collider takes no part in physics.
        /// </summary>
        public bool enabled = true;

        /// <summary>
        /// A trigger collider raises no collisions and stops no character controller.
        /// </summary>
        public bool isTrigger;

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
        /// True when the collider is enabled on an active object.
        /// </summary>
        internal bool Live => this != null && enabled && gameObject.activeInHierarchy;

        /// <summary>
        /// The collider's world-space shape.
        /// </summary>
        internal virtual Shape GetShape() => Shape.Capsule(transform.position, transform.position, 0f);

        /// <summary>
        /// The largest absolute component of the world scale.
        /// </summary>
        internal float MaxScale()
        {
            Vector3 s = transform.lossyScale;
            return Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
        }

        /// <summary>
        /// A capsule of the given local center, radius and height along a local axis.
        /// </summary>
        internal Shape CapsuleShape(Vector3 center, float radius, float height, Vector3 axis)
        {
            float r = radius * MaxScale();
            Vector3 c = transform.TransformPoint(center);
            Vector3 along = transform.rotation * Vector3.Scale(transform.lossyScale, axis);
            float half = Math.Max(0f, height * 0.5f * along.magnitude - r);
            Vector3 offset = along.normalized * half;
            return Shape.Capsule(c - offset, c + offset, r);
        }
    }

    /// <summary>
    /// A box collider.
    /// </summary>
    public class BoxCollider : Collider
    {
        /// <summary>Center in local space.</summary>
        public Vector3 center;
        /// <summary>Size in local space.</summary>
        public Vector3 size = Vector3.one;

        internal override Shape GetShape()
        {
            Vector3 h = Vector3.Scale(transform.lossyScale, size) * 0.5f;
            Quaternion r = transform.rotation;
            Vector3 e = Abs(r * new Vector3(h.x, 0f, 0f)) + Abs(r * new Vector3(0f, h.y, 0f)) + Abs(r * new Vector3(0f, 0f, h.z));
            Vector3 c = transform.TransformPoint(center);
            return Shape.Box(c - e, c + e);
        }

        private static Vector3 Abs(Vector3 v) => new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z));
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
    /// A capsule collider.
    /// </summary>
    public class CapsuleCollider : Collider
    {
        /// <summary>Center in local space.</summary>
        public Vector3 center;
        /// <summary>Radius in local space.</summary>
        public float radius = 0.5f;
        /// <summary>Height, end to end, in local space.</summary>
        public float height = 2f;
        /// <summary>Local axis of the capsule: 0 x, 1 y, 2 z.</summary>
        public int direction = 1;

        internal override Shape GetShape()
        {
            Vector3 axis = direction == 0 ? Vector3.right : direction == 2 ? Vector3.forward : Vector3.up;
            return CapsuleShape(center, radius, height, axis);
        }
    }

    /// <summary>
    /// Which sides of a character controller touched something during Move.
    /// </summary>
    [Flags]
    public enum CollisionFlags
    {
        /// <summary>Touched nothing.</summary>
        None = 0,
        /// <summary>Touched something at the sides.</summary>
        Sides = 1,
        /// <summary>Touched something above.</summary>
        Above = 2,
        /// <summary>Touched something below.</summary>
        Below = 4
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

        internal override Shape GetShape() => CapsuleShape(center, radius, height, Vector3.up);

        /// <summary>
        /// Moves the transform by motion and reports the sides on which the capsule then
        /// touches other solid colliders outside its own hierarchy. Nothing blocks the move.
        /// </summary>
        public CollisionFlags Move(Vector3 motion)
        {
            transform.position += motion;
            CollisionFlags flags = CollisionFlags.None;
            Shape me = GetShape();
            foreach (Collider other in EngineHost.FindAll<Collider>())
            {
                if (!other.Live || other.isTrigger || Physics.InHierarchy(other.transform, transform))
                {
                    continue;
                }
                if (Shape.Touch(me, other.GetShape(), out Vector3 normal, out Vector3 point))
                {
                    flags |= normal.y > 0.7f ? CollisionFlags.Below : normal.y < -0.7f ? CollisionFlags.Above : CollisionFlags.Sides;
                }
            }
            return flags;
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
    /// A world-space collision shape: a segment a..b swollen by radius, or the box a..b.
    /// </summary>
    internal struct Shape
    {
        public bool box;
        public Vector3 a;
        public Vector3 b;
        public float radius;

        public static Shape Capsule(Vector3 a, Vector3 b, float radius) => new Shape { a = a, b = b, radius = radius };

        public static Shape Box(Vector3 min, Vector3 max) => new Shape { box = true, a = min, b = max };

        public Vector3 Center => (a + b) * 0.5f;

        /// <summary>
        /// The point of the segment or box nearest to p.
        /// </summary>
        public Vector3 Closest(Vector3 p)
        {
            if (box)
            {
                return new Vector3(Mathf.Clamp(p.x, a.x, b.x), Mathf.Clamp(p.y, a.y, b.y), Mathf.Clamp(p.z, a.z, b.z));
            }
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
