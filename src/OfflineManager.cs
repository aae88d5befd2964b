/*
 * A lazily created singleton that survives scene loads, stamps the time whenever the app is paused
 * or quits, and on Start shows OfflinePanel when enough time has passed for an offline reward.
 * Start does nothing until three novice-guide flags are all set.
 */
using System;
using UnityEngine;

public class OfflineManager : MonoBehaviour
{
    /// <summary>
    /// Start is public, so this flag stops repeated calls from running the check or opening the
    /// panel again.
    /// </summary>
    private bool isExecuteOfflineManager;

    #region 单例
    private static OfflineManager Instance { get; set; }
    public static OfflineManager GetInstance()
    {
        // Unity's null check is also true for a destroyed instance, so a new GameObject with this
        // component is created in its place.
        if (Instance == null)
        {
            var gameObject = new GameObject("OfflineManager");
            var main = gameObject.AddComponent<OfflineManager>();
            DontDestroyOnLoad(gameObject);
            Instance = main;
        }
        return Instance;
    }
    #endregion

    public void Start()
    {
        if (PlayerSystem.IsCompleteNoviceGuideStage == false || PlayerSystem.IsCompleteNoviceGuideUpgradeWeapon == false || PlayerSystem.IsCompleteNoviceGuideChangeWeapon == false)
        {
            // This returns before the flag is set, so a later call, once the guides are complete,
            // can still run the check.
            return;
        }

        if (isExecuteOfflineManager == false)
        {
            isExecuteOfflineManager = true;

            var temp = DateTime.Now - PlayerSystem.ApplicationQuitTime;
            // Counts whole five-minute periods. Convert.ToInt32 rounds the minutes first, so 23.6
            // minutes becomes 24, and 24 / 5 gives 4.
            var time = Convert.ToInt32(temp.TotalMinutes) / 5;
            var offline = GlobalConfig.GetLevelReference(PlayerSystem.OfflineLevel).Offline;
            // Under about 4.5 minutes time is 0, so no panel is shown whatever the level's Offline
            // value.
            if (offline * time > 0)
            {
                UIManager.ShowPanel<OfflinePanel>();
            }
        }
    }



    /// <summary>
    /// 程序切入后台时触发  
    /// </summary>
    /// <param name="pauseStatus"></param>
    private void OnApplicationPause(bool pauseStatus)
    {
        // The time is stamped only when pauseStatus is true.
        if (pauseStatus)
        {
            PlayerSystem.SetApplicationQuitTime(DateTime.Now);
        }
    }

    /// <summary>
    /// 程序退出时触发
    /// </summary>
    private void OnApplicationQuit()
    {
        // Quitting also stamps the time, so the latest time the app was left is the one kept.
        PlayerSystem.SetApplicationQuitTime(DateTime.Now);
    }
}
