/*
 * Singleton pool front end for Fireball; each call takes a pooled object, ensures it has a
 * Fireball, activates it and passes the flight data to Init, which also sets the start position.
 */
using Com.ObjectPool.Pool;
using Com.ObjectPool.Pool.U3D;
using UnityEngine;

public class FireballFactory : MonoBehaviour
{
    public static FireballFactory Instance { get; private set; }
    private U3DAutoRestoreObjectPool pool;

    private void Awake()
    {
        Instance = this;
        this.pool = this.GetComponent<U3DAutoRestoreObjectPool>();
    }

    public Fireball CreateFireball(Vector3 startPosition, Vector3 endPosition, float bulletSpeed, int index, BaseMonster monster)
    {
        IAutoRestoreObject<GameObject> r = this.pool.Take();
        GameObject g = r.Get();// 从池子里面获取对象
        Fireball fireball = g.GetComponent<Fireball>();
        if (fireball == null) fireball = g.AddComponent<Fireball>();
        g.SetActive(true);
        fireball.Init(startPosition, endPosition, bulletSpeed, index, monster);
        // By the time the Fireball is registered, Init has already cleared the Restore flag left
        // from its previous flight.
        r.Restore = fireball;
        return fireball;
    }

    void OnDestroy()
    {
        this.pool.Clear();
        Instance = null;
    }
}
