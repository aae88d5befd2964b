/*
 * Drives a step-numbered tutorial overlay. OnShow resumes the right step from PlayerSystem's
 * completion flags, and SetContent redraws the overlay for the current step. Steps 1 to 3 show
 * full-width text, and steps 2 and 3 close the panel after 4 seconds. Steps 4 to 6 point a bobbing
 * hand at the weapons, upgrade and change-weapon buttons. Steps advance through the PlayerSystem
 * step event, the button clicks and a delayed ShowChangeWeapon call, which all share the step
 * field and the single looping hand sequence.
 */
using DG.Tweening;
using ServerBase.Config;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class NoviceGuidePanel : UIPanelBehaviour
{
    Transform hand;
    Text title;
    RectTransform mask;
    Image background;
    Image weapons;
    Image weaponsImage;
    Text weaponsText;
    GameObject weaponsRedPoint;
    Text upgrade;
    GameObject upgradeConsume;
    ButtonEffect weaponsButton;
    ButtonEffect upgradeButton;
    ButtonEffect changeWeaponButton;

    /// <summary>
    /// The one looping hand tween. SetContent kills it before building another, so two hand
    /// animations never run at once.
    /// </summary>
    Sequence sequence;
    /// <summary>
    /// Current tutorial step, 0 until the panel is first shown. SetContent only has content for
    /// values 1 to 6; any other value just stops the hand loop.
    /// </summary>
    int step;
    float radian;
    /// <summary>
    /// Original local y of each button, captured in OnAwake and used as the anchor for the hand's
    /// bobbing path.
    /// </summary>
    float weaponsPositionY;
    float upgradePositionY;
    float changeWeaponPositionY;

    protected override void OnAwake()
    {
        hand = t.Find("Hand");
        title = t.Find("Title").GetComponent<Text>();
        mask = t.Find("Mask").GetComponent<RectTransform>();
        background = t.Find("Background").GetComponent<Image>();
        weapons = t.Find("WeaponsButton").GetComponent<Image>();
        weaponsImage = t.Find("WeaponsButton/Image").GetComponent<Image>();
        weaponsText = t.Find("WeaponsButton/Text").GetComponent<Text>();
        weaponsRedPoint = t.Find("WeaponsButton/RedPoint").gameObject;
        upgrade = t.Find("UpgradeButton/Text").GetComponent<Text>();
        upgradeConsume = t.Find("UpgradeConsume").gameObject;

        weaponsButton = t.Find("WeaponsButton").GetComponent<ButtonEffect>();
        weaponsButton.AddListener(OnWeaponsClick, false);
        weaponsPositionY = weaponsButton.transform.localPosition.y;

        upgradeButton = t.Find("UpgradeButton").GetComponent<ButtonEffect>();
        upgradeButton.AddListener(OnUpgradeClick, true);
        upgradePositionY = upgradeButton.transform.localPosition.y;

        changeWeaponButton = t.Find("ChangeWeaponButton").GetComponent<ButtonEffect>();
        changeWeaponButton.AddListener(OnChangeWeaponClick, true);
        changeWeaponPositionY = changeWeaponButton.transform.localPosition.y;
    }

    protected override void OnRegEvent()
    {
        PlayerSystem.EventNoviceGuideCompleteStep += PlayerSystemEventNoviceGuideCompleteStep;
    }

    protected override void OnUnregEvent()
    {
        PlayerSystem.EventNoviceGuideCompleteStep -= PlayerSystemEventNoviceGuideCompleteStep;
    }

    private void PlayerSystemEventNoviceGuideCompleteStep()
    {
        // Each completed-step event advances the step by one and redraws. For example, step 1
        // becomes 2, which calls PlayerSystem's monster refresh and schedules ClosePanel.
        step++;
        SetContent();
    }

    protected override void OnShow(params object[] args)
    {
        SystemLanguage language = PlayerSystem.Language;
        if (language == SystemLanguage.ChineseSimplified || language == SystemLanguage.ChineseTraditional)
        {
            weaponsText.text = Conf.LanguageReference[2].Chinese;
            upgrade.text = Conf.LanguageReference[12].Chinese;
        }
        else
        {
            weaponsText.text = Conf.LanguageReference[2].English;
            upgrade.text = Conf.LanguageReference[12].English;
        }

        // The resume step comes from the first incomplete stage. If the stage is not done, the
        // step starts at 1 only if no step is set yet. If the upgrade is not done, step 5 is kept
        // and anything else becomes 4. If the weapon change is not done, step 6 is kept and
        // anything else becomes 4. When all three are done, step is left unchanged.
        if (!PlayerSystem.IsCompleteNoviceGuideStage)
        {
            if (step == 0)
            {
                step = 1;
            }
        }
        else if (!PlayerSystem.IsCompleteNoviceGuideUpgradeWeapon)
        {
            // For example, reopening at step 5 keeps the upgrade prompt, while a leftover step 2
            // becomes 4 so the guide starts again from the weapons button.
            if (step != 5)
            {
                step = 4;
            }
        }
        else if (!PlayerSystem.IsCompleteNoviceGuideChangeWeapon)
        {
            if (step != 6)
            {
                step = 4;
            }
        }
        SetContent();
    }

    void SetContent()
    {
        // Stops the previous hand loop before any case builds a new one. Cases 2 and 3 build none,
        // so no hand tween runs there.
        sequence.Kill();
        switch (step)
        {
            case 1:
                {
                    // Each case repeats the Chinese or English choice for its own title entry.
                    SystemLanguage language = PlayerSystem.Language;
                    if (language == SystemLanguage.ChineseSimplified || language == SystemLanguage.ChineseTraditional)
                    {
                        title.text = Conf.LanguageReference[53].Chinese;
                    }
                    else
                    {
                        title.text = Conf.LanguageReference[53].English;
                    }
                    title.gameObject.SetActive(true);
                    title.transform.localPosition = new Vector3(0, 400, 0);
                    mask.gameObject.SetActive(true);
                    mask.localPosition = Vector3.zero;
                    // The mask is centered and stretched to a height of 2048 while keeping its
                    // width. Steps 2 and 3 and OnUpgradeClick use the same setup.
                    mask.sizeDelta = new Vector2(mask.sizeDelta.x, 2048);
                    weaponsButton.gameObject.SetActive(false);
                    upgradeButton.gameObject.SetActive(false);
                    upgradeConsume.gameObject.SetActive(false);
                    changeWeaponButton.gameObject.SetActive(false);
                    // The background stops catching raycasts in the text-only steps; steps 4 to 6
                    // turn it back on.
                    background.raycastTarget = false;

                    hand.gameObject.SetActive(true);
                    hand.localPosition = new Vector3(0, - 300, 0);
                    // The hand starts at y -300, rises to -200 in 0.5 s, slides to x -100 in 0.5
                    // s, then to x 100 in 1 s. SetLoops(-1) repeats this 2-second path
                    // indefinitely.
                    sequence = DOTween.Sequence();
                    Tweener tweener = hand.DOLocalMoveY(-200, 0.5f);
                    sequence.Append(tweener);
                    tweener = hand.DOLocalMoveX(-100, 0.5f);
                    sequence.Append(tweener);
                    tweener = hand.DOLocalMoveX(100, 1);
                    sequence.Append(tweener);
                    sequence.SetLoops(-1);
                    break;
                }
            case 2:
                {
                    SystemLanguage language = PlayerSystem.Language;
                    if (language == SystemLanguage.ChineseSimplified || language == SystemLanguage.ChineseTraditional)
                    {
                        title.text = Conf.LanguageReference[54].Chinese;
                    }
                    else
                    {
                        title.text = Conf.LanguageReference[54].English;
                    }
                    title.gameObject.SetActive(true);
                    title.transform.localPosition = new Vector3(0, 400, 0);
                    mask.gameObject.SetActive(true);
                    mask.sizeDelta = new Vector2(mask.sizeDelta.x, 2048);
                    mask.localPosition = Vector3.zero;
                    weaponsButton.gameObject.SetActive(false);
                    upgradeButton.gameObject.SetActive(false);
                    upgradeConsume.gameObject.SetActive(false);
                    changeWeaponButton.gameObject.SetActive(false);

                    hand.gameObject.SetActive(false);
                    background.raycastTarget = false;
                    PlayerSystem.OnRefreshNoviceGuideMonsters();
                    // ClosePanel runs 4 seconds later and sets IsCanNoviceGuideBossAction before
                    // closing; steps 2 and 3 both end this way.
                    Invoke("ClosePanel", 4);
                    break;
                }
            case 3:
                {
                    SystemLanguage language = PlayerSystem.Language;
                    if (language == SystemLanguage.ChineseSimplified || language == SystemLanguage.ChineseTraditional)
                    {
                        title.text = Conf.LanguageReference[55].Chinese;
                    }
                    else
                    {
                        title.text = Conf.LanguageReference[55].English;
                    }
                    title.gameObject.SetActive(true);
                    title.transform.localPosition = new Vector3(0, 400, 0);
                    background.raycastTarget = false;
                    mask.gameObject.SetActive(true);
                    mask.sizeDelta = new Vector2(mask.sizeDelta.x, 2048);
                    mask.localPosition = Vector3.zero;
                    // Unlike step 2, this step leaves the hand and the weapons button as they
                    // were.
                    upgradeButton.gameObject.SetActive(false);
                    upgradeConsume.gameObject.SetActive(false);
                    changeWeaponButton.gameObject.SetActive(false);

                    Invoke("ClosePanel", 4);
                    break;
                }
            case 4:
                {
                    mask.gameObject.SetActive(false);
                    background.raycastTarget = true;
                    weaponsButton.gameObject.SetActive(true);
                    upgradeButton.gameObject.SetActive(false);
                    upgradeConsume.gameObject.SetActive(false);
                    changeWeaponButton.gameObject.SetActive(false);
                    // Restyles the weapons button with its frame and depot sprites and white text
                    // before the hand points at it.
                    Global.SetSprite(weapons, "Main", "Frame1", true);
                    weaponsText.transform.localPosition = new Vector3(-240, weaponsPositionY, 0);
                    weaponsText.color = new Color(1, 1, 1, 1);
                    weaponsText.transform.localPosition = new Vector3(0, 44, 0);
                    Global.SetSprite(weaponsImage, "Main", "WeaponsDepot", true);
                    weaponsImage.transform.localPosition = new Vector3(0, -16, 0);
                    SystemLanguage language = PlayerSystem.Language;
                    if (language == SystemLanguage.ChineseSimplified || language == SystemLanguage.ChineseTraditional)
                    {
                        title.text = Conf.LanguageReference[56].Chinese;
                    }
                    else
                    {
                        title.text = Conf.LanguageReference[56].English;
                    }
                    title.gameObject.SetActive(true);
                    title.transform.localPosition = new Vector3(0, 200, 0);

                    hand.gameObject.SetActive(true);
                    // The hand bobs from 100 to 50 units below the button's original y over 1 s,
                    // looping. With the button at y -600, that is -700 to -650.
                    hand.transform.localPosition = new Vector3(weaponsButton.transform.localPosition.x, weaponsPositionY - 100, weapons.transform.localPosition.z);
                    sequence = DOTween.Sequence();
                    Tweener tweener = hand.DOLocalMoveY(weaponsPositionY - 50, 1);
                    sequence.Append(tweener);
                    sequence.SetLoops(-1);
                    break;
                }
            case 5:
                {
                    mask.gameObject.SetActive(false);
                    background.raycastTarget = true;
                    weaponsButton.gameObject.SetActive(false);
                    upgradeButton.gameObject.SetActive(true);
                    upgradeConsume.gameObject.SetActive(true);
                    changeWeaponButton.gameObject.SetActive(false);
                    SystemLanguage language = PlayerSystem.Language;
                    if (language == SystemLanguage.ChineseSimplified || language == SystemLanguage.ChineseTraditional)
                    {
                        title.text = Conf.LanguageReference[57].Chinese;
                    }
                    else
                    {
                        title.text = Conf.LanguageReference[57].English;
                    }
                    title.gameObject.SetActive(true);
                    title.transform.localPosition = new Vector3(0, 200, 0);

                    hand.gameObject.SetActive(true);
                    // Same bobbing pattern as step 4, anchored on the upgrade button's original y.
                    hand.transform.localPosition = new Vector3(upgradeButton.transform.localPosition.x, upgradePositionY - 100, upgradeButton.transform.localPosition.z);
                    sequence = DOTween.Sequence();
                    Tweener tweener = hand.DOLocalMoveY(upgradePositionY - 50, 1);
                    sequence.Append(tweener);
                    sequence.SetLoops(-1);
                    break;
                }
            case 6:
                {
                    mask.gameObject.SetActive(false);
                    background.raycastTarget = true;
                    weaponsButton.gameObject.SetActive(false);
                    upgradeButton.gameObject.SetActive(false);
                    upgradeConsume.gameObject.SetActive(false);
                    changeWeaponButton.gameObject.SetActive(true);
                    SystemLanguage language = PlayerSystem.Language;
                    if (language == SystemLanguage.ChineseSimplified || language == SystemLanguage.ChineseTraditional)
                    {
                        title.text = Conf.LanguageReference[58].Chinese;
                    }
                    else
                    {
                        title.text = Conf.LanguageReference[58].English;
                    }
                    title.gameObject.SetActive(true);
                    title.transform.localPosition = new Vector3(0, 200, 0);

                    hand.gameObject.SetActive(true);
                    // Same pattern again, anchored on the change-weapon button's original y.
                    hand.transform.localPosition = new Vector3(changeWeaponButton.transform.localPosition.x, changeWeaponPositionY - 100, changeWeaponButton.transform.localPosition.z);
                    sequence = DOTween.Sequence();
                    Tweener tweener = hand.DOLocalMoveY(changeWeaponPositionY - 50, 1);
                    sequence.Append(tweener);
                    sequence.SetLoops(-1);
                    break;
                }
        }
    }

    private void ClosePanel()
    {
        // The flag is set before the panel closes, so it is already true once the panel is gone.
        PlayerSystem.IsCanNoviceGuideBossAction = true;
        UIManager.ClosePanel<NoviceGuidePanel>();
    }

    protected override void OnUpdate()
    {
        radian += Time.deltaTime;
        // The red point's scale oscillates around the basic scale by up to plus or minus the delta
        // scale, at Define.RedPointSpeed radians per second.
        float scale = Mathf.Sin(radian * Define.RedPointSpeed);
        weaponsRedPoint.transform.localScale = Vector3.one * Define.RedPointBasicScale + new Vector3(scale, scale, scale) * Define.RedPointDeltaScale;

        float value = Mathf.Abs(Mathf.Sin(radian));
        // The absolute sine keeps the upgrade button's scale between 0.9 and 1.0. At a radian of
        // π/2 the scale is 1.0, and at 0 or π it is 0.9, giving one pulse every π seconds.
        upgradeButton.transform.localScale = Vector3.one * 0.9f + new Vector3(value, value, value) * 0.1f;
    }

    void OnWeaponsClick()
    {
        // Only records the next step: 5 while the upgrade lesson is pending, 6 otherwise. The
        // overlay is not redrawn until SetContent runs again.
        if (!PlayerSystem.IsCompleteNoviceGuideUpgradeWeapon)
        {
            step = 5;
        }
        else
        {
            step = 6;
        }
        PlayerSystem.OnNoviceGuideClickWeaponsButton();
    }

    void OnUpgradeClick()
    {
        // Saves upgrade completion before notifying PlayerSystem. It then clears the prompt and
        // shows the tall mask while ShowChangeWeapon waits 1 second.
        PlayerSystem.SetIsCompleteNoviceGuideUpgradeWeapon(true);
        PlayerSystem.OnNoviceGuideClickUpgradeWeaponButton();
        upgradeButton.gameObject.SetActive(false);
        hand.gameObject.SetActive(false);
        title.gameObject.SetActive(false);
        mask.gameObject.SetActive(true);
        mask.localPosition = Vector3.zero;
        mask.sizeDelta = new Vector2(mask.sizeDelta.x, 2048);
        Invoke("ShowChangeWeapon", 1);
    }

    private void ShowChangeWeapon()
    {
        // Moves to step 6 only if the weapon change is still pending; otherwise SetContent redraws
        // whatever step is current.
        if (!PlayerSystem.IsCompleteNoviceGuideChangeWeapon)
        {
            step = 6;
        }
        SetContent();
    }

    void OnChangeWeaponClick()
    {
        // Completion is saved and the panel closed before PlayerSystem is notified of the click.
        PlayerSystem.SetIsCompleteNoviceGuideChangeWeapon(true);
        UIManager.ClosePanel<NoviceGuidePanel>();
        PlayerSystem.OnNoviceGuideClickChangeWeaponButton();
    }
}
