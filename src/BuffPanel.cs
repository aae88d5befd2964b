/*
 * Slot-machine style buff picker with three columns, Mask0 to Mask2, each holding four BuffItem
 * tiles. OnShow resets all state, fills each row with three buffs and starts a coroutine that
 * spins fast, then slow, then arms auto-stop. OnUpdate advances every tile's progress along five
 * fixed vertical positions, and MovePosition wraps progress and halts a column. Once column 2
 * halts, tiles can be clicked. The selection event hides the chosen column, slides the other two
 * aside and later reveals the skip button.
 */
using DG.Tweening;
using ServerBase.Config;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Define;

public class BuffPanel : UIPanelBehaviour
{
    /// <summary>
    /// Indexed as buffLists[column][tile], with three columns of four tiles.
    /// </summary>
    private List<List<BuffItem>> buffLists = new List<List<BuffItem>>();

    /// <summary>
    /// Slot positions from top to bottom. A tile with progress p sits between positions[floor(p)]
    /// and positions[floor(p)+1].
    /// </summary>
    private Vector3[] positions = new Vector3[]
    {
        Vector3.up * 660,
        Vector3.up * 330,
        Vector3.zero,
        Vector3.down * 330,
        Vector3.down * 660
    };


    private List<Transform> masks = new List<Transform>();

    private float moveSpeed;
    /// <summary>
    /// Indexed as progress[column, tile]. Each value cycles in the range 0 to 4, and the tiles of a
    /// column stay one unit apart.
    /// </summary>
    private float[,] progress;
    private bool[] isAutoStop;
    private bool[] isStopUpdatePos;

    private BuffItem selectBuffItem;
    private List<BuffItem> randomBuffItems = new List<BuffItem>();
    private Text title;
    private Text getAll;
    private Text skip;
    private ButtonEffect getAllButton;
    private ButtonEffect skipButton;
    private bool isShowSkip;

    protected override void OnAwake()
    {
        for(int i = 0; i < 3; i++)
        {
            var lists = new List<BuffItem>();
            for (int j = 0; j < 4; j++)
            {
                var item = t.Find("Mask" + i + "/" + j).gameObject.AddComponent<BuffItem>();
                lists.Add(item);
            }
            buffLists.Add(lists);

            var mask = t.Find("Mask" + i);
            masks.Add(mask);
        }

        title = t.Find("Title").GetComponent<Text>();
        getAll = t.Find("GetAllButton/Text").GetComponent<Text>();
        skip = t.Find("SkipButton/Text").GetComponent<Text>();
        getAllButton = t.Find("GetAllButton").GetComponent<ButtonEffect>();
        getAllButton.AddListener(OnGetAllClick);
        skipButton = t.Find("SkipButton").GetComponent<ButtonEffect>();
        skipButton.AddListener(OnSkipClick);
    }

    protected override void OnRegEvent()
    {
        PlayerSystem.EventSelectBuff += PlayerSystem_EventSelectBuff;
    }

    private void PlayerSystem_EventSelectBuff(BuffItem buffItem)
    {
        // If the tile is not among randomBuffItems, index stays 0 and selectBuffItem keeps its
        // previous value.
        int index = 0;
        for (int i = 0; i < randomBuffItems.Count; i++)
        {
            if (randomBuffItems[i] == buffItem)
            {
                index = i;
                selectBuffItem = buffItem;
            }
        }

        // The chosen column disappears, and the remaining two slide over 0.5 s to x = -115 and x =
        // 115, closing the gap.
        switch (index)
        {
            case 0:
                masks[0].gameObject.SetActive(false);
                masks[1].transform.DOLocalMoveX(-115, 0.5f);
                masks[2].transform.DOLocalMoveX(115, 0.5f);
                break;
            case 1:
                masks[0].transform.DOLocalMoveX(-115, 0.5f);
                masks[1].gameObject.SetActive(false);
                masks[2].transform.DOLocalMoveX(115, 0.5f);
                break;
            case 2:
                masks[0].transform.DOLocalMoveX(-115, 0.5f);
                masks[1].transform.DOLocalMoveX(115, 0.5f);
                masks[2].gameObject.SetActive(false);
                break;
        }
        getAllButton.gameObject.SetActive(true);

        // The skip button's timer starts from the selection, not from when the panel opened.
        time = 0;
        isShowSkip = true;
    }

    protected override void OnUnregEvent()
    {
        PlayerSystem.EventSelectBuff -= PlayerSystem_EventSelectBuff;
    }

    private void LightgameChannal_adCallBack(com.valvito.LightGame.ADEventArgs au)
    {
        if (au.type == com.valvito.LightGame.ADType.Reward && au.code == com.valvito.LightGame.ADCode.CloseWithSucceed)
        {
            if (PlayerSystem.RewardType == RewardType.BuffPanelGetAllBuff)
            {
                PlayerSystem.RewardType = RewardType.None;
                OnWatchVideoFinished();
            }
        }
    }

    protected override void OnShow(params object[] args)
    {
        // OnShow undoes everything the previous spin and selection changed: the buttons, the
        // selection, the column visibility and positions, and the progress table.
        getAllButton.gameObject.SetActive(false);
        skipButton.gameObject.SetActive(false);
        selectBuffItem = null;
        randomBuffItems.Clear();
        isShowSkip = false;

        isAutoStop = new bool[3] { false, false, false };
        isStopUpdatePos = new bool[3];

        // Tile j starts at progress j. That puts tiles 0 to 3 on positions 0 to 3 and leaves the
        // bottom slot for the tile wrapping in.
        progress = new float[3, 5] { { 0, 1, 2, 3, 4 },
                                     { 0, 1, 2, 3, 4 },
                                     { 0, 1, 2, 3, 4 } };

        PlayerSystem.IsCanClickBuffButton = false;
        PlayerSystem.IsSelectBuff = false;
        PlayerSystem.IsAddPower = false;
        masks[0].gameObject.SetActive(true);
        masks[1].gameObject.SetActive(true);
        masks[2].gameObject.SetActive(true);
        masks[0].transform.localPosition = new Vector3(-230, 120f, 0);
        masks[1].transform.localPosition = new Vector3(0, 120f, 0);
        masks[2].transform.localPosition = new Vector3(230, 120f, 0);
        AudioManager.GetInstance().SoundPlay("BuffRoll", false);

        // The tiles are filled before the spin starts, and randomBuffItems is refilled here after
        // being cleared above.
        GetAllBuffItems();

        StartCoroutine(SetMoveSpeed());
        SetLanguage();
    }

    private float time = 0;
    protected override void OnUpdate()
    {
        time += Time.deltaTime;
        // isShowSkip is only set by the selection handler, so the skip button appears
        // Define.ShowSkipButtonTime seconds after a buff is picked.
        if (time > Define.ShowSkipButtonTime && isShowSkip && skipButton.gameObject.activeSelf == false)
        {
            skipButton.gameObject.SetActive(true);
        }

        float delta = Time.deltaTime * moveSpeed;
        for (int i = 0; i < buffLists.Count; i++)
        {
            // A halted column keeps its last layout. All three columns share the same start
            // progress and delta, so they halt in the same frame.
            if (isStopUpdatePos[i] == false)
            {
                var list = buffLists[i];
                for (int j = 0; j < list.Count; j++)
                {
                    var item = list[j];
                    progress[i, j] += delta;
                    item.transform.localPosition = MovePosition(i, j);
                }
            }
        }
    }

    /// <summary>
    /// 计算该item当前应该所处的位置
    /// </summary>
    /// <param name="i"></param>
    /// <param name="j"></param>
    /// <returns></returns>
    private Vector3 MovePosition(int i, int j)
    {
        // When progress reaches 4 the tile wraps back to the top slot. For example, 4.03 becomes
        // 0.03 and the tile snaps to positions[0].
        int index = Mathf.FloorToInt(progress[i, j]);
        if (index > positions.Length - 2)
        {
            progress[i, j] -= index;
            index = 0;
            // A column halts when tile 2 wraps. At that moment tile 0, two units behind, is just
            // past the center slot. For example, tile 2 goes from 4.03 to 0.03 while tile 0 sits
            // at 2.03, between Vector3.zero and down*330. This is why the row-0 tiles are the
            // picks.
            if (j == 2 && isAutoStop[i] == true)
            {
                isStopUpdatePos[i] = true;
                if (i == 2)
                {
                    // Column 2 is the last one handled in OnUpdate's loop, so clicks are enabled
                    // only once every column has halted.
                    PlayerSystem.IsCanClickBuffButton = true;
                }
            }
            return positions[index];
        }
       // Linear interpolation between neighboring slots. For example, progress 1.25 gives a point
       // a quarter of the way from up*330 to zero.
       return Vector3.Lerp(positions[index], positions[index + 1], progress[i, j] - index);
    }

    /// <summary>
    /// 降速
    /// </summary>
    /// <returns></returns>
    private IEnumerator SetMoveSpeed()
    {
        // At 10 units per second, the first 0.8 s covers about 8 units, or two full cycles of a
        // column. Speed then drops to 1 unit per second.
        moveSpeed = 10f;
        yield return new WaitForSeconds(0.8f);
        moveSpeed = 1f;
        yield return new WaitForSeconds(0.4f);
        // Auto-stop is armed after 1.2 s, and each column halts at the next wrap of its tile 2.
        isAutoStop = new bool[3] { true, true, true };
        SDKManager.GetInstance().VibrateOnce(Define.VibrateOnceTime);
    }

    // 刷新 buffItem 数据
    private void GetAllBuffItems()
    {
        // Row i draws one list of buff indices, and its entries 0 to 2 go one to each column. So
        // buffLists[j][i] gets randNumbers[j].
        for (int i = 0; i < 4; i++)
        {
            var randNumbers = GetNoRepeatBuffItems();
            for (int j = 0; j < 3; j++)
            {
                var conf = GlobalConfig.GetBuffReference(randNumbers[j]);
                var item = buffLists[j][i];
                item.SetContent(conf);

                // OnShow clears selectBuffItem beforehand, so all three row-0 tiles are collected.
                // These are the tiles that end near the center.
                if (i == 0 && selectBuffItem != item)
                {
                    randomBuffItems.Add(item);
                }
            }
        }
    }

    // 获取不重复的 buff
    private List<int> GetNoRepeatBuffItems()
    {
        var configs = GlobalConfig.GetBuffList();
        // Draws three indices bounded by the number of configured buffs, using
        // Global.GetNoRepeatRandNumber.
        var randNumbers = Global.GetNoRepeatRandNumber(3, configs.Count);

        return randNumbers;
    }
    
    private void SetLanguage()
    {
        switch (PlayerSystem.Language)
        {
            case SystemLanguage.Chinese:
            case SystemLanguage.ChineseSimplified:
                title.text = ServerBase.Config.Conf.LanguageReference[38].Chinese;
                getAll.text = ServerBase.Config.Conf.LanguageReference[39].Chinese;
                skip.text = ServerBase.Config.Conf.LanguageReference[40].Chinese;
                break;
            default:
                title.text = ServerBase.Config.Conf.LanguageReference[38].English;
                getAll.text = ServerBase.Config.Conf.LanguageReference[39].English;
                skip.text = ServerBase.Config.Conf.LanguageReference[40].English;
                break;
        }
    }

    private void OnGetAllClick()
    {
    }

    private void OnWatchVideoFinished()
    {
        PlayerSystem.IsSelectBuff = true;
        PlayerSystem.IsAddPower = true;
        // The chosen tile was already added by BuffItem.OnClick, so only the other row-0 tiles are
        // added here.
        foreach (var item in randomBuffItems)
        {
            if (item != selectBuffItem)
            {
                PlayerSystem.SelectBuffItems.Add(item);
            }
        }

        if (PlayerSystem.IsShow5WaveBuffPanel == false)
        {
            SDKManager.GetInstance().SetAnalytics("Click_Buff1_All");
        }
        else
        {
            SDKManager.GetInstance().SetAnalytics("Click_Buff2_All");
        }
        PlayerSystem.OnBuffTakeEffect();
        // The effects are played for all three row-0 tiles, including the one already chosen.
        PlayerSystem.OnPlayBuffEffects(randomBuffItems);
        UIManager.ClosePanel<BuffPanel>();
    }

    private void OnSkipClick()
    {
        PlayerSystem.IsSelectBuff = true;
        PlayerSystem.IsAddPower = true;
        // Only the chosen tile's effect plays. The skip button is shown only after a selection
        // event, which is what sets selectBuffItem.
        var list = new List<BuffItem>();
        list.Add(selectBuffItem);
        PlayerSystem.OnPlayBuffEffects(list);
        UIManager.ClosePanel<BuffPanel>();
    }
}
