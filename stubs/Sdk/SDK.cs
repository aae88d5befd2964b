// Stand-in for the game's Android ad bridge `SDK`: a rewarded video reports itself watched (so the
// reward callback runs at once); each shown video and interstitial is reported to the game's
// JPADEvent counters, as the ad SDK does; the protocol page and the contact switch only log what
// they are asked. No ad network or device is reached.
using UnityEngine;

/// <summary>The ad bridge.</summary>
public class SDK
{
    /// <summary>The one bridge.</summary>
    public static SDK Instance { get; } = new SDK();

    /// <summary>Whether the contact button is offered: false, as there is no contact channel here.</summary>
    public bool Contact
    {
        get
        {
            Debug.Log("[SDK] Contact asked: False");
            return false;
        }
    }

    /// <summary>Shows a rewarded video; it reports itself watched, calling back success.</summary>
    public void Video(AReward.ADData data)
    {
        Debug.Log("[SDK] Video " + data.adtype + " watched");
        JPADEvent.Instance.ShowVideoEvent();
        data.SuccesscCallback?.Invoke(true, data.OperValue);
    }

    /// <summary>Shows an interstitial: logs it and reports it to JPADEvent.</summary>
    public void Inters()
    {
        Debug.Log("[SDK] Inters");
        JPADEvent.Instance.ShowInterstitialEvent();
    }

    /// <summary>Opens the privacy protocol page (logs only).</summary>
    public void OpenProtocol()
    {
        Debug.Log("[SDK] OpenProtocol");
    }
}
