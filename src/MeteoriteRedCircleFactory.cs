/*
 * Singleton pool front end for MeteoriteRedCircle; the marker comes back shrunk, and the caller
 * starts its growth with RedCircleExpand.
 */
using Com.ObjectPool.Pool;
using Com.ObjectPool.Pool.U3D;
using UnityEngine;

public class MeteoriteRedCircleFactory : MonoBehaviour
{
    public static MeteoriteRedCircleFactory Instance { get; private set; }
    private U3DAutoRestoreObjectPool pool;

    private void Awake()
    {
        Instance = this;
        this.pool = this.GetComponent<U3DAutoRestoreObjectPool>();
    }

    public MeteoriteRedCircle CreateMeteoriteRedCircle(float time, Vector3 position, float scale)
    {
        IAutoRestoreObject<GameObject> r = this.pool.Take();
        GameObject g = r.Get();// 从池子里面获取对象
        MeteoriteRedCircle meteoriteRedCircle = g.GetComponent<MeteoriteRedCircle>();
        if (meteoriteRedCircle == null) meteoriteRedCircle = g.AddComponent<MeteoriteRedCircle>();
        // Activated before Init so Awake has run and cached the ChangeRedCircle child that Init
        // sets to zero scale.
        g.SetActive(true);
        meteoriteRedCircle.Init(time);
        g.transform.position = position;
        // The outer scale is 1.2 times the requested value on every axis, so a scale of 2.5 gives
        // 3.
        g.transform.localScale = new Vector3(scale, scale, scale) * 1.2f;
        r.Restore = meteoriteRedCircle;
        return meteoriteRedCircle;
    }

    void OnDestroy()
    {
        this.pool.Clear();
        Instance = null;
    }
}
