/*
 * Announces a newly obtained weapon. OnShow reads the item ID from args[0] and looks up its weapon
 * entry for the localized name that goes into the description. It then spawns a preview camera and
 * the weapon model near y 1500, placing the model according to its weapon family. OnUpdate spins
 * the shine images and lets a one-finger drag turn the model. The single button opens the
 * settlement panel and closes this one.
 */
using ServerBase.Config;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using com.valvito.LightGame;

public class NewWeaponPanel : UIPanelBehaviour
{
    Transform shineSmall;
    Transform shineBig;
    float speed = 7f;
    Text title;
    Text getIt;
    Text description;
    ButtonEffect getItButton;

    GameObject weapon;
    float time;
    int weaponID;
    float radian;

    protected override void OnAwake()
    {
        shineSmall = t.Find("ShineSmall");
        shineBig = t.Find("ShineBig");

        title = t.Find("Title").GetComponent<Text>();
        getIt = t.Find("GetItButton/Text").GetComponent<Text>();
        description = t.Find("Description").GetComponent<Text>();

        getItButton = t.Find("GetItButton").GetComponent<ButtonEffect>();
        getItButton.AddListener(OnGetItClick, true);
    }

    protected override void OnShow(params object[] args)
    {
        time = 0;
        weaponID = Convert.ToInt32(args[0]);

        ItemReference itemReference = GlobalConfig.GetItemReference(weaponID);
        // The weapon entry is found by the item's ID and supplies both the Chinese and English
        // names.
        WeaponReference weaponReference = GlobalConfig.GetWeaponReferenceByItemID(itemReference.ID);

        SystemLanguage language = PlayerSystem.Language;
        if (language == SystemLanguage.ChineseSimplified || language == SystemLanguage.ChineseTraditional)
        {
            // The weapon name is wrapped in a red rich-text color tag and substituted into the
            // template's first format placeholder.
            description.text = string.Format(Conf.LanguageReference[61].Chinese, "<color=#ff0000>" + weaponReference.ChineseName + "</color>");
        }
        else
        {
            description.text = string.Format(Conf.LanguageReference[61].English, "<color=#ff0000>" + weaponReference.EnglishName + "</color>");
        }

        SetLanguage();

        GameObject camera = Resources.Load<GameObject>("Prefabs/Camera/WeaponCamera");
        camera = Instantiate(camera);
        camera.name = "WeaponCamera";
        // Every placement below puts the model at z 3 with a y just under this camera's 1500.
        camera.transform.position = new Vector3(0, 1500F, 0);

        GameObject obj = Resources.Load<GameObject>("Prefabs/Models/" + itemReference.Model);
        weapon = Instantiate(obj);
        weapon.name = itemReference.Model;

        // Placement is chosen by substring of the model name, tested in this order, so a name
        // matching several families takes the first branch that matches. Models matching none keep
        // their prefab transform. Within swords, only the exact name Sword0 is scaled to 100;
        // every other sword is scaled to 1.25.
        if (itemReference.Model.Contains("Sword"))
        {
            if (itemReference.Model == "Sword0")
            {
                weapon.transform.position = new Vector3(-0.5F, 1499.2F, 3);
                weapon.transform.localEulerAngles = new Vector3(0, 0, -45F);
                weapon.transform.localScale = new Vector3(100, 100, 100);
            }
            else
            {
                weapon.transform.position = new Vector3(0F, 1499.7F, 3);
                weapon.transform.localEulerAngles = new Vector3(0, 0, -45F);
                weapon.transform.localScale = new Vector3(1.25F, 1.25F, 1.25F);
            }
        }
        else if (itemReference.Model.Contains("Darts"))
        {
            weapon.transform.position = new Vector3(0F, 1499.8F, 3);
            weapon.transform.localEulerAngles = new Vector3(90, 0, 0);
            weapon.transform.localScale = Vector3.one * 5;
        }
        else if (itemReference.Model.Contains("Spear"))
        {
            weapon.transform.position = new Vector3(0.42F, 1499.11F, 3);
            weapon.transform.localEulerAngles = new Vector3(-24.19F, 270F, 0);
            weapon.transform.localScale = Vector3.one * 0.8F;
        }
        else if (itemReference.Model.Contains("Axe"))
        {
            weapon.transform.position = new Vector3(0F, 1498.76F, 3);
            weapon.transform.localEulerAngles = new Vector3(0F, 0, 0);
            weapon.transform.localScale = Vector3.one * 0.8F;
        }
        else if (itemReference.Model.Contains("Staff"))
        {
            weapon.transform.position = new Vector3(0F, 1499.16F, 3);
            weapon.transform.localEulerAngles = new Vector3(0, -90F, 0);
            weapon.transform.localScale = Vector3.one;
        }
    }

    void SetLanguage()
    {
        SystemLanguage language = PlayerSystem.Language;
        if (language == SystemLanguage.ChineseSimplified || language == SystemLanguage.ChineseTraditional)
        {
            title.text = Conf.LanguageReference[60].Chinese;
            getIt.text = Conf.LanguageReference[46].Chinese;
        }
        else
        {
            title.text = Conf.LanguageReference[60].English;
            getIt.text = Conf.LanguageReference[46].English;
        }
    }

    protected override void OnUpdate()
    {
        radian += Time.deltaTime;
        // Shared by both shines: after 1 s the small one is at 7 degrees and the big one at -7.
        float rotationAmount = radian * speed;
        shineSmall.localEulerAngles = new Vector3(0, 0, 1) * rotationAmount;

        float rotationAmount2 = -radian * speed;
        shineBig.localEulerAngles = new Vector3(0, 0, 1) * rotationAmount2;

        // Drag handling is skipped while no model exists or the model has been destroyed.
        if (weapon == null)
        {
            return;
        }
        if (Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Moved)
            {
                Vector2 touchDeltaPosition = Input.GetTouch(0).deltaPosition;
                // Rotates about Y by 0.3 degrees per pixel of horizontal touch movement, opposite
                // to the drag direction, so a 50-pixel drag to the right gives -15 degrees.
                weapon.transform.Rotate(0, -touchDeltaPosition.x * 0.3f, 0);
            }
        }
    }

    void OnGetItClick()
    {
        // Claiming involves no ad or unlock step here; it only moves on to the settlement panel.
        UIManager.ShowPanel<SettlementPanel>(false);
        UIManager.ClosePanel<NewWeaponPanel>();
    }
}
