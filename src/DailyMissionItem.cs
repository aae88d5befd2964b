/*
 * One row of the daily missions list. SetContent looks up the mission by id and shows its gold
 * reward, localized description and labels, and "progress/required" text. It then picks between
 * the progress bar, the claim button and the completed mark. OnGetClick pays the gold, records the
 * claim and calls SetContent again so the row shows its new state.
 */
using ServerBase.Config;
using UnityEngine;
using UnityEngine.UI;

public class DailyMissionItem : UIPanelBehaviour
{
    private Text gold;
    private Text description;
    private GameObject schedule;
    private Text scheduleText;
    private Text completed;
    private ButtonEffect getButton;
    private Text getText;
    private int dailyMissionID;

    protected override void OnAwake()
    {
        gold = t.Find("Gold/Text").GetComponent<Text>();
        description = t.Find("Description").GetComponent<Text>();
        schedule = t.Find("Schedule").gameObject;
        scheduleText = schedule.transform.Find("Text").GetComponent<Text>();
        completed = t.Find("Completed").GetComponent<Text>();
        getButton = t.Find("GetButton").GetComponent<ButtonEffect>();
        getButton.AddListener(OnGetClick);
        getText = getButton.transform.Find("Text").GetComponent<Text>();
    }

    public void SetContent(int id)
    {
        this.dailyMissionID = id;
        // 根据 id 取出数据
        DailyMissionReference reference = GlobalConfig.GetDailyMissionReference(id);
        // An id with no reference changes nothing, and the row keeps whatever it showed before.
        if (reference != null)
        {
            gold.text = reference.GoldReward.ToString();
            switch (PlayerSystem.Language)
            {
                case SystemLanguage.Chinese:
                case SystemLanguage.ChineseSimplified:
                    description.text = reference.DescriptionChinese;
                    getText.text = ServerBase.Config.Conf.LanguageReference[17].Chinese;
                    completed.text = ServerBase.Config.Conf.LanguageReference[18].Chinese;
                    break;
                default:
                    description.text = reference.DescriptionEnglish;
                    getText.text = ServerBase.Config.Conf.LanguageReference[17].English;
                    completed.text = ServerBase.Config.Conf.LanguageReference[18].English;
                    break;
            }

            // 读取每日任务的进度
            int progress = PlayerSystem.GetDailyMission(id);
            // For example, 2 of 5 done shows "2/5".
            scheduleText.text = progress + "/" + reference.Count;

            // 是否已经完成
            completed.gameObject.SetActive(PlayerSystem.GetIsGetDailyMissionReward(id));

            // Progress at or above Count counts as done, so 6 of 5 is done. A done row shows the
            // claim button until the reward is claimed. An unfinished row shows only the progress
            // bar.
            if (progress >= reference.Count)
            {
                getButton.gameObject.SetActive(!PlayerSystem.GetIsGetDailyMissionReward(id));
                schedule.SetActive(false);
            }
            else
            {
                getButton.gameObject.SetActive(false);
                schedule.SetActive(true);
            }
        }

    }

    private void OnGetClick()
    {
        var reference = GlobalConfig.GetDailyMissionReference(this.dailyMissionID);
        // Gold is paid before the claim flag is stored. The SetContent call below then hides the
        // button, so a claimed row cannot be paid again from here.
        PlayerSystem.SetGold(PlayerSystem.Gold + reference.GoldReward);
        PlayerSystem.SetIsGetDailyMissionReward(dailyMissionID, true);
        SetContent(dailyMissionID);
    }
}
