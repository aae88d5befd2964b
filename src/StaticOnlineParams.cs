/*
 * Declares named online parameters as key and default-value pairs, along with static switches and
 * built-in default strings for ads, cross promotion and rewards. Init builds a dictionary of
 * defaults with AddInternalParames and then AddOnlineParams. It then hands that dictionary to
 * InitAllParams, which looks up each key's online value through GarvotroUtils.OnlineStringParam
 * and logs it. ParseAPPOnlineParam reads a server JSON string and writes the parsed values into
 * static fields of InterstitiaUtil, MonsterSystem and PlayerSystem. Static initializers run in
 * textual order, so the flags must stay above the parameters whose defaults read them.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

/// <summary>
/// Groups three placement names, one each for click, show and reward, which the constructor sets
/// together; being a struct, it is copied by value on assignment.
/// </summary>
public struct GarvotroVideoPlace
{
    public string ClickPlace;
    public string ShowPlace;
    public string RewardPlace;


    public GarvotroVideoPlace(string clickPlace, string showPlace, string rewardPlace)
    {
        ClickPlace = clickPlace;
        ShowPlace = showPlace;
        RewardPlace = rewardPlace;
    }
}

public static class StaticOnlineParams
{
    /// <summary>
    /// With this false, Intersitial_CD defaults to "0" instead of "180".
    /// </summary>
    static bool hasInterLimitFlag = false;
    /// <summary>
    /// With this false, Intersitial_PatienceTime defaults to the int.MaxValue string instead of
    /// "180".
    /// </summary>
    static bool hasInterPatienceLimitFlag = false;
    static bool nativeAdSwitchOnFlag = true;
    public static bool UseGarvotroSdk = true;

    /// <summary>
    /// Is called from a static initializer, so it sees hasInterLimitFlag only because that field is
    /// declared and initialized earlier in the class.
    /// </summary>
    static string getIntersitial_CD_DefaultValue()
    {
        if (hasInterLimitFlag)
        {
            return "180";
        }

        return "0";
    }

    static string getInterPatienceLimit_DefaultValue()
    {
        if (hasInterPatienceLimitFlag)
        {
            return "180";
        }

        // Returns "2147483647", the largest int, so the value still parses back into an int.
        return int.MaxValue.ToString();
    }

    public static string getNativeAdSwitch_DefaultValue()
    {
        if (nativeAdSwitchOnFlag)
        {
            return "on";
        }

        return "off";
    }



    /// <summary>
    /// Uses the helper's result at class initialization; with the current flags the default is "0".
    /// </summary>
    public static GarvotroOnlineParam Intersitial_CD = new GarvotroOnlineParam("ads_inter_limit", getIntersitial_CD_DefaultValue());
    public static GarvotroOnlineParam Intersitial_ClickCountCD_BeforeRate = new GarvotroOnlineParam("inters_ad_order", "2");
    public static GarvotroOnlineParam Intersitial_ClickCountCD_AfterRate = new GarvotroOnlineParam("ads_inter_count_step2", "2");
    public static GarvotroOnlineParam Intersitial_PatienceTime = new GarvotroOnlineParam("ads_inter_time", getInterPatienceLimit_DefaultValue());
    public static GarvotroOnlineParam CROSS_URL = new GarvotroOnlineParam("cross_param", "");
    public static GarvotroOnlineParam GET_MOREGAMES = new GarvotroOnlineParam("getmoregames", "1");
    public static GarvotroOnlineParam Advrecovery = new GarvotroOnlineParam("Advrecovery", "7"); // 多少天开启广告
    public static GarvotroOnlineParam InersitialAdSwitch = new GarvotroOnlineParam("inersitialAdSwitch", "on");
    public static GarvotroOnlineParam GoldGiftTime = new GarvotroOnlineParam("GoldGiftTime", "3750");
    public static GarvotroOnlineParam MoregamesSwitch = new GarvotroOnlineParam("MoregamesSwitch", "off"); // 包更多游戏开关
    public static GarvotroOnlineParam NativeAdSwitch = new GarvotroOnlineParam("NativeAdSwitch", "on"); // 包native开关

    public static string GARVOTRO_CROSS_SWITCH = "off";
    public static string GARVOTRO_SELECT_CROSS_SWITCH = "off";
    public static string GARVOTRO_SELECT_CROSS_SWITCH_NEW = "off";
    public static string GARVOTRO_NATIVE_CROSS_SWITCH = "off";
    public static string MONSTER_HP = "off";

    public static string ServerOnlineDataStr = "";
    public static string ServerOnlineDataKeyStr = "ServerOnlineDataKeyStr";
    public static string GARVOTRO_SELECT_CROSS_PARAM = "[[\"doufu\",\"https://play.google.com/store/apps/details?id=com.garvotro.doufu\",\"https://view.adjust.com/impression/TRACKER_TOKEN_1\",\"https://app.adjust.com/TRACKER_TOKEN_1\"],[\"gyrosphereevolution\",\"https://play.google.com/store/apps/details?id=com.partnerstudio.gyrosphereevolution\",\"https://view.adjust.com/impression/TRACKER_TOKEN_2\",\"https://app.adjust.com/TRACKER_TOKEN_2\"],[\"oddman\",\"https://play.google.com/store/apps/details?id=com.otherstudio.oddman\",\"https://view.adjust.com/impression/TRACKER_TOKEN_3\",\"https://app.adjust.com/TRACKER_TOKEN_3\"],[\"cartoon\",\"https://play.google.com/store/apps/details?id=com.garvotro.cartoon\",\"https://view.adjust.com/impression/TRACKER_TOKEN_4\",\"https://app.adjust.com/TRACKER_TOKEN_4\"]]";  // 选择热门原总动员 从服务器获取数据参数
    public static string GARVOTRO_CROSS_PARAM = ""; // 总动员 从服务器获取数据参数
    public static string GARVOTRO_IS_CHALLENGE_MODE = "0"; // 0-normal 1-challenge

    /// <summary>
    /// JSON object whose rewards array pairs each count, from 1 to 24, with a type and a value, and
    /// which serves as the StrengthRewardContent default.
    /// </summary>
    public static string strengthRewardContentStr = "{ \"rewards\": [ { \"count\":\"1\" , \"type\":\"Skin\", \"value\":\"1\" }, { \"count\":\"2\" , \"type\":\"Skin\", \"value\":\"6\" }, { \"count\":\"3\" , \"type\":\"Skin\", \"value\":\"7\" }, { \"count\":\"4\" , \"type\":\"Skin\", \"value\":\"13\" }, { \"count\":\"5\" , \"type\":\"Skin\", \"value\":\"17\" }, { \"count\":\"6\" , \"type\":\"Skin\", \"value\":\"24\" }, { \"count\":\"7\" , \"type\":\"Skin\", \"value\":\"2\" }, { \"count\":\"8\" , \"type\":\"Skin\", \"value\":\"8\" }, { \"count\":\"9\" , \"type\":\"Skin\", \"value\":\"9\" }, { \"count\":\"10\" , \"type\":\"Skin\", \"value\":\"12\" }, { \"count\":\"11\" , \"type\":\"Skin\", \"value\":\"18\" }, { \"count\":\"12\" , \"type\":\"Skin\", \"value\":\"28\" }, { \"count\":\"13\" , \"type\":\"Skin\", \"value\":\"3\" }, { \"count\":\"14\" , \"type\":\"Skin\", \"value\":\"10\" }, { \"count\":\"15\" , \"type\":\"Skin\", \"value\":\"11\" }, { \"count\":\"16\" , \"type\":\"Skin\", \"value\":\"19\" }, { \"count\":\"17\" , \"type\":\"Skin\", \"value\":\"23\" }, { \"count\":\"18\" , \"type\":\"Skin\", \"value\":\"25\" }, { \"count\":\"19\" , \"type\":\"Skin\", \"value\":\"30\" }, { \"count\":\"20\" , \"type\":\"Skin\", \"value\":\"99\" }, { \"count\":\"21\" , \"type\":\"Skin\", \"value\":\"4\" }, { \"count\":\"22\" , \"type\":\"Skin\", \"value\":\"15\" }, { \"count\":\"23\" , \"type\":\"Skin\", \"value\":\"16\" }, { \"count\":\"24\" , \"type\":\"Skin\", \"value\":\"20\" } ] }\n";

    public static GarvotroOnlineParam DOUBLE_COIN_DURATION = new GarvotroOnlineParam("DOUBLE_COIN_DURATION", "180");
    /// <summary>
    /// Must stay below strengthRewardContentStr, because an earlier initializer would read that
    /// string while it is still null.
    /// </summary>
    public static GarvotroOnlineParam StrengthRewardContent = new GarvotroOnlineParam("strength_reward", strengthRewardContentStr);

    public enum Switch
    {
        on,
        off
    }

    public static int OnLineinterstitialSplitN = 1;
    public static int FailCountNOnLine = 50;   // 连接失败次数
    public static int OnLine_NOADS_POPUP_PERN = 4;



    /// <summary>
    /// Must run before the defaults dictionary is needed. Internal parameters go in first and
    /// online ones second; Dictionary.Add throws ArgumentException on a repeated key, so both
    /// methods must not add the same key.
    /// </summary>
    public static void Init()
    {
        Debug.Log("Static Online Params");
        Dictionary<string, object> items = new Dictionary<string, object>();
        AddInternalParames(ref items);
        AddOnlineParams(ref items);

        // show log

        if (GarvotroUtils.IsCN)
        {
            // Logs the compiled default of NativeAdSwitch, which is "on", when GarvotroUtils.IsCN
            // is true.
            Debug.Log("is cn : " + NativeAdSwitch.DefaultValue);
        }

        InitAllParams(items);
    }

    // 初始化所有参数
    private static void InitAllParams(Dictionary<string, object> paramsDic)
    {
        // Iterates over the keys only. Each online value is fetched and logged here, but nothing
        // is stored or compared with the dictionary's defaults.
        Debug.Log("InitAllParams ———————————— count : " + paramsDic.Count);
        foreach (KeyValuePair<string, object> value in paramsDic)
        {
            Debug.Log("value : " + value.Key);
            var onlineValue = GarvotroUtils.OnlineStringParam(value.Key);
            Debug.Log("initAllParams onlineValue : " + onlineValue + ", onlineKey : " + value.Key);
        }

    }

    /// <summary>
    /// Adds the nine parameter keys and their defaults; the keys are all distinct, so no Add call
    /// throws on a repeat.
    /// </summary>
    private static void AddInternalParames(ref Dictionary<string, object> defaultValues)
    {
        defaultValues.Add(Intersitial_CD.Key, Intersitial_CD.DefaultValue);
        defaultValues.Add(Intersitial_ClickCountCD_BeforeRate.Key, Intersitial_ClickCountCD_BeforeRate.DefaultValue);
        defaultValues.Add(Intersitial_ClickCountCD_AfterRate.Key, Intersitial_ClickCountCD_AfterRate.DefaultValue);
        defaultValues.Add(Intersitial_PatienceTime.Key, Intersitial_PatienceTime.DefaultValue);
        defaultValues.Add(GET_MOREGAMES.Key, GET_MOREGAMES.DefaultValue);
        defaultValues.Add(Advrecovery.Key, Advrecovery.DefaultValue);
        defaultValues.Add(InersitialAdSwitch.Key, InersitialAdSwitch.DefaultValue);
        defaultValues.Add(NativeAdSwitch.Key, NativeAdSwitch.DefaultValue);
        defaultValues.Add(MoregamesSwitch.Key, MoregamesSwitch.DefaultValue);
    }

    /// <summary>
    /// Switch.on.ToString() is "on", so only that exact lowercase string returns true; "On", "off",
    /// null or an empty string all return false.
    /// </summary>
    public static bool On(string onlineSwich)
    {
        return onlineSwich == StaticOnlineParams.Switch.on.ToString();
    }

    // 解析应用服务器 参数
    public static void ParseAPPOnlineParam(string extraData)
    {
        Debug.Log("[StaticOnlineParams] ParseAPPOnlineParam: " + extraData);
        // Each call searches extraData for one key and passes a default string as its third
        // argument.
        var orangeUtilsTools = OrangeUtilsTools.ParseJsonParamDataWithNoExtra(extraData, "AD_INTERVAL", "60");
        var adstage = OrangeUtilsTools.ParseJsonParamDataWithNoExtra(extraData, "AD_STAGE", "3");
        var hpSwitch = OrangeUtilsTools.ParseJsonParamDataWithNoExtra(extraData, "Monster_Hp", "off");
        var wavecontrol = OrangeUtilsTools.ParseJsonParamDataWithNoExtra(extraData, "WaveControl", "4");
        // int.Parse throws FormatException on text that is not a whole number. A bad AD_STAGE
        // therefore changes none of the three fields, while a bad WaveControl leaves AD_STAGE and
        // Monster_HP already updated.
        InterstitiaUtil.AD_STAGE = int.Parse(adstage);
        // Turns the "on" or "off" text into a bool through On, so any other text sets Monster_HP
        // to false.
        MonsterSystem.Monster_HP = On(hpSwitch);
        PlayerSystem.WaveControl = int.Parse(wavecontrol);
    }

    private static void AddOnlineParams(ref Dictionary<string, object> defaultValues)
    {
    }
}

/// <summary>
/// Holds the online lookup key that Init passes to GarvotroUtils.OnlineStringParam, together with
/// the default value placed in the defaults dictionary.
/// </summary>
public struct GarvotroOnlineParam
{
    public string Key;
    public string DefaultValue;

    public GarvotroOnlineParam(string key, string defaultValue)
    {
        Key = key;
        DefaultValue = defaultValue;
    }
}

/// <summary>
/// Pairs a name with a URL scheme string, both set together by the constructor.
/// </summary>
public struct URLSchemes
{
    public string UrlName;
    public string URLScheme;

    public URLSchemes(string urlName, string uRLScheme)
    {
        UrlName = urlName;
        URLScheme = uRLScheme;
    }
}
