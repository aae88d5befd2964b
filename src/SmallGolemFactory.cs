/*
 * Hands out pooled game objects set up as Golem, through a scene-wide Instance that Awake sets and
 * OnDestroy clears.
 */
using Com.ObjectPool.Pool;
using Com.ObjectPool.Pool.U3D;
using ServerBase.Config;
using UnityEngine;

public class SmallGolemFactory : MonoBehaviour
{
    public static SmallGolemFactory Instance { get; private set; }

    private U3DAutoRestoreObjectPool pool;

    void Awake()
    {
        Instance = this;
        // The pool must sit on this same game object, or pool stays null and CreateSmallGolem
        // fails at Take.
        pool = GetComponent<U3DAutoRestoreObjectPool>();
    }
    
    public Golem CreateSmallGolem(MonsterReference reference)
    {
        var autoRestore = pool.Take();
        var gameobj = autoRestore.Get();
        var monster = gameobj.GetComponent<Golem>();
        if (monster == null) monster = gameobj.AddComponent<Golem>();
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
