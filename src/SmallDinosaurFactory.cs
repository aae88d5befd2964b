/*
 * Hands out pooled game objects set up as Dinosaur, reusing each object's existing component where
 * one exists. Awake stores the pool and the scene-wide Instance.
 */
using Com.ObjectPool.Pool;
using Com.ObjectPool.Pool.U3D;
using ServerBase.Config;
using UnityEngine;

public class SmallDinosaurFactory : MonoBehaviour
{
    public static SmallDinosaurFactory Instance { get; private set; }

    private U3DAutoRestoreObjectPool pool;

    void Awake()
    {
        Instance = this;
        pool = GetComponent<U3DAutoRestoreObjectPool>();
    }
    
    public Dinosaur CreateSmallDinosaur(MonsterReference reference)
    {
        var autoRestore = pool.Take();
        var gameobj = autoRestore.Get();
        var monster = gameobj.GetComponent<Dinosaur>();
        // Objects coming back from the pool keep their Dinosaur, so only a first use adds one.
        if (monster == null) monster = gameobj.AddComponent<Dinosaur>();
        monster.Init(reference);
        gameobj.SetActive(true);
        autoRestore.Restore = monster;
        return monster;
    }
    void OnDestroy()
    {
        Instance = null;
    }
}
