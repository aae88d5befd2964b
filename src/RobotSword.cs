/*
 * Keeps a robot's sword pinned to its holder. At most once per 0.6 seconds, when it touches a
 * monster or boss during the robot's sword attack, it snaps the sword back and stops it.
 */
using UnityEngine;

public class RobotSword : BaseSkill
{
    private Rigidbody rigid = null;
    private Robot robot;
    private int weaponGrade;
    private float time;
    void Awake()
    {
        rigid = GetComponent<Rigidbody>();
    }

    void Update()
    {
        time += Time.deltaTime;
        // The local offset depends only on whether the grade is 0, and rotation is reset every
        // frame, undoing any displacement left by collisions.
        transform.localPosition = new Vector3(0, weaponGrade == 0 ? 0 : 0.02f, 0);
        transform.localEulerAngles = Vector3.zero;
    }

    public void SetWeaponReference(Robot robot, int weaponGrade)
    {
        this.robot = robot;
        this.weaponGrade = weaponGrade;
    }
    private void OnCollisionEnter(Collision other)
    {
        if (other.gameObject.layer == Define.Layer.Boss || other.gameObject.layer == Define.Layer.Monster)
        {
            // The cooldown resets even when the robot is not sword attacking.
            if (time < 0.6f) return;
            time = 0;
            if (!robot.isUseSwordAttack) { return; }
            transform.position = Vector3.zero;
            transform.localEulerAngles = Vector3.zero;
            rigid.velocity = Vector3.zero;
            rigid.angularVelocity = Vector3.zero;
        }

    }
}
