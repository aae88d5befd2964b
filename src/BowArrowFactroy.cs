/*
 * Singleton factory that takes arrow objects from the U3DAutoRestoreObjectPool on the same
 * GameObject, positions and scales them, initialises their BowArrow in targeted or skill mode, and
 * activates them. Each call registers the arrow itself as the pooled object's restore checker.
 */
using DG.Tweening;
using UnityEngine;
using Com.ObjectPool.Pool.U3D;
using Com.ObjectPool.Pool;
using ServerBase.Config;

public class BowArrowFactroy : MonoBehaviour
{

    private U3DAutoRestoreObjectPool pool;

    /// <summary>
    /// 单例
    /// </summary>
    public static BowArrowFactroy Instance { private set; get; }


    /// <summary>
    /// The last factory to awake becomes Instance, and the pool must sit on the same GameObject.
    /// </summary>
    void Awake()
    {
        Instance = this;
        pool = GetComponent<U3DAutoRestoreObjectPool>();
    }


    /// <summary>
    /// 产生一个弓箭
    /// </summary>
    public BowArrow CreateBowArrow(BasePlayer player,Transform target, Vector3 position, PlayerReference playerReference, WeaponReference weaponReference) 
    {

        var obj = pool.Take(); //从池子取出对象
        var _obj = obj.Get();  //获取对象
        // Position is set before Init, because targeted Init records the current position as the
        // launch point.
        _obj.transform.position = position;
        _obj.transform.localScale = Vector3.one * 1.5f;
        var arrow = _obj.GetComponent<BowArrow>();
        if (arrow == null) arrow = _obj.AddComponent<BowArrow>();
        arrow.Init(player,target, playerReference, weaponReference,true);
        _obj.SetActive(true);  //激活对象

        obj.Restore = arrow;  //放之前记得设置对象的状态
        return arrow;
    }

    /// <summary>
    /// 产生一个弓箭
    /// </summary>
    public BowArrow CreateBowArrow(BasePlayer player, Vector3 rightHand, Vector3 position, float bulletSpeed, float angle, float middleAngle, PlayerReference playerReference, WeaponReference weaponReference,SkillReference skillReference)
    {

        var obj = pool.Take(); //从池子取出对象
        var _obj = obj.Get();  //获取对象
        _obj.transform.position = rightHand;
        _obj.transform.localScale = Vector3.one * 1.5f;
        // The skill arrow starts facing middleAngle around the Y axis; its path comes from the
        // tween set up in Init.
        _obj.transform.localEulerAngles = new Vector3(0, middleAngle, 0);
        var arrow = _obj.GetComponent<BowArrow>();
        if (arrow == null) arrow = _obj.AddComponent<BowArrow>();
        arrow.Init(player, rightHand, position, bulletSpeed, playerReference, weaponReference,skillReference,false);
        _obj.SetActive(true);  //激活对象

        obj.Restore = arrow;  //放之前记得设置对象的状态
        return arrow;
    }

    private void OnDestroy()
    {
        Instance = null;
    }
}
