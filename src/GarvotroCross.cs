using UnityEngine;
using System;

// 全局交叉推广类
public class GarvotroCross : MonoBehaviour
{
    public static Action m_successCallback;
    public static Action m_failCallback;
    static GarvotroCross s_cross;
    public static GarvotroCross Instance
    {
        get
        {
            if (s_cross == null)
            {
                s_cross = new GameObject("GarvotroCross").AddComponent<GarvotroCross>();
            }
            return s_cross;
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        // Keeps the game object this component sits on alive across scene loads.
        DontDestroyOnLoad(this);

    }

    // Update is called once per frame
    void Update()
    {
        // Update 每次刷新都执行
    }


}
