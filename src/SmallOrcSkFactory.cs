using Com.ObjectPool.Pool;
using Com.ObjectPool.Pool.U3D;
using ServerBase.Config;
using UnityEngine;

public class SmallOrcSkFactory : MonoBehaviour
{
    public static SmallOrcSkFactory Instance { get; private set; }

    private U3DAutoRestoreObjectPool pool;

    void Awake()
    {
        Instance = this;
        pool = GetComponent<U3DAutoRestoreObjectPool>();
    }
    
    /// <summary>
    /// Takes a pooled object, makes sure it carries OrcSk, initialises it from the reference,
    /// activates it and returns the monster.
    /// </summary>
    public OrcSk CreateSmallOrcSk(MonsterReference reference)
    {
        var autoRestore = pool.Take();
        var gameobj = autoRestore.Get();
        var monster = gameobj.GetComponent<OrcSk>();
        if (monster == null) monster = gameobj.AddComponent<OrcSk>();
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
