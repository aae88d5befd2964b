/*
 * Attaches the player's current weapon models to two hand pivots on the character rig, and
 * rebuilds them whenever PlayerSystem raises EventRefreshWeapon. Awake finds the pivots and
 * subscribes; Start and each event then call SetContent. SetContent reads the weapon reference and
 * grade, loads a prefab from Resources, parents it to a hand and sets its local pose and scale.
 * The bow case fills bow and arrow, and cases 2 to 6 fill sword, which Update re-pins every frame.
 * OnDestroy removes the subscription.
 */
using UnityEngine;
using DG.Tweening;

public class MainPlayer : MonoBehaviour
{
    /// <summary>
    /// 左手
    /// </summary>
    private Transform leftHand;

    /// <summary>
    /// 右手
    /// </summary>
    private Transform rightHand;

    /// <summary>
    /// 长弓
    /// </summary>
    private GameObject bow;

    /// <summary>
    /// 箭
    /// </summary>
    private GameObject arrow;

    /// <summary>
    /// 剑
    /// </summary>
    private GameObject sword;

    /// <summary>
    /// Grade from PlayerSystem.GetWeaponGrade for the reference ID. It picks the bow or sword
    /// prefab suffix, so grade 2 loads "Prefabs/Models/Sword2", and it also picks the offset Update
    /// applies to sword.
    /// </summary>
    private int weaponGrade;

    private void Awake()
    {
        // Both paths must match the rig hierarchy, because SetContent writes to rightHand and
        // parents to both pivots without a null check.
        leftHand = transform.Find("HumanCharacterBase/Armature/Pelvis/Abdomen/Thorax/Shoulder_L/UpperArm_L/ForeArm_L/Hand_L/LeftHandPivot");
        rightHand = transform.Find("HumanCharacterBase/Armature/Pelvis/Abdomen/Thorax/Shoulder_R/UpperArm_R/ForeArm_R/Hand_R/RightHandPivot");

        // The event is reached through the type, so this handler stays registered until OnDestroy
        // removes it.
        PlayerSystem.EventRefreshWeapon += PlayerSystem_EventRefreshWeapon;
    }

    private void Start()
    {
        // Builds the first weapon in Start, after Awake has resolved both hand pivots.
        SetContent();
    }

    private void Update()
    {
        // 剑
        if (sword != null)
        {
            // Runs every frame on whatever model is held in sword, including darts, staff, spear
            // and axe, and holds it at the offset SetContent gives the sword of that grade.
            if (weaponGrade == 0)
            {
                sword.transform.localPosition = new Vector3(0, 0.02f, 0);
                sword.transform.localEulerAngles = Vector3.zero;
            }
            else
            {
                sword.transform.localPosition = Vector3.zero;
                sword.transform.localEulerAngles = Vector3.zero;
            }
        }
    }

    /// <summary>
    /// 刷新武器
    /// </summary>
    private void PlayerSystem_EventRefreshWeapon()
    {
        // Clears every weapon slot, whichever weapon was held, so a bow-to-sword switch leaves no
        // bow or arrow behind.
        Destroy(bow);
        Destroy(arrow);
        Destroy(sword);
        // Unity's Destroy is deferred, so without nulling the fields Update would keep moving the
        // dying model for the rest of the frame.
        bow = null;
        arrow = null;
        sword = null;

        SetContent();
    }

    /// <summary>
    /// 设置内容
    /// </summary>
    private void SetContent()
    {
        // The switch below uses reference.ID. An ID outside 1 to 6 builds no model, although the
        // right hand's rotation is still reset.
        var reference = GlobalConfig.GetWeaponReference(PlayerSystem.WeaponID);

        weaponGrade = PlayerSystem.GetWeaponGrade(reference.ID);

        // This resets the hand pose on every rebuild, because case 5 tilts it to 22 degrees.
        // Without the reset, a weapon picked after the spear would keep that tilt.
        rightHand.localRotation = Quaternion.Euler(89.98f, 0, 0);

        switch (reference.ID)
        {
            case 1:
                // 长弓
                bow = Resources.Load<GameObject>("Prefabs/Models/Bow" + weaponGrade);
                // Load returns the prefab asset, and the field is then reassigned to the scene
                // instance that is later destroyed.
                bow = Instantiate(bow);
                bow.name = "Bow";
                bow.transform.SetParent(leftHand);
                // The local position, angles and scale are written after SetParent, so they are
                // measured against the pivot.
                bow.transform.localPosition = Vector3.zero;
                bow.transform.localEulerAngles = new Vector3(-30, 0, 0);
                bow.transform.localScale = Vector3.one * 0.03f;
                // 箭
                arrow = Resources.Load<GameObject>("Prefabs/Models/Arrow");
                arrow = Instantiate(arrow);
                arrow.name = "Arrow";
                arrow.transform.SetParent(rightHand);
                arrow.transform.localPosition = new Vector3(0.00161f, -0.01068f, 0);
                arrow.transform.localEulerAngles = new Vector3(0, 0, -70);
                arrow.transform.localScale = Vector3.one * 5;
                // GetComponentsInChildren includes the root but skips inactive children, so every
                // active transform of both models moves to the "Skin" layer.
                if (PlayerSystem.IsSkinUI)
                {
                    var temp1 = bow.GetComponentsInChildren<Transform>();
                    foreach (var item in temp1)
                    {
                        item.gameObject.layer = LayerMask.NameToLayer("Skin");
                    }
                    var temp2 = arrow.GetComponentsInChildren<Transform>();
                    foreach (var item in temp2)
                    {
                        item.gameObject.layer = LayerMask.NameToLayer("Skin");
                    }
                }
                break;
            case 2:
                // 剑
                sword = Resources.Load<GameObject>("Prefabs/Models/Sword" + weaponGrade);
                sword = Instantiate(sword);
                sword.name = "Sword";
                sword.transform.SetParent(rightHand);
                sword.transform.localEulerAngles = Vector3.zero;
                // Grade 0 uses its own offset and a scale of 2, while higher grades sit at the
                // pivot at 0.03. Update keeps re-applying the same position.
                if (weaponGrade == 0)
                {
                    sword.transform.localPosition = new Vector3(0, 0.02f, 0);
                    sword.transform.localScale = Vector3.one * 2;
                }
                else
                {
                    sword.transform.localPosition = Vector3.zero;
                    sword.transform.localScale = Vector3.one * 0.03f;
                }
                if (PlayerSystem.IsSkinUI)
                {
                    var temp = sword.GetComponentsInChildren<Transform>();
                    foreach (var item in temp)
                    {
                        item.gameObject.layer = LayerMask.NameToLayer("Skin");
                    }
                }
                break;
            // Darts use one prefab for every grade, but they live in sword, so Update overrides
            // their position. At grade 1, for example, the 0.02 offset becomes zero on the next
            // frame.
            case 3:
                // 匕首
                sword = Resources.Load<GameObject>("Prefabs/Models/WeaponDarts");
                sword = Instantiate(sword);
                sword.name = "WeaponDarts";
                sword.transform.SetParent(rightHand);
                sword.transform.localEulerAngles = Vector3.zero;
                sword.transform.localPosition = new Vector3(0, 0.02f, 0);
                sword.transform.localScale = Vector3.one * 0.125f;
                if (PlayerSystem.IsSkinUI)
                {
                    var temp = sword.GetComponentsInChildren<Transform>();
                    foreach (var item in temp)
                    {
                        item.gameObject.layer = LayerMask.NameToLayer("Skin");
                    }
                }
                break;
            case 4:
                // 法杖
                sword = Resources.Load<GameObject>("Prefabs/Models/WeaponStaff");
                sword = Instantiate(sword);
                sword.name = "WeaponStaff";
                sword.transform.SetParent(rightHand);
                // No rotation is set here, but Update zeroes the local angles every frame.
                sword.transform.localPosition = new Vector3(0, 0.02f, 0);
                sword.transform.localScale = Vector3.one * 0.0321f;
                if (PlayerSystem.IsSkinUI)
                {
                    var temp = sword.GetComponentsInChildren<Transform>();
                    foreach (var item in temp)
                    {
                        item.gameObject.layer = LayerMask.NameToLayer("Skin");
                    }
                }
                break;
            case 5:
                // 矛
                sword = Resources.Load<GameObject>("Prefabs/Models/WeaponSpear");
                sword = Instantiate(sword);
                sword.name = "WeaponSpear";
                sword.transform.SetParent(rightHand);
                // The prefab needs a direct child named WeaponTrail. Because it is deactivated
                // before the Skin pass, that child keeps its original layer.
                sword.transform.Find("WeaponTrail").gameObject.SetActive(false);
                sword.transform.localScale = Vector3.one * 0.0258f;
                // This overrides the 89.98 pose set above, and it lasts until the next SetContent.
                rightHand.localRotation = Quaternion.Euler(22, 0, 0);
                if (PlayerSystem.IsSkinUI)
                {
                    var temp = sword.GetComponentsInChildren<Transform>();
                    foreach (var item in temp)
                    {
                        item.gameObject.layer = LayerMask.NameToLayer("Skin");
                    }
                }
                break;
            case 6:
                // 斧
                sword = Resources.Load<GameObject>("Prefabs/Models/WeaponAxe");
                sword = Instantiate(sword);
                sword.name = "WeaponAxe";
                sword.transform.SetParent(rightHand);
                // Same set-up as the spear, but the hand keeps the default 89.98 rotation.
                sword.transform.Find("WeaponTrail").gameObject.SetActive(false);
                sword.transform.localScale = Vector3.one * 0.0258f;
                if (PlayerSystem.IsSkinUI)
                {
                    var temp = sword.GetComponentsInChildren<Transform>();
                    foreach (var item in temp)
                    {
                        item.gameObject.layer = LayerMask.NameToLayer("Skin");
                    }
                }
                break;
        }
    }

    /// <summary>
    /// 待机
    /// </summary>
    public void OnIdle()
    {
    }


    private void OnDestroy()
    {
        PlayerSystem.EventRefreshWeapon -= PlayerSystem_EventRefreshWeapon;
    }
}
