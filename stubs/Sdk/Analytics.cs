// Stand-in for the GameAnalytics SDK's GameAnalyticsSDK.GameAnalytics (design events; logs them)
// and Adjust's com.adjust.sdk.AdjustAttribution (attribution data, fields only).
using UnityEngine;

namespace GameAnalyticsSDK
{
    /// <summary>The analytics entry point.</summary>
    public static class GameAnalytics
    {
        /// <summary>Sends a design event (logs it).</summary>
        public static void NewDesignEvent(string eventName, float eventValue)
        {
            Debug.Log("[GameAnalytics] design event " + eventName + " " + eventValue);
        }
    }
}

namespace com.adjust.sdk
{
    /// <summary>Where an install came from.</summary>
    public class AdjustAttribution
    {
        /// <summary>Tracker token.</summary>
        public string trackerToken;

        /// <summary>Ad group.</summary>
        public string adgroup;

        /// <summary>Creative.</summary>
        public string creative;

        /// <summary>Adjust device id.</summary>
        public string adid;

        /// <summary>Click label.</summary>
        public string clickLabel;

        /// <summary>Network.</summary>
        public string network;

        /// <summary>Tracker name.</summary>
        public string trackerName;
    }
}
