// Stand-in for Unity's UnityEngine.Physics: the least the game needs. Each fixed step raises
// OnCollisionEnter on both sides when a Rigidbody's collider starts to overlap another
// collider, and Raycast finds the nearest collider along a ray.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Collision detection and raycasts over the colliders of the scene.
    /// </summary>
    public static class Physics
    {
        /// <summary>
        /// Every layer but Ignore Raycast (2).
        /// </summary>
        public const int DefaultRaycastLayers = ~(1 << 2);

        private static HashSet<(int, int)> touching = new HashSet<(int, int)>();

        /// <summary>
        /// Host: one physics step. Pairs that begin to overlap, at least one side with a
        /// Rigidbody, get OnCollisionEnter on both sides.
        /// </summary>
        public static void Simulate(float step)
        {
            List<Collider> colliders = new List<Collider>();
            foreach (Collider c in EngineHost.FindAll<Collider>())
            {
                if (c.Live)
                {
                    colliders.Add(c);
                }
            }
            int n = colliders.Count;
            Rigidbody[] bodies = new Rigidbody[n];
            Shape[] shapes = new Shape[n];
            for (int i = 0; i < n; i++)
            {
                bodies[i] = colliders[i].attachedRigidbody;
                shapes[i] = colliders[i].GetShape();
            }
            HashSet<(int, int)> now = new HashSet<(int, int)>();
            List<(Collider, Collider, Vector3, Vector3)> entered = new List<(Collider, Collider, Vector3, Vector3)>();
            for (int i = 0; i < n; i++)
            {
                for (int j = i + 1; j < n; j++)
                {
                    if ((bodies[i] == null && bodies[j] == null) || (bodies[i] != null && bodies[i] == bodies[j]))
                    {
                        continue;
                    }
                    if (!Shape.Touch(shapes[i], shapes[j], out Vector3 normal, out Vector3 point))
                    {
                        continue;
                    }
                    int a = colliders[i].GetInstanceID(), b = colliders[j].GetInstanceID();
                    (int, int) key = a < b ? (a, b) : (b, a);
                    now.Add(key);
                    if (!touching.Contains(key))
                    {
                        entered.Add((colliders[i], colliders[j], normal, point));
                    }
                }
            }
            touching = now;
            foreach ((Collider a, Collider b, Vector3 normal, Vector3 point) in entered)
            {
                Enter(a, b, normal, point);
                Enter(b, a, -normal, point);
            }
        }

        /// <summary>
        /// Raycast against every collider of an active object on the layers of layerMask; hitInfo
        /// is the nearest hit within maxDistance.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = new RaycastHit();
            float best = Math.Min(maxDistance, 10000f);
            bool hit = false;
            foreach (Collider c in EngineHost.FindAll<Collider>())
            {
                if (!c.Live || (layerMask & (1 << c.gameObject.layer)) == 0)
                {
                    continue;
                }
                float d = Cast(ray, c.GetShape(), best);
                if (d >= 0f && d <= best)
                {
                    best = d;
                    hit = true;
                    hitInfo = new RaycastHit { collider = c };
                }
            }
            return hit;
        }

        /// <summary>
        /// Host: forgets which pairs were touching.
        /// </summary>
        public static void ResetState()
        {
            touching.Clear();
        }

        /// <summary>
        /// Distance along ray to shape, or -1 when the ray misses it within length.
        /// </summary>
        private static float Cast(Ray ray, Shape shape, float length)
        {
            Vector3 o = ray.origin;
            Shape.Nearest(Shape.Capsule(o, ray.GetPoint(length), 0f), shape, out Vector3 onRay, out Vector3 onCore);
            float miss = (onRay - onCore).sqrMagnitude;
            if (miss > shape.radius * shape.radius)
            {
                return -1f;
            }
            return Math.Max(0f, Vector3.Dot(onRay - o, ray.direction) - (float)Math.Sqrt(shape.radius * shape.radius - miss));
        }

        private static void Enter(Collider self, Collider other, Vector3 normal, Vector3 point)
        {
            if (!self.Live)
            {
                return;
            }
            Collision collision = new Collision { collider = other, contacts = new[] { new ContactPoint { point = point, normal = normal } } };
            EngineHost.SendMessage(self.gameObject, "OnCollisionEnter", collision);
            Rigidbody body = self.attachedRigidbody;
            if (body != null && body.gameObject != self.gameObject)
            {
                EngineHost.SendMessage(body.gameObject, "OnCollisionEnter", collision);
            }
        }
    }
}
