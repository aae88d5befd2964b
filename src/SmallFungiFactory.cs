/*
 * Hands out pooled game objects set up as Fungi, through a scene-wide Instance that Awake sets and
 * OnDestroy clears.
 */
using Com.ObjectPool.Pool;
using Com.ObjectPool.Pool.U3D;
using ServerBase.Config;
using UnityEngine;

public class SmallFungiFactory : MonoBehaviour
{
    public static SmallFungiFactory Instance { get; private set; }

    private U3DAutoRestoreObjectPool pool;

    void Awake()
    {
        Instance = this;
        pool = GetComponent<U3DAutoRestoreObjectPool>();
    }

    public Fungi CreateSmallFungi(MonsterReference reference)
    {
        var autoRestore = pool.Take();
        var gameobj = autoRestore.Get();
        var monster = gameobj.GetComponent<Fungi>();
        if (monster == null) monster = gameobj.AddComponent<Fungi>();
        // Only the reference varies here, and the other Init arguments are always null, 0,
        // Vector3.zero and -1.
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
