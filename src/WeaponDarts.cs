/*
 * Moves a pooled dart and applies damage when it hits a monster or boss. There are two modes. The
 * bow mode is set up by the first Init and homes on a target transform each frame. The skill mode
 * is set up by the second Init and tweens to a fixed point over one second. On contact, damage is
 * built from the weapon level and grade, selected buffs, and either a crit roll or the skill
 * percentage, and then passed to MonsterSystem. Restore tells the auto-restoring pool when the
 * dart can be reclaimed.
 */
using DG.Tweening;
using System;
using UnityEngine;
/// <summary>
/// 远程飞镖
/// </summary>
public class WeaponDarts : BaseSkill, Com.ObjectPool.Pool.IAutoRestoreChecker
{
    /// <summary>
    /// Read by the pool as the reclaim signal; it is cleared on each Init and set by the timeout, a
    /// bow hit or the end of the skill tween.
    /// </summary>
    public bool Restore { get; private set; }
    /// <summary>
    /// 刚体
    /// </summary>
    private Rigidbody rigid;
    /// <summary>
    /// 总时间
    /// </summary>
    private float time;
    /// <summary>
    /// 总速度
    /// </summary>
    public float speed = 1000;
    /// <summary>
    /// 开始位置
    /// </summary>
    private Vector3 startPosition;
    /// <summary>
    /// 玩家
    /// </summary>
    private BasePlayer player;
    /// <summary>
    /// 目标
    /// </summary>
    private Transform target;
    /// <summary>
    /// 玩家引用
    /// </summary>
    private ServerBase.Config.PlayerReference playerReference;
    /// <summary>
    /// 武器引用
    /// </summary>
    private ServerBase.Config.WeaponReference weaponReference;
    /// <summary>
    /// 技能引用
    /// </summary>
    private ServerBase.Config.SkillReference skillReference;
    /// <summary>
    /// 子弹速度
    /// </summary>
    private float bulletSpeed;
    /// <summary>
    /// 是否攻击
    /// </summary>
    private bool isAttack = false;
    /// <summary>
    /// 是否是弓箭攻击
    /// </summary>
    private bool isBowAttack = false;
    /// <summary>
    /// 是否移动
    /// </summary>
    private bool isMove = true;
    /// <summary>
    /// 目标位置
    /// </summary>
    private Vector3 targetPosition;

    /// <summary>
    /// Only SetShooting writes this, and skill Init clears it.
    /// </summary>
    private bool isShooting = false;

    /// <summary>
    /// True only in bow mode, so only a bow hit reclaims the dart at once.
    /// </summary>
    private bool isCanRestore = false;

    /// <summary>
    /// Skill darts skip the isAttack lock, so one dart can hit several enemies.
    /// </summary>
    private bool isSkill = false;
    void Awake()
    {
        rigid = transform.GetComponent<Rigidbody>();
    }

    /// <summary>
    /// 初始化
    /// </summary>
    public void Init(BasePlayer player, Transform target, ServerBase.Config.PlayerReference playerReference, ServerBase.Config.WeaponReference weaponReference, bool isBowAttack)
    {
        this.player = player;
        this.target = target;
        this.playerReference = playerReference;
        this.weaponReference = weaponReference;
        this.isBowAttack = isBowAttack;
        // The bullet speed comes from the grade table for the weapon's current grade.
        int weaponGrade = PlayerSystem.GetWeaponGrade(weaponReference.ID);
        var weaponGradeReference = GlobalConfig.GetWeaponGradeReference(weaponReference.ID, weaponGrade);
        bulletSpeed = weaponGradeReference.BulletSpeed;
        startPosition = transform.position;
        isMove = true;
        time = 0f;
        rigid.velocity = Vector3.zero;
        rigid.angularVelocity = Vector3.zero;
        isAttack = false;
        // The first Init clears all state, because a pooled dart may still hold flags from its
        // last use.
        isCanRestore = true;
        isSkill = false;
        Restore = false;
    }

    public void Init(BasePlayer player, Vector3 rightHand, Vector3 position, float bulletSpeed, ServerBase.Config.PlayerReference playerReference, ServerBase.Config.WeaponReference weaponReference, ServerBase.Config.SkillReference skillReference, bool isBowAttack)
    {
        this.player = player;
        this.bulletSpeed = bulletSpeed;
        this.playerReference = playerReference;
        this.weaponReference = weaponReference;
        this.skillReference = skillReference;
        this.isBowAttack = isBowAttack;
        this.bulletSpeed = bulletSpeed;
        startPosition = rightHand;
        targetPosition = position;
        isMove = true;
        time = 0f;
        rigid.velocity = Vector3.zero;
        rigid.angularVelocity = Vector3.zero;
        isAttack = false;
        isShooting = false;
        // A skill dart is not reclaimed on contact, only by the tween end or the timeout.
        isCanRestore = false;
        isSkill = true;
        Restore = false;
        // The tween ends after one second, so a skill dart comes back before the two-second
        // timeout.
        transform.DOMove(targetPosition, 1f).OnComplete(() =>
        {
            Restore = true;
        });
    }

    void Update()
    {
        time += Time.deltaTime;
        // Any dart older than two seconds is parked far away at (200,200,200) and flagged. This
        // check runs each frame until the pool takes it back.
        if (time > 2f)
        {
            rigid.velocity = Vector3.zero;
            rigid.angularVelocity = Vector3.zero;
            transform.position = new Vector3(200, 200, 200);
            Restore = true;
        }

        if (isMove)
        {
            // The spin is speed degrees per second around Y, so 1000 gives about 2.8 turns per
            // second.
            transform.Rotate(Vector3.up * speed * Time.deltaTime);
            if (isBowAttack)
            {
                // Only bow darts home. The second Init leaves target unset, so skill darts depend
                // on the tween to move.
                targetPosition = target.position;
                var distance = Vector3.Distance(startPosition, target.position);
                transform.position += (target.position - transform.position) .normalized * bulletSpeed * Time.deltaTime;
                // The stop test measures from the stored start position to the target, not from
                // the dart's current position.
                if (distance < 0.5)
                {
                    isMove = false;
                }
            }
        }
    }

    public void SetShooting()
    {
        isShooting = true;
    }

    void OnCollisionEnter(Collision other)
    {
        // After a bow dart has hit once, later contacts are ignored until the next Init.
        if (isAttack)
        {
            return;
        }
        if (other.gameObject.layer == Define.Layer.Monster || other.gameObject.layer == Define.Layer.Boss)
        {
            if (player.playerReference.PlayerType == Define.PlayerType.Player)
            {
                AudioManager.GetInstance().SoundPlay("PlayerDartHit");
                SDKManager.GetInstance().VibrateOnce(Define.VibrateOnceTime);
            }
            if (!isSkill)
            {
                isAttack = true;
                // The hit bow dart moves to the origin and stops, so it deals no second hit before
                // it is reclaimed.
                transform.position = Vector3.zero;
                transform.localEulerAngles = Vector3.zero;
                rigid.velocity = Vector3.zero;
                rigid.angularVelocity = Vector3.zero;
            }
            

            BaseMonster monster = other.gameObject.GetComponent<BaseMonster>();
            int attack = 0;
            int damageLevel = PlayerSystem.GetDamageLevel();
            var weaponLevelReference = GlobalConfig.GetWeaponLevelReference(weaponReference.ID, damageLevel);
            int weaponGrade = PlayerSystem.GetWeaponGrade(weaponReference.ID);
            var weaponGradeReference = GlobalConfig.GetWeaponGradeReference(weaponReference.ID, weaponGrade);
            Define.BloodType bloodType = Define.BloodType.Normal;
            // Base damage adds the attack value for the player's damage level to the attack value
            // for the weapon grade.
            attack = weaponLevelReference.Attack + weaponGradeReference.Attack;
            float BuffD = 0f;
            for (int i = 0; i < PlayerSystem.SelectBuffItems.Count; i++)
            {
                var item = PlayerSystem.SelectBuffItems[i];
                if (item.Reference.BuffType == 1)
                {
                    // BuffValue is in thousandths of base attack. For example, attack 100 with
                    // BuffValue 200 adds 20. The sum is then rounded into attack.
                    BuffD += (float)attack * item.Reference.BuffValue / 1000f;
                }
            }
            attack += Convert.ToInt32(BuffD);
            if (isBowAttack)
            {
                // Crit rates are summed in per-mille and divided by 10. A sum of 250 gives 25, so
                // rolls 0 to 24 out of 0 to 100 crit, which doubles damage.
                if (UnityEngine.Random.Range(0, 101) < (weaponLevelReference.CritRate + weaponGradeReference.CritRate + player.BuffCritical) / 10f)
                {
                    bloodType = Define.BloodType.Crit;
                    attack *= 2;
                }
                else
                {
                    bloodType = Define.BloodType.Normal;
                }
            } else
            {
                // Skill damage scales by AttackPercent in thousandths. For example, 120 × 1500 /
                // 1000 gives 180. Skill hits never crit.
                attack = Convert.ToInt32(((float)attack * skillReference.AttackPercent) / 1000f);
            }
            // The first contact point gives the hit position passed to MonsterSystem.
            ContactPoint contact = other.contacts[0];
            Quaternion Hitrotation = Quaternion.FromToRotation(Vector3.up, contact.normal);
            Vector3 Hitposition = contact.point;
            MonsterSystem.OnAttacked(monster, player, attack, Hitposition, bloodType);

            switch (playerReference.PlayerType)
            {
                // 标准玩家
                case (Define.PlayerType.Player):
                    if (!isSkill) 
                    { 
                        PlayerSystem.OnRefreshAddPower(player, weaponGradeReference.AddPower);
                    }
                    break;
                case (Define.PlayerType.Robot):
                    if (!isSkill)
                    {
                        // Robot-owned darts add a tenth of the grade's power. Skill hits add no
                        // power for either player type.
                        PlayerSystem.OnRefreshAddPower(player, weaponGradeReference.AddPower * 0.1f);
                    }
                    break;
                default:
                    break;
            }
            // The dart is parked and flagged in the same step, so the pool can reclaim it this
            // frame.
            if (isCanRestore)
            {
                rigid.velocity = Vector3.zero;
                rigid.angularVelocity = Vector3.zero;
                transform.position = new Vector3(200, 200, 200);
                Restore = true;
            }
            
        }
    }
}
