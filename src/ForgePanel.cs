/*
 * Shows and performs one weapon's grade upgrade. OnShow reads the weapon id from args[0], and
 * SetContent fills currencies and the current grade's attack, crit, interval and special values
 * and spawns 3D preview models; when a higher grade exists it also fills the next-grade column and
 * model, otherwise it hides them. OnConfirmClick checks the two item costs in the current grade's
 * row, raises the stored grade, spends the items, rebuilds the view, plays a particle effect and
 * closes the panel. weaponGradeReference is the state shared between display and confirm.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using ServerBase.Config;

public class ForgePanel : UIPanelBehaviour
{
    private Text diamond;

    private Image fragmentImage;
    private Text fragment;
    private Text gold;

    
    private GameObject weaponArrow;

    private Text damageName;
    private Text currentDamage;
    private GameObject damageArrow;
    private Text nextDamage;

    private Text criticalName;
    private Text currentCritical;
    private GameObject criticalArrow;
    private Text nextCritical;

    private Text fireRateName;
    private Text currentFireRate;
    private GameObject fireRateArrow;
    private Text nextFireRate;

    private Image specialIcon;
    private Text specialName;
    private Text currentSpecial;
    private GameObject specialArrow;
    private Text nextSpecial;

    private Text confirm;
    private Text cancel;

    /// <summary>
    /// Row for the owned grade; SetContent replaces it, and OnConfirmClick charges the Item1 and
    /// Item2 costs it holds.
    /// </summary>
    private WeaponGradeReference weaponGradeReference;

    /// <summary>
    /// Created on the first upgrade and reused afterwards.
    /// </summary>
    private GameObject upgradeEffect;
    /// <summary>
    /// The containers are made once and kept; currentWeapon and nextWeapon are holders under them,
    /// replaced on each SetContent.
    /// </summary>
    private GameObject currentWeapons;
    private GameObject currentWeapon;
    private GameObject nextWeapons;
    private GameObject nextWeapon;
    private int weaponID;


    protected override void OnAwake()
    {
        diamond = t.Find("Diamond/Text").GetComponent<Text>();
        fragmentImage = t.Find("Fragment/Image").GetComponent<Image>();
        fragment = t.Find("Fragment/Text").GetComponent<Text>();
        gold = t.Find("Gold/Text").GetComponent<Text>();

        weaponArrow = t.Find("WeaponArrow").gameObject;

        damageName = t.Find("Damage/Name").GetComponent<Text>();
        currentDamage = t.Find("Damage/Current").GetComponent<Text>();
        damageArrow = t.Find("Damage/Arrow").gameObject;
        nextDamage = t.Find("Damage/Next").GetComponent<Text>();

        criticalName = t.Find("Critical/Name").GetComponent<Text>();
        currentCritical = t.Find("Critical/Current").GetComponent<Text>();
        criticalArrow = t.Find("Critical/Arrow").gameObject;
        nextCritical = t.Find("Critical/Next").GetComponent<Text>();

        fireRateName = t.Find("FireRate/Name").GetComponent<Text>();
        currentFireRate = t.Find("FireRate/Current").GetComponent<Text>();
        fireRateArrow = t.Find("FireRate/Arrow").gameObject;
        nextFireRate = t.Find("FireRate/Next").GetComponent<Text>();

        specialIcon = t.Find("Special/Icon").GetComponent<Image>();
        specialName = t.Find("Special/Name").GetComponent<Text>();
        currentSpecial = t.Find("Special/Current").GetComponent<Text>();
        specialArrow = t.Find("Special/Arrow").gameObject;
        nextSpecial = t.Find("Special/Next").GetComponent<Text>();

        confirm = t.Find("ConfirmButton/Text").GetComponent<Text>();
        cancel = t.Find("CancelButton/Text").GetComponent<Text>();

        t.Find("ConfirmButton").GetComponent<ButtonEffect>().AddListener(OnConfirmClick, true);
        t.Find("CancelButton").GetComponent<ButtonEffect>().AddListener(OnCancelClick, true);
    }

    protected override void OnShow(params object[] args)
    {
        // Convert.ToInt32 accepts a boxed int or a numeric string; a null argument becomes 0.
        weaponID = Convert.ToInt32(args[0]);
        SetContent();
    }

    private void SetContent()
    {
        diamond.text = PlayerSystem.Diamond.ToString();
        gold.text = PlayerSystem.Gold.ToString();

        // Grades act as 0-based indexes: grade is compared with the grade list's count below and
        // appended to prefab names.
        int grade = PlayerSystem.GetWeaponGrade(weaponID);
        weaponGradeReference = GlobalConfig.GetWeaponGradeReference(weaponID, grade);

        currentDamage.text = weaponGradeReference.Attack.ToString();
        // CritRate is shown divided by 10, e.g. 150 reads 15%.
        currentCritical.text = weaponGradeReference.CritRate / 10 + "%";
        currentFireRate.text = weaponGradeReference.AttackInterval.ToString();

        WeaponReference weaponReference = GlobalConfig.GetWeaponReference(weaponID);
        // Dart reuses the bow icon and Sword values get an s suffix; any other weapon type keeps
        // the icon and text left from the previous show.
        switch (weaponReference.WeaponType)
        {
            case Define.WeaponType.Bow:
                Global.SetSprite(specialIcon, "Forge", "BowArrowRain", false);
                currentSpecial.text = weaponGradeReference.Special.ToString();
                break;
            case Define.WeaponType.Sword:
                Global.SetSprite(specialIcon, "Forge", "SwordWhirlwind", false);
                currentSpecial.text = weaponGradeReference.Special + "s";
                break;
            case Define.WeaponType.Dart:
                Global.SetSprite(specialIcon, "Forge", "BowArrowRain", false);
                currentSpecial.text = weaponGradeReference.Special.ToString();
                break;
        }

        List<WeaponGradeReference> weaponGardeReferences = GlobalConfig.GetWeaponGradeList(weaponID);
        // The preview containers sit far off at x = -1500 and x = 1500, away from each other and
        // the scene.
        if(currentWeapons == null)
        {
            GameObject perfab = Resources.Load<GameObject>("Prefabs/Models/CurrentWeapons");
            currentWeapons = Instantiate(perfab);
            currentWeapons.name = "CurrentWeapons";
            currentWeapons.transform.localPosition = new Vector3(-1500, 0, 1500);
        }

        // Destroy takes effect at the end of the frame, so the old and new holders coexist until
        // then.
        Destroy(currentWeapon);
        currentWeapon = null;
        currentWeapon = new GameObject("CurrentWeapon");
        currentWeapon.transform.SetParent(currentWeapons.transform);
        currentWeapon.transform.localPosition = Vector3.zero;
        currentWeapon.transform.localEulerAngles = Vector3.zero;

        // Only ids 1 and 2 get a fragment count and a model; prefabs are named by grade, e.g.
        // grade 2 loads Prefabs/Models/Bow2, and a missing prefab makes Instantiate throw.
        switch (weaponID)
        {
            case 1:
                fragment.text = PlayerSystem.BowFragment.ToString();
                Global.SetSprite(fragmentImage, "Item", "Bow", false);
                GameObject bowPerfab = Resources.Load<GameObject>("Prefabs/Models/Bow" + grade);
                bowPerfab = Instantiate(bowPerfab);
                bowPerfab.name = "Bow" + grade;
                bowPerfab.transform.SetParent(currentWeapon.transform);
                bowPerfab.transform.localPosition = new Vector3(1, 0f, 0f);
                bowPerfab.transform.localEulerAngles = Vector3.zero;
                break;
            case 2:
                fragment.text = PlayerSystem.SwordFragment.ToString();
                Global.SetSprite(fragmentImage, "Item", "Sword", false);
                GameObject swordPerfab = Resources.Load<GameObject>("Prefabs/Models/Sword" + grade);
                swordPerfab = Instantiate(swordPerfab);
                swordPerfab.name = "Sword" + grade;
                swordPerfab.transform.SetParent(currentWeapon.transform);
                swordPerfab.transform.localEulerAngles = Vector3.zero;
                // The grade-0 sword uses its own offset and a 70x scale; later grades use unit
                // scale at x = 1.
                if(grade == 0)
                {
                    swordPerfab.transform.localPosition = Vector3.right + new Vector3(0, -0.5f, 0);
                    swordPerfab.transform.localScale = Vector3.one * 70;
                }
                else
                {
                    swordPerfab.transform.localPosition = new Vector3(1, 0f, 0f);
                    swordPerfab.transform.localScale = Vector3.one;

                }
                break;
        }

        // A higher grade exists only while grade is below the last index: with five rows (grades 0
        // to 4), grade 3 previews 4 and grade 4 hides the next column.
        if(grade < weaponGardeReferences.Count - 1)
        {
            weaponArrow.gameObject.SetActive(true);
            damageArrow.gameObject.SetActive(true);
            nextDamage.gameObject.SetActive(true);
            criticalArrow.gameObject.SetActive(true);
            nextCritical.gameObject.SetActive(true);
            fireRateArrow.gameObject.SetActive(true);
            nextFireRate.gameObject.SetActive(true);
            specialArrow.gameObject.SetActive(true);
            nextSpecial.gameObject.SetActive(true);
            // From here grade means the next grade, for both the stats and the model prefab.
            grade += 1;

            WeaponGradeReference nextWeaponGradeReference = GlobalConfig.GetWeaponGradeReference(weaponID, grade);
            nextDamage.text = nextWeaponGradeReference.Attack.ToString();
            nextCritical.text = nextWeaponGradeReference.CritRate / 10 + "%";
            nextFireRate.text = nextWeaponGradeReference.AttackInterval.ToString();
            switch (weaponReference.WeaponType)
            {
                case Define.WeaponType.Bow:
                case Define.WeaponType.Dart:
                    nextSpecial.text = nextWeaponGradeReference.Special.ToString();
                    break;
                case Define.WeaponType.Sword:
                    nextSpecial.text = nextWeaponGradeReference.Special + "s";
                    break;
            }

            if(nextWeapons == null)
            {
                GameObject perfab = Resources.Load<GameObject>("Prefabs/Models/NextWeapons");
                nextWeapons = Instantiate(perfab);
                nextWeapons.name = "NextWeapons";
                nextWeapons.transform.localPosition = new Vector3(1500, 0, 1500);
            }

            Destroy(nextWeapon);
            nextWeapon = null;
            nextWeapon = new GameObject("CurrentWeapon");
            nextWeapon.transform.SetParent(nextWeapons.transform);
            nextWeapon.transform.localPosition = Vector3.zero;
            nextWeapon.transform.localEulerAngles = Vector3.zero;
            switch (weaponID)
            {
                case 1:
                    GameObject bowPerfab = Resources.Load<GameObject>("Prefabs/Models/Bow" + grade);
                    bowPerfab = Instantiate(bowPerfab);
                    bowPerfab.name = "Bow" + grade;
                    bowPerfab.transform.SetParent(nextWeapon.transform);
                    // Next models sit at x = -1 in their container, mirroring the +1 offset of
                    // current models.
                    bowPerfab.transform.localPosition = new Vector3(-1, 0, 0);
                    bowPerfab.transform.localEulerAngles = Vector3.zero;
                    break;
                case 2:
                    GameObject swordPerfab = Resources.Load<GameObject>("Prefabs/Models/Sword" + grade);
                    swordPerfab = Instantiate(swordPerfab);
                    swordPerfab.name = "Sword" + grade;
                    swordPerfab.transform.SetParent(nextWeapon.transform);
                    swordPerfab.transform.localEulerAngles = Vector3.zero;
                    if (grade == 0)
                    {
                        swordPerfab.transform.localPosition = new Vector3(-1.5f, -0.5f, 0);
                        swordPerfab.transform.localScale = Vector3.one * 70;
                    }
                    else
                    {
                        swordPerfab.transform.localPosition = new Vector3(-1, 0, 0);
                        swordPerfab.transform.localScale = Vector3.one;

                    }
                    break;
            }
        }
        else
        {
            weaponArrow.gameObject.SetActive(false);
            damageArrow.gameObject.SetActive(false);
            nextDamage.gameObject.SetActive(false);
            criticalArrow.gameObject.SetActive(false);
            nextCritical.gameObject.SetActive(false);
            fireRateArrow.gameObject.SetActive(false);
            nextFireRate.gameObject.SetActive(false);
            specialArrow.gameObject.SetActive(false);
            nextSpecial.gameObject.SetActive(false);
            // At max grade the next model is removed but the NextWeapons container stays.
            Destroy(nextWeapon);
        }

        // Labels are set on every refresh, so a language change shows on the next open or upgrade.
        SetLanguage();
    }

    private void SetLanguage()
    {
        SystemLanguage language = PlayerSystem.Language;
        // Both Chinese variants use the Chinese column; every other language falls back to
        // English.
        switch (language)
        {
            case SystemLanguage.ChineseSimplified:
            case SystemLanguage.ChineseTraditional:
                damageName.text = Conf.LanguageReference[10].Chinese;
                criticalName.text = Conf.LanguageReference[11].Chinese;
                fireRateName.text = Conf.LanguageReference[25].Chinese;
                specialName.text = Conf.LanguageReference[26].Chinese;
                confirm.text = Conf.LanguageReference[27].Chinese;
                cancel.text = Conf.LanguageReference[28].Chinese;
                break;
            default:
                damageName.text = Conf.LanguageReference[10].English;
                criticalName.text = Conf.LanguageReference[11].English;
                fireRateName.text = Conf.LanguageReference[25].English;
                specialName.text = Conf.LanguageReference[26].English;
                confirm.text = Conf.LanguageReference[27].English;
                cancel.text = Conf.LanguageReference[28].English;
                break;
        }
    }

    private void OnConfirmClick()
    {
        // Both costs come from the current grade's row and are checked separately; a shortfall
        // returns with nothing spent and no message.
        int itemID = weaponGradeReference.Item1;
        int count = weaponGradeReference.Item1Count;
        ItemReference itemReference = GlobalConfig.GetItemReference(itemID);
        if(! GetIsItemEnough(itemReference.ItemType, count)){
            return;
        }

        itemID = weaponGradeReference.Item2;
        count = weaponGradeReference.Item2Count;
        itemReference = GlobalConfig.GetItemReference(itemID);
        if (!GetIsItemEnough(itemReference.ItemType, count))
        {
            return;
        }

        // At the last grade the checks above still run, but nothing is spent or changed.
        int grade = PlayerSystem.GetWeaponGrade(weaponID);
        List<WeaponGradeReference> weaponGardeReferences = GlobalConfig.GetWeaponGradeList(weaponID);
        if (grade < weaponGardeReferences.Count - 1)
        {
            grade += 1;
            // Items must be spent before SetContent, because SetContent replaces
            // weaponGradeReference with the new grade's row and its costs.
            PlayerSystem.SetWeaponGrade(weaponID, grade);
            ConsumeItem(weaponGradeReference.Item1, weaponGradeReference.Item1Count);
            ConsumeItem(weaponGradeReference.Item2, weaponGradeReference.Item2Count);
            PlayerSystem.OnRefreshWeapon();
            SetContent();
            PlayerSystem.OnRefreshWeaponsRedPoint();
            // The effect is built once at a fixed world position; the root and its Dust, Glow and
            // Sparks children replay on each upgrade.
            if (upgradeEffect == null)
            {
                upgradeEffect = Resources.Load<GameObject>("Prefabs/Effects/Upgrade");
                upgradeEffect = Instantiate(upgradeEffect);
                upgradeEffect.transform.position = new Vector3(0, 1, 14.7f);
                upgradeEffect.transform.localEulerAngles = new Vector3(-90, -90, 90);
                upgradeEffect.transform.localScale = new Vector3(1.4f, 1.4f, 1.4f);
            }
            upgradeEffect.GetComponent<ParticleSystem>().Play();
            upgradeEffect.transform.Find("Dust").GetComponent<ParticleSystem>().Play();
            upgradeEffect.transform.Find("Glow").GetComponent<ParticleSystem>().Play();
            upgradeEffect.transform.Find("Sparks").GetComponent<ParticleSystem>().Play();
            AudioManager.GetInstance().SoundPlay("Upgrade", false);
            
            PlayerSystem.OnRefreshWeaponPanel();
            // grade is the new grade here, e.g. raising weapon 1 from 2 to 3 logs
            // ClickWeapon_1_Forge_3.
            SDKManager.GetInstance().SetAnalytics("ClickWeapon_" + weaponID + "_Forge_" + grade);
            GarvotroAnalyticsManager.Instance.LogEventByGarvotro("Main", "click", "Forge");

            UIManager.ClosePanel<ForgePanel>();
        }
    }

    /// <summary>
    /// Maps item type to a balance: 2 gold, 5 diamonds, 3 bow fragments, 4 sword fragments; any
    /// other type counts as not enough and blocks the upgrade.
    /// </summary>
    private bool GetIsItemEnough(int itemType, int count)
    {
        bool isEnough = false;
        switch (itemType)
        {
            case 2:
                isEnough = PlayerSystem.Gold >= count;
                break;
            case 5:
                isEnough = PlayerSystem.Diamond >= count;
                break;
            case 3:
                isEnough = PlayerSystem.BowFragment >= count;
                break;
            case 4:
                isEnough = PlayerSystem.SwordFragment >= count;
                break;
        }
        return isEnough;
    }

    /// <summary>
    /// Subtracts, then passes the new total to the matching setter; an unknown type spends nothing,
    /// and the balance check is left to GetIsItemEnough.
    /// </summary>
    private void ConsumeItem(int itemID, int count)
    {
        ItemReference itemReference = GlobalConfig.GetItemReference(itemID);
        switch (itemReference.ItemType)
        {
            case 2:
                PlayerSystem.Gold -= count;
                PlayerSystem.SetGold(PlayerSystem.Gold);
                break;
            case 5:
                PlayerSystem.Diamond -= count;
                PlayerSystem.SetDiamond(PlayerSystem.Diamond);
                break;
            case 3:
                PlayerSystem.BowFragment -= count;
                PlayerSystem.SetBowFragment(PlayerSystem.BowFragment);
                break;
            case 4:
                PlayerSystem.SwordFragment -= count;
                PlayerSystem.SetSwordFragment(PlayerSystem.SwordFragment);
                break;
        }
    }
    
    private void OnCancelClick()
    {
        // Closes without changing grade or items.
        UIManager.ClosePanel<ForgePanel>();
    }
}
