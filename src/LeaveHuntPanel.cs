/*
 * Confirmation dialog for leaving the hunt. OnShow fills its three texts in Chinese or English.
 * Yes stops the sword skill sound, clears IsRotate, logs the quit event and loads the Main scene.
 * No only closes the dialog.
 */
using ServerBase.Config;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LeaveHuntPanel : UIPanelBehaviour
{
    private Text content;

    private Text yes;

    private Text no;

    protected override void OnAwake()
    {
        content = t.Find("Content").GetComponent<Text>();
        yes = t.Find("YesButton/Text").GetComponent<Text>();
        no = t.Find("NoButton/Text").GetComponent<Text>();
        t.Find("YesButton").GetComponent<ButtonEffect>().AddListener(OnYesClick);
        t.Find("NoButton").GetComponent<ButtonEffect>().AddListener(OnNoClick);
    }

    /// <summary>
    /// 刷新
    /// </summary>
    protected override void OnShow(params object[] args)
    {
        switch (PlayerSystem.Language)
        {
            case SystemLanguage.Chinese:
            case SystemLanguage.ChineseSimplified:
                content.text = Conf.LanguageReference[50].Chinese;
                yes.text = Conf.LanguageReference[51].Chinese;
                no.text = Conf.LanguageReference[52].Chinese;
                break;

            default:
                content.text = Conf.LanguageReference[50].English;
                yes.text = Conf.LanguageReference[51].English;
                no.text = Conf.LanguageReference[52].English;
                break;
        }
    }

    /// <summary>
    /// 点击退出猎杀界面
    /// </summary>
    private void OnYesClick()
    {
        // The sword skill sound is stopped by name before the scene change.
        AudioManager.GetInstance().SoundStop("PlayerSwordSkill");
        PlayerSystem.IsRotate = false;
        SDKManager.GetInstance().SetAnalytics("Level_Qui");
        // Loading in the default single mode replaces the current battle scene.
        SceneManager.LoadScene("Main");
    }

    /// <summary>
    /// 点击取消退出
    /// </summary>
    private void OnNoClick()
    {
        UIManager.ClosePanel<LeaveHuntPanel>();
    }
}
