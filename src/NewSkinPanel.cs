/*
 * Offers a skin as a reward. OnShow reads the item ID from args[0], spawns a preview camera and
 * the skin model near y 1500, and sets the localized texts. OnUpdate spins two shine images,
 * reveals the give-up button after a delay and lets a one-finger drag turn the model. Taking the
 * skin goes through a reward ad whose completion callback unlocks and selects it. Giving up skips
 * that step. Either way, the panel then opens the settlement panel and closes itself.
 */
using DG.Tweening;
using ServerBase.Config;
using System;
using UnityEngine;
using UnityEngine.UI;
using com.valvito.LightGame;

public class NewSkinPanel : UIPanelBehaviour
{
    Transform shineSmall;
    Transform shineBig;
    float speed = 7f;
    Text title;
    Text getIt;
    Text giveUp;
    ButtonEffect getItButton;
    ButtonEffect giveUpButton;

    GameObject player;
    float time;
    int skinID;
    /// <summary>
    /// Seconds accumulated by OnUpdate that drive the shine angles; OnShow does not reset it.
    /// </summary>
    float radian;

    protected override void OnAwake()
    {
        shineSmall = t.Find("ShineSmall");
        shineBig = t.Find("ShineBig");

        title = t.Find("Title").GetComponent<Text>();
        getIt = t.Find("GetItButton/Text").GetComponent<Text>();
        giveUp = t.Find("GiveUpButton/Text").GetComponent<Text>();

        getItButton = t.Find("GetItButton").GetComponent<ButtonEffect>();
        getItButton.AddListener(OnGetItClick, true);

        giveUpButton = t.Find("GiveUpButton").GetComponent<ButtonEffect>();
        giveUpButton.AddListener(OnGiveUpClick, true);
    }

    protected override void OnShow(params object[] args)
    {
        time = 0;
        // The give-up option stays hidden until OnUpdate has counted Define.ShowButtonTime seconds
        // from this reset.
        giveUpButton.gameObject.SetActive(false);
        skinID = Convert.ToInt32(args[0]);
        ItemReference reference = GlobalConfig.GetItemReference(skinID);

        SetLanguage();
        GarvotroAnalyticsManager.Instance.LogEventToken("");

        GameObject camera = Resources.Load<GameObject>("Prefabs/Camera/SkinCamera");
        camera = Instantiate(camera);
        camera.name = "SkinCamera";
        camera.transform.position = new Vector3(0, 1500F, 0);

        GameObject obj = Resources.Load<GameObject>("Prefabs/Models/" + reference.Model);
        player = Instantiate(obj);
        player.name = reference.Model;
        // The model sits 0.8 below the camera's height of 1500 and 2 units along z, turned 180
        // degrees about Y.
        player.transform.position = new Vector3(0F, 1499.2F, 2);
        player.transform.localEulerAngles = new Vector3(0, -180F, 0);
        player.gameObject.AddComponent<SkinPlayer>();
    }

    void SetLanguage()
    {
        SystemLanguage language = PlayerSystem.Language;
        // Both Chinese variants use the Chinese column; every other language falls back to
        // English.
        if (language == SystemLanguage.ChineseSimplified || language == SystemLanguage.ChineseTraditional)
        {
            title.text = Conf.LanguageReference[45].Chinese;
            getIt.text = Conf.LanguageReference[46].Chinese;
            giveUp.text = Conf.LanguageReference[24].Chinese;
        }
        else
        {
            title.text = Conf.LanguageReference[45].English;
            getIt.text = Conf.LanguageReference[46].English;
            giveUp.text = Conf.LanguageReference[24].English;
        }
    }

    protected override void OnRegEvent()
    {
    }

    protected override void OnUnregEvent()
    {
    }

    private void LightgameChannal_adCallBack(ADEventArgs au)
    {
        if (au.type != ADType.Video || au.code != ADCode.CloseWithSucceed)
        {
            return;
        }
        if (PlayerSystem.RewardType != Define.RewardType.NewSkinPanelGetSkin)
        {
            return;
        }
        PlayerSystem.RewardType = Define.RewardType.None;
        OnWatchVideoFinished();
    }

    protected override void OnUpdate()
    {
        time += Time.deltaTime;
        // The activeSelf check makes the activation happen once instead of every frame.
        if (time >= Define.ShowButtonTime && !giveUpButton.gameObject.activeSelf)
        {
            giveUpButton.gameObject.SetActive(true);
        }

        radian += Time.deltaTime;
        // The angle in degrees grows by speed per second. After 2 s the small shine is at 14 and
        // the big one at -14, so they counter-rotate.
        float rotationAmount = radian * speed;
        shineSmall.localEulerAngles = new Vector3(0, 0, 1) * rotationAmount;

        float rotationAmount2 = -radian * speed;
        shineBig.localEulerAngles = new Vector3(0, 0, 1) * rotationAmount2;

        if (player == null)
        {
            return;
        }

        if (Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Moved)
            {
                Vector2 touchDeltaPosition = Input.GetTouch(0).deltaPosition;
                // A horizontal drag turns the model about Y at 0.3 degrees per pixel, so a
                // 100-pixel drag to the right turns it -30 degrees.
                player.transform.Rotate(0, -touchDeltaPosition.x * 0.3f, 0);
            }
        }
    }

    void OnGetItClick()
    {
        // Nothing is granted here; the unlock happens only when the ad manager invokes
        // OnWatchVideoFinished.
        GarvotroManager.Instance.PlayRewardAd("Newskin", OnWatchVideoFinished);
    }

    private void OnWatchVideoFinished()
    {
        GarvotroAnalyticsManager.Instance.LogEventToken("");

        ItemReference reference = GlobalConfig.GetItemReference(skinID);
        // Marks the skin as owned, makes it the selected skin, then logs an analytics event with
        // the item ID appended.
        PlayerSystem.SetSkin(reference.ID, true);
        PlayerSystem.SelectSkin = reference.ID;
        PlayerSystem.SetSelectSkin(PlayerSystem.SelectSkin);
        SDKManager.GetInstance().SetAnalytics("Get_Skin" + reference.ID);
        UIManager.ShowPanel<SettlementPanel>(false);
        UIManager.ClosePanel<NewSkinPanel>();
    }

    void OnGiveUpClick()
    {
        UIManager.ShowPanel<SettlementPanel>(false);
        UIManager.ClosePanel<NewSkinPanel>();
    }
}
