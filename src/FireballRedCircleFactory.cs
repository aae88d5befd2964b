/*
 * Singleton pool front end for FireballRedCircle; the marker comes back shrunk and does not grow
 * until the caller invokes RedCircleExpand on it.
 */
using Com.ObjectPool.Pool;
using Com.ObjectPool.Pool.U3D;
using UnityEngine;

public class FireballRedCircleFactory : MonoBehaviour
{
    public static FireballRedCircleFactory Instance { get; private set; }
    private U3DAutoRestoreObjectPool pool;

    private void Awake()
    {
        Instance = this;
        this.pool = this.GetComponent<U3DAutoRestoreObjectPool>();
    }

    public FireballRedCircle CreateFireballRedCircle(float time, Vector3 position, float scale)
    {
        IAutoRestoreObject<GameObject> r = this.pool.Take();
        GameObject g = r.Get();// 从池子里面获取对象
        FireballRedCircle fireballRedCircle = g.GetComponent<FireballRedCircle>();
        if (fireballRedCircle == null) fireballRedCircle = g.AddComponent<FireballRedCircle>();
        // Activated before Init so Awake has run and found the ChangeRedCircle child that Init
        // rescales.
        g.SetActive(true);
        fireballRedCircle.Init(time);
        g.transform.position = position;
        // The outer scale is 1.2 times the requested value on every axis, so a scale of 2 gives
        // 2.4.
        g.transform.localScale = new Vector3(scale, scale, scale) * 1.2f;
        r.Restore = fireballRedCircle;
        return fireballRedCircle;
    }

    void OnDestroy()
    {
        this.pool.Clear();
        Instance = null;
    }
}
