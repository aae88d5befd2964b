/*
 * Robot counterpart of the player's area skill. Every IntervalTime seconds it damages each monster
 * within Radius, and after the grade's Special duration it notifies the robot and destroys itself.
 * SetWeaponReference must run before the first Update.
 */
using UnityEngine;
using ServerBase.Config;

public class RobotSkill : BaseSkill
{
    private float time;
    private float allTime;
    private Robot robot;
    private ParticleSystem arrowRain;
    private WeaponReference weaponReference;
    private WeaponGradeReference weaponGradeReference;
    private SkillReference skillReference;
    public void SetWeaponReference(Robot robot, WeaponReference weaponReference, WeaponGradeReference weaponGradeReference, SkillReference skillReference)
    {
        this.robot = robot;
        this.weaponReference = weaponReference;
        this.weaponGradeReference = weaponGradeReference;
        this.skillReference = skillReference;
    }

    void Update()
    {
        time += Time.deltaTime;
        allTime += Time.deltaTime;
        if (allTime > weaponGradeReference.Special)
        {
            // Resetting time here makes the interval check below return, so no tick is dealt on
            // the frame the skill expires, unless IntervalTime is not positive.
            time = 0;
            robot.ReleaseSkillComplete();
            robot.JudgePlayerState();
            Destroy(gameObject);
        }
        if (time < skillReference.IntervalTime)
            return;
        time = 0;
        for (int i = 0; i < MonsterSystem.Monsters.Count; i++)
        {
            var monster = MonsterSystem.Monsters[i];
            var dis = Vector3.Distance(transform.position, monster.transform.position);
            if (dis < skillReference.Radius && monster.currentHp >= 0)
            {
                int damageLevel = PlayerSystem.GetDamageLevel();
                var weaponLevelReference = GlobalConfig.GetWeaponLevelReference(weaponReference.ID, damageLevel);
                int weaponGrade = PlayerSystem.GetWeaponGrade(weaponReference.ID);
                var weaponGreadReference = GlobalConfig.GetWeaponGradeReference(weaponReference.ID, weaponGrade);
                // Damage is truncated, not rounded: (100+20)*1500/1000 gives 180, and 101*0.999
                // gives 100.
                int damage = (int)((weaponLevelReference.Attack + weaponGreadReference.Attack) * (skillReference.AttackPercent / 1000F));
                MonsterSystem.OnSkillAttacked(monster, robot, damage, Define.BloodType.Normal);
            }
        }
    }
}
