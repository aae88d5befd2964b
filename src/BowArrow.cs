/*
 * Drives a pooled arrow in one of two modes. In targeted mode it homes on a Transform and is
 * restored after its first hit. In skill mode it tweens to a fixed point over one second and can
 * hit several monsters on the way. Init chooses the mode and must be called before activation,
 * since it resets all per-flight state. Update moves the arrow and times it out, and
 * OnCollisionEnter computes damage from the weapon level, grade, buffs and crit and reports it to
 * MonsterSystem. Setting Restore to true signals that the arrow is finished.
 */
using Com.ObjectPool.Pool;
using Com.ObjectPool.Pool.U3D;
using DG.Tweening;
using System.Linq;
using UnityEngine;
using ServerBase.Config;
using System;

public class BowArrow : BaseSkill, IAutoRestoreChecker
{
    private Rigidbody rigid = null;
    private Vector3 startPosition;
    private bool isMove = true;
    private BasePlayer player;
    private Transform target;
    private PlayerReference playerReference;
    private WeaponReference weaponReference;
    private SkillReference skillReference;
    private float bulletSpeed;
    private float time;
    private bool isAttack;
    private bool isBowAttack;
    private Vector3 targetPosition;
    private bool isShooting;
    private bool isCanRestore;
    private bool isSkill;
    /// <summary>
    /// Read through the restore-checker role the factory assigns to this component. It is set true
    /// when the arrow times out, when a skill arrow's tween completes, or when a targeted arrow
    /// lands a hit.
    /// </summary>
    public bool Restore { private set; get; }

    void Awake()
    {
        rigid = transform.GetComponent<Rigidbody>();
    }

    /// <summary>
    /// Targeted mode: speed comes from the grade table for the player's current grade of this
    /// weapon. The launch point is wherever the transform already is, so the factory must set the
    /// position before calling this.
    /// </summary>
    public void Init(BasePlayer player, Transform target, PlayerReference playerReference, WeaponReference weaponReference, bool isBowAttack)
    {
        this.player = player;
        this.target = target;
        this.playerReference = playerReference;
        this.weaponReference = weaponReference;
        this.isBowAttack = isBowAttack;
        int weaponGrade = PlayerSystem.GetWeaponGrade(weaponReference.ID);
        var weaponGradeReference = GlobalConfig.GetWeaponGradeReference(weaponReference.ID, weaponGrade);
        bulletSpeed = weaponGradeReference.BulletSpeed;
        startPosition = transform.position;
        isMove = true;
        time = 0;
        // A pooled object can carry velocity from a previous flight, so physics motion is cleared
        // on every reuse.
        rigid.velocity = Vector3.zero;
        rigid.angularVelocity = Vector3.zero;
        isAttack = false;
        isCanRestore = true;
        isSkill = false;
        Restore = false;
    }


    /// <summary>
    /// Skill mode: the arrow tweens from its current position to the given point over one second
    /// with DOTween and sets Restore when the tween completes. Because isCanRestore is false it is
    /// not parked on a hit, so it can strike several monsters.
    /// </summary>
    public void Init(BasePlayer player, Vector3 rightHand, Vector3 position, float bulletSpeed, PlayerReference playerReference, WeaponReference weaponReference, SkillReference skillReference, bool isBowAttack)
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
        time = 0;
        rigid.velocity = Vector3.zero;
        rigid.angularVelocity = Vector3.zero;
        isAttack = false;
        isShooting = false;
        isCanRestore = false;
        isSkill = true;
        Restore = false;
        transform.DOMove(targetPosition, 1).OnComplete(() =>
        {
            Restore = true;
            return;
        });

    }

    void Update()
    {
        // time is reset only by Init, so after 2 seconds of flight the arrow is parked far from
        // the scene and Restore is set again on every later frame while it stays active.
        time += Time.deltaTime;
        if (time > 2)
        {
            rigid.velocity = Vector3.zero;
            rigid.angularVelocity = Vector3.zero;
            transform.position = new Vector3(200, 200, 200);
            Restore = true;
        }
        if (isMove)
        {
            if (isBowAttack)
            {
                // Targeted mode re-reads the target every frame, so the arrow follows a moving
                // target.
                targetPosition = target.position;
                transform.LookAt(targetPosition);
                // The pitch tilt grows with distance from the launch point but is clamped to 10
                // degrees. At distance 4, 0.4*45=18, which clamps to -10; at distance 1 the tilt
                // is -4.5.
                float arcOffset = Mathf.Min(1, Vector3.Distance(startPosition, targetPosition) / 10f) * 45;
                transform.rotation = transform.rotation * Quaternion.Euler(Mathf.Clamp(-arcOffset, -10, 10), 0, 0);

                float remainingDistance = Vector3.Distance(startPosition, target.position);
                // The forward step is bulletSpeed*deltaTime, capped by the launch-to-target
                // distance, and movement stops once that distance is under 0.5.
                transform.Translate(Vector3.forward * Mathf.Min(bulletSpeed * Time.deltaTime, remainingDistance));

                if (remainingDistance < 0.3F + 0.2F)
                {
                    isMove = false;
                }
            }
            else if (isShooting)
            {
                // Skill arrows are moved by the tween; after SetShooting they only turn each frame
                // to face the target point.
                transform.LookAt(targetPosition);
            }
        }

    }

    public void SetShooting()
    {
        isShooting = true;
    }

    private void OnCollisionEnter(Collision other)
    {
        // Targeted arrows set isAttack on their first hit, so later contacts in the same flight
        // are ignored; skill arrows never set it.
        if (isAttack) return;

        if (other.gameObject.layer == Define.Layer.Monster || other.gameObject.layer == Define.Layer.Boss)
        {
            if (player.playerReference.PlayerType == Define.PlayerType.Player)
            {
                AudioManager.GetInstance().SoundPlay("PlayerBowArrowHit");
                SDKManager.GetInstance().VibrateOnce(Define.VibrateOnceTime);
            }
            if (!isSkill)
            {
                isAttack = true;
                // The targeted arrow is snapped to the origin and stopped before damage is
                // computed; the parking step at the end then moves it away.
                transform.position = Vector3.zero;
                transform.localEulerAngles = Vector3.zero;
                rigid.velocity = Vector3.zero;
                rigid.angularVelocity = Vector3.zero;
            }
            var monster = other.gameObject.GetComponent<BaseMonster>();
            int damage = 0;
            int damageLevel = PlayerSystem.GetDamageLevel();
            var weaponLevelReference = GlobalConfig.GetWeaponLevelReference(weaponReference.ID, damageLevel);
            int weaponGrade = PlayerSystem.GetWeaponGrade(weaponReference.ID);
            var weaponGradeReference = GlobalConfig.GetWeaponGradeReference(weaponReference.ID, weaponGrade);
            Define.BloodType type = Define.BloodType.Normal;

            // Base damage is level attack plus grade attack. Each Attack buff adds
            // damage*BuffValue/1000 of that unbuffed base, so base 100 with BuffValue 200 adds 20.
            damage = weaponLevelReference.Attack + weaponGradeReference.Attack;
             float buffAttack = 0;
            for (int i = 0; i < PlayerSystem.SelectBuffItems.Count; i++)
            {
                BuffItem item = PlayerSystem.SelectBuffItems[i];
                if (item.Reference.BuffType == (int)Define.BuffType.Attack)
                {
                    buffAttack += ((float)damage * item.Reference.BuffValue / 1000F);
                }

            }
            damage += Convert.ToInt32(buffAttack);
           
            if (isBowAttack)
            {
                // Random.Range with ints returns 0..100. The summed crit rates are divided by 10,
                // so a total of 150 gives a 15-in-101 chance of a crit, which doubles the damage.
                if (UnityEngine.Random.Range(0, 101) < (weaponLevelReference.CritRate + weaponGradeReference.CritRate + player.BuffCritical) / 10f)
                {
                    type = Define.BloodType.Crit;
                    damage *= 2;
                }
                else
                {
                    type = Define.BloodType.Normal;
                }
            }
            else
            {
                // Skill arrows scale damage by AttackPercent per mille and never crit: 180 damage
                // at 1500 becomes 270.
                damage = Convert.ToInt32(((float)damage * skillReference.AttackPercent / 1000F));
            }

            // The first contact point is used as the hit position reported to MonsterSystem.
            var contact = other.contacts[0];
            Quaternion rotation = Quaternion.FromToRotation(Vector3.up, contact.normal);
            var point = contact.point;
            MonsterSystem.OnAttacked(monster, player, damage, point, type);
            // Only targeted arrows add power: the full grade value for a Player owner, and a tenth
            // of it for a Robot.
            switch (playerReference.PlayerType)
            {
                case Define.PlayerType.Player:
                    if (!isSkill)
                        PlayerSystem.OnRefreshAddPower(player, weaponGradeReference.AddPower);
                    break;
                case Define.PlayerType.Robot:

                    if (!isSkill)
                        PlayerSystem.OnRefreshAddPower(player, weaponGradeReference.AddPower * 0.1f);
                    break;
            }

            // Parking at (200,200,200) with Restore set ends a targeted arrow's flight; skill
            // arrows skip this and keep flying.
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
