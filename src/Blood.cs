/*
 * Floating damage number. Init styles a pooled Text by blood type and shows the attack as a
 * negative number. Update lifts it above its host in screen space until about 0.8 seconds have
 * passed, then sets Restore to true so the auto-restoring pool can take the object back.
 */
using Com.ObjectPool.Pool;
using UnityEngine;
using UnityEngine.UI;

public class Blood : UIPanelBehaviour, IAutoRestoreChecker
{
    private Text text;
    private Transform hostTrans;

    void Awake()
    {
        text = this.GetComponent<Text>();
    }

    public void Init(Transform hostTrans, int attack, Define.BloodType bloodType)
    {
        this.hostTrans = hostTrans;
        // Normal starts at size 80, Crit and Player at 100, and Update then shrinks the font by
        // one each frame. The switch has no default, so any other value keeps the color and size
        // left from the object's last use.
        switch (bloodType)
        {
            case Define.BloodType.Normal:
                text.color = Color.white;
                text.fontSize = 80;
                break;
            case Define.BloodType.Crit:
                text.color = Color.yellow;
                text.fontSize = 100;
                break;
            case Define.BloodType.Player:
                text.color = Color.red;
                text.fontSize = 100;
                break;
        }
        this.transform.localScale = Vector3.one;
        // The pool reuses objects, so time and Restore must be reset here. Otherwise a reused
        // number would be reclaimed on its first frame.
        time = 0;
        text.text = "-" + attack;
        Restore = false;
    }
    float time = 0;
    void Update()
    {
        if (time > 0.8f)
        {
            Restore = true;
            return;
        }
        time = time + Time.deltaTime;

        // The label rises two world units per second above the host, so at 0.5 s it sits at host y
        // + 1. That point is then converted to screen coordinates for the UI text.
        var pos = new Vector3(hostTrans.position.x, hostTrans.position.y + time * 2, hostTrans.position.z);
        this.transform.position = Camera.main.WorldToScreenPoint(pos);
        text.fontSize--;
    }

    public bool Restore { get; private set; }
}
