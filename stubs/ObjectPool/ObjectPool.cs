// Stand-in for the outside object-pool library (namespaces Com.ObjectPool.Pool and
// Com.ObjectPool.Pool.U3D): only the members the game calls.
//
// U3DAutoRestoreObjectPool is a component on each pool prefab (Prefabs/ObjectPools/*); its layout
// sets U3DAutoRestoreObjectPool.prefab=@Prefabs/..., the object to clone. Clones go under the pool;
// at most 50 idle ones are kept, more are destroyed. Take hands out an ACTIVE object (an idle one,
// else a new clone; it never refuses), because the factories AddComponent and Init before their
// own SetActive(true), and Init reads what Awake set.
// Every Update, a taken object whose checker says Restore is deactivated and made idle again.
using System.Collections.Generic;
using UnityEngine;

namespace Com.ObjectPool.Pool
{
    /// <summary>Says when a pooled object may go back to its pool.</summary>
    public interface IAutoRestoreChecker
    {
        /// <summary>True once the object is done and may be reused.</summary>
        bool Restore { get; }
    }

    /// <summary>A pooled object handed out by Take.</summary>
    public interface IAutoRestoreObject<T>
    {
        /// <summary>The pooled object.</summary>
        T Get();

        /// <summary>The checker the pool polls to take the object back.</summary>
        IAutoRestoreChecker Restore { get; set; }
    }
}

namespace Com.ObjectPool.Pool.U3D
{
    /// <summary>A pool of clones of prefab that takes each one back when its checker says Restore.</summary>
    public class U3DAutoRestoreObjectPool : MonoBehaviour
    {
        /// <summary>The object to clone.</summary>
        public GameObject prefab;

        private const int MaxIdle = 50;

        private readonly Stack<GameObject> idle = new Stack<GameObject>();
        private readonly List<Handle> taken = new List<Handle>();

        private sealed class Handle : IAutoRestoreObject<GameObject>
        {
            internal GameObject obj;

            public IAutoRestoreChecker Restore { get; set; }

            public GameObject Get()
            {
                return obj;
            }
        }

        /// <summary>Hands out an active object: an idle one, else a new clone.</summary>
        public IAutoRestoreObject<GameObject> Take()
        {
            GameObject go = null;
            while (go == null && idle.Count > 0)
            {
                go = idle.Pop();
            }
            if (go == null)
            {
                go = Instantiate(prefab, transform);
            }
            go.SetActive(true);
            Handle h = new Handle { obj = go };
            taken.Add(h);
            return h;
        }

        /// <summary>Destroys every idle and taken object.</summary>
        public void Clear()
        {
            foreach (GameObject go in idle)
            {
                if (go != null)
                {
                    Destroy(go);
                }
            }
            foreach (Handle h in taken)
            {
                if (h.obj != null)
                {
                    Destroy(h.obj);
                }
            }
            idle.Clear();
            taken.Clear();
        }

        private void Update()
        {
            for (int i = 0; i < taken.Count; i++)
            {
                Handle h = taken[i];
                if (h.obj != null && (h.Restore == null || !h.Restore.Restore))
                {
                    continue;
                }
                taken.RemoveAt(i--);
                if (h.obj == null)
                {
                    continue;
                }
                h.obj.SetActive(false);
                if (idle.Count < MaxIdle)
                {
                    idle.Push(h.obj);
                }
                else
                {
                    Destroy(h.obj);
                }
            }
        }
    }
}
