/*
 * Singleton factory that takes staff projectiles from the pool on its own GameObject, resets their
 * transform, initialises StaffAttack in targeted mode and activates them. It registers each
 * projectile as its own restore checker.
 */
using DG.Tweening;
using UnityEngine;
using Com.ObjectPool.Pool.U3D;
using Com.ObjectPool.Pool;
using ServerBase.Config;

public class StaffAttackFactory : MonoBehaviour
{

    private U3DAutoRestoreObjectPool pool;

    /// <summary>
    /// 单例
    /// </summary>
    public static StaffAttackFactory Instance { private set; get; }

    void Awake()
    {
        Instance = this;
        pool = GetComponent<U3DAutoRestoreObjectPool>();
    }


    /// <summary>
    /// 产生一个火球
    /// </summary>
    public StaffAttack CreateStaffAttack(BasePlayer player, Transform target, Vector3 position, PlayerReference playerReference, WeaponReference weaponReference)
    {
        var obj = pool.Take(); //从池子取出对象
        var _obj = obj.Get();  //获取对象
        _obj.transform.position = position;
        // Scale and rotation are reset because a pooled object keeps whatever transform its last
        // use left. The position must be set before Init, which records it as the launch point.
        _obj.transform.localScale = Vector3.one * 4;
        _obj.transform.localRotation = Quaternion.identity;
        var staffAttack = _obj.GetComponent<StaffAttack>();
        if (staffAttack == null) staffAttack = _obj.AddComponent<StaffAttack>();
        staffAttack.Init(player, target, playerReference, weaponReference, true);
        _obj.SetActive(true);  //激活对象
        obj.Restore = staffAttack;  //放之前记得设置对象的状态
        return staffAttack;
    }

    private void OnDestroy()
    {
        Instance = null;
    }
}
