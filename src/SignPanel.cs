/*
 * Runs the daily sign-in panel. OnAwake creates one SignItem cell per sign config entry under the
 * grid. Each show calls SetContent, which reads the stored day count and the received-today flag,
 * keeps the count in range and picks the current SignReference. It hides the get button once today
 * is received and refreshes every cell. A get click, when today is not yet received, goes through
 * RefreshSign: it advances the stored day count, wrapping past the list length to 0, records the
 * current time, raises the gold refresh event and rebuilds the view.
 */
using DG.Tweening;
using ServerBase.Config;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SignPanel : UIPanelBehaviour
{
    /// <summary>
    /// The cells are indexed to match the sign list, and SetContent reads both lists with the same
    /// index. The cell count therefore has to match the sign list length that was in use in
    /// OnAwake.
    /// </summary>
    private List<SignItem> signItems = new List<SignItem>();
    private Text title = null;
    private ButtonEffect getButton = null;
    private Text getText = null;
    private SignReference nowSignReference;
    private bool isReceivedToday = false;

    protected override void OnAwake()
    {
        GameObject signItem = Resources.Load<GameObject>("Prefabs/UI/SignItem");
        Transform grid = t.Find("ScrollRect/Viewport/Grid");
        for (int i = 0; i < GlobalConfig.GetSignList().Count; i++)
        {
            GameObject gameObject = GameObject.Instantiate(signItem);
            // Each cell is named after its index in the sign list.
            gameObject.name = i.ToString();
            gameObject.transform.SetParent(grid);
            gameObject.transform.localPosition = Vector3.zero;
            gameObject.transform.localScale = Vector3.one;
            SignItem item = gameObject.AddComponent<SignItem>();
            signItems.Add(item);
        }
        title = t.Find("Title").GetComponent<Text>();
        getButton = t.Find("GetButton").GetComponent<ButtonEffect>();
        getButton.AddListener(OnGetClick, true);
        getText = getButton.transform.Find("Text").GetComponent<Text>();
        t.Find("CloseButton").GetComponent<ButtonEffect>().AddListener(OnCloseClick, true);
    }

    protected override void OnRegEvent()
    {
        PlayerSystem.EventRefreshGold += PlayerSystem_EventRefreshGold;
    }

    protected override void OnUnregEvent()
    {
        PlayerSystem.EventRefreshGold -= PlayerSystem_EventRefreshGold;
    }

    private void PlayerSystem_EventRefreshGold()
    {
    }

    protected override void OnShow(params object[] args)
    {
        SetContent();
    }

    private void SetContent()
    {
        SetLanguage();
        List<SignReference> signReferences = GlobalConfig.GetSignList();
        int signDays = PlayerSystem.GetSignDays();
        isReceivedToday = PlayerSystem.GetIsReceivedToday();

        // Once today has been received, the current entry is the day just claimed, so index
        // signDays - 1. For example, 3 days gives index 2. A stored count of 0 or less is raised
        // to 1 so the index cannot go below zero.
        if (isReceivedToday)
        {
            if (signDays <= 0)
            {
                signDays = 1;
                PlayerSystem.SetSignDays(signDays);
            }
            nowSignReference = signReferences[signDays - 1];
            getButton.gameObject.SetActive(false);
        }
        else
        {
            // Before today is claimed, the current entry is the next one to claim, so index
            // signDays. A count outside 1 to count - 1 is saved as 0. For example, with 7 entries
            // a count of 7 restarts the cycle at the first day.
            if (signDays <= 0 || signDays >= GlobalConfig.GetSignList().Count)
            {
                signDays = 0;
                PlayerSystem.SetSignDays(signDays);
            }
            nowSignReference = signReferences[signDays];
        }
        
        for (int i = 0; i < signReferences.Count; i++)
        {
            SignItem signItem = signItems[i];
            SignReference signReference = signReferences[i];
            signItem.SetContent(signReference, signDays, i);
        }
    }

    private void SetLanguage()
    {
        SystemLanguage language = PlayerSystem.Language;
        switch (language)
        {
            case SystemLanguage.ChineseSimplified:
            case SystemLanguage.ChineseTraditional:
                title.text = Conf.LanguageReference[31].Chinese;
                getText.text = Conf.LanguageReference[32].Chinese;
                break;
            default:
                title.text = Conf.LanguageReference[31].English;
                getText.text = Conf.LanguageReference[32].English;
                break;
        }
    }

    private void RefreshSign()
    {
        int days = PlayerSystem.GetSignDays();
        days++;
        // The count wraps only when it goes past the list length. With 7 entries, 6 becomes 7, and
        // 7 becomes 8 and is then reset to 0.
        if (days > GlobalConfig.GetSignList().Count)
        {
            days = 0;
        }
        PlayerSystem.SetSignDays(days);
        // The current time is saved as the last sign time before SetContent runs again, which
        // re-reads the received-today flag from PlayerSystem.
        PlayerSystem.SetLastSignTime(DateTime.Now);
        PlayerSystem.OnRefreshGold();
        SetContent();
    }

    private void OnGetClick()
    {
        // This guard stops a second claim on the same day, even though the button is normally
        // hidden in that state.
        if (isReceivedToday)
        {
            return;
        }
        int itemType = nowSignReference.ItemType;
        RefreshSign();
    }

    private void OnCloseClick()
    {
        UIManager.ClosePanel<SignPanel>();
    }
}
