/*
 * Pooled warning marker: Init shrinks the inner "ChangeRedCircle" child to zero, RedCircleExpand
 * grows it to full size over its argument plus Init's time (0.5 and 1.5 give 2 seconds), and only
 * CheckRestore flags Restore.
 */
using Com.ObjectPool.Pool;
using DG.Tweening;
using UnityEngine;

public class FireballRedCircle : MonoBehaviour, IAutoRestoreChecker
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

    public void RedCircleExpand(float fireballsTime)
    {
        changeRedCircle.DOScale(Vector3.one, fireballsTime + time);
    }

    public void CheckRestore()
    {
        Restore = true;
    }

    public bool Restore { get; private set; }
}
