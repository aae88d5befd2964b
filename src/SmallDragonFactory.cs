/*
 * Hands out pooled game objects set up as Dragon, through a scene-wide Instance that Awake sets
 * and OnDestroy clears.
 */
using Com.ObjectPool.Pool;
using Com.ObjectPool.Pool.U3D;
using ServerBase.Config;
using UnityEngine;

public class SmallDragonFactory : MonoBehaviour
{
    public static SmallDragonFactory Instance { get; private set; }

    private U3DAutoRestoreObjectPool pool;

    void Awake()
    {
        // If several SmallDragonFactory components awake, Instance holds whichever awoke last.
        Instance = this;
        pool = GetComponent<U3DAutoRestoreObjectPool>();
    }
    
    public Dragon CreateSmallDragon(MonsterReference reference)
    {
        var autoRestore = pool.Take();
        var gameobj = autoRestore.Get();
        var monster = gameobj.GetComponent<Dragon>();
        if (monster == null) monster = gameobj.AddComponent<Dragon>();
        monster.Init(reference);
        gameobj.SetActive(true);
        // The wrapper taken from the pool is given the new monster as its Restore value before the
        // monster is returned.
        autoRestore.Restore = monster;
        return monster;
    }
    void OnDestroy()
    {
        Instance = null;
    }
}
