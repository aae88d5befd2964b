/*
 * Shows a retry popup that pauses the game and closes itself after a countdown. Show pauses time
 * through TimeScaler and creates the prefab, guarded by the static open flag. Hide resumes time
 * and destroys the popup. Start records the real start time, and Update drains the progress bar
 * until OrangeLogicManager's auto-close time has passed.
 */
using System;
using DG.Tweening;
using Garvotro.GameLogic;
using UnityEngine;
using UnityEngine.UI;
using UnityGame.Ads;
using UnityGame.Utility;

public class RetryCountView : MonoBehaviour
{
    public Button rewardBtn;
    public Button closeBtn;

    public Text tipsText;

    public Image progressImg;
    
    private static RectTransform s_retryCountView = null;

    private static Action s_callback = null;

    private static bool isOpening = false;

    private static float autoCloseTime = 5;

    private static float realPassedTime2Startup = 0;

    void Start()
    {
        realPassedTime2Startup = Time.realtimeSinceStartup;

        progressImg.fillAmount = 1;
    }

    public static void Show(Action _rewardAction)
    {
        if (isOpening)
        {
            return;
        }

        TimeScaler.Pause();

        s_retryCountView = Instantiate(Resources.Load<RectTransform>("Garvotro/RetryCountView"));
        s_retryCountView.localScale = Vector3.one;
        isOpening = true;
        s_callback = _rewardAction;
    }

    public static void Hide()
    {
        TimeScaler.Resume();

        if (null != s_retryCountView)
        {
            s_retryCountView.gameObject.SetActive(false);
            Destroy(s_retryCountView.gameObject);
        }

        isOpening = false;
    }

    public static bool IsOpening()
    {
        return isOpening;
    }

    public void OnCloseClick()
    {
        Debug.Log("on close click");
        Hide();
    }

    public void OnRewardClick()
    {
        Debug.Log("On Reward click");
    }

    void Update()
    {
        if (s_retryCountView == null)
        {
            return;
        }

        // Unscaled real time keeps the countdown independent of the game's time scale.
        float passTime = Time.realtimeSinceStartup - realPassedTime2Startup;

        // With an auto-close time of 5, after 2 seconds the fill is 1 - 2/5 = 0.6, and it reaches
        // 0 as the popup hides.
        progressImg.fillAmount = 1 - passTime / OrangeLogicManager.Instance.AutoCloseRetryTime;

        if (passTime >= OrangeLogicManager.Instance.AutoCloseRetryTime)
        {
            Hide();
        }
    }

    void OnDestroy()
    {
        // 状态标志
        isOpening = false;
        Debug.Log("窗口销毁:" + isOpening);
    }
}
