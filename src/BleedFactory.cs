/*
 * Singleton front end to a pool of Bleed effects: CreateBleed takes a pooled object, ensures it
 * carries a Bleed, resets and places it, and registers that Bleed as the handle's restore checker.
 */
using Com.ObjectPool.Pool;
using Com.ObjectPool.Pool.U3D;
using UnityEngine;

public class BleedFactory : MonoBehaviour
{
    public static BleedFactory Instance { get; private set; }
    private U3DAutoRestoreObjectPool pool;

    private void Awake()
    {
        Instance = this;
        this.pool = this.GetComponent<U3DAutoRestoreObjectPool>();
    }

    public Bleed CreateBleed(Vector3 position)
    {
        IAutoRestoreObject<GameObject> r = this.pool.Take();
        GameObject g = r.Get();// 从池子里面获取对象
        Bleed bleed = g.GetComponent<Bleed>();
        if (bleed == null) bleed = g.AddComponent<Bleed>();
        g.SetActive(true);
        bleed.Init();
        g.transform.position = position;
        r.Restore = bleed;
        return bleed;
    }

    void OnDestroy()
    {
        // Clears the pool and drops the static reference, so callers reading Instance afterwards
        // get null.
        this.pool.Clear();
        Instance = null;
    }
}
