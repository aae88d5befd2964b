/*
 * Hands out pooled objects as initialized EvilMage components through a static instance that Awake
 * sets and OnDestroy clears; CreateEvilMage needs Awake to have found the pool on this same object
 * first.
 */
using UnityEngine;
using Com.ObjectPool.Pool.U3D;
using Com.ObjectPool.Pool;

public class EvilMageFactory : MonoBehaviour
{
    public static EvilMageFactory Instance { get; private set; }

    private U3DAutoRestoreObjectPool pool;

    private void Awake()
    {
        Instance = this;
        pool = GetComponent<U3DAutoRestoreObjectPool>();
    }

    public EvilMage CreateEvilMage(ServerBase.Config.MonsterReference reference)
    {
        var item = pool.Take();
        var obj = item.Get();
        var evilMage = obj.GetComponent<EvilMage>();
        // A pooled object that lacks the component gets one added, so Init runs on every object
        // handed out.
        if (evilMage == null) evilMage = obj.AddComponent<EvilMage>();
        evilMage.Init(reference);
        obj.SetActive (true);
        item.Restore = evilMage;
        return evilMage;
    }

    private void OnDestroy()
    {
        Instance = null;
    }
}
