/*
 * Drives the SDK bridge, ad counters, ad popups and entry buttons through the running game and
 * checks what reaches listeners, the log, saved prefs and static settings. Android traffic is
 * simulated by typing `send MarReceive recieveMessageFromAndroid` commands with a JSON envelope
 * built by Send; outgoing calls are checked in the captured log. Listener subclasses record into
 * the shared static Heard list, which RegisterListeners clears after wiring them up. Most tests
 * call Play.Start first, which gives a fresh data folder, so prefs, counters and logged error
 * counts start over.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityGame.Ads;
using Xunit;

// Android listeners as a game would register them; each notes what reached it in SdkTests.Heard.
public class NotedLogin : LoginListener
{
    /// <summary>
    /// Each override only appends a fixed label, so the order of Heard matches the order in which
    /// messages were dispatched.
    /// </summary>
    public override void InitSDKSuccessful() => SdkTests.Heard.Add("init ok");
    public override void InitSDKFail() => SdkTests.Heard.Add("init fail");
    public override void LoginSuccess() => SdkTests.Heard.Add("login ok");
    public override void LoginFail() => SdkTests.Heard.Add("login fail");
}

public class NotedPay : PayListener
{
    /// <summary>
    /// Records the three pay fields that the receiver unpacks from the nested JSON, so a test can
    /// check how they were mapped.
    /// </summary>
    public override void PayResult(int code, string productId, string orderId) => SdkTests.Heard.Add($"pay {code} {productId} {orderId}");
}

public class NotedGift : GiftListener
{
    public override void onRedeemResult(int propNumber, string propType, string msg) => SdkTests.Heard.Add($"redeem {propNumber} {propType} {msg}");
}

public class NotedAd : ADListener
{
    public override void RewardVideo(string code) => SdkTests.Heard.Add("video " + code);
}

public class NotedQuery : QueryGameDataListener
{
    public override void onResourceResult(string msg) => SdkTests.Heard.Add("resource " + msg);
}

public class SdkTests
{
    /// <summary>What the registered Android listeners heard.</summary>
    public static readonly List<string> Heard = new List<string>();

    /// <summary>
    /// Builds the envelope {"type":N,"msg":"..."}; quotes inside msg are escaped, so a nested JSON
    /// object travels as a string value.
    /// </summary>
    private static string Send(int type, string msg)
    {
        return "send MarReceive recieveMessageFromAndroid {\"type\":" + type + ",\"msg\":\"" + msg.Replace("\"", "\\\"") + "\"}";
    }

    /// <summary>
    /// Counts occurrences of the quoted token by splitting on it: a log that holds it twice splits
    /// into three pieces, which gives 2.
    /// </summary>
    private static int Count(string log, string token)
    {
        return log.Split("token '" + token + "'").Length - 1;
    }

    /// <summary>
    /// Shows every video before any interstitial and returns only what was logged during these
    /// calls.
    /// </summary>
    private static string Shows(int videos, int interstitials)
    {
        return Play.Logged(() =>
        {
            for (int i = 0; i < videos; i++)
            {
                JPADEvent.Instance.ShowVideoEvent();
            }
            for (int i = 0; i < interstitials; i++)
            {
                JPADEvent.Instance.ShowInterstitialEvent();
            }
        });
    }

    /// <summary>
    /// One GameObject carries all five listeners; Heard is cleared afterwards so anything logged
    /// during registration is not counted.
    /// </summary>
    private static void RegisterListeners()
    {
        MarReceive receiver = MarReceive.GetInstance();
        GameObject listeners = new GameObject("Listeners");
        receiver.initLoginListener(listeners.AddComponent<NotedLogin>());
        receiver.initPayListener(listeners.AddComponent<NotedPay>());
        receiver.initGiftListener(listeners.AddComponent<NotedGift>());
        receiver.initADListener(listeners.AddComponent<NotedAd>());
        receiver.initQueryGameDataListener(listeners.AddComponent<NotedQuery>());
        Heard.Clear();
    }

    /// <summary>
    /// Type 4 is left out; the expected list shows that type 5 is decoded as pay and type 8's text
    /// is passed through whole.
    /// </summary>
    [Fact]
    public void AndroidMessagesReachTheListenerOfTheirTypeAfterSceneLoads()
    {
        Play.Start();
        SceneManager.LoadScene("Main");
        Play.Run("wait 0.1");
        // The receiver only answers after the Main scene is up, and this object is checked as
        // proof that it is.
        Assert.NotNull(GameObject.Find("GarvotroCross"));
        RegisterListeners();

        Play.Run(Send(0, ""), Send(1, ""), Send(2, ""), Send(3, ""),
            Send(5, "{\"payResult\":1,\"productId\":\"noads\",\"orderId\":\"o7\"}"),
            Send(6, "{\"propNumber\":3,\"propType\":\"gold\",\"msg\":\"thanks\"}"),
            Send(7, "closed"), Send(8, "{\"list\":[]}"));

        Assert.Equal(new[] { "init ok", "init fail", "login ok", "login fail", "pay 1 noads o7", "redeem 3 gold thanks", "video closed", "resource {\"list\":[]}" }, Heard);
        Play.NoErrors();
    }

    [Fact]
    public void MessagesWithNoListenerOrBadFieldsDoWhatTheCodeDoes()
    {
        Play.Start();
        // With no listeners registered, type 1 still logs a message of its own, and types 4 and 9
        // log no error.
        string log = Play.Logged(Send(1, ""), Send(4, ""), Send(9, ""));
        Assert.Contains("Unity InitSDKFail", log);
        Play.NoErrors();

        // Type 7 with no ad listener ends in a logged NullReferenceException instead of a silent
        // drop.
        log = Play.Logged(Send(7, "closed"));
        Assert.Contains("NullReferenceException", log);

        RegisterListeners();
        // A string propNumber fails the cast, and an envelope with no type fails the key lookup;
        // neither call reaches a listener.
        log = Play.Logged(Send(6, "{\"propNumber\":\"3\",\"propType\":\"gold\",\"msg\":\"\"}"),
            "send MarReceive recieveMessageFromAndroid {\"msg\":\"no type\"}");
        Assert.Contains("InvalidCastException", log);
        Assert.Contains("KeyNotFoundException", log);
        // Three errors: the null reference above plus the two exceptions here.
        Assert.Equal(3, UnityEngine.Debug.ErrorCount);
        Assert.Empty(Heard);
    }

    [Fact]
    public void MessagesToAndroidPassCodeAndTextAndAdsWaitForTheirFlag()
    {
        Play.Start();
        string log = Play.Logged(() =>
        {
            // Login goes out as code 1 with empty text, and Gift goes out as code 6 with its
            // argument.
            Play.Run("send MarReceive Login", "send MarReceive Gift task1");
            MarReceive.GetInstance().Pay(600, "noads", "No ads", "Removes ads");
            MarReceive.GetInstance().ShowReward();
            MarReceive.GetInstance().ShowInters();
        });
        Assert.Contains("ReciveMessageFromUnity(1, )", log);
        Assert.Contains("ReciveMessageFromUnity(6, task1)", log);
        Assert.Contains("ReciveMessageFromUnity(2, {\"Price\":600,\"ProductId\":\"noads\",\"ProductName\":\"No ads\",\"ProductDesc\":\"Removes ads\"})", log);
        Assert.Contains("Call getVideoFlag()", log);
        Assert.Contains("Call getIntersFlag()", log);
        // Both show calls only query their flag, and here neither goes on to send its message (5
        // or 3).
        Assert.DoesNotContain("ReciveMessageFromUnity(5", log);
        Assert.DoesNotContain("ReciveMessageFromUnity(3", log);
        Play.NoErrors();
    }

    [Fact]
    public void AdCountersReportEachMilestoneOnceWithinTheFirstDay()
    {
        Play.Start();
        // Videos and interstitials both log the VIDEO token, so 4 + 3 gives 7; RVIV7 is reported
        // once in this batch.
        string log = Shows(4, 3);
        Assert.Equal(7, Count(log, "ADJUST_EVENT_VIDEO"));
        Assert.Equal(1, Count(log, "ADJUST_EVENT_RVIV7"));
        Assert.Equal(0, Count(log, "ADJUST_EVENT_RVIV24"));

        // After 8 more videos the saved counts are 12 and 3; RVIV7 is not repeated, and RVIV24 and
        // RV24 each appear once.
        log = Shows(8, 0);
        Assert.Equal(12, PlayerPrefs.GetInt("Garvotro_VideoShowCount"));
        Assert.Equal(3, PlayerPrefs.GetInt("Garvotro_IntersitialShowCount"));
        Assert.Equal(0, Count(log, "ADJUST_EVENT_RVIV7"));
        Assert.Equal(1, Count(log, "ADJUST_EVENT_RVIV24"));
        Assert.Equal(1, Count(log, "ADJUST_EVENT_RV24"));
        Play.NoErrors();
    }

    [Fact]
    public void AfterTheFirstDayOnlyTheDaylessMilestoneIsReported()
    {
        // A tick count this large overflows int.TryParse, so Play.Start saves it with SetString;
        // 25 hours back places the run past the first day.
        Play.Start("Garvotro_FirstLaunchTicks=" + DateTime.Now.AddHours(-25).Ticks);
        string log = Shows(10, 0);
        Assert.Equal(1, Count(log, "ADJUST_EVENT_RVIV7"));
        Assert.Equal(0, Count(log, "ADJUST_EVENT_RVIV24") + Count(log, "ADJUST_EVENT_RV24"));
        // The day-bound milestones also leave their flags in prefs at 0.
        Assert.Equal(0, PlayerPrefs.GetInt("InterAndVideo24") + PlayerPrefs.GetInt("Video24"));
        Play.NoErrors();
    }

    [Fact]
    public void ShownVideosAreCountedAndTheOnlineSettingIsReadAtEachStart()
    {
        // Ten gold and having entered GameLand make the energy button show a rewarded video.
        Play.Launch("Gold=10", "IsEnterGameLand=1");
        string log = Play.Logged("tap Canvas/MainPanel/EnergyButton");
        Assert.Equal(1, Count(log, "ADJUST_EVENT_VIDEO"));
        Assert.Equal(1, PlayerPrefs.GetInt("Garvotro_VideoShowCount"));
        // These are the values read from the shipped online setting file.
        Assert.Equal((3, true, 4), (InterstitiaUtil.AD_STAGE, MonsterSystem.Monster_HP, PlayerSystem.WaveControl));

        // A key the setting lacks gives its default (the HP switch off).
        string setting = Path.Combine(AppContext.BaseDirectory, "Resources", "Garvotro", "OnlineParams.txt");
        string shipped = File.ReadAllText(setting);
        try
        {
            // The file is overwritten in place because it is read again at each launch; the
            // finally block restores it so later tests see the shipped values.
            File.WriteAllText(setting, "{\"AD_STAGE\":\"5\",\"WaveControl\":\"2\",\"Video24\":\"1\"}");
            Play.Launch("Gold=10", "IsEnterGameLand=1");
            Assert.Equal((5, false, 2), (InterstitiaUtil.AD_STAGE, MonsterSystem.Monster_HP, PlayerSystem.WaveControl));
            log = Play.Logged("tap Canvas/MainPanel/EnergyButton");
            // With Video24 set to 1, a single video is enough to report RV24.
            Assert.Equal(1, Count(log, "ADJUST_EVENT_RV24"));
        }
        finally
        {
            File.WriteAllText(setting, shipped);
        }
        // Launching again after the restore brings back the shipped values, which proves the file
        // is read at every start.
        Play.Launch();
        Assert.Equal((3, true, 4), (InterstitiaUtil.AD_STAGE, MonsterSystem.Monster_HP, PlayerSystem.WaveControl));
        Play.NoErrors();
    }

    [Fact]
    public void InterstitialsWaitUntilPastTheAdStage()
    {
        // There is no Start here; Stage is static, so it is reset to 0 at the end. Interstitials
        // need a stage strictly above AD_STAGE.
        PlayerSystem.Stage = InterstitiaUtil.AD_STAGE;
        Assert.False(InterstitiaUtil.InterstitiaCanShow());
        PlayerSystem.Stage++;
        Assert.True(InterstitiaUtil.InterstitiaCanShow());
        PlayerSystem.Stage = 0;
    }

    [Fact]
    public void RemoveAdsBuyIsAnsweredUnpaidSoThePopupStaysUntilClosed()
    {
        Play.Start();
        RemoveAdsPopupView.Show("inter", null);
        // Without payment the buy is answered with a failure message and the popup stays open.
        string log = Play.Logged("tap RemoveAdsPopupView(Clone)/BuyAdsButton");
        Assert.Contains("购买失败", log);
        Assert.DoesNotContain("suuccess", log);
        Assert.True(RemoveAdsPopupView.IsOpening());

        Play.Run("tap RemoveAdsPopupView(Clone)/NoBuyButton");
        Assert.Null(GameObject.Find("RemoveAdsPopupView(Clone)"));
        Assert.False(RemoveAdsPopupView.IsOpening());
        Play.NoErrors();
    }

    [Fact]
    public void RemoveAdsCountsShowsIgnoresASecondOpenAndClosesWhenPaid()
    {
        Play.Start();
        // The starting count comes from OrangeLogicManager, so the expected pref value is that
        // count plus the shows.
        int shown = OrangeLogicManager.Instance.noadsShowTimesCount;
        string log = Play.Logged(() =>
        {
            RemoveAdsPopupView.Show("inter", null);
            // A second Show while the popup is open is ignored, so only two impressions are logged
            // and counted.
            RemoveAdsPopupView.Show("again", null);
            Play.Run("tap RemoveAdsPopupView(Clone)/NoBuyButton");
            RemoveAdsPopupView.Show("inter", null);
        });
        Assert.Contains("NoADS2/impression1", log);
        Assert.Contains("NoADS2/impression2", log);
        Assert.Equal(shown + 2, PlayerPrefs.GetInt("RemoveAdsPopupAllReadyShowCount"));

        // The paid flag is switched off again right after the tap so it cannot carry over into
        // later tests.
        LoadingView.SetPaidForTests(true);
        log = Play.Logged("tap RemoveAdsPopupView(Clone)/BuyAdsButton");
        LoadingView.SetPaidForTests(false);
        Assert.Contains("NoADS2/suuccess2", log);
        Assert.False(RemoveAdsPopupView.IsOpening());
        Play.NoErrors();
    }

    [Fact]
    public void RetryViewPausesPlayAndClosesItselfAfterItsCountdownOrOnClose()
    {
        Play.Start();
        RetryCountView.Show(() => { });
        // The pause sets timeScale to 0 and the wait still advances the countdown; near 0.6 at 2 s
        // and gone by 5.1 s bound its length.
        Play.Run("wait 2");
        Assert.Equal(0f, Time.timeScale);
        Assert.InRange(GameObject.Find("RetryCountView(Clone)/Progress").GetComponent<Image>().fillAmount, 0.59f, 0.61f);

        Play.Run("wait 3.1");
        Assert.Null(GameObject.Find("RetryCountView(Clone)"));
        Assert.False(RetryCountView.IsOpening());
        Assert.Equal(1f, Time.timeScale);

        RetryCountView.Show(() => { });
        Play.Run("wait 1", "tap RetryCountView(Clone)/CloseButton");
        Assert.Null(GameObject.Find("RetryCountView(Clone)"));
        Assert.Equal(1f, Time.timeScale);
        Play.NoErrors();
    }

    [Fact]
    public void EntryButtonsAskForScenesNotInTheBuild()
    {
        Play.Start();
        new GameObject("Entry").AddComponent<Entry>();
        // Four clicks at screen coordinates reach three scenes that are missing from the build,
        // and each missing scene logs one error.
        string log = Play.Logged("click 400 1770", "wait 0.1", "click 400 1570", "wait 0.1", "click 400 1370", "wait 0.1", "click 100 1770", "wait 0.1");
        foreach (string scene in new[] { "AnalyticsEntry", "PushDemo", "SocialDemo" })
        {
            Assert.Contains("Scene '" + scene + "' couldn't be loaded because it has not been added to the build settings", log);
        }
        // Errors are expected here, so NoErrors is not called; Canvas surviving shows that the
        // current scene stays loaded.
        Assert.Equal(3, UnityEngine.Debug.ErrorCount);
        Assert.NotNull(GameObject.Find("Canvas"));
    }
}
