// Stand-in for the Garvotro SDK's global helpers: its analytics manager (logs every event and
// token asked), PlayerPrefs and online-parameter utilities, the install-time clock, the Adjust
// event names, its JSON parameter parser and its debug logger. There is no server here: the online
// parameters are a setting, the JSON object of key -> text in Resources/Garvotro/OnlineParams.txt
// that GarvotroAdManager.Init reads; a key it lacks gives the parameter's default.
using System;
using System.Globalization;
using LitJson;
using UnityEngine;

/// <summary>The SDK's analytics manager: logs each event and attribution token.</summary>
public class GarvotroAnalyticsManager
{
    /// <summary>The one analytics manager.</summary>
    public static GarvotroAnalyticsManager Instance { get; } = new GarvotroAnalyticsManager();

    /// <summary>Sets up analytics (logs only).</summary>
    public void Init()
    {
        Debug.Log("[GarvotroAnalytics] Init");
    }

    /// <summary>Logs an attribution event token.</summary>
    public void LogEventToken(string token)
    {
        Debug.Log("[GarvotroAnalytics] token '" + token + "'");
    }

    /// <summary>Logs an analytics event.</summary>
    public void LogEventByGarvotro(string category, string action, string label, string extra = "")
    {
        Debug.Log("[GarvotroAnalytics] event " + category + "/" + action + "/" + label + (string.IsNullOrEmpty(extra) ? "" : "/" + extra));
    }
}

/// <summary>The SDK's PlayerPrefs and online-parameter utilities.</summary>
public static class GarvotroUtils
{
    private const string RemoveAdBoughtKey = "Garvotro_RemoveAdBought";

    /// <summary>
    /// The app's online parameters, a JSON object of key -> text, as GarvotroAdManager.Init
    /// delivered them.
    /// </summary>
    public static string OnlineParams = "{}";

    /// <summary>True when the device language is Chinese.</summary>
    public static bool IsCN
    {
        get
        {
            SystemLanguage language = Application.systemLanguage;
            return language == SystemLanguage.Chinese || language == SystemLanguage.ChineseSimplified || language == SystemLanguage.ChineseTraditional;
        }
    }

    /// <summary>Saves an int in PlayerPrefs at once.</summary>
    public static void SavePlayerPrefsIntByKeyValue(string key, int v)
    {
        PlayerPrefs.SetInt(key, v);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// True the first time it is asked for key (then the key is marked), false after.
    /// </summary>
    public static bool IfFirstCheckPlayerPrefs(string key)
    {
        if (PlayerPrefs.GetInt(key, 0) != 0)
        {
            return false;
        }
        SavePlayerPrefsIntByKeyValue(key, 1);
        return true;
    }

    /// <summary>The online value of a parameter as text; "" when none was delivered.</summary>
    public static string OnlineStringParam(string key)
    {
        return OrangeUtilsTools.ParseJsonParamDataWithNoExtra(OnlineParams, key, "");
    }

    /// <summary>The online value of p as an int, else its default value.</summary>
    public static int OnlineParametersIntByGarvotroSDK(GarvotroOnlineParam p)
    {
        return int.Parse(OrangeUtilsTools.ParseJsonParamDataWithNoExtra(OnlineParams, p.Key, p.DefaultValue), CultureInfo.InvariantCulture);
    }

    /// <summary>Records that the remove-ads purchase was paid.</summary>
    public static void SetRemoveAdBought()
    {
        Debug.Log("[GarvotroUtils] remove ads bought");
        SavePlayerPrefsIntByKeyValue(RemoveAdBoughtKey, 1);
    }
}

/// <summary>The SDK's clock of the time since install.</summary>
public class JPTimeManager : Garvotro.GarvotroSingleMonoBehaviour<JPTimeManager>
{
    private const string FirstLaunchKey = "Garvotro_FirstLaunchTicks";

    /// <summary>True within 24 hours of the first launch (stored in PlayerPrefs on first ask).</summary>
    public bool Time24()
    {
        string ticks = PlayerPrefs.GetString(FirstLaunchKey, "");
        if (ticks == "")
        {
            ticks = DateTime.Now.Ticks.ToString(CultureInfo.InvariantCulture);
            PlayerPrefs.SetString(FirstLaunchKey, ticks);
            PlayerPrefs.Save();
        }
        return DateTime.Now - new DateTime(long.Parse(ticks, CultureInfo.InvariantCulture)) < TimeSpan.FromHours(24);
    }
}

/// <summary>The Adjust events the SDK reports for ad shows.</summary>
public enum ADJUST_EVENT
{
    /// <summary>An ad was shown.</summary>
    ADJUST_EVENT_VIDEO,
    /// <summary>Videos plus interstitials reached the Advrecovery count.</summary>
    ADJUST_EVENT_RVIV7,
    /// <summary>Videos plus interstitials reached their count within 24 h.</summary>
    ADJUST_EVENT_RVIV24,
    /// <summary>Videos reached their count within 24 h.</summary>
    ADJUST_EVENT_RV24
}

/// <summary>The SDK's parser of the app server's JSON parameters.</summary>
public static class OrangeUtilsTools
{
    /// <summary>
    /// The value at key in the JSON object json, as text; def when json is not an object or
    /// lacks key.
    /// </summary>
    public static string ParseJsonParamDataWithNoExtra(string json, string key, string def)
    {
        try
        {
            JsonData data = JsonMapper.ToObject(json);
            if (data.IsObject && data.ContainsKey(key) && data[key] != null)
            {
                return data[key].ToString();
            }
        }
        catch (Exception)
        {
        }
        return def;
    }
}

/// <summary>The SDK's logger; forwards to Debug.</summary>
public static class MDebug
{
    /// <summary>Logs an error.</summary>
    public static void LogError(string message)
    {
        Debug.LogError(message);
    }
}
