/*
 * Hands out Golems from the pooled objects on this GameObject. Awake publishes the static Instance
 * and caches the pool. CreateGolem takes a pooled GameObject, adds a Golem if missing, runs Init
 * before activating it, and sets the Golem as that object's Restore checker.
 */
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

    public Golem CreateGolem(MonsterReference reference)
    {
        IAutoRestoreObject<GameObject> restore = pool.Take();
        GameObject go = restore.Get();

        Golem golem = go.GetComponent<Golem>();
        if (golem == null) golem = go.AddComponent<Golem>();
        golem.Init(reference);
        go.SetActive(true);
        restore.Restore = golem;
        return golem;
    }

    private void OnDestroy()
    {
        Instance = null;
    }
}
