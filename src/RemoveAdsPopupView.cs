/*
 * Shows a single remove-ads popup loaded from Resources and tracks it in static fields, so the
 * static Show, Hide and IsOpening calls need no instance. Show refuses to open while a popup is
 * already up. It counts and saves each display, resets the per-show counter in OrangeLogicManager,
 * and records whether this is the first display ever. That first-show flag then picks which
 * analytics event name the click and purchase-success handlers log. A purchase or restore success
 * hides the loading view, marks ads as bought and closes the popup through the same path as the
 * close button.
 */
using System;
using DG.Tweening;
using Garvotro.GameLogic;
using UnityEngine;
using UnityEngine.UI;
using UnityGame.Ads;
using UnityGame.Utility;

public class RemoveAdsPopupView : MonoBehaviour
{
    public Button buyAdsBtn;
    public Button noBuyBtn;

    /// <summary>
    /// Shared handle to the current popup. Hide destroys the popup through it, and Unity compares a
    /// destroyed object as null afterwards.
    /// </summary>
    private static RectTransform s_removeAdsPopupView = null;

    private static Action<GarvotroIntersitialStatus> s_interCallback = null;


    static string interId = null;
    static string extraParam = null;

    /// <summary>
    /// Stops popups from stacking. Show sets it, and both Hide and OnDestroy clear it, so any route
    /// that destroys the popup lets it open again.
    /// </summary>
    private static bool isOpening = false;

    private static bool isFirstShowThisView = false;

    private const string buySuccTips = "buySuccTips";

    private const string buyFailedTips = "buyFailedTips";

    private const string restoreSuccTips = "restoreSuccTips";

    private const string restoreFailTips = "restoreFailTips";


    void Start()
    {
    }

    public static void Show(string _interId, Action<GarvotroIntersitialStatus> _interCallback, string _extraParam = "")
    {
        if (isOpening)
        {
            return;
        }

        interId = _interId;
        s_interCallback = _interCallback;
        extraParam = _extraParam;

        s_removeAdsPopupView = Instantiate(Resources.Load<RectTransform>("Garvotro/RemoveAdsPopupView"));
        s_removeAdsPopupView.localScale = Vector3.one;
        isOpening = true;

        //存储去广告弹窗显示的次数
        OrangeLogicManager.Instance.noadsShowTimesCount++;
        Debug.Log(
            "OrangeLogicManager.Instance.noadsShowTimesCount value : " + OrangeLogicManager.Instance.noadsShowTimesCount);
        GarvotroUtils.SavePlayerPrefsIntByKeyValue("RemoveAdsPopupAllReadyShowCount",
            OrangeLogicManager.Instance.noadsShowTimesCount);

        //通知外面的逻辑弹窗已经显示过了 剩余显示次数将会重新生成一个值
        OrangeLogicManager.Instance.noadsPerShowTimesCount = 0;

        /**
         * 上报去广告引导界面的事件
         */
        bool first = GarvotroUtils.IfFirstCheckPlayerPrefs("RemoveADSPopupFirstShowFlg_impression");

        // IfFirstCheckPlayerPrefs returns true on the first display. The result is kept in
        // isFirstShowThisView so that later click and success events get the matching 1 or 2
        // suffix.
        if (first)
        {
            isFirstShowThisView = true;
            GarvotroAnalyticsManager.Instance.LogEventByGarvotro("IAP", "NoADS2", "impression1", "");
        }
        else
        {
            isFirstShowThisView = false;

            GarvotroAnalyticsManager.Instance.LogEventByGarvotro("IAP", "NoADS2", "impression2", "");
        }
    }

    public static void Hide()
    {
        if (null != s_removeAdsPopupView)
        {
            s_removeAdsPopupView.gameObject.SetActive(false);
            Destroy(s_removeAdsPopupView.gameObject);
        }

        isOpening = false;
    }

    public static bool IsOpening()
    {
        return isOpening;
    }

    public void OnBuyadsBtnClick()
    {
        Debug.Log("On BuyadsBtn click");
        RemoveAdsReal();

        if (isFirstShowThisView)
        {
            GarvotroAnalyticsManager.Instance.LogEventByGarvotro("IAP", "NoADS2", "click1", "");
        }
        else
        {
            GarvotroAnalyticsManager.Instance.LogEventByGarvotro("IAP", "NoADS2", "click2", "");
        }
    }

    public void OnNoAdsBtnClick()
    {
        Debug.Log("on close click");
        Hide();
    }

    void OnDestroy()
    {
        // 状态标志
        isOpening = false;
        Debug.Log("窗口销毁:" + isOpening);
    }

    private void _purchase_succ()
    {
        Debug.Log("购买成功");
        PurchaseSuccDeal();

        if (isFirstShowThisView)
        {
            GarvotroAnalyticsManager.Instance.LogEventByGarvotro("IAP", "NoADS2", "suuccess1", "");
        }
        else
        {
            GarvotroAnalyticsManager.Instance.LogEventByGarvotro("IAP", "NoADS2", "suuccess2", "");
        }
    }

    private void _purchase_fail()
    {
        Debug.Log("购买失败");
        LoadingView.Hide();
    }

    private void _restore_succ()
    {
        Debug.Log("恢复购买成功");
        PurchaseSuccDeal();
    }

    private void _restore_fail()
    {
        Debug.Log("恢复购买失败");

        LoadingView.Hide();
    }

    /// <summary>
    /// Shared by purchase success and restore success. Closing goes through OnNoAdsBtnClick, so
    /// Hide runs only after the ad-free state is stored.
    /// </summary>
    void PurchaseSuccDeal()
    {
        LoadingView.Hide();

        GarvotroUtils.SetRemoveAdBought();

        OnNoAdsBtnClick();
    }

    void RemoveAdsReal()
    {
        Debug.Log("实际调用去广告方法");
        LoadingView.Show();
    }
}
