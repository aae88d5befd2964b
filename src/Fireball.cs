/*
 * Monster projectile handed out by FireballFactory: after Init it re-aims every frame at a fixed
 * end point with its nose pitched up, and on arrival calls FireExplosionFactory, then
 * MonsterSystem.
 */
using Com.ObjectPool.Pool;
using UnityEngine;

/// <summary>
/// Flies to endPosition, then spawns a fire burst, reports the hit with its caster and index and
/// flags Restore.
/// </summary>
public class Fireball : MonoBehaviour, IAutoRestoreChecker
{
    private bool isMove;
    private Vector3 startPosition;
    private Vector3 endPosition;
    private float bulletSpeed;
    private int index;
    private BaseMonster monster;

    public void Init(Vector3 startPosition, Vector3 endPosition, float bulletSpeed, int index, BaseMonster monster)
    {
        this.startPosition = startPosition;
        this.endPosition = endPosition;
        this.bulletSpeed = bulletSpeed;
        this.index = index;
        this.monster = monster;
        transform.position = startPosition;
        isMove = true;
        Restore = false;
    }

    void Update()
    {
        if (isMove)
        {
            transform.LookAt(endPosition);
            // Pitch grows with the start-to-end span and is capped at 10 degrees: a span of 1
            // gives 4.5, a span of 4 computes 18 and clamps to 10, and any span of about 2.2 or
            // more reaches the cap.
            float distance = Mathf.Min(1, Vector3.Distance(startPosition, endPosition) / 10f) * 45;
            transform.rotation = transform.rotation * Quaternion.Euler(Mathf.Clamp(-distance, -10, 10), 0, 0);
            float maxDistance = Vector3.Distance(transform.position, endPosition);
            // The step is capped by the remaining distance, so one long frame can't carry the ball
            // far past its end point.
            transform.Translate(Vector3.forward * Mathf.Min(bulletSpeed * Time.deltaTime, maxDistance));

            // The test uses the distance measured before this frame's step, so the hit fires on
            // the first frame that begins within 0.5.
            if (maxDistance < 0.5f)
            {
                FireExplosionFactory.Instance.CreateFireExplosion(endPosition);
                MonsterSystem.OnAttackPlayer(monster, Define.SkillType.ShootFireballs, index);
                isMove = false;
                Restore = true;
            }
        }
    }

    public bool Restore { get; private set; }
}
