/*
 * Hands out pooled game objects set up as ChestMonster, through a scene-wide Instance that Awake
 * sets and OnDestroy clears.
 */
using Com.ObjectPool.Pool;
using Com.ObjectPool.Pool.U3D;
using ServerBase.Config;
using UnityEngine;

public class SmallChestMonsterFactory : MonoBehaviour
{
    public static SmallChestMonsterFactory Instance { get; private set; }

    private U3DAutoRestoreObjectPool pool;

    void Awake()
    {
        Instance = this;
        // GetComponent returns null when this game object has no pool component, and the later
        // pool.Take call would then throw.
        pool = GetComponent<U3DAutoRestoreObjectPool>();
    }
    
    public ChestMonster CreateSmallChestMonster(MonsterReference reference)
    {
        var autoRestore = pool.Take();
        var gameobj = autoRestore.Get();
        var monster = gameobj.GetComponent<ChestMonster>();
        if (monster == null) monster = gameobj.AddComponent<ChestMonster>();
        // Init runs before SetActive(true), so the monster is set up before its object is
        // activated.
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
