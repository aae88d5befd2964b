/*
 * Shows one reward entry and credits it to the player's stores. SetContent sets the icon, counts
 * the label up from 0 and adds itemCount to the store chosen by ItemType. SetDoubleRewardContent
 * counts from itemCount to twice that and adds one more itemCount, so calling it after SetContent
 * for the same reward credits double. Types 2 to 6 go to gold, bow fragments, sword fragments,
 * diamonds and meat; any other type is only displayed.
 */
using DG.Tweening;
using ServerBase.Config;
using UnityEngine;
using UnityEngine.UI;

public class Item : UIPanelBehaviour
{
    private Image icon;

    private Text count;

    protected override void OnAwake()
    {
        icon = t.Find("Icon").GetComponent<Image>();
        count = t.Find("Count").GetComponent<Text>();
    }

    public void SetContent(ItemReference reference, int itemCount)
    {
        Global.SetSprite(icon, "Settlement", reference.Icon, true);
        // The label tweens from 0 to itemCount over 0.5 s, and flooring keeps whole numbers; 150
        // ends as "+150".
        DOTween.To((value) => { count.text = "+" + Mathf.Floor(value); }, 0, itemCount, 0.5f);
        switch (reference.ItemType)
        {
            // Each case adds to the in-memory total first and then passes the new total to its
            // setter.
            case 2:
                PlayerSystem.Gold += itemCount;
                PlayerSystem.SetGold(PlayerSystem.Gold);
                break;

            case 3:
                PlayerSystem.BowFragment += itemCount;
                PlayerSystem.SetBowFragment(PlayerSystem.BowFragment);
                break;

            case 4:
                PlayerSystem.SwordFragment += itemCount;
                PlayerSystem.SetSwordFragment(PlayerSystem.SwordFragment);
                break;

            case 5:
                PlayerSystem.Diamond += itemCount;
                PlayerSystem.SetDiamond(PlayerSystem.Diamond);
                break;

            case 6:
                PlayerSystem.Meat += itemCount;
                PlayerSystem.SetMeat(PlayerSystem.Meat);
                break;
        }
    }

    public void SetDoubleRewardContent(ItemReference reference, int itemCount)
    {
        // The icon is not set here, so it keeps the one from an earlier SetContent call.
        DOTween.To((value) => { count.text = "+" + Mathf.Floor(value); }, itemCount, itemCount * 2, 0.5f);
        switch (reference.ItemType)
        {
            case 2:
                PlayerSystem.Gold += itemCount;
                PlayerSystem.SetGold(PlayerSystem.Gold);
                break;

            case 3:
                PlayerSystem.BowFragment += itemCount;
                PlayerSystem.SetBowFragment(PlayerSystem.BowFragment);
                break;

            case 4:
                PlayerSystem.SwordFragment += itemCount;
                PlayerSystem.SetSwordFragment(PlayerSystem.SwordFragment);
                break;

            case 5:
                PlayerSystem.Diamond += itemCount;
                PlayerSystem.SetDiamond(PlayerSystem.Diamond);
                break;

            case 6:
                PlayerSystem.Meat += itemCount;
                PlayerSystem.SetMeat(PlayerSystem.Meat);
                break;
        }
    }
}
