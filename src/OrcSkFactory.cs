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
    public OrcSk CreateDragon(MonsterReference reference)
    {
        IAutoRestoreObject<GameObject> restore = pool.Take();
        GameObject go = restore.Get();
        OrcSk dragon = go.GetComponent<OrcSk>();
        if (dragon == null) dragon = go.AddComponent<OrcSk>();
        dragon.Init(reference);
        // Activated only after Init configures it.
        go.SetActive(true);
        // Links the effect to its pool entry so it returns there on its own.
        restore.Restore = dragon;
        return dragon;
    }

    void OnDestroy()
    {
        Instance = null;
    }
}
