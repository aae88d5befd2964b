/*
 * Pooled meteorite that tweens from start to end in 0.2 seconds, then spawns a fire explosion,
 * reports SummonMeteorites with its caster and index to MonsterSystem and flags Restore.
 */
using Com.ObjectPool.Pool;
using UnityEngine;
using DG.Tweening;

public class Meteorite : MonoBehaviour, IAutoRestoreChecker
{
    public void Init(Vector3 startPosition, Vector3 endPosition, int index, BaseMonster monster)
    {
        Restore = false;
        transform.position = startPosition;
        transform.DOMove(endPosition, 0.2f).OnComplete(() =>
        {
            FireExplosionFactory.Instance.CreateFireExplosion(endPosition);
            MonsterSystem.OnAttackPlayer(monster, Define.SkillType.SummonMeteorites, index);
            Restore = true;
        });
    }

    private void OnDisable()
    {
        // DOKill without completing, so a meteorite disabled mid-flight skips its impact callback.
        transform.DOKill();
    }

    public bool Restore { get; private set; }
}
