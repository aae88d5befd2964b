/*
 * Keeps a stage threshold and timestamps for interstitial timing: InterBegin stamps BeginTime with
 * the local time, and InterstitiaCanShow gates interstitials on PlayerPrefs-free stage progress.
 */
using System;
using UnityEngine;

public class InterstitiaUtil
{
    //插屏上限第3关
    public static int AD_STAGE = 3;
    public static DateTime BeginTime;
    public static DateTime EndTime;


    //重置SDK内部插屏倒计时计时
    public static void InterBegin()
    {
        BeginTime = DateTime.Now;
        Debug.Log("garvotro upload 开始计时/重置计时-------" + BeginTime);
    }

    public static bool InterstitiaCanShow()
    {

        Debug.Log("garvotro upload AD_STAGE: " + AD_STAGE);
        // Strictly greater: with AD_STAGE 3, stage 3 returns false and stage 4 returns true.
        if (PlayerSystem.Stage > AD_STAGE)
        {
            return true;
        }
        return false;

    }
}
