/*
 * Drives a weapon screen that shows one of two weapons (ID 1 is the bow, 2 the sword) with its
 * stats, upgrade and forge costs, the player's currency counts and a rotatable 3D model. OnAwake
 * caches child widgets by path and wires the buttons, and OnStart picks the equipped weapon.
 * SetContent rebuilds the display from PlayerSystem and GlobalConfig whenever the weapon, level or
 * grade changes or the refresh event fires. Upgrading spends resources here and raises the damage
 * level, while forging only checks resources and opens ForgePanel. OnUpdate rotates the model by
 * touch and pulses the buttons that SetContent marked as affordable.
 */
using DG.Tweening;
using ServerBase;
using ServerBase.Config;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// Two weapon IDs are kept apart: the weaponID field is the one being displayed, while
/// PlayerSystem.WeaponID is the equipped one, and they can differ after the arrow handlers run. The
/// index field picks which of the four cost slots SetConsume fills next and must be 0 when
/// SetContent starts.
/// </summary>
public class WeaponPanel : UIPanelBehaviour
{
	/// <summary>
	/// 宝石
	/// </summary>
	Text diamond;
	/// <summary>
	/// 碎片图片
	/// </summary>
	Image fragmentImage;
	/// <summary>
	/// 碎片
	/// </summary>
	Text fragment;
	/// <summary>
	/// 金币
	/// </summary>
	Text gold;
	/// <summary>
	/// 名称
	/// </summary>
	Text name;
	/// <summary>
	/// 等级
	/// </summary>
	Text level;
	/// <summary>
	/// 星级图片
	/// </summary>
	List<Image> stars = new List<Image>();
	/// <summary>
	/// 武器选择指示图片
	/// </summary>
	List<Image> points = new List<Image>();
	/// <summary>
	/// 弓图片
	/// </summary>
	Image bow;
	/// <summary>
	/// 剑图片
	/// </summary>
	Image sword;
	/// <summary>
	/// 攻击力名称
	/// </summary>
	Text damageName;
	/// <summary>
	/// 攻击力数值
	/// </summary>
	Text damageValue;
	/// <summary>
	/// 攻击力进度条
	/// </summary>
	Slider damageSlider;
	/// <summary>
	/// 暴击名称
	/// </summary>
	Text criticalName;
	/// <summary>
	/// 暴击率
	/// </summary>
	Text criticalPercent;

	/// <summary>
	/// 升级资源需求文本
	/// </summary>
	Text upgradeConsumeText;
	/// <summary>
	/// 升级资源1图片
	/// </summary>
	Image upgradeConsume0Image;
	/// <summary>
	/// 升级资源1文本
	/// </summary>
	Text upgradeConsume0Text;
	/// <summary>
	/// 升级资源2图片
	/// </summary>
	Image upgradeConsume1Image;
	/// <summary>
	/// 升级资源2文本
	/// </summary>
	Text upgradeConsume1Text;

	/// <summary>
	/// 打造资源需求文本
	/// </summary>
	Text forgeConsumeText;
	/// <summary>
	/// 打造资源1图片
	/// </summary>
	Image forgeConsume0Image;
	/// <summary>
	/// 打造资源1文本
	/// </summary>
	Text forgeConsume0Text;
	/// <summary>
	/// 打造资源2图片
	/// </summary>
	Image forgeConsume1Image;
	/// <summary>
	/// 打造资源2文本
	/// </summary>
	Text forgeConsume1Text;

	/// <summary>
	/// 升级文本
	/// </summary>
	Text upgradeText;
	/// <summary>
	/// 打造文本
	/// </summary>
	Text forgeText;

	/// <summary>
	/// 升级按钮图片
	/// </summary>
	Image upgradeImage;
	/// <summary>
	/// 打造按钮图片
	/// </summary>
	Image forgeImage;

	/// <summary>
	/// 3D物体
	/// </summary>
	GameObject weapons;
	/// <summary>
	/// 武器
	/// </summary>
	GameObject weapon;
	/// <summary>
	/// 升级特效
	/// </summary>
	GameObject upgradeEffect;
	/// <summary>
	/// 升级按钮效果
	/// </summary>
	ButtonEffect upgradeButton;
	/// <summary>
	/// 旋转速度
	/// </summary>
	float speed = 2.0f;

	/// <summary>
	/// 武器等级参考
	/// </summary>
	WeaponLevelReference weaponLevelReference;
	/// <summary>
	/// 武器阶级参考
	/// </summary>
	WeaponGradeReference weaponGradeReference;
	/// <summary>
	/// 武器ID
	/// </summary>
	int weaponID;
	/// <summary>
	/// 消耗显示序号
	/// </summary>
	int index;
	/// <summary>
	/// 是否显示升级特效
	/// </summary>
	bool isShowUpgradeEffect;
	/// <summary>
	/// 是否显示打造特效
	/// </summary>
	bool isShowForgeEffect;
	/// <summary>
	/// 升级弧度
	/// </summary>
	float upgradeRadian;
	/// <summary>
	/// 打造弧度
	/// </summary>
	float forgeRadian;

	/// <summary>
	/// Resolves every widget by its hierarchy path under t, so renaming a child in the prefab
	/// breaks the lookup here; this must run before SetContent, which writes to all of these
	/// references.
	/// </summary>
	protected override void OnAwake()
	{
		diamond = t.Find("Diamond/Text").GetComponent<Text>();
		fragmentImage = t.Find("Fragment/Image").GetComponent<Image>();
		fragment = t.Find("Fragment/Text").GetComponent<Text>();
		gold = t.Find("Gold/Text").GetComponent<Text>();
		name = t.Find("Name").GetComponent<Text>();
		level = t.Find("Level").GetComponent<Text>();
		// Exactly four star images named 0 to 3 are expected; SetContent lights as many of them as
		// the weapon grade.
		for (int i = 0; i < 4; i++) {
			Image image = t.Find("Stars/" + i).GetComponent<Image>();
			stars.Add(image);
		}
		// The two selection markers are hidden here and never re-shown in this class, although
		// SetContent still swaps their sprites.
		for (int i = 0; i < 2; i++){
			Image image = t.Find("Points/" + i).GetComponent<Image>();
			image.gameObject.SetActive(false);
			points.Add(image);
		}

		bow = t.Find("ChangeWeaponButton/Bow").GetComponent<Image>();
		sword = t.Find("ChangeWeaponButton/Sword").GetComponent<Image>();
		damageName = t.Find("Damage/Name").GetComponent<Text>();
		damageValue = t.Find("Damage/Value").GetComponent<Text>();
		damageSlider = t.Find("Damage/Slider").GetComponent<Slider>();
		criticalName = t.Find("Critical/Name").GetComponent<Text>();
		criticalPercent = t.Find("Critical/Percent").GetComponent<Text>();

		upgradeConsumeText = t.Find("UpgradeConsume/Text").GetComponent<Text>();
		upgradeConsume0Image = t.Find("UpgradeConsume/Consume0").GetComponent<Image>();
		upgradeConsume0Text = t.Find("UpgradeConsume/Consume0/Text").GetComponent<Text>();
		upgradeConsume1Image = t.Find("UpgradeConsume/Consume1").GetComponent<Image>();
		upgradeConsume1Text = t.Find("UpgradeConsume/Consume1/Text").GetComponent<Text>();

		forgeConsumeText = t.Find("ForgeConsume/Text").GetComponent<Text>();
		forgeConsume0Image = t.Find("ForgeConsume/Consume0").GetComponent<Image>();
		forgeConsume0Text = t.Find("ForgeConsume/Consume0/Text").GetComponent<Text>();
		forgeConsume1Image = t.Find("ForgeConsume/Consume1").GetComponent<Image>();
		forgeConsume1Text = t.Find("ForgeConsume/Consume1/Text").GetComponent<Text>();

		upgradeText = t.Find("UpgradeButton/Text").GetComponent<Text>();
		forgeText = t.Find("ForgeButton/Text").GetComponent<Text>();

		upgradeImage = t.Find("UpgradeButton").GetComponent<Image>();
		forgeImage = t.Find("ForgeButton").GetComponent<Image>();

		// The arrow listeners stay attached even though the buttons are hidden, so re-enabling
		// those objects brings back their toggle behaviour.
		ButtonEffect leftButton = t.Find("ArrowLeftButton").GetComponent<ButtonEffect>();
		leftButton.AddListener(OnArrowLeftClick, true);
		leftButton.gameObject.SetActive(false);//页面中的箭头和切换武器按钮的作用是一样的，去除箭头的功能
		ButtonEffect rightButton = t.Find("ArrowRightButton").GetComponent<ButtonEffect>();
		rightButton.AddListener(OnArrowRightClick, true);
		rightButton.gameObject.SetActive(false);

		t.Find("ChangeWeaponButton").GetComponent<ButtonEffect>().AddListener(OnChangeWeaponClick, true);

		// The upgrade button is kept in a field because SetContent and the novice guide handler
		// switch its visibility.
		upgradeButton = t.Find("UpgradeButton").GetComponent<ButtonEffect>();
		upgradeButton.AddListener(OnUpgradeClick, true);
		t.Find("ForgeButton").GetComponent<ButtonEffect>().AddListener(OnForgeClick, true);
	}

	/// <summary>
	/// Subscribes to static PlayerSystem events; OnUnregEvent removes the same three handlers, so
	/// each add has a matching remove.
	/// </summary>
	protected override void OnRegEvent()
	{
		PlayerSystem.EventRefreshWeaponPanel += PlayerSystem_EventRefreshWeaponPanel;
		PlayerSystem.EventNoviceGuideClickUpgradeWeaponButton += PlayerSystem_EventNoviceGuideClickUpgradeWeaponButton;
		PlayerSystem.EventNoviceGuideClickChangeWeaponButton += PlayerSystem_EventNoviceGuideClickChangeWeaponButton;
	}

	protected override void OnUnregEvent()
	{
		PlayerSystem.EventRefreshWeaponPanel -= PlayerSystem_EventRefreshWeaponPanel;
		PlayerSystem.EventNoviceGuideClickUpgradeWeaponButton -= PlayerSystem_EventNoviceGuideClickUpgradeWeaponButton;
		PlayerSystem.EventNoviceGuideClickChangeWeaponButton -= PlayerSystem_EventNoviceGuideClickChangeWeaponButton;
	}

	void PlayerSystem_EventRefreshWeaponPanel()
	{
		SetContent();
	}

	/// <summary>
	/// The guide makes the upgrade button visible before simulating a click, because SetContent
	/// hides it until the guide step is marked complete.
	/// </summary>
	void PlayerSystem_EventNoviceGuideClickUpgradeWeaponButton()
	{
		upgradeButton.gameObject.SetActive(true);
		OnUpgradeClick();
	}

	void PlayerSystem_EventNoviceGuideClickChangeWeaponButton()
	{
		OnChangeWeaponClick();
	}

	/// <summary>
	/// Starts on the equipped weapon and builds the display once; the coroutine finishes at once.
	/// </summary>
	protected override System.Collections.IEnumerator OnStart()
	{
		weaponID = PlayerSystem.WeaponID;
		SetContent();
		yield break;
	}

	/// <summary>
	/// A horizontal drag of the first touch spins the model about Y: a 100-pixel move to the right
	/// turns it by -30 degrees.
	/// </summary>
	protected override void OnUpdate()
	{
		if (weapon != null && Input.touchCount > 0)
		{
			Touch touch = Input.GetTouch(0);
			if (touch.phase == TouchPhase.Moved)
			{
				Vector2 vector2 = touch.deltaPosition;
				weapon.transform.Rotate(0, -vector2.x * 0.3f, 0);
			}
		}

		// Scale pulses as 0.9 + 0.1 * |sin t|, so it stays between 0.9 and 1.0 and repeats every
		// pi seconds; at t = 1.57 s it reaches 1.0. SetContent resets the scale to 1 when it
		// clears the flag.
		if (isShowUpgradeEffect)
		{
			upgradeRadian += Time.deltaTime;
			float p = Mathf.Abs(Mathf.Sin(upgradeRadian));
			upgradeImage.transform.localScale = Vector3.one * 0.9f + new Vector3(p, p, p) * 0.1f;
		}

		if (isShowForgeEffect)
		{
			forgeRadian += Time.deltaTime;
			float p = Mathf.Abs(Mathf.Sin(forgeRadian));
			forgeImage.transform.localScale = Vector3.one * 0.9f + new Vector3(p, p, p) * 0.1f;
		}
	}

	/// <summary>
	/// Rebuilds the panel for the displayed weaponID: currencies, stars, stats, cost slots, 3D
	/// model, button states and localized labels. It reads the damage level and grade fresh from
	/// PlayerSystem and stores the matching level and grade entries, which OnUpgradeClick and
	/// OnForgeClick later use for costs.
	/// </summary>
	void SetContent()
	{
		diamond.text = PlayerSystem.Diamond.ToString();
		gold.text = PlayerSystem.Gold.ToString();
		// The damage level is read without a weapon ID, while the grade below is looked up per
		// weapon.
		int damageLevel = PlayerSystem.GetDamageLevel();
		weaponLevelReference = GlobalConfig.GetWeaponLevelReference(weaponID, damageLevel);
		int grade = PlayerSystem.GetWeaponGrade(weaponID);
		weaponGradeReference = GlobalConfig.GetWeaponGradeReference(weaponID, grade);

		//设置阶级
		for (int i = 0; i < stars.Count; i++)
		{
			// Lights the first grade stars: grade 2 gives Star, Star, StarDark, StarDark.
			Global.SetSprite(stars[i], "Weapon", i < grade ? "Star" : "StarDark");
		}

		// The shown attack and crit are the sums of the level entry and the grade entry.
		damageValue.text = (weaponLevelReference.Attack + weaponGradeReference.Attack).ToString();
		// The sum is cast to float before dividing, so the bar fills in proportion: 300 over 800 +
		// 200 gives 0.3.
		damageSlider.value = (float)(weaponLevelReference.Attack + weaponGradeReference.Attack) / (GlobalConfig.GetWeaponLevelAttack() + GlobalConfig.GetWeaponGradeAttack());
		// The summed crit value is divided by 10 for display, so a sum of 150 shows as 15%.
		criticalPercent.text = (weaponLevelReference.CritRate + weaponGradeReference.CritRate) / 10 + "%";

		List<WeaponLevelReference> weaponLevelReferenceList = GlobalConfig.GetWeaponLevelList(weaponID);
		// With 10 level entries, levels 0 to 9 show the two cost slots and level 10 shows the text
		// instead.
		if (damageLevel < weaponLevelReferenceList.Count)
		{
			upgradeConsume0Image.gameObject.SetActive(true);
			upgradeConsume0Text.gameObject.SetActive(true);
			upgradeConsume1Image.gameObject.SetActive(true);
			upgradeConsume1Text.gameObject.SetActive(true);
			upgradeConsumeText.gameObject.SetActive(false);
			// These two calls fill slots 0 and 1, which relies on index being 0 here; the reset
			// after the forge block makes sure of that on every later call.
			SetConsume(weaponLevelReference.Item1, weaponLevelReference.Item1Count);
			SetConsume(weaponLevelReference.Item2, weaponLevelReference.Item2Count);
		}
		else
		{
			upgradeConsume0Image.gameObject.SetActive(false);
			upgradeConsume0Text.gameObject.SetActive(false);
			upgradeConsume1Image.gameObject.SetActive(false);
			upgradeConsume1Text.gameObject.SetActive(false);
			upgradeConsumeText.gameObject.SetActive(true);
			switch (PlayerSystem.Language)
			{
				case SystemLanguage.Chinese:
				case SystemLanguage.ChineseSimplified:
					upgradeConsumeText.text = Conf.LanguageReference[15].Chinese;//最高等级
					break;
				default:
					upgradeConsumeText.text = Conf.LanguageReference[15].English;
					break;
			}
		}

		List<WeaponGradeReference> weaponGradeReferenceList = GlobalConfig.GetWeaponGradeList(weaponID);
		// With 4 grade entries, grades 0 to 2 show forge costs and grade 3, the last entry, shows
		// the text instead.
		if (grade < weaponGradeReferenceList.Count - 1)
		{
			forgeConsume0Image.gameObject.SetActive(true);
			forgeConsume0Text.gameObject.SetActive(true);
			forgeConsume1Image.gameObject.SetActive(true);
			forgeConsume1Text.gameObject.SetActive(true);
			forgeConsumeText.gameObject.SetActive(false);
			// Jumps to slot 2 so the next two calls fill the forge slots rather than the upgrade
			// ones.
			index = 2;
			SetConsume(weaponGradeReference.Item1, weaponGradeReference.Item1Count);
			SetConsume(weaponGradeReference.Item2, weaponGradeReference.Item2Count);
		}
		else
		{
			forgeConsume0Image.gameObject.SetActive(false);
			forgeConsume0Text.gameObject.SetActive(false);
			forgeConsume1Image.gameObject.SetActive(false);
			forgeConsume1Text.gameObject.SetActive(false);
			forgeConsumeText.gameObject.SetActive(true);
			switch (PlayerSystem.Language)
			{
				case SystemLanguage.Chinese:
				case SystemLanguage.ChineseSimplified:
					forgeConsumeText.text = Conf.LanguageReference[16].Chinese;
					break;
				default:
					forgeConsumeText.text = Conf.LanguageReference[16].English;
					break;
			}
		}

		// Resets the slot counter so the next SetContent starts again at the first upgrade slot.
		index = 0;

		// The Weapons container is instantiated once at z = 1500 and reused; only its Weapon child
		// is rebuilt on each refresh.
		if (weapons == null)
		{
			GameObject prefab = Resources.Load<GameObject>("Prefabs/Models/Weapons");
			weapons = UnityEngine.Object.Instantiate<GameObject>(prefab);
			weapons.name = "Weapons";
			weapons.transform.localPosition = new Vector3(0, 0, 1500);
		}

		// The previous model root is destroyed and a new empty root is made, so the new model
		// starts unrotated and any touch rotation is dropped.
		UnityEngine.Object.Destroy(weapon);
		weapon = null;
		weapon = new GameObject("Weapon");
		weapon.transform.SetParent(weapons.transform);
		weapon.transform.localPosition = Vector3.zero;
		weapon.transform.localEulerAngles = Vector3.zero;
		switch (weaponID)
		{
			case 1:
				fragment.text = PlayerSystem.BowFragment.ToString();
				Global.SetSprite(fragmentImage, "Item", "Bow");
				Global.SetSprite(points[0], "Weapon", "Selected");
				Global.SetSprite(points[1], "Weapon", "Unselected");

				// The prefab name ends in the grade, so each grade from 0 up needs its own Bow
				// prefab under Resources.
				GameObject bow = UnityEngine.Object.Instantiate<GameObject>(Resources.Load<GameObject>("Prefabs/Models/Bow" + grade));
				bow.name = "Bow" + grade;
				bow.transform.SetParent(weapon.transform);
				bow.transform.localPosition = Vector3.zero;
				bow.transform.localEulerAngles = new Vector3(0, 0, -45);
				break;
			case 2:
				fragment.text = PlayerSystem.SwordFragment.ToString();
				Global.SetSprite(fragmentImage, "Item", "Sword");
				Global.SetSprite(points[0], "Weapon", "Unselected");
				Global.SetSprite(points[1], "Weapon", "Selected");

				GameObject sword = Resources.Load<GameObject>("Prefabs/Models/Sword" + grade);
				sword = UnityEngine.Object.Instantiate<GameObject>(sword);
				sword.name = "Sword" + grade;
				sword.transform.SetParent(weapon.transform);
				sword.transform.localEulerAngles = new Vector3(0, 0, -45);
				// Only the grade 0 sword prefab is offset and scaled by 70; higher grades sit at
				// the origin with scale 1.
				if (grade == 0)
				{
					sword.transform.localPosition = new Vector3(-0.5f, -0.5f, 0);
					sword.transform.localScale = Vector3.one * 70;
				}
				else
				{
					sword.transform.localPosition = Vector3.zero;
					sword.transform.localScale = Vector3.one;
				}
				break;
		}

		// Uses the equipped weapon, not the displayed one; here bow and sword are the Image fields
		// of the switch button, not the model objects created in the switch above.
		switch (PlayerSystem.WeaponID)
		{
			case 1:
				Global.SetSprite(bow, "Weapon", "Bow");
				Global.SetSprite(sword, "Weapon", "SwordDark");
				break;
			case 2:
				Global.SetSprite(bow, "Weapon", "BowDark");
				Global.SetSprite(sword, "Weapon", "Sword");
				break;
		}

		//判断资源数量是否足够
		int itemID = weaponLevelReference.Item1;
		// Both upgrade costs are checked again here to decide how the button looks, apart from the
		// slot colours SetConsume sets.
		int itemCount = weaponLevelReference.Item1Count;
		ItemReference itemReference = GlobalConfig.GetItemReference(itemID);
		bool k = GetIsItemEnough(itemReference.ItemType, itemCount);

		itemID = weaponLevelReference.Item2;
		itemCount = weaponLevelReference.Item2Count;
		itemReference = GlobalConfig.GetItemReference(itemID);
		bool m = GetIsItemEnough(itemReference.ItemType, itemCount);

		// The upgrade button is active and pulsing only when both costs are affordable and
		// damageLevel is below Count - 1; otherwise it gets the Gray material and its scale is
		// reset.
		if (k && m && damageLevel < weaponLevelReferenceList.Count - 1)
		{
			upgradeImage.material = null;
			isShowUpgradeEffect = true;
		}
		else
		{
			Material material = Resources.Load<Material>("Materials/Gray");
			upgradeImage.material = material;
			isShowUpgradeEffect = false;
			upgradeImage.transform.localScale = Vector3.one;
		}

		itemID = weaponGradeReference.Item1;
		itemCount = weaponGradeReference.Item1Count;
		itemReference = GlobalConfig.GetItemReference(itemID);
		bool h = GetIsItemEnough(itemReference.ItemType, itemCount);

		itemID = weaponGradeReference.Item2;
		itemCount = weaponGradeReference.Item2Count;
		itemReference = GlobalConfig.GetItemReference(itemID);
		bool n = GetIsItemEnough(itemReference.ItemType, itemCount);

		// Forging follows the same rule, using the grade costs and the grade list.
		if (h && n && grade < weaponGradeReferenceList.Count - 1)
		{
			forgeImage.material = null;
			isShowForgeEffect = true;
		}
		else
		{
			Material material = Resources.Load<Material>("Materials/Gray");
			forgeImage.material = material;
			isShowForgeEffect = false;
			forgeImage.transform.localScale = Vector3.one;
		}

		// Keeps the upgrade button hidden until the upgrade-weapon guide step is complete, whether
		// or not the costs are affordable.
		upgradeButton.gameObject.SetActive(PlayerSystem.IsCompleteNoviceGuideUpgradeWeapon);

		// Labels are set last, so the level text shows the values this call has just read.
		SetLanguage();
	}

	/// <summary>
	/// Fills the cost slot chosen by index (0 and 1 for upgrade, 2 and 3 for forge) with the item
	/// icon and an x-count, colours it by affordability, then advances index; an index above 3 is
	/// only advanced.
	/// </summary>
	void SetConsume(int itemID, int count)
	{
		ItemReference itemReference = GlobalConfig.GetItemReference(itemID);
		switch (index)
		{
			case 0:
				Global.SetSprite(upgradeConsume0Image, "Item", itemReference.Icon);
				upgradeConsume0Text.text = "x" + count;
				SetColor(upgradeConsume0Text, itemReference.ItemType, count);
				break;
			case 1:
				Global.SetSprite(upgradeConsume1Image, "Item", itemReference.Icon);
				upgradeConsume1Text.text = "x" + count;
				SetColor(upgradeConsume1Text, itemReference.ItemType, count);
				break;
			case 2:
				Global.SetSprite(forgeConsume0Image, "Item", itemReference.Icon);
				forgeConsume0Text.text = "x" + count;
				SetColor(forgeConsume0Text, itemReference.ItemType, count);
				break;
			case 3:
				Global.SetSprite(forgeConsume1Image, "Item", itemReference.Icon);
				forgeConsume1Text.text = "x" + count;
				SetColor(forgeConsume1Text, itemReference.ItemType, count);
				break;
		}
		index++;
	}

	/// <summary>
	/// Turns the count white when the matching balance covers it and red otherwise; any other item
	/// type keeps its current colour.
	/// </summary>
	void SetColor(Text text, int itemType, int count)
	{
		switch (itemType)
		{
			case 2://金币
				text.color = PlayerSystem.Gold >= count ? new Color(1, 1, 1) : new Color(1, 0, 0);
				break;
			case 5://宝石
				text.color = PlayerSystem.Diamond >= count ? new Color(1, 1, 1) : new Color(1, 0, 0);
				break;
			case 3://弓碎片
				text.color = PlayerSystem.BowFragment >= count ? new Color(1, 1, 1) : new Color(1, 0, 0);
				break;
			case 4://剑碎片
				text.color = PlayerSystem.SwordFragment >= count ? new Color(1, 1, 1) : new Color(1, 0, 0);
				break;
		}
	}

	/// <summary>
	/// Chinese and ChineseSimplified get the Chinese strings and every other language gets the
	/// English ones. The level label is the prefix text followed by, for example, 3/10 for damage
	/// level 3 with 10 level entries.
	/// </summary>
	void SetLanguage()
	{
		WeaponReference weaponReference = GlobalConfig.GetWeaponReference(weaponID);
		switch (PlayerSystem.Language)
		{
			case SystemLanguage.Chinese:
			case SystemLanguage.ChineseSimplified:
				name.text = weaponReference.ChineseName;
				level.text = Conf.LanguageReference[9].Chinese + PlayerSystem.GetDamageLevel() + "/" + GlobalConfig.GetWeaponLevelList(weaponID).Count;
				damageName.text = Conf.LanguageReference[10].Chinese;
				criticalName.text = Conf.LanguageReference[11].Chinese;//暴击率
				upgradeText.text = Conf.LanguageReference[12].Chinese;
				forgeText.text = Conf.LanguageReference[13].Chinese;
				break;
			default:
				name.text = weaponReference.EnglishName;
				level.text = Conf.LanguageReference[9].English + PlayerSystem.GetDamageLevel() + "/" + GlobalConfig.GetWeaponLevelList(weaponID).Count;
				damageName.text = Conf.LanguageReference[10].English;
				criticalName.text = Conf.LanguageReference[11].English;//暴击率
				upgradeText.text = Conf.LanguageReference[12].English;
				forgeText.text = Conf.LanguageReference[13].English;
				break;
		}
	}

	/// <summary>
	/// Switches only the displayed weapon between 1 and 2 without equipping it; any other ID is
	/// left as it is before the refresh.
	/// </summary>
	void OnArrowLeftClick()
	{
		switch (weaponID)
		{
			case 1:
				weaponID = 2;
				break;
			case 2:
				weaponID = 1;
				break;
		}
		SetContent();
	}

	void OnArrowRightClick()
	{
		switch (weaponID)
		{
			case 1:
				weaponID = 2;
				break;
			case 2:
				weaponID = 1;
				break;
		}
		SetContent();
	}

	/// <summary>
	/// Switches away from the equipped weapon, not the displayed one, so both IDs end up equal. It
	/// then saves the choice, refreshes this panel, raises the weapon refresh and logs the click to
	/// both analytics services.
	/// </summary>
	void OnChangeWeaponClick()
	{
		switch (PlayerSystem.WeaponID)
		{
			case 1:
				weaponID = 2;
				PlayerSystem.WeaponID = 2;
				break;
			case 2:
				weaponID = 1;
				PlayerSystem.WeaponID = 1;
				break;
		}

		// If WeaponID was neither 1 nor 2, the unchanged displayed ID is the one saved.
		PlayerSystem.SetWeaponID(weaponID);
		SetContent();

		PlayerSystem.OnRefreshWeapon();
		SDKManager.GetInstance().SetAnalytics("ClickSwitch");
		GarvotroAnalyticsManager.Instance.LogEventByGarvotro("Main", "click", "Switch", "");
	}

	/// <summary>
	/// Both upgrade costs must be affordable; otherwise the click returns without changing
	/// anything.
	/// </summary>
	void OnUpgradeClick()
	{
		int itemID = weaponLevelReference.Item1;
		int itemCount = weaponLevelReference.Item1Count;
		ItemReference itemReference = GlobalConfig.GetItemReference(itemID);

		if (!GetIsItemEnough(itemReference.ItemType, itemCount))
		{
			return;
		}

		itemID = weaponLevelReference.Item2;
		itemCount = weaponLevelReference.Item2Count;
		itemReference = GlobalConfig.GetItemReference(itemID);

		if (!GetIsItemEnough(itemReference.ItemType, itemCount))
		{
			return;
		}

		// The level is raised and saved before any resources are spent.
		int damageLevel = PlayerSystem.GetDamageLevel();
		List<WeaponLevelReference> weaponLevelReferenceList = GlobalConfig.GetWeaponLevelList(weaponID);
		if (damageLevel < weaponLevelReferenceList.Count)
		{
			damageLevel++;
			PlayerSystem.SetDamageLevel(damageLevel);

			// These costs come from weaponLevelReference, which still holds the old level's entry
			// because SetContent has not run yet; calling SetContent first would charge the next
			// level's price.
			ConsumeItem(weaponLevelReference.Item1, weaponLevelReference.Item1Count);
			ConsumeItem(weaponLevelReference.Item2, weaponLevelReference.Item2Count);

			// Refreshes after spending so balances, colours and button states show the new totals.
			SetContent();

			PlayerSystem.OnRefreshWeaponsRedPoint();

			// The effect object is created once at a fixed world position and replayed on later
			// upgrades; it needs child systems named Dust, Glow and Sparks.
			if (upgradeEffect == null)
			{
				upgradeEffect = Resources.Load<GameObject>("Prefabs/Effects/Upgrade");
				upgradeEffect = UnityEngine.Object.Instantiate<GameObject>(upgradeEffect);
				upgradeEffect.transform.position = new Vector3(0, 1, 14.7f);
				upgradeEffect.transform.localEulerAngles = new Vector3(-90, -90, 90);
				upgradeEffect.transform.localScale = new Vector3(1.4f, 1.4f, 1.4f);
			}
			upgradeEffect.GetComponent<ParticleSystem>().Play();
			upgradeEffect.transform.Find("Dust").GetComponent<ParticleSystem>().Play();
			upgradeEffect.transform.Find("Glow").GetComponent<ParticleSystem>().Play();
			upgradeEffect.transform.Find("Sparks").GetComponent<ParticleSystem>().Play();

			AudioManager.GetInstance().SoundPlay("Upgrade", false);
			// The analytics key includes the weapon ID and the new level, for example
			// ClickWeapon_1_Upgrade_4.
			SDKManager.GetInstance().SetAnalytics("ClickWeapon_" + weaponID + "_Upgrade_" + damageLevel);//攻击力升级
			PlayerSystem.SetDailyMission(7);
			GarvotroAnalyticsManager.Instance.LogEventByGarvotro("Main", "click", "Upgrade", "");
		}
	}

	/// <summary>
	/// Forging spends nothing here: after the same two affordability checks it opens ForgePanel
	/// with the weapon ID, but only while a higher grade entry exists.
	/// </summary>
	void OnForgeClick()
	{
		int itemID = weaponGradeReference.Item1;
		int itemCount = weaponGradeReference.Item1Count;
		ItemReference itemReference = GlobalConfig.GetItemReference(itemID);

		if (!GetIsItemEnough(itemReference.ItemType, itemCount))
		{
			return;
		}

		itemID = weaponGradeReference.Item2;
		itemCount = weaponGradeReference.Item2Count;
		itemReference = GlobalConfig.GetItemReference(itemID);

		if (!GetIsItemEnough(itemReference.ItemType, itemCount))
		{
			return;
		}

		int grade = PlayerSystem.GetWeaponGrade(weaponID);
		List<WeaponGradeReference> weaponGradeReferenceList = GlobalConfig.GetWeaponGradeList(weaponID);
		if (grade < weaponGradeReferenceList.Count - 1)
		{
			UIManager.ShowPanel<ForgePanel>(weaponID);
		}
	}

	/// <summary>
	/// Returns false for any item type other than the four handled here.
	/// </summary>
	bool GetIsItemEnough(int itemType, int count)
	{
		bool flag = false;
		switch (itemType)
		{
			case 2://金币
				flag = PlayerSystem.Gold >= count;
				break;
			case 5://宝石
				flag = PlayerSystem.Diamond >= count;
				break;
			case 3://弓碎片
				flag = PlayerSystem.BowFragment >= count;
				break;
			case 4://剑碎片
				flag = PlayerSystem.SwordFragment >= count;
				break;
		}
		return flag;
	}

	/// <summary>
	/// Subtracts the cost from the PlayerSystem balance and passes the new value to the matching
	/// setter. It does not check the balance itself, so callers check affordability first; unknown
	/// item types change nothing.
	/// </summary>
	void ConsumeItem(int itemID, int count)
	{
		ItemReference itemReference = GlobalConfig.GetItemReference(itemID);
		switch (itemReference.ItemType)
		{
			case 2://金币
				PlayerSystem.Gold -= count;
				PlayerSystem.SetGold(PlayerSystem.Gold);
				break;
			case 5://宝石
				PlayerSystem.Diamond -= count;
				PlayerSystem.SetDiamond(PlayerSystem.Diamond);
				break;
			case 3://弓碎片
				PlayerSystem.BowFragment -= count;
				PlayerSystem.SetBowFragment(PlayerSystem.BowFragment);
				break;
			case 4://剑碎片
				PlayerSystem.SwordFragment -= count;
				PlayerSystem.SetSwordFragment(PlayerSystem.SwordFragment);
				break;
		}
	}
}
