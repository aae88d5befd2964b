/*
 * Hands out pooled game objects set up as Shadow monsters, through a scene-wide Instance that
 * Awake sets and OnDestroy clears. Awake must run before CreateShadow, because it fetches the pool
 * component from this same game object.
 */
using Com.ObjectPool.Pool;
using Com.ObjectPool.Pool.U3D;
using ServerBase.Config;
using UnityEngine;

public class ShadowFactory : MonoBehaviour
{
    public static ShadowFactory Instance { get; private set; }

    private U3DAutoRestoreObjectPool pool;

    void Awake()
    {
        Instance = this;
        pool = GetComponent<U3DAutoRestoreObjectPool>();
    }


    public Shadow CreateShadow(MonsterReference reference, TurtleShellHp turtleShellHp, int splitTime,
        Vector3 position, int index)
    {
        var autoRestore = pool.Take();
        var gameobj = autoRestore.Get();
        var monster = gameobj.GetComponent<Shadow>();
        // A reused pooled object already carries Shadow, so a component is added only when the
        // object has none.
        if (monster == null) monster = gameobj.AddComponent<Shadow>();
        monster.Init(reference, turtleShellHp, splitTime, position, index);
        gameobj.SetActive(true);
        autoRestore.Restore = monster;
        return monster;
    }

    void OnDestroy()
    {
        Instance = null;
    }
}
