/*
 * Singleton-style component whose active state follows SDK.Instance.Contact on every enable; Awake
 * stores the latest instance, and SwitchContanct sets visibility directly afterwards.
 */
using UnityEngine;

public class Contanct : MonoBehaviour
{

    private static Contanct instance;

    public static Contanct Instance
    {
        get { return instance; }
    }
    void Awake()
    {
        instance = this;
    }
    
    private void OnEnable()
    {
        gameObject.SetActive(SDK.Instance.Contact);
    }

    /// <summary>
    /// 按开关操作
    /// </summary>
    /// <param name="on"></param>

    public void SwitchContanct(bool on)
    {
        gameObject.SetActive(on);
    }

}
