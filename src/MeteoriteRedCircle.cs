/*
 * Pooled warning marker: Init shrinks the inner "ChangeRedCircle" child to zero, RedCircleExpand
 * grows it to full size over its argument plus Init's time, and only CheckRestore flags Restore.
 */
using Com.ObjectPool.Pool;
using DG.Tweening;
using UnityEngine;

public class MeteoriteRedCircle : MonoBehaviour, IAutoRestoreChecker
{
    private Transform changeRedCircle;
    private float time;

    private void Awake()
    {
        changeRedCircle = transform.Find("ChangeRedCircle");
    }

    public void Init(float time)
    {
        this.time = time;
        changeRedCircle.localScale = Vector3.zero;
        Restore = false;
    }

    public void RedCircleExpand(float meteoritesTime)
    {
        changeRedCircle.DOScale(Vector3.one, meteoritesTime + time);
    }

    public void CheckRestore()
    {
        Restore = true;
    }

    public bool Restore { get; private set; }
}
