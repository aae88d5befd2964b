/*
 * Holds the game's player state and settings in static fields, stores each one in Unity
 * PlayerPrefs through paired Get/Set methods, and passes gameplay and UI notifications along
 * through static events. InitGameData is the entry point. On a device's first launch it writes
 * default values. When the second launch flag is missing it wipes everything and writes the
 * defaults again. Then, once per process, it copies the stored values into the static fields and
 * rerolls the daily missions. The other helpers pick players from the shared Players list, or work
 * out grill levels and skin or weapon counts from GlobalConfig tables.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.Events;
using ServerBase.Config;

/// <summary>
/// A non-static class whose members are all static, so every caller shares one copy of each field
/// and event. The fields keep their values across scene loads until the process ends, while
/// PlayerPrefs keys keep theirs across launches.
/// </summary>
public class PlayerSystem
{
    /// <summary>
    /// Debug模式(用于测试)
    /// </summary>
    public static bool IsDebug = true;

    /// <summary>
    /// 玩家
    /// </summary>
    public static List<BasePlayer> Players = new List<BasePlayer>();

    public static int TrueWave;

    public static float PlayButtonTime;

    /// <summary>
    /// 玩家选择的武器ID
    /// </summary>
    public static int WeaponID;

    /// <summary>
    /// Stored as an int rather than a bool. InitGameData loads it through GetIsOneArtifact, which
    /// returns 0 when the key is absent.
    /// </summary>
    public static int IsOneArtifact;

    public static float ArtifactTime;

    /// <summary>
    /// 是否选择了地图(进入战斗状态)
    /// </summary>
    public static bool IsStartBattle = false;

    /// <summary>
    /// 是否切换武器了
    /// </summary>
    public static bool IsChangeRun;

    /// <summary>
    /// 是否使用了剑攻击
    /// </summary>
    public static bool IsUseSwordAttack = false;
    /// <summary>
    /// 是否游戏结束
    /// </summary>
    public static bool IsGameOver = false;

    /// <summary>
    /// 当前操作的玩家
    /// </summary>
    public static BasePlayer Player;

    #region 配置表

    public static int WaveControl = 4;
    #region 播放配置

    public static bool IsRotate;
    /// <summary>
    /// 播放配置
    /// </summary>
    public static bool IsPlayerConfig = false;

    #endregion

    #region 关卡配置

    /// <summary>
    /// 是否开启关卡配置
    /// </summary>
    public static bool IsStageConfig = false;

    /// <summary>
    /// 关卡配置
    /// </summary>
    public static int StageConfig = 0;

    #endregion

    #region 资源配置

    /// <summary>
    /// 是否开启资源配置
    /// </summary>
    public static bool IsResourcesConfig = false;

    /// <summary>
    /// 是否开启帧率配置
    /// </summary>
    public static bool IsLevelConfig = false;

    /// <summary>
    /// 关卡配置
    /// </summary>
    public static int LevelConfig = 0;

    #endregion

    /// <summary>
    /// 是否开启玩家血量配置
    /// </summary>
    public static bool IsPlayerHpConfig = false;

    /// <summary>
    /// 玩家血量配置
    /// </summary>
    public static int PlayerHpConfig = 0;

    /// <summary>
    /// 是否开启休息场景玩家不复活配置
    /// </summary>
    public static bool IsPlayerNotResurgenceConfig = false;

    /// <summary>
    /// 是否开启机器人配置
    /// </summary>
    public static bool IsRobotConfig = false;

    /// <summary>
    /// 是否开启普通怪物血量配置
    /// </summary>
    public static bool IsNormalMonsterHpConfig = false;

    /// <summary>
    /// 普通怪物血量配置
    /// </summary>
    public static int NormalMonsterHpConfig = 0;

    /// <summary>
    /// 是否开启恐龙血量配置
    /// </summary>
    public static bool IsDinosaurHpConfig = false;

    /// <summary>
    /// 恐龙血量配置
    /// </summary>
    public static int DinosaurHpConfig = 0;

    /// <summary>
    /// 是否开启波数配置
    /// </summary>
    public static bool IsWaveConfig = false;

    /// <summary>
    /// Declared apart from the doc-commented config fields but stored the same way, under the key
    /// IsWeaponConfig.
    /// </summary>
    public static bool IsWeaponConfig = false;

    /// <summary>
    /// These three flags follow the debug config pattern: InitGameData does not load them, so they
    /// stay false until their setters run.
    /// </summary>
    public static bool IsUnlimitedEnergy;

    public static bool IsNoUIBtn;

    public static bool IsToLevel;

    /// <summary>
    /// 波数配置
    /// </summary>
    public static int WaveConfig = 0;

    /// <summary>
    /// 是否开启只出现一只怪的配置
    /// </summary>
    public static bool IsOneMonsterConfig = false;

    #endregion



    /// <summary>
    /// 玩家动画剪辑
    /// </summary>
    public static AnimationClip[] PlayerAnimationClips;

    /// <summary>
    /// 烤肉玩家动画剪辑
    /// </summary>
    public static AnimationClip[] BarbecuePlayerAnimationClips;

    #region 玩法数据

    public static bool IsAngleA;

    /// <summary>
    /// 选择的关卡
    /// </summary>
    public static int Stage;

    /// <summary>
    /// 烤肉经验
    /// </summary>
    public static int GrillExp;

    /// <summary>
    /// 是否拥有了烤肉
    /// </summary>
    public static bool IsHaveBarbecue = false;

    /// <summary>
    /// 烤肉获得的金币数
    /// </summary>
    public static int BarbecueGold;

    /// <summary>
    /// 本次游戏开局的坦克金币
    /// </summary>
    public static int Gold;

    /// <summary>
    /// 弓的碎片
    /// </summary>
    public static int BowFragment;

    /// <summary>
    /// 剑的碎片
    /// </summary>
    public static int SwordFragment;

    /// <summary>
    /// 钻石
    /// </summary>
    public static int Diamond;

    /// <summary>
    /// 肉
    /// </summary>
    public static int Meat;

    /// <summary>
    /// 烤坦的等级(用于等级记录)
    /// </summary>
    public static int GrillStageLevel;

    /// <summary>
    /// 烤坦结束时间
    /// </summary>
    public static DateTime LastBarbecueTime;

    /// <summary>
    /// 是否对烤坦加速了
    /// </summary>
    public static bool IsSpeedUp;

    #endregion

    /// <summary>
    /// 玩家名字
    /// </summary>
    public static string PlayerName;

    /// <summary>
    /// 系统语言
    /// </summary>
    public static SystemLanguage Language;


    #region 基地废弃

    /// <summary>
    /// 玩家复活次数
    /// </summary>
    public static int ResurgenceTime;

    /// <summary>
    /// 玩家游戏波数
    /// </summary>
    public static int Wave;

    /// <summary>
    /// 金币图片
    /// </summary>
    public static Transform GoldImage;

    /// <summary>
    /// UICamera
    /// </summary>
    public static Camera UICamera;

    /// <summary>
    /// 日程任务随机的时间
    /// </summary>
    public static DateTime LastRandomDailyMissionsTime;

    /// <summary>
    /// 能量等级
    /// </summary>
    public static int EnergyLevel;

    /// <summary>
    /// 武器的伤害等级
    /// </summary>
    public static int Damage;

    /// <summary>
    /// 离线等级
    /// </summary>
    public static int OfflineLevel;

    /// <summary>
    /// 离开的时间
    /// </summary>
    public static DateTime ApplicationQuitTime;

    /// <summary>
    /// 是否可以点击buff按钮
    /// </summary>
    public static bool IsCanClickBuffButton;

    /// <summary>
    /// 是否选择了buff
    /// </summary>
    public static bool IsSelectBuff;

    /// <summary>
    /// 选择的buff
    /// </summary>
    public static List<BuffItem> SelectBuffItems = new List<BuffItem>();

    /// <summary>
    /// 是否要打开5波的buff面板
    /// </summary>
    public static bool IsShow5WaveBuffPanel;

    /// <summary>
    /// 是否要完成5波的buff面板
    /// </summary>
    public static bool IsShow5WaveBuffPanelComplete;

    /// <summary>
    /// 选择的皮肤
    /// </summary>
    public static int SelectSkin;

    /// <summary>
    /// 是否要是音效
    /// </summary>
    public static bool IsAudio;

    /// <summary>
    /// 是否震动
    /// </summary>
    public static bool IsVibrate;

    /// <summary>
    /// 选择的按钮类型
    /// </summary>
    public static Define.ButtonType ButtonType = Define.ButtonType.GameLand;

    /// <summary>
    /// 完成挑战东海获得的奖励类型
    /// </summary>
    public static Define.RewardType RewardType;

    /// <summary>
    /// 解锁外形的ID
    /// </summary>
    public static int UnlockSkinID;

    /// <summary>
    /// 进入游戏陆地场景
    /// </summary>
    public static bool IsEnterGameLand;


    public static bool IsAddPower;
    #endregion


    /// <summary>
    /// 是否完成新手指引关卡
    /// </summary>
    public static bool IsCompleteNoviceGuideStage;
    /// <summary>
    /// 是否完成新手指引升级武器
    /// </summary>
    public static bool IsCompleteNoviceGuideUpgradeWeapon;
    /// <summary>
    /// 是否完成换武器
    /// </summary>
    public static bool IsCompleteNoviceGuideChangeWeapon;
    /// <summary>
    /// 是否完成触摸屏幕移动玩家
    /// </summary>
    public static bool IsCompleteTouchScreenMovePlayer;
    /// <summary>
    /// 是否完成释放屏幕攻击怪物
    /// </summary>
    public static bool IsCompleteReleaseScreenAttackMonsters;

    /// <summary>
    /// 是否可以新手指导boss动作
    /// </summary>
    public static bool IsCanNoviceGuideBossAction;

    /// <summary>
    /// 是否有新武器解锁
    /// </summary>
    public static bool IsHaveNewWeaponUnlock;

    /// <summary>
    /// 刻度表权重下标
    /// </summary>
    public static int DialWeightIndex;

    /// <summary>
    /// 解锁的武器ids
    /// </summary>
    public static string UnlockWeaponIds;
    /// <summary>
    /// 武器下标
    /// </summary>
    public static int WeaponIndex;

    #region SetGetSkinIndex

    /// <summary>
    /// /领取皮肤下标
    /// </summary>
    public static string GetSkinIndex;

    /// <summary>
    /// 设置皮肤下标
    /// </summary>
    /// <param name="skinIndex">皮肤下标</param>
    public static void SetGetSkinIndex(string skinIndex)
    {
        // Keeps the field and the stored string in step. GetGetSkinIndex calls this to save a
        // freshly built list.
        GetSkinIndex = skinIndex;
        PlayerPrefs.SetString("GetSkinIndex", GetSkinIndex);
    }

    /// <summary>
    /// 获得皮肤下标
    /// </summary>
    /// <returns>皮肤下标</returns>
    private static string GetGetSkinIndex()
    {
        // -1 is the default for an absent key and the only value that triggers the rebuild below.
        // Any other stored string, an empty one included, is returned unchanged.
        GetSkinIndex = PlayerPrefs.GetString("GetSkinIndex", "-1");
        if (GetSkinIndex == "-1")
        {
            List<ItemReference> skinRefs = GlobalConfig.GetSkinList();
            var sb = new System.Text.StringBuilder();
            // Starts at index 1, so the first entry of the skin list is left out. Example: skin
            // IDs 1, 2, 3, 4 produce "2,3,4". A list with one entry produces an empty string.
            for (int i = 1; i < skinRefs.Count; i++)
            {
                // A comma goes before every ID except the first one written, so the string never
                // starts or ends with a comma.
                if (i > 1)
                {
                    sb.Append($",{skinRefs[i].ID}");
                }
                else
                {
                    sb.Append(skinRefs[i].ID);
                }
            }
            GetSkinIndex = sb.ToString();
            // Saves the result so later calls and later launches read it instead of rebuilding it.
            SetGetSkinIndex(GetSkinIndex);
        }
        return GetSkinIndex;
    }


    #endregion
    /// <summary>
    /// 是否是皮肤UI
    /// </summary>
    public static bool IsSkinUI;

    /// <summary>
    /// 怪物血量等级
    /// </summary>
    public static int MonsterHpLevel = 1;

    #region SetMonsterHpLevel

    /// <summary>
    /// 设置怪物血量下降本地存储
    /// </summary>
    private static void SetMonsterHpLevel()
    {
        // ChangeMonsterHpLevel calls this after every clamp, so values written through that path
        // stay within 1 to 3.
        PlayerPrefs.SetInt("MonsterHpLevel", MonsterHpLevel);
    }

    /// <summary>
    /// 获得怪物血量下降等级
    /// </summary>
    /// <returns></returns>
    private static int GetMonsterHpLevel()
    {
        // Returns 1 when the key is absent, the same as the field's initializer.
        return PlayerPrefs.GetInt("MonsterHpLevel", 1);
    }

    #endregion

    /// <summary>
    /// 改变怪物血量下降等级
    /// </summary>
    /// <param name="isAdd"></param>
    public static void ChangeMonsterHpLevel(bool isAdd)
    {
        // Moves the level by one, clamps it to the range 1 to 3, then saves it. Example: at 3,
        // adding gives 4, which is clamped back to 3. At 1, subtracting gives 0, which is raised
        // back to 1.
        if (isAdd)
        {
            MonsterHpLevel = MonsterHpLevel + 1;
            if (MonsterHpLevel > 3)
            {
                MonsterHpLevel = 3;
            }
        }
        else
        {
            MonsterHpLevel = MonsterHpLevel - 1;
            if (MonsterHpLevel < 1)
            {
                MonsterHpLevel = 1;
            }
        }
        // Saved even when the clamp left the value unchanged.
        SetMonsterHpLevel();
    }

    #region 事件
    /// <summary>
    /// Each event below has a matching On method that raises it with the given arguments. With no
    /// subscribers, the null-conditional call does nothing. Subscriptions are static, so a listener
    /// stays attached across scenes until it unsubscribes.
    /// </summary>
    public static event UnityAction<Define.PlayerState> EventChangePlayerState;
    public static event UnityAction<float, int> EventRefreshHp;
    public static event UnityAction<float, int> EventRefreshPower;
    public static event UnityAction<BasePlayer, float> EventRefreshAddPower;
    public static event UnityAction EventRefreshJudgePlayerState;
    public static event UnityAction EventRefreshReleaseSkill;
    public static event UnityAction EventRefreshReleaseSkillComplete;
    public static event UnityAction EventShakeCamera;
    public static event UnityAction EventPullCamera;
    public static event UnityAction<BasePlayer, SkillReference, int> EventPlayerAttacked;
    public static event UnityAction<BasePlayer, SkillReference, int> EventPlayerStriked;
    public static event UnityAction<BasePlayer> EventInitPlayerStriked;
    public static event UnityAction EventResurgence;
    public static event UnityAction EventRefreshWeapon;
    public static event UnityAction EventCollectGold;
    public static event UnityAction EventRefreshGold;
    public static event UnityAction EventRefreshNewSkin;
    public static event UnityAction<Define.PlayerState> EventRefreshBarbecuePlayerState;
    public static event UnityAction EventRefreshWeaponPanel;
    public static event UnityAction EventRefreshBarbecueGolds;
    public static event UnityAction EventRefreshWeaponsRedPoint;
    public static event UnityAction<int> EventShowWave;
    public static event UnityAction<BuffItem> EventSelectBuff;
    public static event UnityAction EventBuffTakeEffect;
    public static event UnityAction<int> EventRefreshSelectSkin;
    public static event UnityAction EventRefreshSkin;
    public static event UnityAction<bool> EventOpenSkinPanel;
    public static event UnityAction<List<BuffItem>> EventPlayBuffEffects;
    public static event UnityAction EventRefreshMainPanel;

    /// <summary>
    /// The novice guide events work the same way. A subscriber hears one only if it attached before
    /// the matching On method runs, because nothing is queued or replayed.
    /// </summary>
    public static event UnityAction EventNoviceGuideCompleteStep;
    public static event UnityAction EventRefreshNoviceGuideMonsters;
    public static event UnityAction EventNoviceGuideClickWeaponsButton;
    public static event UnityAction EventNoviceGuideClickUpgradeWeaponButton;
    public static event UnityAction EventNoviceGuideClickChangeWeaponButton;

    public static event UnityAction<bool> EventShowMainDail;

    /// <summary>
    /// Handlers run synchronously, in subscription order, on the caller's thread. If a handler
    /// throws, the remaining handlers are skipped and the exception reaches the caller of the On
    /// method.
    /// </summary>
    public static void OnChangePlayerState(Define.PlayerState playerState)
    {
        EventChangePlayerState?.Invoke(playerState);
    }

    public static void OnRefreshHp(float currentHp, int hp)
    {
        EventRefreshHp?.Invoke(currentHp, hp);
    }

    public static void OnRefreshPower(float currentPower, int power)
    {
        EventRefreshPower?.Invoke(currentPower, power);
    }

    /// <summary>
    /// Carries the player along with the amount, unlike OnRefreshPower, which passes only the two
    /// numbers.
    /// </summary>
    public static void OnRefreshAddPower(BasePlayer player, float addPower)
    {
        EventRefreshAddPower?.Invoke(player, addPower);
    }

    public static void OnRefreshJudgePlayerState()
    {
        EventRefreshJudgePlayerState?.Invoke();
    }

    public static void OnRefreshReleaseSkill()
    {
        EventRefreshReleaseSkill?.Invoke();
    }

    public static void OnRefreshReleaseSkillComplete()
    {
        EventRefreshReleaseSkillComplete?.Invoke();
    }

    public static void OnShakeCamera()
    {
        EventShakeCamera?.Invoke();
    }

    /// <summary>
    /// Attacked and Striked take the same argument list but are separate events. Raising one does
    /// not raise the other.
    /// </summary>
    public static void OnPlayerAttacked(BasePlayer player, SkillReference skillReference, int attack)
    {
        EventPlayerAttacked?.Invoke(player, skillReference, attack);
    }

    public static void OnPlayerStriked(BasePlayer player, SkillReference skillReference, int attack)
    {
        EventPlayerStriked?.Invoke(player, skillReference, attack);
    }

    public static void OnInitPlayerStriked(BasePlayer player)
    {
        EventInitPlayerStriked?.Invoke(player);
    }

    public static void OnPullCamera()
    {
        EventPullCamera?.Invoke();
    }

    public static void OnResurgence()
    {
        EventResurgence?.Invoke();
    }

    public static void OnRefreshWeapon()
    {
        EventRefreshWeapon?.Invoke();
    }

    public static void OnCollectGold()
    {
        EventCollectGold?.Invoke();
    }

    public static void OnRefreshGold()
    {
        EventRefreshGold?.Invoke();
    }

    public static void OnRefreshNewSkin()
    {
        EventRefreshNewSkin?.Invoke();
    }

    /// <summary>
    /// Sends a single state to every subscriber of EventRefreshBarbecuePlayerState.
    /// </summary>
    public static void OnRefreshBarbecuePlayersState(Define.PlayerState playerState)
    {
        EventRefreshBarbecuePlayerState?.Invoke(playerState);
    }

    public static void OnRefreshWeaponPanel()
    {
        EventRefreshWeaponPanel?.Invoke();
    }

    public static void OnRefreshBarbecueGolds()
    {
        EventRefreshBarbecueGolds?.Invoke();
    }

    public static void OnRefreshWeaponsRedPoint()
    {
        EventRefreshWeaponsRedPoint?.Invoke();
    }

    public static void OnShowWave(int wave)
    {
        EventShowWave?.Invoke(wave);
    }

    public static void OnSelectBuff(BuffItem buffItem)
    {
        EventSelectBuff?.Invoke(buffItem);
    }

    public static void OnBuffTakeEffect()
    {
        EventBuffTakeEffect?.Invoke();
    }

    public static void OnRefreshSelectSkin(int skinID)
    {
        EventRefreshSelectSkin?.Invoke(skinID);
    }

    public static void OnRefreshSkin()
    {
        EventRefreshSkin?.Invoke();
    }

    public static void OnOpenSkinPanel(bool isOpen)
    {
        EventOpenSkinPanel?.Invoke(isOpen);
    }

    /// <summary>
    /// Subscribers receive the caller's own list object, so a handler that changes the list changes
    /// the caller's list.
    /// </summary>
    public static void OnPlayBuffEffects(List<BuffItem> buffItems)
    {
        EventPlayBuffEffects?.Invoke(buffItems);
    }

    public static void OnRefreshMainPanel()
    {
        EventRefreshMainPanel?.Invoke();
    }

    public static void OnNoviceGuideCompleteStep()
    {
        EventNoviceGuideCompleteStep?.Invoke();
    }

    public static void OnRefreshNoviceGuideMonsters()
    {
        EventRefreshNoviceGuideMonsters?.Invoke();
    }

    public static void OnNoviceGuideClickWeaponsButton()
    {
        EventNoviceGuideClickWeaponsButton?.Invoke();
    }

    public static void OnNoviceGuideClickUpgradeWeaponButton()
    {
        EventNoviceGuideClickUpgradeWeaponButton?.Invoke();
    }

    public static void OnNoviceGuideClickChangeWeaponButton()
    {
        EventNoviceGuideClickChangeWeaponButton?.Invoke();
    }

    public static void OnShowMainDail(bool isShow)
    {
        EventShowMainDail?.Invoke(isShow);
    }


    #endregion


    #region InitGameData

    /// <summary>
    /// Set to true by every InitGameData call. Nothing in this class sets it back to false.
    /// </summary>
    public static bool IsBackToMainScene = false;

    /// <summary>
    /// Guards Conf.InitConfSettings so it runs once per process, however many times InitGameData is
    /// called.
    /// </summary>
    public static bool IsInitDataConfig = false;
    /// <summary>
    /// 初始化游戏数据
    /// </summary>
    public static void InitGameData()
    {
        IsBackToMainScene = true;
        // IsFirstInitGameData mirrors the stored IsInitGameData key, which marks the first launch.
        // The static IsInitGameData declared below is a separate flag that records whether this
        // process has loaded the stored values.
        IsFirstInitGameData = GetIsInitGameData();
        if (!IsInitDataConfig)
        {
            IsInitDataConfig = true;
            Conf.InitConfSettings();
        }
        // Read on every call. The default player name chosen further down depends on it.
        Language = Application.systemLanguage;
        // First launch on this device: write a full set of defaults. Both launch flags are set
        // here, so the reset block below reads IsSecondInitGameData as stored and is skipped.
        if (!IsFirstInitGameData)
        {
            IsFirstInitGameData = true;
            SetIsInitGameData(true);
            IsSecondInitGameData = true;
            SetIsSecondInitGameData(true);
            var playerReference = GlobalConfig.GetPlayerReference();
            // The default weapon is both selected and marked as owned. SetWeapon writes only the
            // ownership key.
            SetWeaponID(playerReference.DefaultWeaponID);
            SetWeapon(playerReference.DefaultWeaponID, true);
            SetStage(1);
            SetGrillStageLevel(1);
            // The two time keys written here matter because the load block below parses
            // LastBarbecueTime and ApplicationQuitTime with no fallback for a missing key.
            SetLastBarbecueTime(new DateTime(1970, 1, 1));
            SetEnergyLevel(1);
            SetDamageLevel(1);
            SetOfflineLevel(1);
            SetApplicationQuitTime(DateTime.Now);
            var skinRef = GlobalConfig.GetDefaultSkinReference();
            SetSkin(skinRef.ID, true);
            SetSelectSkin(skinRef.ID);
            SetIsAudio(true);
            SetIsVibrate(true);
            // All three novice guide steps are stored as complete. Among other things, this makes
            // GetWithinRangeRandomPlayer choose among nearby players instead of returning Player.
            SetIsCompleteNoviceGuideStage(true);
            SetIsCompleteNoviceGuideUpgradeWeapon(true);
            SetIsCompleteNoviceGuideChangeWeapon(true);
            // Both Chinese variants get the reference's Chinese name. Every other system language
            // gets the English name.
            switch (Language)
            {
                case SystemLanguage.ChineseSimplified:
                case SystemLanguage.ChineseTraditional:
                    SetPlayerName(playerReference.ChineseName);
                    break;
                default:
                    SetPlayerName(playerReference.EnglishName);
                    break;
            }
        }

        // Read again after the first block. On a fresh install it now reads true and the block
        // below is skipped. It reads false only when the first-launch key is set but the second
        // key was never written.
        IsSecondInitGameData = GetIsSecondInitGameData();
        // Reached when the first-launch key is stored but the second launch key is not. The wipe
        // removes earlier progress, and the same defaults as the first-launch block are then
        // written again.
        if (!IsSecondInitGameData)
        {
            IsSecondInitGameData = true;
            // DeleteAll removes every PlayerPrefs key, not only the ones in this class. This
            // includes the debug config flags, nicknames, fragments, grades and mission data. Both
            // launch flags and the defaults below are written again afterwards.
            PlayerPrefs.DeleteAll();
            // Both flags are restored right after the wipe, before any other default, because the
            // wipe erased them too.
            SetIsSecondInitGameData(true);
            IsFirstInitGameData = true;
            SetIsInitGameData(true);
            // From here on the defaults repeat the first-launch block exactly. A default added to
            // one block has to be added to the other as well, or the two paths will give different
            // starting saves.
            var playerReference = GlobalConfig.GetPlayerReference();
            SetWeaponID(playerReference.DefaultWeaponID);
            SetWeapon(playerReference.DefaultWeaponID, true);
            SetStage(1);
            SetGrillStageLevel(1);
            SetLastBarbecueTime(new DateTime(1970, 1, 1));
            SetEnergyLevel(1);
            SetDamageLevel(1);
            SetOfflineLevel(1);
            SetApplicationQuitTime(DateTime.Now);
            var skinRef = GlobalConfig.GetDefaultSkinReference();
            SetSkin(skinRef.ID, true);
            SetSelectSkin(skinRef.ID);
            SetIsAudio(true);
            SetIsVibrate(true);
            SetIsCompleteNoviceGuideStage(true);
            SetIsCompleteNoviceGuideUpgradeWeapon(true);
            SetIsCompleteNoviceGuideChangeWeapon(true);
            switch (Language)
            {
                case SystemLanguage.ChineseSimplified:
                case SystemLanguage.ChineseTraditional:

                    SetPlayerName(playerReference.ChineseName);
                    break;
                default:
                    SetPlayerName(playerReference.EnglishName);
                    break;
            }

        }
        // Runs once per process and copies each stored value into its static field. The debug
        // config flags and per-id keys such as weapon grades, fragments and ownership are not
        // loaded here. They stay in PlayerPrefs and are read on demand.
        if (!IsInitGameData)
        {
            // Runs inside the same guard, before the flag is set, so it also runs only once per
            // process.
            Global.InitSpritePacker();
            IsInitGameData = true;
            // These reads happen after any default block above has written its values, so on a
            // first launch every field equals its default.
            WeaponID = GetWeaponID();
            Stage = GetStage();
            GrillExp = GetGrillExp();
            IsHaveBarbecue = GetIsHaveBarbecue();
            BarbecueGold = GetBarbecueGold();
            Gold = GetGold();
            BowFragment = GetBowFragment();
            SwordFragment = GetSwordFragment();
            Diamond = GetDiamond();
            Meat = GetMeat();
            GrillStageLevel = GetGrillStageLevel();
            LastBarbecueTime = GetLastBarbecueTime();
            IsSpeedUp = GetIsSpeedUp();
            PlayerName = GetPlayerName();
            EnergyLevel = GetEnergyLevel();
            Damage = GetDamageLevel();
            OfflineLevel = GetOfflineLevel();
            ApplicationQuitTime = GetApplicationQuitTime();
            SelectSkin = GetSelectSkin();
            IsAudio = GetIsAudio();
            IsVibrate = GetIsVibrate();
            IsCompleteNoviceGuideStage = GetIsCompleteNoviceGuideStage();
            IsCompleteNoviceGuideUpgradeWeapon = GetIsCompleteNoviceGuideUpgradeWeapon();
            IsCompleteNoviceGuideChangeWeapon = GetIsCompleteNoviceGuideChangeWeapon();

            // Neither default block writes IsEnterGameLand, so a fresh install loads false.
            IsEnterGameLand = GetIsEnterGameLand();

            IsHaveNewWeaponUnlock = GetIsHaveNewWeaponUnlock();
            DialWeightIndex = GetDialWeightIndex();
            WeaponIndex = GetWeaponIndex();
            UnlockWeaponIds = GetUnlockWeaponIds();

            // Replaces the initializer value 1 with the stored level. GetMonsterHpLevel also
            // returns 1 when the key is absent.
            MonsterHpLevel = GetMonsterHpLevel();
            // May build and save the skin index string if that key is still absent.
            GetSkinIndex = GetGetSkinIndex();

            IsOneArtifact = GetIsOneArtifact();

            // A missing key returns 1970, so the reroll below always runs on the first load.
            LastRandomDailyMissionsTime = GetLastRandomDailyMissionsTime();
            // TimeSpan.Days counts whole 24-hour spans, not calendar days. Example: a reroll
            // yesterday at 23:00 and now 10:00 gives 11 hours, so Days is 0 and the missions stay.
            // A reroll happens only after 24 hours have passed.
            if ((DateTime.Now - LastRandomDailyMissionsTime).Days > 0)
            {
                List<DailyMissionReference> dailyMissionList = GlobalConfig.GetDailyMissionList();
                // Every mission in the config, not only the ones currently chosen, has its
                // progress counter set to 0 and its reward flag cleared.
                for (int i = 0; i < dailyMissionList.Count; i++)
                {
                    var dailyMissionReference = dailyMissionList[i];
                    InitDailyMission(dailyMissionReference.ID);
                    SetIsGetDailyMissionReward(dailyMissionReference.ID, false);
                }
                // The result is joined with commas, the same format GetDailyMissionIDS returns.
                // The timestamp is saved after the IDs, so the next 24-hour window counts from
                // this load.
                var ids = Global.RandomMums(dailyMissionList, 3);
                SetDailyMissionIDs(string.Join(",", ids));
                SetLastRandomDailyMissionsTime(DateTime.Now);
            }

            // Runs last, after every static field has been loaded, and only on the first
            // InitGameData call of the process.
            Garvotro.GameLogic.JPSingletonMonoBehaviour<GarvotroManager>.Instance.Init();
        }
    }
    /// <summary>
    /// 数据是否初始化过了
    /// </summary>
    public static bool IsFirstInitGameData;

    /// <summary>
    /// 首次初始化游戏数据
    /// </summary>
    public static bool IsInitGameData = false;

    /// <summary>
    /// 获得游戏数据是否初始化数据
    /// </summary>
    /// <returns></returns>
    public static bool GetIsInitGameData()
    {
        // Any stored value other than 1 counts as false, and so does a missing key, which reads as
        // 0. Every bool key in this class uses the same 1/0 encoding.
        return PlayerPrefs.GetInt("IsInitGameData") == 1 ? true : false;
    }

    /// <summary>
    /// 设置游戏数据是否初始化数据
    /// </summary>
    /// <param name="isInitGameData"></param>
    public static void SetIsInitGameData(bool isInitGameData)
    {
        // Writes IsFirstInitGameData and leaves the static IsInitGameData unchanged.
        IsFirstInitGameData = isInitGameData;
        PlayerPrefs.SetInt("IsInitGameData", IsFirstInitGameData ? 1 : 0);
    }

    /// <summary>
    /// 数据是否初始化过了
    /// </summary>
    public static bool IsSecondInitGameData;

    /// <summary>
    /// 获得游戏数据是否初始化数据
    /// </summary>
    /// <returns></returns>
    public static bool GetIsSecondInitGameData()
    {
        return PlayerPrefs.GetInt("IsSecondInitGameData") == 1 ? true : false;
    }

    /// <summary>
    /// 设置游戏数据是否初始化数据
    /// </summary>
    /// <param name="isInitGameData"></param>
    public static void SetIsSecondInitGameData(bool isInitGameData)
    {
        IsSecondInitGameData = isInitGameData;
        PlayerPrefs.SetInt("IsSecondInitGameData", IsSecondInitGameData ? 1 : 0);
    }

    /// <summary>
    /// 获得昵称
    /// </summary>
    /// <param name="playerId">玩家ID</param>
    /// <returns>昵称ID</returns>
    public static int GetNickName(int playerId)
    {
        // The key is the prefix followed by the decimal id; for example, id 7 reads "NickName7".
        // An id with no stored value reads 0.
        return PlayerPrefs.GetInt("NickName" + playerId);
    }

    /// <summary>
    /// 设置昵称
    /// </summary>
    /// <param name="playerId">玩家ID</param>
    /// <param name="nickNameId">昵称ID</param>
    public static void SetNickName(int playerId, int nickNameId)
    {
        PlayerPrefs.SetInt("NickName" + playerId, nickNameId);
    }

    /// <summary>
    /// 获得武器ID
    /// </summary>
    /// <returns>武器ID</returns>
    public static int GetWeaponID()
    {
        // Returns 0 when no weapon was ever stored. Both default blocks store the reference's
        // default weapon.
        return PlayerPrefs.GetInt("WeaponID");
    }

    /// <summary>
    /// 设置武器ID
    /// </summary>
    /// <param name="id">角色ID</param>
    public static void SetWeaponID(int id)
    {
        WeaponID = id;
        PlayerPrefs.SetInt("WeaponID", id);
    }

    public static int GetIsOneArtifact()
    {
       int value = PlayerPrefs.GetInt("IsOneArtifact", 0);
        return value;
    }

    public static void SetIsOneArtifact(int value)
    {
        PlayerPrefs.SetInt("IsOneArtifact", value);
        IsOneArtifact = value;
    }

    #region 播放配置

    /// <summary>
    /// 获得播放配置
    /// </summary>
    /// <returns></returns>
    public static bool GetIsPlayerConfig()
    {
        // InitGameData never loads the debug config keys. Each config field keeps its initializer
        // until its setter runs or a caller assigns the getter's result to it.
        return PlayerPrefs.GetInt("IsPlayerConfig") == 1 ? true : false;
    }

    /// <summary>
    /// 设置播放配置
    /// </summary>
    /// <param name="isPlayerConfig"></param>
    public static void SetIsPlayerConfig(bool isPlayerConfig)
    {
        IsPlayerConfig = isPlayerConfig;
        PlayerPrefs.SetInt("IsPlayerConfig", isPlayerConfig ? 1 : 0);
    }
    #endregion

    #region 关卡配置

    /// <summary>
    /// 获得关卡配置
    /// </summary>
    /// <returns></returns>
    public static bool GetIsStageConfig()
    {
        return PlayerPrefs.GetInt("IsStageConfig") == 1 ? true : false;
    }

    /// <summary>
    /// 设置关卡配置
    /// </summary>
    /// <param name="isStageConfig"></param>
    public static void SetIsStageConfig(bool isStageConfig)
    {
        IsStageConfig = isStageConfig;
        PlayerPrefs.SetInt("IsStageConfig", isStageConfig ? 1 : 0);
    }

    /// <summary>
    /// 获得关卡配置
    /// </summary>
    /// <returns></returns>
    public static int GetStageConfig()
    {
        // A missing key reads 0, the same as the field's initializer.
        return PlayerPrefs.GetInt("StageConfig");
    }

    /// <summary>
    /// 设置关卡配置
    /// </summary>
    /// <param name="stageConfig"></param>
    public static void SetStageConfig(int stageConfig)
    {
        StageConfig = stageConfig;
        PlayerPrefs.SetInt("StageConfig", stageConfig);
    }

    #endregion

    #region 资源配置

    public static bool GetIsResourcesConfig()
    {
        return PlayerPrefs.GetInt("IsResourcesConfig") == 1 ? true : false;
    }

    public static void SetIsResourcesConfig(bool isResourcesConfig)
    {
        IsResourcesConfig = isResourcesConfig;
        PlayerPrefs.SetInt("IsResourcesConfig", isResourcesConfig ? 1 : 0);
    }

    public static bool GetIsLevelConfig()
    {
        return PlayerPrefs.GetInt("IsLevelConfig") == 1 ? true : false;
    }

    public static void SetIsLevelConfig(bool isLevelConfig)
    {
        IsLevelConfig = isLevelConfig;
        PlayerPrefs.SetInt("IsLevelConfig", isLevelConfig ? 1 : 0);
    }

    public static int GetLevelConfig()
    {
        return PlayerPrefs.GetInt("LevelConfig");
    }

    public static void SetLevelConfig(int levelConfig)
    {
        LevelConfig = levelConfig;
        PlayerPrefs.SetInt("LevelConfig", levelConfig);
    }

    #endregion


    #region 玩家血量配置

    /// <summary>
    /// 获得玩家血量配置
    /// </summary>
    /// <returns></returns>
    public static bool GetIsPlayerHpConfig()
    {
        return PlayerPrefs.GetInt("IsPlayerHpConfig") == 1 ? true : false;
    }

    /// <summary>
    /// 设置玩家血量配置
    /// </summary>
    /// <param name="isPlayerHpConfig"></param>
    public static void SetIsPlayerHpConfig(bool isPlayerHpConfig)
    {
        IsPlayerHpConfig = isPlayerHpConfig;
        PlayerPrefs.SetInt("IsPlayerHpConfig", isPlayerHpConfig ? 1 : 0);
    }

    /// <summary>
    /// 获得玩家血量配置
    /// </summary>
    /// <returns></returns>
    public static int GetPlayerHpConfig()
    {
        return PlayerPrefs.GetInt("PlayerHpConfig");
    }

    /// <summary>
    /// 设置玩家血量配置
    /// </summary>
    /// <param name="playerHpConfig"></param>
    public static void SetPlayerHpConfig(int playerHpConfig)
    {
        PlayerHpConfig = playerHpConfig;
        PlayerPrefs.SetInt("PlayerHpConfig", playerHpConfig);
    }
    #endregion

    #region 玩家不复活配置

    /// <summary>
    /// 获得玩家不复活配置
    /// </summary>
    /// <returns></returns>
    public static bool GetIsPlayerNotResurgenceConfig()
    {
        return PlayerPrefs.GetInt("IsPlayerNotResurgenceConfig") == 1 ? true : false;
    }

    /// <summary>
    /// 设置玩家不复活配置
    /// </summary>
    /// <param name="isPlayerNotResurgenceConfig"></param>
    public static void SetIsPlayerNotResurgenceConfig(bool isPlayerNotResurgenceConfig)
    {
        IsPlayerNotResurgenceConfig = isPlayerNotResurgenceConfig;
        PlayerPrefs.SetInt("IsPlayerNotResurgenceConfig", isPlayerNotResurgenceConfig ? 1 : 0);
    }
    #endregion

    #region 机器人配置

    /// <summary>
    /// 获得机器人配置
    /// </summary>
    /// <returns></returns>
    public static bool GetIsRobotConfig()
    {
        return PlayerPrefs.GetInt("IsRobotConfig") == 1 ? true : false;
    }

    /// <summary>
    /// 设置机器人配置
    /// </summary>
    /// <param name="isRobotConfig"></param>
    public static void SetIsRobotConfig(bool isRobotConfig)
    {
        IsRobotConfig = isRobotConfig;
        PlayerPrefs.SetInt("IsRobotConfig", isRobotConfig ? 1 : 0);
    }
    #endregion

    #region 普通怪物血量配置

    /// <summary>
    /// 获得普通怪物血量配置
    /// </summary>
    /// <returns></returns>
    public static bool GetIsNormalMonsterHpConfig()
    {
        return PlayerPrefs.GetInt("IsNormalMonsterHpConfig") == 1 ? true : false;
    }

    /// <summary>
    /// 设置普通怪物血量配置
    /// </summary>
    /// <param name="isNormalMonsterHpConfig"></param>
    public static void SetIsNormalMonsterHpConfig(bool isNormalMonsterHpConfig)
    {
        IsNormalMonsterHpConfig = isNormalMonsterHpConfig;
        PlayerPrefs.SetInt("IsNormalMonsterHpConfig", isNormalMonsterHpConfig ? 1 : 0);
    }

    /// <summary>
    /// 获得普通怪物血量配置
    /// </summary>
    /// <returns></returns>
    public static int GetNormalMonsterHpConfig()
    {
        return PlayerPrefs.GetInt("NormalMonsterHpConfig");
    }

    /// <summary>
    /// 设置普通怪物血量配置
    /// </summary>
    /// <param name="normalMonsterHpConfig"></param>
    public static void SetNormalMonsterHpConfig(int normalMonsterHpConfig)
    {
        NormalMonsterHpConfig = normalMonsterHpConfig;
        PlayerPrefs.SetInt("NormalMonsterHpConfig", normalMonsterHpConfig);
    }
    #endregion

    #region 恐龙血量配置

    /// <summary>
    /// 获得恐龙血量配置
    /// </summary>
    /// <returns></returns>
    public static bool GetIsDinosaurHpConfig()
    {
        return PlayerPrefs.GetInt("IsDinosaurHpConfig") == 1 ? true : false;
    }

    /// <summary>
    /// 设置恐龙血量配置
    /// </summary>
    /// <param name="isDinosaurHpConfig"></param>
    public static void SetIsDinosaurHpConfig(bool isDinosaurHpConfig)
    {
        IsDinosaurHpConfig = isDinosaurHpConfig;
        PlayerPrefs.SetInt("IsDinosaurHpConfig", isDinosaurHpConfig ? 1 : 0);
    }

    /// <summary>
    /// 获得恐龙血量配置
    /// </summary>
    /// <returns></returns>
    public static int GetDinosaurHpConfig()
    {
        return PlayerPrefs.GetInt("DinosaurHpConfig");
    }

    /// <summary>
    /// 设置恐龙血量配置
    /// </summary>
    /// <param name="dinosaurHpConfig"></param>
    public static void SetDinosaurHpConfig(int dinosaurHpConfig)
    {
        DinosaurHpConfig = dinosaurHpConfig;
        PlayerPrefs.SetInt("DinosaurHpConfig", dinosaurHpConfig);
    }
    #endregion

    #region 波数配置

    /// <summary>
    /// 获得波数配置
    /// </summary>
    /// <returns></returns>
    public static bool GetIsWaveConfig()
    {
        return PlayerPrefs.GetInt("IsWaveConfig") == 1 ? true : false;
    }

    /// <summary>
    /// Sits in the wave region but reads the IsWeaponConfig key. It pairs with SetIsWeaponConfig
    /// further down.
    /// </summary>
    public static bool GetIsWeaponConfig()
    {
        return PlayerPrefs.GetInt("IsWeaponConfig") == 1 ? true : false;
    }

    /// <summary>
    /// 设置波数配置
    /// </summary>
    /// <param name="isWaveConfig"></param>
    public static void SetIsWaveConfig(bool isWaveConfig)
    {
        IsWaveConfig = isWaveConfig;
        PlayerPrefs.SetInt("IsWaveConfig", isWaveConfig ? 1 : 0);
    }

    public static bool GetIsUnlimitedEnergy()
    {
        return PlayerPrefs.GetInt("IsUnlimitedEnergy") == 1 ? true : false;
    }

    /// <summary>
    /// The value, whatever the parameter name, goes into IsUnlimitedEnergy and its key.
    /// SetIsNoUIBtn and SetIsToLevel are built the same way for their own keys.
    /// </summary>
    public static void SetIsUnlimitedEnergy(bool isWaveConfig)
    {
        IsUnlimitedEnergy = isWaveConfig;
        PlayerPrefs.SetInt("IsUnlimitedEnergy", isWaveConfig ? 1 : 0);
    }

    public static bool GetIsNoUIBtn()
    {
        return PlayerPrefs.GetInt("IsNoUIBtn") == 1 ? true : false;
    }

    public static void SetIsNoUIBtn(bool isWaveConfig)
    {
        IsNoUIBtn = isWaveConfig;
        PlayerPrefs.SetInt("IsNoUIBtn", isWaveConfig ? 1 : 0);
    }

    public static bool GetIsToLevel()
    {
        return PlayerPrefs.GetInt("IsToLevel") == 1 ? true : false;
    }

    public static void SetIsToLevel(bool isWaveConfig)
    {
        IsToLevel = isWaveConfig;
        PlayerPrefs.SetInt("IsToLevel", isWaveConfig ? 1 : 0);
    }

    /// <summary>
    /// 设置波数配置
    /// </summary>
    /// <param name="isWaveConfig"></param>
    public static void SetIsWeaponConfig(bool isWaveConfig)
    {
        // The summary mentions waves, but the code writes the IsWeaponConfig field and key.
        IsWeaponConfig = isWaveConfig;
        PlayerPrefs.SetInt("IsWeaponConfig", isWaveConfig ? 1 : 0);
    }

    /// <summary>
    /// 获得波数配置
    /// </summary>
    /// <returns></returns>
    public static int GetWaveConfig()
    {
        return PlayerPrefs.GetInt("WaveConfig");
    }

    /// <summary>
    /// 设置波数配置
    /// </summary>
    /// <param name="waveConfig"></param>
    public static void SetWaveConfig(int waveConfig)
    {
        WaveConfig = waveConfig;
        PlayerPrefs.SetInt("WaveConfig", waveConfig);
    }
    #endregion

    #region 只出现一只怪配置

    /// <summary>
    /// 获得出现一只怪配置
    /// </summary>
    /// <returns></returns>
    public static bool GetIsOneMonsterConfig()
    {
        return PlayerPrefs.GetInt("IsOneMonsterConfig") == 1 ? true : false;
    }

    /// <summary>
    /// 设置出现一只怪配置
    /// </summary>
    /// <param name="isOneMonsterConfig"></param>
    public static void SetIsOneMonsterConfig(bool isOneMonsterConfig)
    {
        IsOneMonsterConfig = isOneMonsterConfig;
        PlayerPrefs.SetInt("IsOneMonsterConfig", isOneMonsterConfig ? 1 : 0);
    }
    #endregion



    /// <summary>
    /// 获得选中的关卡
    /// </summary>
    /// <returns>选中的关卡</returns>
    public static int GetStage()
    {
        // Returns 0 when unset. Both default blocks store 1.
        return PlayerPrefs.GetInt("Stage");
    }

    /// <summary>
    /// 设置选中的关卡
    /// </summary>
    /// <param name="stage">选中的关卡</param>
    public static void SetStage(int stage)
    {
        Stage = stage;
        PlayerPrefs.SetInt("Stage", stage);
    }

    /// <summary>
    /// 获得武器等级
    /// </summary>
    /// <param name="weaponID">武器ID</param>
    /// <returns>等级</returns>
    public static int GetWeaponGrade(int weaponID)
    {
        // A key per weapon; for example, weapon 2 reads "WeaponGrade2". A weapon that was never
        // graded reads 0. InitGameData does not cache these values, so every call reads
        // PlayerPrefs.
        return PlayerPrefs.GetInt("WeaponGrade" + weaponID);
    }

    /// <summary>
    /// 设置武器等级
    /// </summary>
    /// <param name="weaponID">武器ID</param>
    /// <param name="grade">等级</param>
    public static void SetWeaponGrade(int weaponID, int grade)
    {
        // Only the stored key changes, because no static field holds grades.
        PlayerPrefs.SetInt("WeaponGrade" + weaponID, grade);
    }



    /// <summary>
    /// 获得烤肉经验
    /// </summary>
    /// <returns>烤肉经验</returns>
    public static int GetGrillExp()
    {
        return PlayerPrefs.GetInt("GrillExp");
    }

    /// <summary>
    /// 设置烤肉经验
    /// </summary>
    /// <param name="grillExp">烤肉经验</param>
    public static void SetGrillExp(int grillExp)
    {
        GrillExp = grillExp;
        // No bounds are applied. GetGrillLevel reads the field, not the key, so a new value has to
        // come through here, or be loaded by InitGameData, before that method sees it.
        PlayerPrefs.SetInt("GrillExp", GrillExp);
    }

    /// <summary>
    /// 获得烤肉拥有
    /// </summary>
    /// <returns></returns>
    public static bool GetIsHaveBarbecue()
    {
        return PlayerPrefs.GetInt("IsHaveBarbecue") == 1 ? true : false;
    }

    /// <summary>
    /// 设置烤肉拥有
    /// </summary>
    /// <param name="isHaveBarbecue"></param>
    public static void SetIsHaveBarbecue(bool isHaveBarbecue)
    {
        IsHaveBarbecue = isHaveBarbecue;
        PlayerPrefs.SetInt("IsHaveBarbecue", IsHaveBarbecue ? 1 : 0);
    }

    /// <summary>
    /// 获得烤肉获得的金币数
    /// </summary>
    /// <returns></returns>
    public static int GetBarbecueGold()
    {
        return PlayerPrefs.GetInt("BarbecueGold");
    }

    /// <summary>
    /// 设置烤肉获得的金币数
    /// </summary>
    /// <param name="barbecueGold"></param>
    public static void SetBarbecueGold(int barbecueGold)
    {
        BarbecueGold = barbecueGold;
        PlayerPrefs.SetInt("BarbecueGold", BarbecueGold);
    }

    /// <summary>
    /// 获得游戏开始时候的金币
    /// </summary>
    /// <returns></returns>
    public static int GetGold()
    {
        return PlayerPrefs.GetInt("Gold");
    }

    /// <summary>
    /// 设置游戏开始时候的金币
    /// </summary>
    /// <param name="gold"></param>
    public static void SetGold(int gold)
    {
        Gold = gold;
        PlayerPrefs.SetInt("Gold", Gold);
    }

    public static bool GetWeapon(int weaponID)
    {
        // Ownership flag for each weapon, stored under "Weapon" followed by the id.
        // GetUnlockWeaponCount adds these up over the weapon list.
        return PlayerPrefs.GetInt("Weapon" + weaponID) == 1 ? true : false;
    }

    public static void SetWeapon(int weaponID, bool isHave)
    {
        // No static field mirrors weapon ownership, so only the key changes.
        PlayerPrefs.SetInt("Weapon" + weaponID, isHave ? 1 : 0);
    }

    public static bool GetIsHaveNewWeaponUnlock()
    {
        return PlayerPrefs.GetInt("IsHaveNewWeaponUnlock") == 1 ? true : false;
    }

    public static void SetIsHaveNewWeaponUnlock(bool isHaveNewWeaponUnlock)
    {
        IsHaveNewWeaponUnlock = isHaveNewWeaponUnlock;
        PlayerPrefs.SetInt("IsHaveNewWeaponUnlock", IsHaveNewWeaponUnlock ? 1 : 0);
    }

    /// <summary>
    /// 获得弓的碎片
    /// </summary>
    /// <returns></returns>
    public static int GetBowFragment()
    {
        return PlayerPrefs.GetInt("BowFragment");
    }

    /// <summary>
    /// 设置弓的碎片
    /// </summary>
    /// <param name="bowFragment"></param>
    public static void SetBowFragment(int bowFragment)
    {
        BowFragment = bowFragment;
        PlayerPrefs.SetInt("BowFragment", BowFragment);
    }

    /// <summary>
    /// 获得剑的碎片
    /// </summary>
    /// <returns></returns>
    public static int GetSwordFragment()
    {
        return PlayerPrefs.GetInt("SwordFragment");
    }

    /// <summary>
    /// 设置剑的碎片
    /// </summary>
    /// <param name="swordFragment"></param>
    public static void SetSwordFragment(int swordFragment)
    {
        SwordFragment = swordFragment;
        PlayerPrefs.SetInt("SwordFragment", SwordFragment);
    }

    /// <summary>
    /// 获得钻石
    /// </summary>
    /// <returns></returns>
    public static int GetDiamond()
    {
        return PlayerPrefs.GetInt("Diamond");
    }

    /// <summary>
    /// 设置钻石
    /// </summary>
    /// <param name="diamond"></param>
    public static void SetDiamond(int diamond)
    {
        Diamond = diamond;
        PlayerPrefs.SetInt("Diamond", Diamond);
    }

    /// <summary>
    /// 获得肉
    /// </summary>
    /// <returns></returns>
    public static int GetMeat()
    {
        return PlayerPrefs.GetInt("Meat");
    }

    /// <summary>
    /// 设置肉
    /// </summary>
    /// <param name="meat"></param>
    public static void SetMeat(int meat)
    {
        Meat = meat;
        PlayerPrefs.SetInt("Meat", Meat);
    }

    /// <summary>
    /// 获得皮肤碎片数量
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public static int GetSkinFragment(int id)
    {
        // A counter for each skin under "SkinFragment" followed by the id. It is kept apart from
        // the "Skin" ownership key.
        return PlayerPrefs.GetInt("SkinFragment" + id);
    }

    /// <summary>
    /// 设置皮肤碎片数量
    /// </summary>
    /// <param name="id"></param>
    /// <param name="count"></param>
    public static void SetSkinFragment(int id, int count)
    {
        PlayerPrefs.SetInt("SkinFragment" + id, count);
    }

    /// <summary>
    /// 获得武器碎片数量
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public static int GetWeaponFragment(int id)
    {
        return PlayerPrefs.GetInt("WeaponFragment" + id);
    }

    /// <summary>
    /// 设置武器碎片数量
    /// </summary>
    /// <param name="id"></param>
    /// <param name="count"></param>
    public static void SetWeaponFragment(int id, int count)
    {
        PlayerPrefs.SetInt("WeaponFragment" + id, count);
    }

    /// <summary>
    /// 获得皮肤是否解锁
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public static bool GetSkin(int id)
    {
        // Skin ownership uses the "Skin" prefix. GetSkinUnlockCount and GetUnlockSkins both read
        // it for each skin in the config list.
        return PlayerPrefs.GetInt("Skin" + id) == 1 ? true : false;
    }

    /// <summary>
    /// 设置皮肤是否解锁
    /// </summary>
    /// <param name="id"></param>
    /// <param name="isGetIt"></param>
    public static void SetSkin(int id, bool isGetIt)
    {
        PlayerPrefs.SetInt("Skin" + id, isGetIt ? 1 : 0);
    }

    /// <summary>
    /// 获得刻度表权重下标
    /// </summary>
    /// <returns>刻度表权重下标</returns>
    public static int GetDialWeightIndex()
    {
        return PlayerPrefs.GetInt("DialWeightIndex");
    }

    /// <summary>
    /// 设置刻度表权重下标
    /// </summary>
    /// <param name="dialWeightIndex">刻度表权重下标</param>
    public static void SetDialWeightIndex(int dialWeightIndex)
    {
        DialWeightIndex = dialWeightIndex;
        PlayerPrefs.SetInt("DialWeightIndex", dialWeightIndex);
    }

    public static int GetWeaponIndex()
    {
        // The explicit default 0 matches the default GetInt would use anyway.
        return PlayerPrefs.GetInt("WeaponIndex", 0);
    }

    public static void SetWeaponIndex(int weaponIndex)
    {
        WeaponIndex = weaponIndex;
        PlayerPrefs.SetInt("WeaponIndex", weaponIndex);
    }

    public static string GetUnlockWeaponIds()
    {
        // Returns the string "1" when the key is unset. Neither default block writes this key, so
        // a fresh install reads "1".
        return PlayerPrefs.GetString("UnlockWeaponIds", "1");
    }

    public static void SetUnlockWeaponIds(string unlockWeaponIds)
    {
        UnlockWeaponIds = unlockWeaponIds;
        PlayerPrefs.SetString("UnlockWeaponIds", unlockWeaponIds);
    }

    /// <summary>
    /// 获得烤坦的等级(用于等级记录)
    /// </summary>
    /// <returns></returns>
    public static int GetGrillStageLevel()
    {
        return PlayerPrefs.GetInt("GrillStageLevel");
    }

    /// <summary>
    /// 设置烤坦的等级(用于等级记录)
    /// </summary>
    /// <param name="grillStageLevel"></param>
    public static void SetGrillStageLevel(int grillStageLevel)
    {
        GrillStageLevel = grillStageLevel;
        PlayerPrefs.SetInt("GrillStageLevel", GrillStageLevel);
    }

    /// <summary>
    /// 获得烤坦结束时间
    /// </summary>
    /// <returns></returns>
    public static DateTime GetLastBarbecueTime()
    {
        // No fallback for a missing key. Both default blocks write this key before InitGameData's
        // load block reads it.
        return Convert.ToDateTime(PlayerPrefs.GetString("LastBarbecueTime"), CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// 设置烤坦结束时间
    /// </summary>
    /// <param name="lastBarbecueTime"></param>
    public static void SetLastBarbecueTime(DateTime lastBarbecueTime)
    {
        LastBarbecueTime = lastBarbecueTime;
        // Formatted with the invariant culture, and GetLastBarbecueTime parses it back the same
        // way, so a change of the device's language between launches still reads it.
        PlayerPrefs.SetString("LastBarbecueTime", lastBarbecueTime.ToString(CultureInfo.InvariantCulture));
    }

    /// <summary>
    /// 获得是否对烤坦加速了
    /// </summary>
    /// <returns></returns>
    public static bool GetIsSpeedUp()
    {
        return PlayerPrefs.GetInt("IsSpeedUp") == 1 ? true : false;
    }

    /// <summary>
    /// 设置是否对烤坦加速了
    /// </summary>
    /// <param name="speedUp"></param>
    public static void SetIsSpeedUp(bool speedUp)
    {
        IsSpeedUp = speedUp;
        PlayerPrefs.SetInt("IsSpeedUp", speedUp ? 1 : 0);
    }

    /// <summary>
    /// 获得玩家名字
    /// </summary>
    /// <returns></returns>
    public static string GetPlayerName()
    {
        // Returns an empty string when unset. Both default blocks store a name chosen by system
        // language.
        return PlayerPrefs.GetString("PlayerName");
    }

    /// <summary>
    /// 设置玩家名字
    /// </summary>
    /// <param name="playerName"></param>
    public static void SetPlayerName(string playerName)
    {
        PlayerName = playerName;
        PlayerPrefs.SetString("PlayerName", playerName);
    }

    #region 每日任务

    /// <summary>
    /// 获得上次刷新每日任务的时间
    /// </summary>
    /// <returns></returns>
    public static DateTime GetLastRandomDailyMissionsTime()
    {
        string value = PlayerPrefs.GetString("LastRandomDailyMissionsTime");

        // A missing or empty key falls back to 1970, which is far enough back that InitGameData's
        // 24-hour check always rerolls.
        if (string.IsNullOrEmpty(value))
        {
            return new DateTime(1970, 1, 1);
        }
        else
        {
            return Convert.ToDateTime(value, CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// 设置上次刷新每日任务的时间
    /// </summary>
    /// <param name="dateTime"></param>
    public static void SetLastRandomDailyMissionsTime(DateTime dateTime)
    {
        // Formatted with the invariant culture. GetLastRandomDailyMissionsTime parses it back the
        // same way, whatever the device's language.
        string value = Convert.ToString(dateTime, CultureInfo.InvariantCulture);
        PlayerPrefs.SetString("LastRandomDailyMissionsTime", value);
    }

    /// <summary>
    /// 获得每日任务
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public static int GetDailyMission(int id)
    {
        return PlayerPrefs.GetInt("DailyMission" + id);
    }

    /// <summary>
    /// 刷新每日任务
    /// </summary>
    /// <param name="id"></param>
    public static void SetDailyMission(int id)
    {
        // Reads, increments and writes back, so each call adds exactly 1. Example: a stored 2
        // becomes 3. A missing key starts at 0, so the first call stores 1.
        int currVaule = GetDailyMission(id);
        currVaule += 1;
        PlayerPrefs.SetInt("DailyMission" + id, currVaule);
    }

    public static void InitDailyMission(int id)
    {
        // Sets the counter back to 0. InitGameData calls this for every configured mission during
        // a reroll.
        PlayerPrefs.SetInt("DailyMission" + id, 0);
    }

    #endregion


    #region 每日任务参数

    /// <summary>
    /// 获得每日任务的ids
    /// </summary>
    /// <returns></returns>
    public static string GetDailyMissionIDS()
    {

        // An empty or missing value is replaced with "1,2,3" and saved before the read below, so
        // the method does not return an empty string.
        if (string.IsNullOrEmpty(PlayerPrefs.GetString("DailyMissionIDs")))
        {
            SetDailyMissionIDs("1,2,3");
        }
        return PlayerPrefs.GetString("DailyMissionIDs");
    }

    /// <summary>
    /// 设置每日任务的ids
    /// </summary>
    /// <param name="ids"></param>
    public static void SetDailyMissionIDs(string ids)
    {
        PlayerPrefs.SetString("DailyMissionIDs", ids);
    }

    /// <summary>
    /// 获得是否领取了每日任务奖励
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public static bool GetIsGetDailyMissionReward(int id)
    {
        return PlayerPrefs.GetInt("IsGetDailyMissionReward" + id) == 1 ? true : false;
    }

    /// <summary>
    /// 设置是否领取了每日任务奖励
    /// </summary>
    /// <param name="id"></param>
    /// <param name="isGetDailyMissionReward"></param>
    public static void SetIsGetDailyMissionReward(int id, bool isGetDailyMissionReward)
    {
        // InitGameData clears this flag for every configured mission during a reroll.
        PlayerPrefs.SetInt("IsGetDailyMissionReward" + id, isGetDailyMissionReward ? 1 : 0);
    }
    #endregion


    #region 签到天数
    /// <summary>
    /// 获得签到天数
    /// </summary>
    /// <returns></returns>
    public static int GetSignDays()
    {
        // Returns 0 when unset. Nothing here increments it; callers write the new total through
        // SetSignDays.
        return PlayerPrefs.GetInt("SignDays");
    }

    /// <summary>
    /// 设置签到天数
    /// </summary>
    /// <param name="days"></param>
    public static void SetSignDays(int days)
    {
        PlayerPrefs.SetInt("SignDays", days);
    }

    /// <summary>
    /// 设置签到时间
    /// </summary>
    /// <param name="dateTime"></param>
    public static void SetLastSignTime(DateTime dateTime)
    {
        // Formatted with the invariant culture. GetLastSignTime parses it back the same way.
        string value = dateTime.ToString(CultureInfo.InvariantCulture);
        PlayerPrefs.SetString("LastSignTime", value);
    }

    /// <summary>
    /// 获得签到时间
    /// </summary>
    /// <returns></returns>
    public static DateTime GetLastSignTime()
    {
        string value = PlayerPrefs.GetString("LastSignTime");

        if (string.IsNullOrEmpty(value))
        {
            DateTime dateTime = new DateTime(1970, 1, 1);
            value = dateTime.ToString(CultureInfo.InvariantCulture);
        }

        // A missing key falls back to 1970. It is formatted and parsed through the same
        // invariant-culture path, so the fallback always parses.
        return DateTime.Parse(value, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// 获得能量等级
    /// </summary>
    /// <param name="energyLevel"></param>
    public static void SetEnergyLevel(int energyLevel)
    {
        // Despite the summary, this stores: the field and the key are written together.
        EnergyLevel = energyLevel;
        PlayerPrefs.SetInt("EnergyLevel", EnergyLevel);
    }

    /// <summary>
    /// 获得能量等级
    /// </summary>
    /// <returns></returns>
    public static int GetEnergyLevel()
    {
        return PlayerPrefs.GetInt("EnergyLevel");
    }

    /// <summary>
    /// 设置武器等级
    /// </summary>
    /// <param name="weaponLevel"></param>
    public static void SetDamageLevel(int weaponLevel)
    {
        // Stores the value in the Damage field and under the DamageLevel key.
        Damage = weaponLevel;
        PlayerPrefs.SetInt("DamageLevel", Damage);
    }

    /// <summary>
    /// 获得武器等级
    /// </summary>
    /// <returns></returns>
    public static int GetDamageLevel()
    {
        return PlayerPrefs.GetInt("DamageLevel");
    }

    /// <summary>
    /// 设置离线等级
    /// </summary>
    /// <param name="offlineLevel"></param>
    public static void SetOfflineLevel(int offlineLevel)
    {
        OfflineLevel = offlineLevel;
        PlayerPrefs.SetInt("OfflineLevel", OfflineLevel);
    }

    /// <summary>
    /// 获得离线等级
    /// </summary>
    /// <returns></returns>
    public static int GetOfflineLevel()
    {
        return PlayerPrefs.GetInt("OfflineLevel");
    }

    /// <summary>
    /// 设置离开时间
    /// </summary>
    /// <param name="applicationQuitTime"></param>
    public static void SetApplicationQuitTime(DateTime applicationQuitTime)
    {
        ApplicationQuitTime = applicationQuitTime;
        // Formatted with the invariant culture. GetApplicationQuitTime parses it back the same way.
        PlayerPrefs.SetString("ApplicationQuitTime", ApplicationQuitTime.ToString(CultureInfo.InvariantCulture));
    }

    /// <summary>
    /// 获得离开时间
    /// </summary>
    /// <returns></returns>
    public static DateTime GetApplicationQuitTime()
    {
        // No fallback for a missing key. Both default blocks write this key before the load block
        // parses it.
        return DateTime.Parse(PlayerPrefs.GetString("ApplicationQuitTime"), CultureInfo.InvariantCulture);
    }
    #endregion

    /// <summary>
    /// 设置选择的皮肤
    /// </summary>
    /// <param name="choiceSkin">选择的皮肤</param>
    public static void SetSelectSkin(int choiceSkin)
    {
        SelectSkin = choiceSkin;
        PlayerPrefs.SetInt("SelectSkin", SelectSkin);
    }

    /// <summary>
    /// 获得选择的皮肤
    /// </summary>
    /// <returns></returns>
    public static int GetSelectSkin()
    {
        // Returns 0 when unset. The default blocks store the default skin's ID.
        return PlayerPrefs.GetInt("SelectSkin");
    }

    /// <summary>
    /// /设置音效
    /// </summary>
    /// <param name="isAudio"></param>
    public static void SetIsAudio(bool isAudio)
    {
        IsAudio = isAudio;
        PlayerPrefs.SetInt("IsAudio", IsAudio ? 1 : 0);
    }

    /// <summary>
    /// 获得音效
    /// </summary>
    /// <returns></returns>
    public static bool GetIsAudio()
    {
        // A missing key reads false, so audio stays off unless a default block or SetIsAudio has
        // stored true.
        return PlayerPrefs.GetInt("IsAudio") == 1 ? true : false;
    }

    /// <summary>
    /// 设置震动
    /// </summary>
    /// <param name="isVibrate"></param>
    public static void SetIsVibrate(bool isVibrate)
    {
        IsVibrate = isVibrate;
        PlayerPrefs.SetInt("IsVibrate", IsVibrate ? 1 : 0);
    }

    /// <summary>
    /// 获得震动
    /// </summary>
    /// <returns></returns>
    public static bool GetIsVibrate()
    {
        return PlayerPrefs.GetInt("IsVibrate") == 1 ? true : false;
    }

    /// <summary>
    /// 是否是背音乐
    /// </summary>
    public static bool IsMusicOff;

    /// <summary>
    /// 是否要是音效
    /// </summary>
    public static bool IsSoundOff;

    /// <summary>
    /// 音量
    /// </summary>
    public static float Volume = 1;

    /// <summary>
    /// The three novice guide flags share the 1/0 encoding, and both default blocks set all three
    /// to true.
    /// </summary>
    public static void SetIsCompleteNoviceGuideStage(bool isCompleteNoviceGuideStage)
    {
        IsCompleteNoviceGuideStage = isCompleteNoviceGuideStage;
        PlayerPrefs.SetInt("IsCompleteNoviceGuideStage", IsCompleteNoviceGuideStage ? 1 : 0);
    }

    public static bool GetIsCompleteNoviceGuideStage()
    {
        return PlayerPrefs.GetInt("IsCompleteNoviceGuideStage") == 1 ? true : false;
    }

    public static void SetIsCompleteNoviceGuideUpgradeWeapon(bool isCompleteNoviceGuideUpgradeWeapon)
    {
        IsCompleteNoviceGuideUpgradeWeapon = isCompleteNoviceGuideUpgradeWeapon;
        PlayerPrefs.SetInt("IsCompleteNoviceGuideUpgradeWeapon", IsCompleteNoviceGuideUpgradeWeapon ? 1 : 0);
    }

    public static bool GetIsCompleteNoviceGuideUpgradeWeapon()
    {
        return PlayerPrefs.GetInt("IsCompleteNoviceGuideUpgradeWeapon") == 1 ? true : false;
    }

    public static void SetIsCompleteNoviceGuideChangeWeapon(bool isCompleteNoviceGuideChangeWeapon)
    {
        IsCompleteNoviceGuideChangeWeapon = isCompleteNoviceGuideChangeWeapon;
        PlayerPrefs.SetInt("IsCompleteNoviceGuideChangeWeapon", IsCompleteNoviceGuideChangeWeapon ? 1 : 0);
    }

    public static bool GetIsCompleteNoviceGuideChangeWeapon()
    {
        return PlayerPrefs.GetInt("IsCompleteNoviceGuideChangeWeapon") == 1 ? true : false;
    }




    /// <summary>
    /// Writes the field and the key together. InitGameData loads the key once per process.
    /// </summary>
    public static void SetIsEnterGameLand(bool isEnterGameLand)
    {
        IsEnterGameLand = isEnterGameLand;
        PlayerPrefs.SetInt("IsEnterGameLand", IsEnterGameLand ? 1 : 0);
    }

    public static bool GetIsEnterGameLand()
    {
        return PlayerPrefs.GetInt("IsEnterGameLand") == 1 ? true : false;
    }

    /// <summary>
    /// 获得今天的签到是否领取
    /// </summary>
    /// <returns></returns>
    public static bool GetIsReceivedToday()
    {
        // Compares calendar dates in local time and ignores the hour. Example: signing at 23:59
        // and checking at 00:01 the next day returns false. The 1970 fallback for a missing key
        // never matches today.
        DateTime now = DateTime.Now;
        var data = PlayerSystem.GetLastSignTime();
        if (now.Year == data.Year && now.Month == data.Month && now.Day == data.Day)
        {
            //今天已经签到过了
            return true;
        }
        return false;
    }

    /// <summary>
    /// 获得离指定点最近的玩家
    /// </summary>
    /// <param name="position">指定范围</param>
    /// <returns></returns>
    public static BasePlayer GetMinRangePlayer(Vector3 position)
    {
        // Returns null when Players is empty.
        BasePlayer minRangePlayer = null;
        float range = 0;
        if (Players.Count > 0)
        {
            // Seeding with player 0 means the loop below replaces it only with a strictly closer
            // player. When distances are equal, the earlier player in the list is kept. Example:
            // distances 5, 3, 3 return the player at index 1.
            range = Vector3.Distance(position, Players[0].transform.position);
            minRangePlayer = Players[0];  //用第0个玩家初始化最近玩家
        }

        // Index 0 is measured again here. It equals the seed distance, so it never replaces the
        // seed.
        for (int j = 0; j < Players.Count; j++)
        {
            BasePlayer player = Players[j];
            float currRange = Vector3.Distance(position, player.transform.position);
            if (currRange < range)
            {
                range = currRange;
                minRangePlayer = player;
            }
        }
        return minRangePlayer;
    }

    /// <summary>
    /// 获得当前操纵的玩家
    /// </summary>
    /// <returns></returns>
    public static BasePlayer GetPlayer()
    {
        return Player;
    }

    /// <summary>
    /// 获得范围内的随机玩家
    /// </summary>
    /// <param name="position">指定位置</param>
    /// <param name="range">指定范围</param>
    /// <returns></returns>
    public static BasePlayer GetWithinRangeRandomPlayer(Vector3 position, float range)
    {
        BasePlayer randomPlayer = null;
        // When the novice guide stage is not complete, distance is ignored and the controlled
        // Player is returned. That result is null if Player has not been set.
        if (IsCompleteNoviceGuideStage)
        {
            var players = new List<BasePlayer>();
            for (int j = 0; j < Players.Count; j++)
            {
                BasePlayer player = Players[j];
                float currRange = Vector3.Distance(position, player.transform.position);
                // The bound is inclusive, so a player exactly range away counts. If no player
                // qualifies, the method returns null.
                if (currRange <= range)
                {
                    players.Add(player);
                }
            }
            if (players.Count > 0)
            {
                // Unity's int overload of Random.Range excludes the upper bound, so index runs
                // from 0 to Count - 1.
                int index = UnityEngine.Random.Range(0, players.Count);
                randomPlayer = players[index];
            }
        }
        else
        {
            // 当前操作的玩家
            randomPlayer = Player;
        }
        return randomPlayer;
    }

    /// <summary>
    /// 获得随机玩家
    /// </summary>
    /// <returns></returns>
    public static BasePlayer GetRandomPlayer()
    {
        BasePlayer randomPlayer = null;
        // The index is chosen once, and the loop assigns the same element on every pass. With an
        // empty list, Random.Range returns 0, the loop never runs, and the result is null.
        int index = UnityEngine.Random.Range(0, Players.Count);
        for (int j = 0; j < Players.Count; j++)
        {
            randomPlayer = Players[index];
        }
        return randomPlayer;
    }

    /// <summary>
    /// 获得烤肉的当前等级
    /// </summary>
    /// <returns></returns>
    public static int GetGrillLevel()
    {
        // Walks the levels in list order and adds each NeedExp to a running total. It stops at the
        // first level whose starting total is above GrillExp. Example: with NeedExp 10, 20, 30 and
        // GrillExp 15, levels 1 and 2 pass (starting totals 0 and 10). Level 3 starts at 30 and
        // breaks, so the method returns 2.
        List<GrillLevelReference> grillLevelReferences = GlobalConfig.GetGrillLevelList();
        int grillExpCount = 0;
        int currLevel = 0;
        // An empty list returns 0. A GrillExp beyond the sum of all levels returns the last level
        // in the list.
        for (int i = 0; i < grillLevelReferences.Count; i++)
        {
            GrillLevelReference grillLevelReference = grillLevelReferences[i];
            // The comparison is strict, so in the example above a GrillExp of exactly 10 already
            // counts as level 2, and a GrillExp of 0 gives level 1.
            if (GrillExp < grillExpCount)
            {
                break;
            }
            grillExpCount += grillLevelReference.NeedExp;
            currLevel = grillLevelReference.Level;
        }
        return currLevel;
    }

    /// <summary>
    /// 获得当前等级的当前经验
    /// </summary>
    /// <returns></returns>
    public static int GetGrillCurrentExp(int exp, int level)
    {
        // Subtracts NeedExp for levels 1 through level - 1, looking each one up by level number.
        // Example: exp 15 at level 2, with level 1 needing 10, gives 5. A level of 1 or below
        // returns exp unchanged. The result matches GetGrillLevel's totals when the config holds
        // levels 1, 2, 3 and so on in order.
        for (int i = 1; i < level; i++)
        {
            GrillLevelReference grillLevelReference = GlobalConfig.GetGrillLevelReference(i);
            exp -= grillLevelReference.NeedExp;
        }
        return exp;
    }

    /// <summary>
    /// 获得皮肤的解锁数
    /// </summary>
    /// <returns></returns>
    public static int GetSkinUnlockCount()
    {
        // Counts the skins in the config list whose Skin key is 1, including the default skin
        // stored by the default blocks.
        int count = 0;
        var refs = GlobalConfig.GetSkinList();
        for (int i = 0; i < refs.Count; i++)
        {
            if (GetSkin(refs[i].ID))
            {
                count += 1;
            }
        }
        return count;
    }

    /// <summary>
    /// 获得没有解锁的皮肤
    /// </summary>
    /// <returns></returns>
    public static List<int> GetUnlockSkins()
    {
        // Collects, in config list order, the IDs whose Skin key is not 1, meaning skins not yet
        // owned. Returns an empty list when every skin is owned.
        List<int> unlockSkins = new List<int>();
        var refs = GlobalConfig.GetSkinList();
        for (int i = 0; i < refs.Count; i++)
        {
            var itemRef = refs[i];
            if (!GetSkin(itemRef.ID))
            {
                unlockSkins.Add(itemRef.ID);
            }
        }
        return unlockSkins;
    }

    /// <summary>
    /// 获得解锁的武器
    /// </summary>
    /// <returns></returns>
    public static int GetUnlockWeaponCount()
    {
        // Counts the config weapons whose Weapon key is 1. The default blocks mark the reference's
        // default weapon as owned, so it counts whenever it appears in this list.
        int count = 0;
        var refs = GlobalConfig.GetWeaponList();
        for (int i = 0; i < refs.Count; i++)
        {
            if (GetWeapon(refs[i].ID))
            {
                count += 1;
            }
        }
        return count;
    }
    #endregion
}
