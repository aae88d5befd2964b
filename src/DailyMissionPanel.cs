/*
 * Daily missions screen. OnShow localizes the header and splits PlayerSystem's comma-separated
 * mission ids, filling one DailyMissionItem per id in order and adding the component on first use.
 * The gold label is set on show and follows EventRefreshGold while the panel is registered.
 * OnUpdate refreshes a countdown to 23:59:59 local time every 0.1 s.
 */
using ServerBase.Config;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DailyMissionPanel : UIPanelBehaviour
{
    private Text countDown;
    private List<GameObject> dailyMissionItems = new List<GameObject>();
    private Text dailyMissions;
    private Text gold;

    protected override void OnAwake()
    {
        gold = t.Find("Gold/Text").GetComponent<Text>();
        dailyMissions = t.Find("DailyMissions").GetComponent<Text>();
        countDown = t.Find("CountDown").GetComponent<Text>();
        // There are exactly three slots, Missions/0 to Missions/2, and ids are matched to them by
        // position. So the id string must hold at most three entries.
        for (int i = 0; i < 3; i++)
        {
            dailyMissionItems.Add(t.Find("Missions/" + i).gameObject);
        }
        t.Find("BackButton").GetComponent<ButtonEffect>().AddListener(OnBackClick);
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
        gold.text = PlayerSystem.Gold.ToString();
    }

    protected override void OnShow(params object[] args)
    {
        switch (PlayerSystem.Language)
        {
            case SystemLanguage.Chinese:
            case SystemLanguage.ChineseSimplified:
                dailyMissions.text = ServerBase.Config.Conf.LanguageReference[16].Chinese;
                break;
            default:
                dailyMissions.text = ServerBase.Config.Conf.LanguageReference[16].English;
                break;
        }

        string[] ids = PlayerSystem.GetDailyMissionIDS().Split(',');
        for (int i = 0; i < ids.Length; i++)
        {
            // Each entry must be an integer string, because int.Parse throws on anything else.
            int id = int.Parse(ids[i]);
            var missionItem = dailyMissionItems[i].GetComponent<DailyMissionItem>();
            if (missionItem == null) missionItem = dailyMissionItems[i].AddComponent<DailyMissionItem>();
            missionItem.SetContent(id);
        }
        gold.text = PlayerSystem.Gold.ToString();
    }

    float time = 0;
    protected override void OnUpdate()
    {
        // 倒计时到当天结束
        time += Time.deltaTime;
        // The label is recomputed at most ten times a second instead of every frame.
        if (time > 0.1f)
        {
            time = 0;

            // The end of today is built by joining the short date string with 23:59:59 and parsing
            // it back under the current culture.
            var endTime = DateTime.Parse(DateTime.Now.ToShortDateString() + " " + "23:59:59");
            var nowTime = DateTime.Now;
            var cdTime = endTime - nowTime;

            // The TimeSpan text is parsed as a time of day and reformatted. For example, at
            // 18:30:00 the remaining 05:29:59 is shown as "05:29:59".
            countDown.text = DateTime.Parse(cdTime.ToString()).ToString("HH:mm:ss");
        }
    }

    private void OnBackClick()
    {
        UIManager.ClosePanel<DailyMissionPanel>();
    }
}
