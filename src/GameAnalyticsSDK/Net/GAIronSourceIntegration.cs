/*
 * Offers a static impression hook; the given callback is never stored or invoked.
 */
using System;
using UnityEngine;

namespace GameAnalyticsSDK.Net
{
    public class GAIronSourceIntegration
    {
        public static void ListenForImpressions(Action<string> callback)
        {

        }
    }
}
