/*
 * Singleton that hands out damage numbers from the U3DAutoRestoreObjectPool on the same object. It
 * takes a cell, makes sure the GameObject has a Blood, initializes and activates it, then assigns
 * the Blood to the cell's Restore checker.
 */
using Com.ObjectPool.Pool.U3D;
using UnityEngine;
using UnityEngine.UI;

public class BloodFactory : UIPanelBehaviour
{
    public static BloodFactory Instance { get; private set; }

    private U3DAutoRestoreObjectPool pool;

    private void Awake()
    {
        Instance = this;
        pool = this.GetComponent<U3DAutoRestoreObjectPool>();
    }

    public Blood CreateBlood(Transform hostTrans, int attack, Define.BloodType bloodType)
    {
        var cell = pool.Take();
        var go = cell.Get() as GameObject;
        Blood blood = go.GetComponent<Blood>();
        if (blood == null)
        {
            blood = go.AddComponent<Blood>();
        }
        // Init runs before SetActive, so the first Update already sees the reset timer and Restore
        // flag.
        blood.Init(hostTrans, attack, bloodType);
        go.SetActive(true);
        cell.Restore = blood;

        return blood;
    }


    private void OnDestroy()
    {
        // Clearing the pool and nulling Instance keeps later callers from reaching a destroyed
        // factory.
        pool.Clear();
        Instance = null;
    }
}
