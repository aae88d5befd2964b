/*
 * Singleton pool front end for Gold: each call takes a pooled coin, resets it through Init and
 * places it at the given point.
 */
using Com.ObjectPool.Pool;
using Com.ObjectPool.Pool.U3D;
using UnityEngine;

public class GoldFactory : MonoBehaviour
{
    public static GoldFactory Instance { get; private set; }
    private U3DAutoRestoreObjectPool pool;

    private void Awake()
    {
        Instance = this;
        this.pool = this.GetComponent<U3DAutoRestoreObjectPool>();
    }

    public Gold CreateGold(Vector3 position)
    {
        IAutoRestoreObject<GameObject> r = this.pool.Take();
        GameObject g = r.Get();// 从池子里面获取对象
        Gold gold = g.GetComponent<Gold>();
        if (gold == null) gold = g.AddComponent<Gold>();
        g.SetActive(true);
        gold.Init();
        g.transform.position = position;
        // Reset to 3 on every take, undoing the 0.3 shrink a collected coin may still carry from
        // its last use.
        g.transform.localScale = Vector3.one * 3f;
        r.Restore = gold;
        return gold;
    }

    void OnDestroy()
    {
        this.pool.Clear();
        Instance = null;
    }
}
