/*
 * Scene-persistent singleton that wraps Android device services and GameAnalytics. Awake looks up
 * the current activity, its vibrator service and the application context through JNI, and the
 * vibrate methods use them, gated by the player's vibration setting. Obtain it through
 * GetInstance, which creates the GameObject on first use.
 */
using GameAnalyticsSDK;
using System;
using UnityEngine;

public class SDKManager :MonoBehaviour
{

    private GameObject bannerMask;
    private static AndroidJavaObject androidJavaObject, vibrator, context;
    private bool isOpenVibrate = true; // 默认打开
    private System.Action  eventRewardsVideoFinished = null, eventInterstitialAdFinished = null;

    private static SDKManager Instance { get; set; }
    /// <summary>
    /// Turning this off calls CancelVibrate and logs the new state.
    /// </summary>
    public bool vibrateAvailable { get { return isOpenVibrate; } set { isOpenVibrate = value;if (!isOpenVibrate) { CancelVibrate(); }Debug.Log("VibrateSystem State: " + isOpenVibrate); } }

    public static SDKManager GetInstance()
    {
        if (Instance == null)
        {
            //创建一个SDKManager物体，挂载SDKManager脚本，赋值该物体为SDKManager
            var obj = new GameObject("SDKManager");
            var instance = obj.AddComponent<SDKManager>();
            DontDestroyOnLoad(obj); //过场景不销毁
            Instance = instance;
        }
        return Instance;
    }


    void Awake()
    {
        // Setting Instance here also covers a manager placed in a scene; AddComponent in
        // GetInstance runs Awake before its own assignment.
        Instance = this;
        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        androidJavaObject = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        vibrator = androidJavaObject.Call<AndroidJavaObject>("getSystemService", "vibrator");
        context = unityPlayer.Call<AndroidJavaObject>("getApplicationContext");
    }
    public void SetAnalytics(string analytics) 
    {
        GameAnalytics.NewDesignEvent(analytics, 1f);
    }


    public void Vibrate(long milliseconds)
    {
        // Calls Android Vibrator.vibrate directly, with no check of the player's setting.
        vibrator.Call("vibrate", milliseconds);
    }

    /// <summary>
    /// 震动一次
    /// </summary>
    /// <param name="milliseconds"></param>
    public void VibrateOnce(long milliseconds = 0)
    {
        // Both the saved player setting and the runtime vibrateAvailable flag must allow
        // vibration. A duration of 0 or less falls back to Handheld.Vibrate with the platform
        // default length.
        if (!PlayerSystem.IsVibrate) return;
        if (isOpenVibrate)
        {
            if(milliseconds <= 0)
            {
                Vibrate();
                return;
            }
            Vibrate(milliseconds);
        }
    }

    private bool HasVibrator()
    {
        AndroidJavaClass contextClass = new AndroidJavaClass("android.content.Context");
        string Context_VIBRATOR_SERVICE = contextClass.GetStatic<string>("VIBRATOR_SERVICE");

        // Asks the application context for the service named by Context.VIBRATOR_SERVICE.
        if (context.Call<AndroidJavaObject>("getSystemService", Context_VIBRATOR_SERVICE).Call<bool>("hasVibrator"))
        {
            return true;
        }
        else
        {
            Debug.LogWarning("VibrateSystem: Can't fint Vibrator on this platform.");
            return false;
        }
    }

    public void Vibrate()
    {
        if (!PlayerSystem.IsVibrate) return;
        Handheld.Vibrate();
    }

    /// <summary>
    /// 停止震动
    /// </summary>
    public void CancelVibrate()
    {
        if (PlayerSystem.IsVibrate)
        {
            
        }

    }



    void OnDestroy()
    {
        Instance = null;
    }

}
