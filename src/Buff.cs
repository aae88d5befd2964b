/*
 * Floating buff-name label that works like the damage number. Init sets a 40-point text in Chinese
 * or English from the BuffReference, and Update raises it above the host in screen space. Once
 * about 0.8 seconds have passed, Restore turns true for the pool.
 */
using Com.ObjectPool.Pool;
using ServerBase.Config;
using UnityEngine;

public class Buff : UIPanelBehaviour, IAutoRestoreChecker
{
    private UnityEngine.UI.Text text;
    private Transform hostTrans;

    private void Awake()
    {
        text = this.GetComponent<UnityEngine.UI.Text>();
    }

    public void Init(Transform hostTrans, BuffReference reference)
    {
        this.hostTrans = hostTrans;

        text.fontSize = 40;
        // Both Chinese enum values select ChineseName, and every other language falls back to
        // EnglishName.
        switch (PlayerSystem.Language)
        {
            case SystemLanguage.Chinese:
            case SystemLanguage.ChineseSimplified:
                text.text = reference.ChineseName;
                break;
            default:
                text.text = reference.EnglishName;
                break;
        }
        
        transform.localScale = Vector3.one;
        // The pool reuses objects, so the timer and Restore flag are reset here. Unlike the damage
        // number, the font size stays fixed while the label rises.
        time = 0;
        Restore = false;
    }

    private float time = 0;

    private void Update()
    {
        if (time > 0.8f)
        {
            Restore = true;
            return;
        }
        time = time + Time.deltaTime;

        // The label rises two world units per second above the host. For example, after 0.4 s it
        // sits at host y + 0.8 before conversion to screen space.
        var pos = new Vector3(hostTrans.position.x, hostTrans.position.y + time * 2, hostTrans.position.z);
        transform.position = Camera.main.WorldToScreenPoint(pos);
    }

    public bool Restore { get; private set; }
}
