/*
 * Counts rewarded-video and interstitial shows in PlayerPrefs and reports one-time analytics
 * events once the counts reach thresholds taken from online parameters. Both show methods first
 * log the generic video event, then increment and save their own counter, then test the
 * thresholds. Because the counters are saved before the tests, the show that triggers the test is
 * already counted. Each threshold event is reported at most once: its flag lives in PlayerPrefs
 * under the parameter's Key and blocks later reports once it is non-zero.
 */
using UnityEngine;

public class JPADEvent : Garvotro.GarvotroSingleMonoBehaviour<JPADEvent>
{
    /// <summary>
    /// Each parameter's Key is also the PlayerPrefs flag key that records whether its event was
    /// already reported.
    /// </summary>
    GarvotroOnlineParam Advrecovery = new GarvotroOnlineParam("Advrecovery", "7");
    GarvotroOnlineParam InterAndVideo24 = new GarvotroOnlineParam("InterAndVideo24", "10");
    GarvotroOnlineParam Video24 = new GarvotroOnlineParam("Video24", "10");
    public void ShowVideoEvent()
    {
        GarvotroAnalyticsManager.Instance.LogEventToken(ADJUST_EVENT.ADJUST_EVENT_VIDEO.ToString());

        //广告播放量
        string showCountKey = "Garvotro_VideoShowCount";
        // Persisted across sessions; the same key is read back by
        // IncreateVideoAndIntersitialShowCount and the Video24 check below.
        int videoShowCount = PlayerPrefs.GetInt(showCountKey, 0);
        PlayerPrefs.SetInt(showCountKey, ++videoShowCount);
        PlayerPrefs.Save();

        // Runs before the 24-hour check, so this is evaluated and logged on every video show until
        // the flag is set.
        if (IncreateVideoAndIntersitialShowCount(Advrecovery))
        {
            GarvotroAnalyticsManager.Instance.LogEventToken(ADJUST_EVENT.ADJUST_EVENT_RVIV7.ToString());
            GarvotroUtils.SavePlayerPrefsIntByKeyValue(Advrecovery.Key, 1);
        }

        //24小时内，激励视频+插屏播放总次数（插屏播放包含此次播放调起的次数）达到10次
        if (IncreateVideoAndIntersitialShowCount(InterAndVideo24) && Garvotro.GarvotroSingleMonoBehaviour<JPTimeManager>.Instance.Time24())
        {
            // Reached only when the combined threshold is met and Time24 is true; the && order
            // means Time24 is not called while the count is short.
            Debug.Log("24小时内 激励视频+插屏播放次数十次，上报adjust event ADJUST_EVENT_RVIV24");
            GarvotroAnalyticsManager.Instance.LogEventToken(ADJUST_EVENT.ADJUST_EVENT_RVIV24.ToString());
            GarvotroUtils.SavePlayerPrefsIntByKeyValue(InterAndVideo24.Key, 1);
        }

        //24小时内，激励视频播放达到10次
        if (PlayerPrefs.GetInt(Video24.Key) == 0 && Garvotro.GarvotroSingleMonoBehaviour<JPTimeManager>.Instance.Time24() && PlayerPrefs.GetInt(showCountKey, 0) >= GarvotroUtils.OnlineParametersIntByGarvotroSDK(Video24))
        {
            // Counts videos only: unlike the combined events, interstitial shows do not add to
            // this total.
            Debug.Log("24小时内 激励视频播放次数十次，上报adjust event ADJUST_EVENT_RV24");
            GarvotroAnalyticsManager.Instance.LogEventToken(ADJUST_EVENT.ADJUST_EVENT_RV24.ToString());
            GarvotroUtils.SavePlayerPrefsIntByKeyValue(Video24.Key, 1);
        }
    }

    public void ShowInterstitialEvent()
    {
        GarvotroAnalyticsManager.Instance.LogEventToken(ADJUST_EVENT.ADJUST_EVENT_VIDEO.ToString());

        //广告播放量
        string showCountKey = "Garvotro_IntersitialShowCount";
        // With 6 stored interstitials this becomes 7 and is saved before the checks below read it.
        int videoShowCount = PlayerPrefs.GetInt(showCountKey, 0);
        PlayerPrefs.SetInt(showCountKey, ++videoShowCount);
        PlayerPrefs.Save();

        // The same combined check as in ShowVideoEvent; whichever show type crosses the threshold
        // first reports it.
        if (IncreateVideoAndIntersitialShowCount(Advrecovery))
        {
            GarvotroAnalyticsManager.Instance.LogEventToken(ADJUST_EVENT.ADJUST_EVENT_RVIV7.ToString());
            GarvotroUtils.SavePlayerPrefsIntByKeyValue(Advrecovery.Key, 1);
        }

        //24小时内，激励视频+插屏播放总次数（插屏播放包含此次播放调起的次数）达到10次
        if (IncreateVideoAndIntersitialShowCount(InterAndVideo24) && Garvotro.GarvotroSingleMonoBehaviour<JPTimeManager>.Instance.Time24())
        {
            Debug.Log("24小时内 激励视频+插屏播放次数十次，上报adjust event ADJUST_EVENT_RVIV24");
            GarvotroAnalyticsManager.Instance.LogEventToken(ADJUST_EVENT.ADJUST_EVENT_RVIV24.ToString());
            GarvotroUtils.SavePlayerPrefsIntByKeyValue(InterAndVideo24.Key, 1);
        }
    }

    //24小时内激励视频+插屏播放总次数（插屏播放包含此次播放调起的次数）达到 X 次上报event，只上报一次。
    private bool IncreateVideoAndIntersitialShowCount(GarvotroOnlineParam _onelineCount)
    {
        // Any non-zero flag means the event was already reported, so the counters are not even
        // read.
        if (PlayerPrefs.GetInt(_onelineCount.Key) != 0)
        {
            return false;
        }
        //广告播放量
        string videoKey = "Garvotro_VideoShowCount";
        int videoCount = PlayerPrefs.GetInt(videoKey, 0);

        string intersKey = "Garvotro_IntersitialShowCount";
        int intersCount = PlayerPrefs.GetInt(intersKey, 0);

        // The threshold comes from the online parameter, so it can differ from the default text
        // given in the constructor.
        int onlineCount = GarvotroUtils.OnlineParametersIntByGarvotroSDK(_onelineCount);
        Debug.Log($"[{GetType()}]激励视频+插屏次数：{videoCount + intersCount}, onlineCount : {onlineCount}");
        // Example: 6 videos plus 4 interstitials gives 10, which meets a threshold of 10 and
        // returns true.
        return videoCount + intersCount >= onlineCount;
    }
}
