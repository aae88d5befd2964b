using Com.ObjectPool.Pool;
using Com.ObjectPool.Pool.U3D;
using ServerBase.Config;
using UnityEngine;

public class GolemFactory : MonoBehaviour
{
    public static GolemFactory Instance { get; private set; }

    private U3DAutoRestoreObjectPool pool;

    private void Awake()
    {
        Instance = this;
        pool = GetComponent<U3DAutoRestoreObjectPool>();
    }

    /// <summary>
    /// Initialises before SetActive so the golem is placed and configured when it first appears.
    /// </summary>
    public Golem CreateGolem(MonsterReference reference)
    {
        IAutoRestoreObject<GameObject> golem = pool.Take();
        GameObject go = golem.Get();

        Golem bigfoot = go.GetComponent<Golem>();
        if (bigfoot == null) bigfoot = go.AddComponent<Golem>();
        bigfoot.Init(reference);
        go.SetActive(true);
        // The pool entry uses the golem's Restore flag to tell when to reclaim it.
        golem.Restore = bigfoot;
        return bigfoot;
    }

    private void OnDestroy()
    {
        Instance = null;
    }
}
