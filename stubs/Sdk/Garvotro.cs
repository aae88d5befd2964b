// Stand-in for the Garvotro ads/analytics SDK's Unity side: its singleton component bases
// (Garvotro.GarvotroSingleMonoBehaviour<T>, Garvotro.GameLogic.JPSingletonMonoBehaviour<T>), its
// ad manager (which hands the app's online parameters to the game at set-up), the interstitial
// status type and its analytics token names.
using System;
using System.IO;
using UnityEngine;

namespace Garvotro
{
    /// <summary>
    /// A component of which one lives at a time: Instance creates it on first use on its own
    /// GameObject, kept across scene loads.
    /// </summary>
    public class GarvotroSingleMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T instance;

        /// <summary>The one component, created on first use.</summary>
        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    GameObject go = new GameObject(typeof(T).Name);
                    instance = go.AddComponent<T>();
                    DontDestroyOnLoad(go);
                }
                return instance;
            }
        }
    }
}

namespace Garvotro.GameLogic
{
    /// <summary>The SDK's older name for the same singleton base.</summary>
    public class JPSingletonMonoBehaviour<T> : Garvotro.GarvotroSingleMonoBehaviour<T> where T : MonoBehaviour
    {
    }

    /// <summary>
    /// The SDK's ad manager; here it logs that it was set up and hands the app's online parameters
    /// to the game.
    /// </summary>
    public class GarvotroAdManager
    {
        /// <summary>The one ad manager.</summary>
        public static GarvotroAdManager Instance { get; } = new GarvotroAdManager();

        /// <summary>
        /// Sets up the ad channels (no ad network here) and delivers the app's online parameters,
        /// the setting Resources/Garvotro/OnlineParams.txt beside the program, read at each set-up.
        /// </summary>
        public void Init()
        {
            Debug.Log("[GarvotroAdManager] Init");
            GarvotroUtils.OnlineParams = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "Garvotro", "OnlineParams.txt"));
            StaticOnlineParams.Init();
            StaticOnlineParams.ParseAPPOnlineParam(GarvotroUtils.OnlineParams);
        }
    }

    /// <summary>How an interstitial ended, as passed to an interstitial callback.</summary>
    public enum GarvotroIntersitialStatus
    {
    }

    /// <summary>Names of the attribution event tokens the game logs.</summary>
    public static class TokenAnalytics
    {
        /// <summary>The turntable was shown.</summary>
        public const string Garvotro_TURNTABLE_IMPRESSION = "Garvotro_TURNTABLE_IMPRESSION";

        /// <summary>The turntable reward was granted.</summary>
        public const string GARVOTRO_TURNTABLE_REWARD = "GARVOTRO_TURNTABLE_REWARD";
    }
}
