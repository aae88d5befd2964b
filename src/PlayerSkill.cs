/*
 * Area skill owned by the player. Every IntervalTime seconds it damages each monster within range
 * and plays a hit sound, and it ends itself after the grade's Special duration. SetWeaponReference
 * must be called right after the component is added, since Update reads the stored references on
 * every frame.
 */
using UnityEngine;
using ServerBase.Config;
using System;

public class PlayerSkill : BaseSkill
{
    private float time;
    private float allTime;
    private BasePlayer player;
    private WeaponReference weaponReference;
    private WeaponGradeReference weaponGradeReference;
    private SkillReference skillReference;
    /// <summary>
    /// With isAttack true the interval timer starts full, so the first Update already deals a
    /// damage tick instead of waiting one interval.
    /// </summary>
    public void SetWeaponReference(BasePlayer player, WeaponReference weaponReference, WeaponGradeReference weaponGradeReference, SkillReference skillReference, bool isAttack = false)
    {
        this.player = player;
        this.weaponReference = weaponReference;
        this.weaponGradeReference = weaponGradeReference;
        this.skillReference = skillReference;
        if (isAttack)
        {
            time = skillReference.IntervalTime;
        }
    }

    void Update()
    {
        time += Time.deltaTime;
        allTime += Time.deltaTime;
        // On expiry the player systems are told the skill is over. Destroy only takes effect after
        // this frame, so the tick below can still run once.
        if (allTime > weaponGradeReference.Special)
        {
            PlayerSystem.OnRefreshReleaseSkillComplete();
            PlayerSystem.OnRefreshJudgePlayerState();
            gameObject.SetActive(false);
            Destroy(gameObject);
        }
        if (time < skillReference.IntervalTime)
            return;
        time = 0;
        for (int i = 0; i < MonsterSystem.Monsters.Count; i++)
        {
            var monster = MonsterSystem.Monsters[i];
            var dis = Vector3.Distance(transform.position, monster.transform.position);
            int weaponGrade = PlayerSystem.GetWeaponGrade(weaponReference.ID);
            var weaponGreadReference = GlobalConfig.GetWeaponGradeReference(weaponReference.ID, weaponGrade);
            float range = skillReference.Radius;
            // Dinosaur monsters use the grade Range plus their scaled collider radius, truncated
            // to an int: radius 0.5 at scale 3 adds 1, not 1.5.
            if (monster.monsterReference.MonsterType == Define.MonsterType.Dinosaur)
            {
                int radius = (int)(monster.GetComponent<SphereCollider>().radius * monster.transform.localScale.x);
                range = (float)weaponGreadReference.Range + radius;
            }

            // Monsters at exactly 0 hp still pass this check.
            if (dis < range && monster.currentHp >= 0)
            {
                int damageLevel = PlayerSystem.GetDamageLevel();
                var weaponLevelReference = GlobalConfig.GetWeaponLevelReference(weaponReference.ID, damageLevel);
                int damage = weaponLevelReference.Attack + weaponGreadReference.Attack;

                int buffDamage = 0;
                for (int j = 0; j < PlayerSystem.SelectBuffItems.Count; j++)
                {
                    BuffItem item = PlayerSystem.SelectBuffItems[j];
                    if (item.Reference.BuffType == (int)Define.BuffType.Attack)
                    {
                        buffDamage = Convert.ToInt32(item.Reference.BuffValue / 1000F);
                        damage += buffDamage;
                    }
                }

                // AttackPercent is per mille: 120 damage at 1500 becomes 180.
                damage = Convert.ToInt32(damage* (skillReference.AttackPercent / 1000F));
                MonsterSystem.OnSkillAttacked(monster, player, damage, Define.BloodType.Normal);
                AudioManager.GetInstance().SoundPlay("PlayerSwordHit");
            }
        }
    }
}
