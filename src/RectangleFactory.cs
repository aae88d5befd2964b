/*
 * Singleton pool front end for Rectangle: it places and turns the outer object, then Init sets the
 * inner child's length.
 */
using Com.ObjectPool.Pool;
using Com.ObjectPool.Pool.U3D;
using UnityEngine;

public class RectangleFactory : MonoBehaviour
{
    public static RectangleFactory Instance { get; private set; }
    private U3DAutoRestoreObjectPool pool;

    private void Awake()
    {
        Instance = this;
        this.pool = this.GetComponent<U3DAutoRestoreObjectPool>();
    }

    public Rectangle CreateRectangle(Vector3 position, float localEulerAnglesY, float scale)
    {
        IAutoRestoreObject<GameObject> r = this.pool.Take();
        GameObject g = r.Get();// 从池子里面获取对象
        Rectangle rectangle = g.GetComponent<Rectangle>();
        if (rectangle == null) rectangle = g.AddComponent<Rectangle>();
        g.SetActive(true);
        g.transform.position = position;
        // Only yaw is applied and x and z are reset to 0, so any tilt from a previous use is
        // cleared.
        g.transform.localEulerAngles = new Vector3(0, localEulerAnglesY, 0);
        // Init keeps the child's x and y scale and replaces only z, so a scale of 4 turns a child
        // at (1, 1, 2) into (1, 1, 4).
        rectangle.Init(scale);
        r.Restore = rectangle;
        return rectangle;
    }

    void OnDestroy()
    {
        this.pool.Clear();
        Instance = null;
    }
}
