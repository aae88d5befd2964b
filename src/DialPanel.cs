/*
 * Runs a spin-the-wheel weapon pick. OnShow takes the main dial's Transform, and ShowContent fills
 * six slots with unlocked weapon icons and grows the dial out of that spot. One second later
 * StartDial picks the next unlocked weapon, stores its position in PlayerSystem.DialWeightIndex
 * and sets a random stop angle near that slot. OnUpdate spins the dish until minTime passes,
 * switches to End and eases toward EndAngle; within one degree it stops, and OnFinishDial equips
 * the weapon, shrinks the dial back and closes the panel. The state field gates every phase, and
 * None means idle.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using DG.Tweening;
using Random = UnityEngine.Random;
using ServerBase.Config;

public class DialPanel : UIPanelBehaviour
{
    public int velocity = 3000;

    /// <summary>
    /// Seconds to ramp from standstill to velocity: factor = time / 0.1, so 0.05 s into the spin
    /// the dish turns at 1500 degrees per second.
    /// </summary>
    private readonly float acceleateTime = 0.1f;
    private Image background;
    private Transform dial;
    private Transform dish;
    private Transform mainDial;
    private float tempAngle;
    private float time;
    private float factor;
    private Define.DialState state;
    private List<Image> images = new List<Image>();
    private List<GameObject> garys = new List<GameObject>();
    private List<DialReference> dials = new List<DialReference>();

    private float minTime = 0.1f;
    private float endAngle;
    private bool isWatchVideo = true;
    /// <summary>
    /// Icon names and weapon ids of unlocked dial entries, filled by ShowContent in dial-list order
    /// and index-aligned with each other.
    /// </summary>
    private List<string> unlockWeapons = new List<string>();
    private List<int> unlockWeaponIds = new List<int>();

    public Define.DialState CurrentDialState
    {
        get { return state; }
        private set { state = value; }
    }

    public float EndAngle
    {
        get { return endAngle; }
        set { 
            // Folds any input into [0, 360) and moves it two turns further clockwise, e.g. 250
            // becomes -970 and 370 becomes -730, so easing from GetCurClockwiseAngle's (-360, 0]
            // result sweeps one to three more turns.
            endAngle = Mathf.Abs(value);
            print("End Angle: " + value);
            endAngle %= 360;
            endAngle = -endAngle - 720;
        }
    }

    private Material gray;

    protected override void OnAwake()
    {
        background = t.Find("Background").GetComponent<Image>();
        dial = t.Find("Dial");

        gray = Resources.Load<Material>("Materials/Gray");

        Vector2 centerPoint = Vector2.zero;
        Vector2 outerPoint = new Vector2(0, 170);
        dish = dial.transform.Find("Dish");

        // Rotates (0, 170) by 360 - i * 60 degrees with the standard 2D rotation, so slot 0 sits
        // at (0, 170) and slot 1 at about (147, 85), stepping clockwise 60 degrees per slot.
        for(int i = 0; i < 6; i++)
        {
            float radian = (360 - i * 60) * Mathf.Deg2Rad;
            float x = (outerPoint.x - centerPoint.x) * Mathf.Cos(radian) - (outerPoint.y - centerPoint.y) * Mathf.Sin(radian);
            float y = (outerPoint.x - centerPoint.x) * Mathf.Sin(radian) + (outerPoint.y - centerPoint.y) * Mathf.Cos(radian);
            Transform image = dish.Find(i.ToString());
            GameObject gary = dish.Find(string.Format("Gray{0}", i)).gameObject;
            image.localPosition = new Vector2(x, y);
            float angle = 0f;
            // Per-slot local z tilt; ShowContent overwrites the rotation of every slot it fills.
            switch (i)
            {
                case 0:
                    angle = 45f;
                    break;
                case 1:
                    angle = 60f;
                    break;
                case 2:
                    angle = 90f;
                    break;
                case 3:
                    angle = 60f;
                    break;
                case 4:
                    angle = -60f;
                    break;
                case 5:
                    angle = 60f;
                    break;
                default:
                    break;
            }
            image.localEulerAngles = new Vector3(0f, 0, angle);
            Image icon = image.GetComponent<Image>();
            images.Add(icon);
            garys.Add(gary);
        }
    }

    protected override void OnShow(params object[] args)
    {
        mainDial = args[0] as Transform;
        ShowContent();
        // The string must match a method name; StartDial runs after the 0.5 s intro tweens have
        // finished.
        Invoke("StartDial", 1f);
    }

    private void ShowContent()
    {
        dials = GlobalConfig.GetDialList();
        string[] ids = PlayerSystem.GetUnlockWeaponIds().Split(',');
        unlockWeapons.Clear();
        unlockWeaponIds.Clear();
        // Each unlock entry must parse as an int or int.Parse throws, and dials.Count must not
        // exceed the six slots or garys[i] throws.
        for(int i = 0; i < dials.Count; i++)
        {
            garys[i].gameObject.SetActive(false);
            DialReference dialReference = dials[i];
            WeaponReference weaponReference = GlobalConfig.GetWeaponReference(dialReference.WeaponID);
            for(int j = 0; j < ids.Length; j++)
            {
                if(dialReference.WeaponID == int.Parse(ids[j]))
                {
                    unlockWeapons.Add(weaponReference.Icon);
                    unlockWeaponIds.Add(dialReference.WeaponID);
                    break;
                }
            }
        }

        // Cycles the unlocked icons over the slots, e.g. three icons over six slots give A, B, C,
        // A, B, C; with none unlocked, unlockWeapons[0] throws.
        int index = 0;
        for (int i = 0; i < dials.Count; i++)
        {
            Image image = images[i];
            int angle = 360;
            if(i > 0)
            {
                angle = 360 - i * 60;
            }
            image.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, angle));
            Global.SetSprite(image, "Item", unlockWeapons[index++], true);
            if(index == unlockWeapons.Count)
            {
                index = 0;
            }
        }

        dial.transform.localPosition = mainDial.transform.localPosition;
        dial.transform.localScale = Vector3.one * 0.3f;
        dial.DOLocalMove(new Vector3(0, 7, 0), 0.5f);
        dial.DOScale(Vector3.one, 0.5f);
        background.DOColor(new Color(0f, 0f, 0f, 0.5019608f), 0.5f);

        // Shows the previous pick's slot until StartDial chooses the next one.
        float angle1 = 360 - PlayerSystem.DialWeightIndex * 60;
        dish.localEulerAngles = new Vector3(0, 0, angle1);
    }

    
    protected override void OnUpdate()
    {
        if(CurrentDialState == Define.DialState.None)
        {
            return;
        }
        time += Time.deltaTime;
        if(CurrentDialState == Define.DialState.End)
        {
            float lerp = 2f;
            // Lerp with t = 2 * deltaTime eases out: at 60 fps each frame closes about 3.3% of the
            // remaining gap.
            tempAngle = Mathf.Lerp(tempAngle, EndAngle, Time.deltaTime * lerp);
            dish.rotation = Quaternion.Euler(0, 0, tempAngle);
            // The ease only approaches the target, so it stops within one degree; OnFinishDial
            // runs a second later.
            if(1f >= Mathf.Abs(tempAngle - EndAngle))
            {
                CurrentDialState = Define.DialState.None;
                Invoke("OnFinishDial", 1f);
            }
        }
        else
        {
            factor = time / acceleateTime;
            factor = factor > 1f ? 1f : factor;
            // Rotating about Vector3.back lowers the z angle, turning the dish clockwise on
            // screen.
            dish.Rotate(Vector3.back, factor * velocity * Time.deltaTime, Space.Self);
        }
        // Checked after this frame's rotation, so End starts from wherever the spin left the dish.
        if (CurrentDialState == Define.DialState.Prepared && time > minTime)
        {
            CurrentDialState = Define.DialState.End;
            tempAngle = GetCurClockwiseAngle();
        }
     }


    void OnFinishDial()
    {
        // DialWeightIndex picks the slot the dish stopped on; the slot shows the weapon at the same
        // cyclic position in the dial-ordered unlocked list.
        int id = unlockWeaponIds[PlayerSystem.DialWeightIndex % images.Count % unlockWeaponIds.Count];
        PlayerSystem.SetWeaponID(id);
        SDKManager.GetInstance().SetAnalytics( "click_Getweapon_" + id);
        GarvotroAnalyticsManager.Instance.LogEventByGarvotro("Stage", "click", string.Format("Getweapon_{0}", id));
        PlayerSystem.OnRefreshWeapon();
        SDKManager.GetInstance().SetAnalytics("ClickChangeWeapon");

        dial.DOLocalMove(mainDial.transform.localPosition, 0.5f);
        dial.DOScale(Vector3.one * 0.3f, 0.5f);
        background.DOColor(new Color(0f, 0f, 0f, 0.003921569f), 0.5f);
        if(PlayerSystem.IsHaveNewWeaponUnlock)
        {
            PlayerSystem.SetIsHaveNewWeaponUnlock(false);
        }
        // Waits out the 0.5 s return tweens before closing.
        Invoke("ClosePanel", 0.5f);
    }

    private void ClosePanel()
    {
        PlayerSystem.OnShowMainDail(true);
        UIManager.ClosePanel<DialPanel>();
    }
    /// <summary>
    /// 获取Dish顺时针当前旋转角度
    /// </summary>
    /// <returns></returns>
    private float GetCurClockwiseAngle()
    {
        // Maps eulerAngles.z in [0, 360) to (-360, 0]: * and % bind left to right and C# % keeps
        // the sign, so z = 90 gives -270 and z = 0 gives 0.
        return -1f * (360 - dish.eulerAngles.z) % 360;
    }
    void StartDial()
    {
        if(CurrentDialState != Define.DialState.None)
        {
            return;
        }
        CurrentDialState = Define.DialState.Start;
        time = 0f;
        string[] ids = PlayerSystem.GetUnlockWeaponIds().Split(',');

        // Advances cyclically through the unlock string: with three ids and WeaponIndex 2 it wraps
        // to 0.
        PlayerSystem.WeaponIndex++;
        if(PlayerSystem.WeaponIndex >= ids.Length)
        {
            PlayerSystem.WeaponIndex = 0;
        }
        // Takes the first position holding the same id, which differs from WeaponIndex only when
        // the string repeats an id.
        for (int i = 0; i < ids.Length; i++)
        {
            if(ids[i] == ids[PlayerSystem.WeaponIndex])
            {
                PlayerSystem.DialWeightIndex = i;
                break;
            }
        }
        PlayerSystem.SetWeaponIndex(PlayerSystem.WeaponIndex);
        // For DialWeightIndex 1 the slot angle is 300, so EndAngle is drawn from [285.5, 325.5]
        // and folded by its setter, e.g. 300 becomes -1020.
        float angle = 360 - (PlayerSystem.DialWeightIndex * 60f);

        EndAngle = UnityEngine.Random.Range(angle - 14.5f, angle + 25.5f);
        // Start is replaced within this call, so OnUpdate first sees Prepared.
        CurrentDialState = Define.DialState.Prepared;
    }
}
