/*
 * Hands out pooled skill objects: Awake registers this singleton and the pool on the same
 * GameObject, and CreateOrcSk takes a pooled GameObject and initializes and activates its OrcSk.
 */
using UnityEngine;
using Com.ObjectPool.Pool.U3D;
using Com.ObjectPool.Pool;
using ServerBase.Config;

public class OrcSkFactory : MonoBehaviour
{
    public static OrcSkFactory Instance{get;private set;}
    U3DAutoRestoreObjectPool pool;
    void Awake()
    {
        Instance = this;
        pool = GetComponent<U3DAutoRestoreObjectPool>();
    }

    /// <summary>
    /// 创建技能
    /// </summary>
    public OrcSk CreateOrcSk(MonsterReference reference)
    {
        IAutoRestoreObject<GameObject> restore = pool.Take();
        GameObject go = restore.Get();
        OrcSk orcSk = go.GetComponent<OrcSk>();
        // Pooled objects without an OrcSk get one added, so reuse still yields a component.
        if (orcSk == null) orcSk = go.AddComponent<OrcSk>();
        orcSk.Init(reference);
        go.SetActive(true);
        restore.Restore = orcSk;
        return orcSk;
    }

    void OnDestroy()
    {
        // Clears the static reference so callers don't reach a destroyed factory.
        Instance = null;
    }
}
