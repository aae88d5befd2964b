/*
 * Hands out Fungi from the pooled objects on this GameObject. Awake publishes the static Instance
 * and caches the pool. CreateFungi takes a pooled GameObject, makes sure it has a Fungi,
 * initialises and activates it, and sets the Fungi as that object's Restore checker.
 */
using Com.ObjectPool.Pool;
using Com.ObjectPool.Pool.U3D;
using ServerBase.Config;
using UnityEngine;

public class FungiFactory : MonoBehaviour
{
    public static FungiFactory Instance { get; private set; }

    private U3DAutoRestoreObjectPool pool;

    private void Awake()
    {
        Instance = this;
        pool = GetComponent<U3DAutoRestoreObjectPool>();
    }

    public Fungi CreateFungi(MonsterReference reference, TurtleShellHp turtleShellHp, int splitTime, Vector3 position, int index)
    {
        IAutoRestoreObject<GameObject> turtleShell = pool.Take();
        GameObject go = turtleShell.Get();

        Fungi fungi = go.GetComponent<Fungi>();
        // A GameObject that already carries a Fungi from an earlier use keeps it; AddComponent
        // only covers one without it.
        if (fungi == null)
        {
            fungi = go.AddComponent<Fungi>();
        }
        fungi.Init(reference, turtleShellHp, splitTime, position, index);
        go.SetActive(true);
        turtleShell.Restore = fungi;
        return fungi;
    }

    private void OnDestroy()
    {
        Instance = null;
    }
}
