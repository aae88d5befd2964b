/*
 * Initializes the analytics and ad managers and wraps the SDK rewarded-video call, so that the
 * caller's action runs only when the result flag is true.
 */
using System;
using Garvotro.GameLogic;

public class GarvotroManager : JPSingletonMonoBehaviour<GarvotroManager>
{
    public void Init()
    {
        GarvotroAnalyticsManager.Instance.Init();
        GarvotroAdManager.Instance.Init();
    }

    public void PlayInterstitialAd(string adsKey, Action callback = null)
    {
    }

    public void PlayRewardAd(string adsKey, Action completed)
    {
        // TimeScaler.Resume runs on both outcomes, but on success it runs after completed, so a
        // null completed throws before time resumes.
        SDK.Instance.Video(AReward.ADStructure(delegate(bool _a, int _b)
        {
            if (_a)
            {
                completed.Invoke();
                UnityGame.Utility.TimeScaler.Resume();
            }
            else
            {
                UnityGame.Utility.TimeScaler.Resume();
            }
        }, AReward.ADtype.Vides, 0));
    }

    public void ImpressionLogEventByGarvotro(string adsKey)
    {
    }
}
