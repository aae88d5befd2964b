/*
 * Keeps the player's sword pinned at a grade-dependent local offset with zero rotation. When it
 * touches a monster or boss, at most once per 0.6 seconds and only while PlayerSystem reports a
 * sword attack, it snaps the sword to the origin and stops its rigidbody.
 */
using UnityEngine;

public class Sword : BaseSkill
{
    private Rigidbody rigid = null;
    private int weaponGrade;
    private float time;
    void Awake()
    {
        rigid = GetComponent<Rigidbody>();
    }

    void Update()
    {
        time += Time.deltaTime;
        transform.localPosition = new Vector3(0, weaponGrade == 0 ? 0 : 0.02f, 0);
        transform.localEulerAngles = Vector3.zero;
    }

    public void SetWeaponReference(int weaponGrade)
    {
        this.weaponGrade = weaponGrade;
    }
    private void OnCollisionEnter(Collision other)
    {
        if (other.gameObject.layer == Define.Layer.Boss || other.gameObject.layer == Define.Layer.Monster)
        {
            if (time < 0.6f) return;
            time = 0;
            if (!PlayerSystem.IsUseSwordAttack) { return; }
            transform.position = Vector3.zero;
            transform.localEulerAngles = Vector3.zero;
            rigid.velocity = Vector3.zero;
            rigid.angularVelocity = Vector3.zero;
        }

    }
}
