/*
 * Offers a skin in exchange for watching a reward ad after a level. OnShow takes the first id from
 * the comma-separated PlayerSystem.GetSkinIndex, spawns that item's model under the panel camera
 * with an idle animator, and sets PlayerSystem.IsSkinUI. Both buttons remove that id from the list
 * and move on to SettlementPanel, but only the ad path grants and selects the skin. OnUnregEvent
 * destroys the spawned model and clears the flag.
 */
using DG.Tweening;
using ServerBase.Config;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class GetSkinAdvPanel : UIPanelBehaviour
{
    private Text Txt_Title;

    private RawImage RawImg_Skin;

    private Text Txt_Adv;

    private Text Txt_No;

    private ButtonEffect Btn_Adv;

    private ButtonEffect Btn_No;

    private Transform SkinParent;

    /// <summary>
    /// Pulse settings for the ad button: the scale swings from 1 to 1.2, and because the code takes
    /// the absolute sine of radian * 2, it peaks every π/2, about 1.57 s.
    /// </summary>
    private float doubleRewardScaleSpeed = 2f;

    private float doubleRewardScale = 0.2f;

    private float radian;

    private GameObject skin;

    private int skinId;

    private RuntimeAnimatorController animatorController;

    protected override void OnAwake()
    {
        Txt_Title = t.Find("Txt_Title").GetComponent<Text>();

        Btn_Adv = t.Find("Btn_Adv").GetComponent<ButtonEffect>();
        Btn_No = t.Find("Btn_No").GetComponent<ButtonEffect>();
        Txt_Adv = t.Find("Btn_Adv/Txt_Adv").GetComponent<Text>();
        Txt_No = t.Find("Btn_No/Txt_No").GetComponent<Text>();
        SkinParent = this.t.Find("Camera/SkinParent");
        RawImg_Skin = t.Find("RawImg_Skin").GetComponent<RawImage>();

        Btn_Adv.AddListener(OnClickAdv);
        Btn_No.AddListener(OnClickNo);
        animatorController = Resources.Load<RuntimeAnimatorController>("AnimatorControllers/PlayerIdleAnimatorController");
    }

    protected override void OnShow(params object[] args)
    {
        GarvotroManager.Instance.ImpressionLogEventByGarvotro("Levelskin");
        PlayerSystem.IsSkinUI = true;
        SetLanguage();
        SetContent();
    }

    /// <summary>
    /// 设置内容
    /// </summary>
    private void SetContent()
    {
        // The list must start with a numeric id, because int.Parse throws on anything else.
        string[] str = PlayerSystem.GetSkinIndex.Split(',');
        skinId = int.Parse(str[0]);
        ItemReference reference = GlobalConfig.GetItemReference(skinId);
        skin = Resources.Load<GameObject>("Prefabs/Models/" + reference.Model);
        // These settings are applied to the loaded prefab before Instantiate, so the spawned copy
        // gets the idle controller, no root motion and a MainPlayer component.
        Animator animator = skin.GetComponent<Animator>();
        animator.runtimeAnimatorController = animatorController;
        animator.applyRootMotion = false;
        if (skin.GetComponent<MainPlayer>() == null)
        {
            skin.AddComponent<MainPlayer>();
        }
        // skin now refers to the instance, so the Destroy in OnUnregEvent removes the spawned copy
        // and not the prefab.
        skin = Object.Instantiate(skin, SkinParent);
        skin.transform.localPosition = Vector3.zero;
        skin.transform.localRotation = Quaternion.identity;
        // Layers are stored on each GameObject and are not inherited, so every transform in the
        // model is moved to the Skin layer one by one.
        Transform[] attchTransforms = skin.GetComponentsInChildren<Transform>();
        foreach (Transform item in attchTransforms)
        {
            item.gameObject.layer = LayerMask.NameToLayer("Skin");
        }
    }

    /// <summary>
    /// 设置多语言
    /// </summary>
    private void SetLanguage()
    {
        switch (PlayerSystem.Language)
        {
            case SystemLanguage.Chinese:
            case SystemLanguage.ChineseSimplified:
                Txt_Title.text = Conf.LanguageReference[63].Chinese;
                Txt_Adv.text = Conf.LanguageReference[64].Chinese;
                Txt_No.text = Conf.LanguageReference[65].Chinese;
                break;

            default:
                Txt_Title.text = Conf.LanguageReference[63].English;
                Txt_Adv.text = Conf.LanguageReference[64].English;
                Txt_No.text = Conf.LanguageReference[65].English;
                break;
        }
    }

    protected override void OnRegEvent()
    {
    }

    protected override void OnUnregEvent()
    {
        // Removes the model spawned in SetContent; without this, each show would add another model
        // under SkinParent.
        Destroy(skin);
        PlayerSystem.IsSkinUI = false;
    }

    /// <summary>
    /// 绘制
    /// </summary>
    protected override void OnUpdate()
    {
        // Example: at radian 0.5, sin(1) × 0.2 ≈ 0.168, so the button is drawn at about 1.17 times
        // its size.
        radian += Time.deltaTime;
        float scale = Mathf.Sin(radian * doubleRewardScaleSpeed) * doubleRewardScale;
        Btn_Adv.transform.localScale = Vector3.one + Vector3.one * Mathf.Abs(scale);
    }

    /// <summary>
    /// 点击观看视频领取皮肤
    /// </summary>
    private void OnClickAdv()
    {
        //观看视频
        GarvotroManager.Instance.PlayRewardAd("Levelskin", OnWatchVideoFinished);
    }

    /// <summary>
    /// 观看视频完成
    /// </summary>
    private void OnWatchVideoFinished()
    {
        GarvotroAnalyticsManager.Instance.LogEventToken("");
        // The skin is granted, refreshed and selected before the panel switch; RefreshGetSkin then
        // drops the id so the same offer is not made again.
        PlayerSystem.SetSkin(skinId, true);
        PlayerSystem.OnRefreshSkin();
        PlayerSystem.SetSelectSkin(skinId);
        UIManager.ClosePanel<GetSkinAdvPanel>();
        UIManager.ShowPanel<SettlementPanel>(true);
        RefreshGetSkin();
    }

    /// <summary>
    /// 点击取消领取皮肤
    /// </summary>
    private void OnClickNo()
    {
        // Declining still removes the id, so a skin refused here is not offered again.
        RefreshGetSkin();
        UIManager.ClosePanel<GetSkinAdvPanel>();
        UIManager.ShowPanel<SettlementPanel>(true);
    }

    /// <summary>
    /// 刷新已经领取过皮肤
    /// </summary>
    private void RefreshGetSkin()
    {
        // Every entry equal to skinId is removed. Example: "12,7,12" with skinId 12 becomes "7",
        // and removing the last id leaves an empty string.
        string[] str = PlayerSystem.GetSkinIndex.Split(',');
        List<int> list = new List<int>();
        for (int i = 0; i < str.Length; i++)
        {
            int id = int.Parse(str[i]);
            if (id != skinId)
            {
                list.Add(id);
            }
        }
        StringBuilder builder = new StringBuilder();
        for (int i = 0; i < list.Count; i++)
        {
            if (i > 0)
            {
                builder.Append(string.Format(",{0}", list[i]));
            }
            else
            {
                builder.Append(list[i]);
            }
        }
        PlayerSystem.SetGetSkinIndex(builder.ToString());
    }
}
