/*
 * Singleton pool front end for FireExplosion, called by Fireball and Meteorite at their end
 * points; each call reuses a pooled object, initialises it and registers it as the handle's
 * restore checker.
 */
using Com.ObjectPool.Pool;
using Com.ObjectPool.Pool.U3D;
using UnityEngine;

public class FireExplosionFactory : MonoBehaviour
{
    public static FireExplosionFactory Instance { get; private set; }
    private U3DAutoRestoreObjectPool pool;

    private void Awake()
    {
        Instance = this;
        this.pool = this.GetComponent<U3DAutoRestoreObjectPool>();
    }

    public FireExplosion CreateFireExplosion(Vector3 position)
    {
        IAutoRestoreObject<GameObject> r = this.pool.Take();
        GameObject g = r.Get();// 从池子里面获取对象
        FireExplosion fireExplosion = g.GetComponent<FireExplosion>();
        if (fireExplosion == null) fireExplosion = g.AddComponent<FireExplosion>();
        g.SetActive(true);
        fireExplosion.Init();
        // Only x and z are kept and the height is fixed at 0.1, so an impact at (3, 0, 5) and one
        // at (3, 4, 5) both show at (3, 0.1, 5).
        g.transform.position = new Vector3(position.x, 0.1f, position.z);
        r.Restore = fireExplosion;
        return fireExplosion;
    }

    void OnDestroy()
    {
        this.pool.Clear();
        Instance = null;
    }
}
