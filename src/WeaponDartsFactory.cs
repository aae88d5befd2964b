/*
 * Creates darts from an auto-restoring object pool, exposed through a static Instance set in
 * Awake. Each create call takes a pooled object, resets its transform and makes sure it has a
 * WeaponDarts component. It then calls the matching Init for bow or skill mode and activates the
 * object. Last, it registers the dart as the restore checker, so the pool reclaims the object once
 * the dart's Restore flag is set.
 */
using Com.ObjectPool.Pool;
using Com.ObjectPool.Pool.U3D;
using ServerBase.Config;
using UnityEngine;
/// <summary>
/// 飞镖工厂
/// </summary>
public class WeaponDartsFactory : MonoBehaviour
{
    public static WeaponDartsFactory Instance { get; private set; }

    private U3DAutoRestoreObjectPool pool;

    private void Awake()
    {
        // The last factory to wake becomes Instance; OnDestroy clears it.
        Instance = this;
        pool = GetComponent<U3DAutoRestoreObjectPool>();
    }

    public WeaponDarts CreateWeaponDarts(BasePlayer player, Transform target, Vector3 position, PlayerReference playerReference, WeaponReference weaponReference)
    {
        var objResult = pool.Take();
        var obj = objResult.Get();
        obj.transform.position = position;
        // Pooled darts are scaled to four times unit size each time, so a stale scale from earlier
        // use is overwritten.
        obj.transform.localScale = Vector3.one * 4;
        obj.transform.localRotation = Quaternion.identity;

        WeaponDarts darts = obj.GetComponent<WeaponDarts>();
        if (darts == null)
            darts = obj.AddComponent<WeaponDarts>();
        darts.Init(player, target, playerReference, weaponReference, true);

        obj.SetActive(true);
        // The dart itself becomes the checker, so the pool watches its Restore property.
        objResult.Restore = darts;
        return darts;
    }

    public WeaponDarts CreateWeaponDarts(BasePlayer player, Vector3 rightHand, Vector3 position, float bulletSpeed, float angle, float middleAngle, PlayerReference playerReference, WeaponReference weaponReference, SkillReference skillReference)
    {
        var objResult = pool.Take();
        var obj = objResult.Get();
        // The skill dart starts at the hand position, and Init tweens it toward position.
        obj.transform.position = rightHand;
        obj.transform.localScale = Vector3.one * 4;
        obj.transform.localRotation = Quaternion.identity;

        WeaponDarts darts = obj.GetComponent<WeaponDarts>();
        if (darts == null)
            darts = obj.AddComponent<WeaponDarts>();
        darts.Init(player, rightHand, position, bulletSpeed, playerReference, weaponReference, skillReference, false);

        obj.SetActive(true);
        objResult.Restore = darts;
        return darts;
    }

    private void OnDestroy()
    {
        // Clearing Instance stops callers from reaching a destroyed factory.
        Instance = null;
    }
}
