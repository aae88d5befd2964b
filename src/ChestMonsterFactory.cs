/*
 * Hands out chest monsters from a pool on the same object, adding and initializing each one's
 * ChestMonster component before activating it. Awake sets Instance and the pool, so it must run
 * before CreateChestMonster.
 */
using Com.ObjectPool.Pool;
using Com.ObjectPool.Pool.U3D;
using ServerBase.Config;
using UnityEngine;

public class ChestMonsterFactory : MonoBehaviour
{
    private U3DAutoRestoreObjectPool pool;
    public static ChestMonsterFactory Instance { get; private set; }
    private void Awake()
    {
        Instance = this;
        pool = GetComponent<U3DAutoRestoreObjectPool>();
    }
    /// <summary>
    /// 创建宝箱怪
    /// </summary>
    public ChestMonster CreateChestMonster(MonsterReference reference)
    {
        IAutoRestoreObject<GameObject> auto = pool.Take();
        GameObject perfab = auto.Get();
        ChestMonster monster = perfab.GetComponent<ChestMonster>();
        // Pooled objects may lack the component, so it is added when missing.
        if (monster == null) monster = perfab.AddComponent<ChestMonster>();
        monster.Init(reference);
        perfab.SetActive(true);
        auto.Restore = monster;
        return monster;
    }

    private void OnDestroy()
    {
        // Clears Instance so callers do not reach a destroyed factory.
        Instance = null;
    }
}
