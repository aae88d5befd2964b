/*
 * Singleton factory that takes objects from the pool on its own GameObject, adds a TurtleShell if
 * one is missing, initialises it with the monster reference, hit points, split time, position and
 * index, and then activates it. The shell itself is registered as the pooled object's restore
 * checker. Placement is left to Init, since the factory sets no transform.
 */
using UnityEngine;
using Com.ObjectPool.Pool.U3D;
using ServerBase.Config;
using Com.ObjectPool.Pool;

public class TurtleShellFactory : MonoBehaviour
{

    private U3DAutoRestoreObjectPool pool;

    /// <summary>
    /// 单例
    /// </summary>
    public static TurtleShellFactory Instance { private set; get; }


    void Awake()
    {
        Instance = this;
        pool = GetComponent<U3DAutoRestoreObjectPool>();
    }


    /// <summary>
    /// 产生一个龟盾
    /// </summary>
    public TurtleShell CreateTurtleShell(MonsterReference reference, TurtleShellHp turtleShellHp, int splitTime, Vector3 position, int index) 
    {
        var obj = pool.Take(); //从池子取出对象
        var _obj = obj.Get();  //获取对象
        var turtle = _obj.GetComponent<TurtleShell>();
        if (turtle == null) turtle = _obj.AddComponent<TurtleShell>();
        turtle.Init(reference, turtleShellHp, splitTime, position, index);
        _obj.SetActive(true);  //激活对象

        obj.Restore = turtle;  //放之前记得设置对象的状态
        return turtle;
    }

    private void OnDestroy()
    {
        Instance = null;
    }
}
