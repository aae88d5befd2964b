/*
 * Builds Dragons from objects taken out of a pool component on the same GameObject, adding and
 * initialising the Dragon component as needed. A static Instance is set in Awake and cleared in
 * OnDestroy.
 */
using Com.ObjectPool.Pool;
using Com.ObjectPool.Pool.U3D;
using UnityEngine;

public class DragonFactory : MonoBehaviour
{
    private U3DAutoRestoreObjectPool pool;

    public static DragonFactory Instance { get; private set; }

    void Awake()
    {
        Instance = this;
        // CreateDragon depends on this lookup, so it needs Awake to have run first.
        pool = GetComponent<U3DAutoRestoreObjectPool>();
    }

    /// <summary>
    /// 创建一只怪物Dragon
    /// </summary>
    /// <param name="reference">Dragon的相应配置</param>
    /// <returns>返回已经初始化完毕的Dragon</returns>
    public Dragon CreateDragon(ServerBase.Config.MonsterReference reference)
    {
        var res = pool.Take();
        var obj = res.Get();

        var dragon = obj.GetComponent<Dragon>();
        // A pooled object lacking a Dragon gets one added here.
        if (dragon == null) dragon = obj.AddComponent<Dragon>();
        dragon.Init(reference);
        obj.SetActive(true);
        res.Restore = dragon;

        return dragon;
    }

    void OnDestroy()
    {
        Instance = null;
    }
}
