/*
 * Hands out pooled game objects set up as Shadow, the same type ShadowFactory builds but with only
 * the reference supplied by callers.
 */
using Com.ObjectPool.Pool;
using Com.ObjectPool.Pool.U3D;
using ServerBase.Config;
using UnityEngine;

public class SmallShadowFactory : MonoBehaviour
{
    public static SmallShadowFactory Instance { get; private set; }

    private U3DAutoRestoreObjectPool pool;

    void Awake()
    {
        Instance = this;
        pool = GetComponent<U3DAutoRestoreObjectPool>();
    }

    public Shadow CreateSmallShadow(MonsterReference reference)
    {
        var autoRestore = pool.Take();
        var gameobj = autoRestore.Get();
        var monster = gameobj.GetComponent<Shadow>();
        if (monster == null) monster = gameobj.AddComponent<Shadow>();
        // This is the five-argument Init that ShadowFactory fills from its parameters, with the
        // other four fixed here at null, 0, Vector3.zero and -1.
        monster.Init(reference, null, 0, Vector3.zero, -1);
        gameobj.SetActive(true);
        autoRestore.Restore = monster;
        return monster;
    }

    void OnDestroy()
    {
        Instance = null;
    }
}
