/*
 * Hands out pooled game objects set up as TurtleShell, through a scene-wide Instance that Awake
 * sets and OnDestroy clears.
 */
using Com.ObjectPool.Pool;
using Com.ObjectPool.Pool.U3D;
using ServerBase.Config;
using UnityEngine;

public class SmallTurtleShellFactory : MonoBehaviour
{
    public static SmallTurtleShellFactory Instance { get; private set; }

    private U3DAutoRestoreObjectPool pool;

    void Awake()
    {
        Instance = this;
        pool = GetComponent<U3DAutoRestoreObjectPool>();
    }

    public TurtleShell CreateSmallTurtleShell(MonsterReference reference)
    {
        var autoRestore = pool.Take();
        var gameobj = autoRestore.Get();
        var monster = gameobj.GetComponent<TurtleShell>();
        if (monster == null) monster = gameobj.AddComponent<TurtleShell>();
        // Every TurtleShell made here gets the same fixed Init arguments after the reference:
        // null, 0, Vector3.zero and -1.
        monster.Init(reference, null, 0, Vector3.zero, -1);
        gameobj.SetActive(true);
        autoRestore.Restore = monster;
        return monster;
    }

    void OnDestroy()
    {
        Instance = null;
    }
}
