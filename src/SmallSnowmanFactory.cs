/*
 * Hands out pooled game objects set up as Snowman, through a scene-wide Instance that Awake sets
 * and OnDestroy clears.
 */
using Com.ObjectPool.Pool;
using Com.ObjectPool.Pool.U3D;
using ServerBase.Config;
using UnityEngine;

public class SmallSnowmanFactory : MonoBehaviour
{
    public static SmallSnowmanFactory Instance { get; private set; }

    private U3DAutoRestoreObjectPool pool;

    void Awake()
    {
        Instance = this;
        pool = GetComponent<U3DAutoRestoreObjectPool>();
    }
    
    public Snowman CreateSmallSnowman(MonsterReference reference)
    {
        var autoRestore = pool.Take();
        var gameobj = autoRestore.Get();
        var monster = gameobj.GetComponent<Snowman>();
        // A reused pooled object already carries Snowman, so a component is added only when the
        // object has none.
        if (monster == null) monster = gameobj.AddComponent<Snowman>();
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
