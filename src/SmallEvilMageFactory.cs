/*
 * Hands out pooled game objects set up as EvilMage, reusing the component already on a pooled
 * object. Awake stores the pool and the scene-wide Instance.
 */
using Com.ObjectPool.Pool;
using Com.ObjectPool.Pool.U3D;
using ServerBase.Config;
using UnityEngine;

public class SmallEvilMageFactory : MonoBehaviour
{
    public static SmallEvilMageFactory Instance { get; private set; }

    private U3DAutoRestoreObjectPool pool;

    void Awake()
    {
        Instance = this;
        pool = GetComponent<U3DAutoRestoreObjectPool>();
    }
    
    public EvilMage CreateSmallEvilMage(MonsterReference reference)
    {
        var autoRestore = pool.Take();
        var gameobj = autoRestore.Get();
        var monster = gameobj.GetComponent<EvilMage>();
        if (monster == null) monster = gameobj.AddComponent<EvilMage>();
        // Init is called before activation, so the object is set up from this reference when it
        // becomes active.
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
