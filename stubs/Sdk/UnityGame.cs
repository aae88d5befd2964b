// Stand-in for the SDK's UnityGame.Ads and UnityGame.Utility parts: the ad logic settings, the
// purchase loading overlay (with the store's answer to the remove-ads purchase: unpaid, unless a
// test set it paid) and the time scaler that pauses play around ads.
using UnityEngine;

namespace UnityGame.Ads
{
    /// <summary>The SDK's ad-logic settings and counters.</summary>
    public class OrangeLogicManager
    {
        /// <summary>The one manager.</summary>
        public static OrangeLogicManager Instance { get; } = new OrangeLogicManager();

        /// <summary>Times the remove-ads popup was shown, restored from PlayerPrefs.</summary>
        public int noadsShowTimesCount = PlayerPrefs.GetInt("RemoveAdsPopupAllReadyShowCount", 0);

        /// <summary>Shows left before the remove-ads popup comes again.</summary>
        public int noadsPerShowTimesCount;

        /// <summary>Seconds after which the retry view closes by itself.</summary>
        public float AutoCloseRetryTime = 5f;
    }

    /// <summary>
    /// The purchase loading overlay. Show() is what the remove-ads purchase calls, so the store's
    /// answer comes from here: it sends _purchase_fail (unpaid) to the active root objects, or
    /// _purchase_succ once a test has called SetPaidForTests(true).
    /// </summary>
    public static class LoadingView
    {
        private static bool paidForTests;

        /// <summary>Test hook: makes the store answer purchases as paid (true) or unpaid (false).</summary>
        public static void SetPaidForTests(bool paid)
        {
            paidForTests = paid;
        }

        /// <summary>Shows the overlay for a purchase, then delivers the store's answer.</summary>
        public static void Show()
        {
            string answer = paidForTests ? "_purchase_succ" : "_purchase_fail";
            Debug.Log("[LoadingView] Show: purchase answered " + (paidForTests ? "paid" : "unpaid"));
            foreach (GameObject root in new System.Collections.Generic.List<GameObject>(EngineHost.Roots))
            {
                if (root != null && root.activeInHierarchy)
                {
                    EngineHost.SendMessage(root, answer, null);
                }
            }
        }

        /// <summary>Hides the overlay (logs only).</summary>
        public static void Hide()
        {
            Debug.Log("[LoadingView] Hide");
        }
    }
}

namespace UnityGame.Utility
{
    /// <summary>Pauses play (Time.timeScale 0) and resumes it with the scale it had.</summary>
    public static class TimeScaler
    {
        private static int pauses;
        private static float savedScale = 1f;

        /// <summary>Saves the time scale (on the first of nested pauses) and stops time.</summary>
        public static void Pause()
        {
            if (pauses++ == 0)
            {
                savedScale = Time.timeScale;
            }
            Time.timeScale = 0f;
        }

        /// <summary>Ends one pause; the last restores the saved scale. Without a pause, nothing.</summary>
        public static void Resume()
        {
            if (pauses == 0)
            {
                return;
            }
            if (--pauses == 0)
            {
                Time.timeScale = savedScale;
            }
        }
    }
}
