/*
 * Singleton that hands out buff labels from the U3DAutoRestoreObjectPool on the same object. Each
 * call takes a cell, adds a Buff component on first use, initializes and activates it, and assigns
 * it to the cell's Restore checker.
 */
using Com.ObjectPool.Pool.U3D;
using ServerBase.Config;
using UnityEngine;

public class BuffFactory : UIPanelBehaviour
{
    public static BuffFactory Instance { get; private set; }

    private U3DAutoRestoreObjectPool pool;

    private void Awake()
    {
        Instance = this;
        pool = this.GetComponent<U3DAutoRestoreObjectPool>();
    }

    public Buff CreateBuff(Transform hostTrans, BuffReference reference)
    {
        var cell = pool.Take();
        var go = cell.Get() as GameObject;
        Buff buff = go.GetComponent<Buff>();
        if (buff == null)
        {
            buff = go.AddComponent<Buff>();
        }
        // Init runs before activation, so the label never shows stale text or a stale timer.
        buff.Init(hostTrans, reference);
        go.SetActive(true);
        cell.Restore = buff;

        return buff;
    }

    private void OnDestroy()
    {
        // The pool is cleared and Instance is nulled so nothing keeps using a destroyed factory.
        pool.Clear();
        Instance = null;
    }
}
