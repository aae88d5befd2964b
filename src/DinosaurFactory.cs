/*
 * Hands out pooled dinosaurs through a static instance: Awake caches the pool from the same
 * GameObject, and CreateDinosaur takes an entry, ensures it has a Dinosaur component, initializes
 * and activates it, then stores the dinosaur in the entry's Restore property.
 */
using Com.ObjectPool.Pool;
using Com.ObjectPool.Pool.U3D;
using ServerBase.Config;
using UnityEngine;

public class DinosaurFactory : MonoBehaviour
{
    private U3DAutoRestoreObjectPool pool;

    public static DinosaurFactory Instance { get; private set; }

    private void Awake()
    {
        Instance = this;
        // CreateDinosaur dereferences this pool, so calling it before Awake throws.
        pool = GetComponent<U3DAutoRestoreObjectPool>();
    }

    public Dinosaur CreateDinosaur(MonsterReference reference)
    {
        var autoRestoreObject = pool.Take();
        var dinosaurObject = autoRestoreObject.Get();
        var dinosaur = dinosaurObject.GetComponent<Dinosaur>();
        // Adds the component only when the pooled object lacks one.
        if (dinosaur == null)
        {
            dinosaur = dinosaurObject.AddComponent<Dinosaur>();
        }
        dinosaur.Init(reference);
        dinosaurObject.SetActive(true);
        autoRestoreObject.Restore = dinosaur;
        return dinosaur;
    }

    private void OnDestroy()
    {
        // Clears the static reference so callers stop reaching the destroyed factory.
        Instance = null;
    }
}
