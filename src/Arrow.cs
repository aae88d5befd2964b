/*
 * Keeps this UI arrow over a world transform: Init stores the host, and each LateUpdate places the
 * arrow at the host's screen position.
 */
using UnityEngine;
using UnityEngine.UI;

public class Arrow : UIPanelBehaviour
{
    public bool Restore { get; private set; }

    //UI 箭头
    private Transform hostTrans;

    /// <summary>
    /// 初始化
    /// </summary>
    public void Init(Transform hostTrans)
    {
        this.hostTrans = hostTrans;
        transform.localScale = Vector3.one;
        Restore = false;
    }

    // Update is called once per frame
    void LateUpdate()
    {
        Vector3 temp = new Vector3(hostTrans.position.x, hostTrans.position.y, hostTrans.position.z);

        // Converting the world position to screen pixels places the arrow over the host in the
        // main camera's view.
        transform.position = Camera.main.WorldToScreenPoint(temp);
    }
}
