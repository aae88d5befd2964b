/*
 * Singleton pool front end for Meteorite; the flight starts inside Init, so the meteorite returned
 * is already moving.
 */
using Com.ObjectPool.Pool;
using Com.ObjectPool.Pool.U3D;
using UnityEngine;

public class MeteoriteFactory : MonoBehaviour
{
    public static MeteoriteFactory Instance { get; private set; }
    private U3DAutoRestoreObjectPool pool;

    private void Awake()
    {
        Instance = this;
        this.pool = this.GetComponent<U3DAutoRestoreObjectPool>();
    }

    public Meteorite CreateMeteorite(Vector3 startPosition, Vector3 endPosition, int index, BaseMonster monster)
    {
        IAutoRestoreObject<GameObject> r = this.pool.Take();
        GameObject g = r.Get();// 从池子里面获取对象
        Meteorite meteorite = g.GetComponent<Meteorite>();
        if (meteorite == null) meteorite = g.AddComponent<Meteorite>();
        g.SetActive(true);
        // The position comes from Init's startPosition; the factory sets no transform itself.
        meteorite.Init(startPosition, endPosition, index, monster);
        r.Restore = meteorite;
        return meteorite;
    }

    void OnDestroy()
    {
        this.pool.Clear();
        Instance = null;
    }
}
