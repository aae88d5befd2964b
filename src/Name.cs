/*
 * Label that follows a world object on screen: Init binds the host and the text, and LateUpdate
 * moves the label every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class Name : UIPanelBehaviour
{
    public bool Restore { get; private set; }

    private Text text;
    private Transform hostTrans;

    void Awake()
    {
        text = GetComponent<Text>();
    }

    public void Init(Transform hostTrans, string name)
    {
        this.hostTrans = hostTrans;
        transform.localScale = Vector3.one;
        text.text = name;
        Restore = false;
    }

    void LateUpdate()
    {
        Vector3 pos = new Vector3(hostTrans.position.x, hostTrans.position.y, hostTrans.position.z);
        // Projects through the main camera, so Init must run before the first LateUpdate.
        transform.position = Camera.main.WorldToScreenPoint(pos);
    }
}
