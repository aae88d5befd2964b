/*
 * Pooled marker whose child named "Rectangle" is stretched along local z to the length given to
 * Init; it flags Restore only when CheckRestore is called.
 */
using Com.ObjectPool.Pool;
using DG.Tweening;
using UnityEngine;

public class Rectangle : MonoBehaviour, IAutoRestoreChecker
{
    private Transform rectangle;

    private void Awake()
    {
        rectangle = transform.Find("Rectangle");
    }

    public void Init(float scale)
    {
        Restore = false;
        rectangle.transform.localScale = new Vector3(rectangle.transform.localScale.x, rectangle.transform.localScale.y, scale);
    }

    public void CheckRestore()
    {
        Restore = true;
    }

    private void OnDisable()
    {
        // Kills tweens on the root transform only; tweens targeting the inner child are left
        // running.
        transform.DOKill();
    }

    public bool Restore { get; private set; }
}
