/*
 * Static lookups over the Conf tables from ServerBase.Config. Each method walks one table's
 * key-value entries and does one of three things: returns the first value whose field matches,
 * collects every match into a new list, or folds the entries into a single number. No method looks
 * anything up by key, so every query is a linear scan. A miss gives null, an empty list or 0,
 * except in GetMonsterSkillListByID, which dereferences a lookup and parses text. The monster wave
 * queries read the static PlayerSystem.Stage, so that stage must be set before they are called.
 */
using System.Collections;
using System.Collections.Generic;
using ServerBase.Config;
using UnityEngine;

public class GlobalConfig
{
    /// <summary>
    /// 得到玩家参考
    /// </summary>
    public static PlayerReference GetPlayerReference()
    {
        // Stays null when no entry has the Player type, so callers must handle a null result.
        PlayerReference item = null;
        foreach( var data in Conf.PlayerReference )
        {
            // The first Player entry in enumeration order wins; any later Player entries are
            // ignored.
            if( data.Value.PlayerType == Define.PlayerType.Player )
            {
                item = data.Value;
                break;
            }
        }
        return item;
    }

    /// <summary>
    /// 通过武器ID获取武器等级列表
    /// </summary>
    public static List<WeaponLevelReference> GetWeaponLevelList(int weaponID)
    {
        // A new list is returned on every call, so callers may add or remove entries without
        // touching the Conf table, though the elements are the shared config objects.
        List<WeaponLevelReference> list = new List<WeaponLevelReference>();
        foreach( var data in Conf.WeaponLevelReference )
        {
            if( data.Value.WeaponID == weaponID )
            {
                list.Add( data.Value );
            }
        }
        return list;
    }

    /// <summary>
    /// 通过武器ID获取武器进阶列表
    /// </summary>
    public static List<WeaponGradeReference> GetWeaponGradeList( int weaponID )
    {
        List<WeaponGradeReference> list = new List<WeaponGradeReference>();
        foreach( var data in Conf.WeaponGradeReference )
        {
            if( data.Value.WeaponID == weaponID )
            {
                list.Add( data.Value );
            }
        }
        return list;
    }

    /// <summary>
    /// 通过武器ID和等级获取武器升级配置
    /// </summary>
    public static WeaponLevelReference GetWeaponLevelReference( int weaponID, int level )
    {
        WeaponLevelReference item = null;
        foreach( var data in Conf.WeaponLevelReference )
        {
            // Both the weapon and the level must match; a level the table lacks for this weapon
            // gives null.
            if( data.Value.WeaponID == weaponID && data.Value.Level == level )
            {
                item = data.Value;
                break;
            }
        }
        return item;
    }

    /// <summary>
    /// 获取武器等级 攻击
    /// </summary>
    public static int GetWeaponLevelAttack()
    {
        // The weaponID is not considered here: the scan covers every weapon's level rows and keeps
        // the Attack of the row with the highest Level.
        int attack = 0;
        int level = 0;
        foreach( var data in Conf.WeaponLevelReference )
        {
            // Using <= means that on equal levels the later row overwrites the earlier. For
            // example, rows (Level 1, Attack 10), (Level 3, Attack 30), (Level 3, Attack 35) yield
            // 35. Level starts at 0, so a Level 0 row qualifies, and an empty table returns 0.
            if( level <= data.Value.Level )
            {
                attack = data.Value.Attack;
                level = data.Value.Level;
            }
        }
        return attack;
    }

    /// <summary>
    /// 获取武器进阶 攻击
    /// </summary>
    public static int GetWeaponGradeAttack()
    {
        // Same fold as GetWeaponLevelAttack but over grade rows: the Attack of the highest Grade
        // is returned, later rows win ties, and an empty table gives 0.
        int attack = 0;
        int grade = 0;
        foreach( var data in Conf.WeaponGradeReference )
        {
            if( grade <= data.Value.Grade )
            {
                attack = data.Value.Attack;
                grade = data.Value.Grade;
            }
        }
        return attack;
    }

    /// <summary>
    /// 通过武器ID和进阶获取武器进阶配置
    /// </summary>
    public static WeaponGradeReference GetWeaponGradeReference( int weaponID, int grade )
    {
        WeaponGradeReference item = null;
        foreach( var data in Conf.WeaponGradeReference )
        {
            if( data.Value.WeaponID == weaponID && data.Value.Grade == grade )
            {
                item = data.Value;
                break;
            }
        }
        return item;
    }

    /// <summary>
    /// 得到假玩家列表
    /// </summary>
    public static List<PlayerReference> GetRobotList()
    {
        List<PlayerReference> items = new List<PlayerReference>();
        foreach( var data in Conf.PlayerReference )
        {
            // Robot-type player entries are gathered in enumeration order; a table with none gives
            // an empty list.
            if( data.Value.PlayerType == Define.PlayerType.Robot )
            {
                items.Add( data.Value );
            }
        }
        return items;
    }

    /// <summary>
    /// 得到技能参考
    /// </summary>
    public static SkillReference GetSkillReference( int id )
    {
        SkillReference skillReference = null;
        foreach( var data in Conf.SkillReference)
        {
            // The match is on SkillID, not on the entry's key.
            if( data.Value.SkillID == id )
            {
                skillReference = data.Value;
                break;
            }
        }
        return skillReference;
    }

    /// <summary>
    /// 通过ID获取玩家武器参考
    /// </summary>
    public static WeaponReference GetWeaponReference( int id )
    {
        WeaponReference item = null;
        foreach( var data in Conf.WeaponReference )
        {
            if( data.Value.ID == id )
            {
                item = data.Value;
                break;
            }
        }
        return item;
    }

    /// <summary>
    /// 通过物品ID获取武器
    /// </summary>
    public static WeaponReference GetWeaponReferenceByItemID( int itemID )
    {
        WeaponReference item = null;
        foreach( var data in Conf.WeaponReference )
        {
            // Finds a weapon through the item that grants it; the first weapon carrying this
            // ItemID is returned.
            if( data.Value.ItemID == itemID )
            {
                item = data.Value;
                break;
            }
        }
        return item;
    }

    /// <summary>
    /// 获取武器列表
    /// </summary>
    public static List<WeaponReference> GetWeaponList()
    {
        List<WeaponReference> weapons = new List<WeaponReference>();
        foreach( var data in Conf.WeaponReference )
        {
            weapons.Add( data.Value );
        }
        return weapons;
    }

    /// <summary>
    /// 通过波数得到当前关卡的怪物列表
    /// </summary>
    public static List<MonsterReference> GetMonsterListByWave( int wave )
    {
        List<MonsterReference> items = new List<MonsterReference>();
        foreach( var data in Conf.MonsterReference )
        {
            // Both conditions must hold, so the result depends on PlayerSystem.Stage at call time:
            // the same wave number gives different monsters on different stages, and an empty list
            // if that stage has no such wave.
            if( data.Value.Wave == wave && data.Value.Stage == PlayerSystem.Stage )
            {
                items.Add( data.Value );
            }
        }
        return items;
    }

    /// <summary>
    /// Takes the stage explicitly instead of reading PlayerSystem.Stage, and returns each distinct
    /// Model name used on that stage in first-seen order.
    /// </summary>
    public static List<string> GetModels( int stage )
    {
        List<string> strs = new List<string>();
        foreach( var data in Conf.MonsterReference )
        {
            if( data.Value.Stage == stage )
            {
                // List.Contains is a linear check, so duplicate model names across monsters of the
                // stage are added only once.
                if( !strs.Contains( data.Value.Model ) )
                {
                    strs.Add( data.Value.Model );
                }
            }
        }
        return strs;
    }

    /// <summary>
    /// 根据ID获取怪物参考
    /// </summary>
    public static MonsterReference GetMonsterReference( int id )
    {
        MonsterReference item = null;
        foreach( var data in Conf.MonsterReference )
        {
            // With no break, the scan runs to the end and the last entry with this ID wins. If two
            // entries share ID 5, the one enumerated later is returned.
            if( data.Value.ID == id )
            {
                item = data.Value;
            }
        }
        return item;
    }

    /// <summary>
    /// 根据怪物ID获取怪物参考
    /// </summary>
    public static MonsterReference GetMonsterReferenceByMonsterID( int id )
    {
        MonsterReference item = null;
        foreach( var data in Conf.MonsterReference )
        {
            // Also has no break, so the last entry with a matching MonsterID is returned, not the
            // first.
            if( data.Value.MonsterID == id )
            {
                item = data.Value;
            }
        }
        return item;
    }

    /// <summary>
    /// 获取波数最大值
    /// </summary>
    public static int GetMonstersMaxWave()
    {
        // Starts at 0 and uses a strict comparison, so a stage with no monsters, or with only
        // non-positive waves, reports 0.
        int max = 0;
        foreach( var data in Conf.MonsterReference )
        {
            if( max < data.Value.Wave && data.Value.Stage == PlayerSystem.Stage )
            {
                max = data.Value.Wave;
            }
        }
        return max;
    }

    /// <summary>
    /// 获取怪物技能列表
    /// </summary>
    public static List<MonsterSkillReference> GetMonsterSkillListByID( int monsterID, float percent )
    {
        // monsterID is matched against the ID field through GetMonsterReference, not against
        // MonsterID. An unknown id gives null, and this line then throws NullReferenceException.
        string str = GetMonsterReference( monsterID ).Skills;
        List<MonsterSkillReference> items = new List<MonsterSkillReference>();
        // Skills text holds one or more "min,max,skillID" triples, with '/' separating the
        // triples.
        if( str.Contains( "/" ) )
        {
            string[] strs = str.Split( '/' );
            foreach( var s in strs )
            {
                // Each triple needs at least three comma-separated integers. Fewer fields throw
                // IndexOutOfRangeException, and non-numeric text, including an empty segment from
                // a trailing '/', makes int.Parse throw FormatException.
                string[] arr = s.Split( ',' );
                MonsterSkillReference item = new MonsterSkillReference();
                item.UseMin = int.Parse( arr[0] );
                item.UseMax = int.Parse( arr[1] );
                item.SkillID = int.Parse( arr[2] );
                // The window is open below and closed above, (UseMin, UseMax]. For Skills
                // "0,50,101/50,100,102" and percent 50, skill 101 passes because 50 > 0 and 50 <=
                // 50, while 102 fails because 50 > 50 is false.
                if( percent > item.UseMin && percent <= item.UseMax )
                {
                    items.Add( item );
                }
            }
            // Only this multi-entry branch sorts, by ascending SkillID; the single-entry branch
            // below holds at most one item, so it needs no sort.
            items.Sort( new MonsterSkillComparer() );
        }
        else
        {
            // The text has no '/', so it is treated as a single triple, checked against the same
            // percent window.
            string[] strs = str.Split( ',' );
            MonsterSkillReference item = new MonsterSkillReference();
            item.UseMin = int.Parse( strs[0] );
            item.UseMax = int.Parse( strs[1] );
            item.SkillID = int.Parse( strs[2] );
            if( percent > item.UseMin && percent <= item.UseMax )
            {
                items.Add( item );
            }
        }
        return items;
    }

    /// <summary>
    /// 获取场景列表
    /// </summary>
    public static List<StageReference> GetStateList()
    {
        // Copies every stage entry in enumeration order with no filtering.
        List<StageReference> items = new List<StageReference>();
        foreach( var data in Conf.StageReference)
        {
            items.Add( data.Value );
        }
        return items;
    }

    /// <summary>
    /// 获取场景参考
    /// </summary>
    public static StageReference GetStageReference( int stage )
    {
        StageReference item = null;
        foreach( var data in Conf.StageReference )
        {
            // Returns the first entry whose Stage field equals the argument, or null.
            if( data.Value.Stage == stage )
            {
                item = data.Value;
                break;
            }
        }
        return item;
    }

    /// <summary>
    /// 获取主题所对应的关卡
    /// </summary>
    public static List<StageReference> GetStageListFromTheme( int theme )
    {
        List<StageReference> items = new List<StageReference>();
        foreach( var data in Conf.StageReference )
        {
            // A theme can own several stages, so every matching entry is collected.
            if( data.Value.Theme == theme )
            {
                items.Add( data.Value );
            }
        }
        return items;
    }

    /// <summary>
    /// 获取等级对应的等级参考
    /// </summary>
    public static LevelReference GetLevelReference( int level)
    {
        LevelReference item = null;
        foreach( var data in Conf.LevelReference )
        {
            // Returns the first row whose Level equals the argument; a level beyond the table
            // gives null.
            if( data.Value.Level == level )
            {
                item = data.Value;
                break;
            }
        }
        return item;
    }

    /// <summary>
    /// 获取等级参考列表
    /// </summary>
    public static List<LevelReference> GetLevelList()
    {
        List<LevelReference> items = new List<LevelReference>();
        foreach( var data in Conf.LevelReference )
        {
            items.Add( data.Value );
        }
        return items;
    }

    /// <summary>
    /// 得到通关奖励的参考
    /// </summary>
    public static RewardReference GetRewardReference( int stage )
    {
        RewardReference item = null;
        foreach( var data in Conf.RewardReference )
        {
            // Only the first reward entry for the stage is returned, even if the table lists
            // several.
            if( data.Value.Stage == stage )
            {
                item = data.Value;
                break;
            }
        }
        return item;
    }

    /// <summary>
    /// 获取ID对应的道具参考
    /// </summary>
    public static ItemReference GetItemReference( int id )
    {
        ItemReference item = null;
        foreach( var data in Conf.ItemReference )
        {
            if( data.Value.ID == id )
            {
                item = data.Value;
                break;
            }
        }
        return item;
    }

    /// <summary>
    /// 获取默认皮肤
    /// </summary>
    public static ItemReference GetDefaultSkinReference()
    {
        ItemReference item = null;
        foreach( var data in Conf.ItemReference )
        {
            // A skin here is an item with ItemType 7, the same value GetSkinList filters on. The
            // default is the first such item whose ComposeCount is 0.
            if( data.Value.ComposeCount == 0 && data.Value.ItemType == 7 )
            {
                item = data.Value;
                break;
            }
        }
        return item;
    }

    /// <summary>
    /// 获取皮肤列表
    /// </summary>
    public static List<ItemReference> GetSkinList()
    {
        List<ItemReference> items = new List<ItemReference>();
        foreach( var data in Conf.ItemReference )
        {
            // Every ItemType 7 item is listed, the default skin included.
            if( data.Value.ItemType == 7 )
            {
                items.Add( data.Value );
            }
        }
        return items;
    }

    /// <summary>
    /// 获取烧烤等级配置的最大等级
    /// </summary>
    public static int GetGrillMaxLevel()
    {
        // The result is the number of grill level rows, not the largest Level value. It equals the
        // maximum level only when levels run 1 to n without gaps or repeats.
        List<GrillLevelReference> items = new List<GrillLevelReference>();
        foreach( var data in Conf.GrillLevelReference )
        {
            items.Add( data.Value );
        }
        return items.Count;
    }

    /// <summary>
    /// 获取烧烤等级配置列表
    /// </summary>
    public static List<GrillLevelReference> GetGrillLevelList()
    {
        List<GrillLevelReference> items = new List<GrillLevelReference>();
        foreach( var data in Conf.GrillLevelReference )
        {
            items.Add( data.Value );
        }
        return items;
    }

    /// <summary>
    /// 获取烧烤等级参考
    /// </summary>
    public static GrillLevelReference GetGrillLevelReference( int grillLevel )
    {
        GrillLevelReference item = null;
        foreach( var data in Conf.GrillLevelReference )
        {
            // Matches on the Level field; the first row with that level is returned.
            if( data.Value.Level == grillLevel )
            {
                item = data.Value;
                break;
            }
        }
        return item;
    }

    /// <summary>
    /// 获取烧烤阶段列表
    /// </summary>
    public static List<GrillStageReference> GetGrillStageList()
    {
        List<GrillStageReference> items = new List<GrillStageReference>();
        foreach( var data in Conf.GrillStageReference )
        {
            items.Add( data.Value );
        }
        return items;
    }

    /// <summary>
    /// 通过烧烤等级获取烧烤阶段参考
    /// </summary>
    public static GrillStageReference GetGrillStageReferenceByGrillLevel( int grillLevel )
    {
        GrillStageReference item = null;
        foreach( var data in Conf.GrillStageReference )
        {
            // Finds the stage row through its Level field, while GetGrillStageReference below
            // searches by ID.
            if( data.Value.Level == grillLevel )
            {
                item = data.Value;
                break;
            }
        }
        return item;
    }

    /// <summary>
    /// 通过ID获取烧烤阶段参考
    /// </summary>
    public static GrillStageReference GetGrillStageReference( int grillID )
    {
        GrillStageReference item = null;
        foreach( var data in Conf.GrillStageReference )
        {
            // Matches on the ID field, not on Level.
            if( data.Value.ID == grillID )
            {
                item = data.Value;
                break;
            }
        }
        return item;
    }

    /// <summary>
    /// 获取日常参考
    /// </summary>
    public static DailyMissionReference GetDailyMissionReference( int id )
    {
        DailyMissionReference item = null;
        foreach( var data in Conf.DailyMissionReference )
        {
            // Returns the first mission whose ID matches, or null.
            if( data.Value.ID == id )
            {
                item = data.Value;
                break;
            }
        }
        return item;
    }

    /// <summary>
    /// 获取日常参考列表
    /// </summary>
    public static List<DailyMissionReference> GetDailyMissionList()
    {
        List<DailyMissionReference> items = new List<DailyMissionReference>();
        foreach( var data in Conf.DailyMissionReference )
        {
            items.Add( data.Value );
        }
        return items;
    }

    /// <summary>
    /// 获取签到列表
    /// </summary>
    public static List<SignReference> GetSignList()
    {
        List<SignReference> items = new List<SignReference>();
        foreach( var data in Conf.SignReference )
        {
            items.Add( data.Value );
        }
        return items;
    }

    /// <summary>
    /// 获取Buff列表
    /// </summary>
    public static List<BuffReference> GetBuffList()
    {
        List<BuffReference> items = new List<BuffReference>();
        foreach( var data in Conf.BuffReference )
        {
            items.Add( data.Value );
        }
        return items;
    }

    /// <summary>
    /// 获取Buff参考
    /// </summary>
    public static BuffReference GetBuffReference( int id )
    {
        BuffReference item = null;
        foreach( var data in Conf.BuffReference )
        {
            if( data.Value.ID == id )
            {
                item = data.Value;
                break;
            }
        }
        return item;
    }

    /// <summary>
    /// 获取转盘列表
    /// </summary>
    public static List<DialReference> GetDialList()
    {
        List<DialReference> items = new List<DialReference>();
        foreach( var data in Conf.DialReference )
        {
            items.Add( data.Value );
        }
        return items;
    }

    /// <summary>
    /// 获取皮肤价格参考
    /// </summary>
    public static SkinPriceReference GetSkinPriceReference( int time )
    {
        SkinPriceReference item = null;
        foreach( var data in Conf.SkinPriceReference )
        {
            // The lookup key is the UnlockTime value, so the argument must equal a configured
            // unlock time exactly; any other value gives null.
            if( data.Value.UnlockTime == time )
            {
                item = data.Value;
                break;
            }
        }
        return item;
    }

    /// <summary>
    /// 获取皮肤价格列表
    /// </summary>
    public static List<SkinPriceReference> GetSkinPriceList()
    {
        List<SkinPriceReference> items = new List<SkinPriceReference>();
        foreach( var data in Conf.SkinPriceReference )
        {
            items.Add( data.Value );
        }
        return items;
    }

    /// <summary>
    /// 获取昵称列表
    /// </summary>
    public static List<NickNameReference> GetNickNameList()
    {
        List<NickNameReference> items = new List<NickNameReference>();
        foreach( var data in Conf.NickNameReference )
        {
            items.Add( data.Value );
        }
        return items;
    }

    /// <summary>
    /// 获取昵称参考
    /// </summary>
    public static NickNameReference GetNickNameReference( int id )
    {
        NickNameReference item = null;
        foreach( var data in Conf.NickNameReference )
        {
            // Returns the first nickname whose ID matches, or null.
            if( data.Value.ID == id )
            {
                item = data.Value;
                break;
            }
        }
        return item;
    }

    /// <summary>
    /// 按技能ID排序怪物技能
    /// </summary>
    public class MonsterSkillComparer : IComparer<MonsterSkillReference>
    {
        /// <summary>
        /// Orders skills by ascending SkillID, with null entries first. List.Sort uses it for the
        /// parsed skill list in GetMonsterSkillListByID.
        /// </summary>
        public int Compare( MonsterSkillReference x, MonsterSkillReference y )
        {
            // Two nulls compare equal, and a single null sorts before any non-null skill.
            if( x == null && y == null )
                return 0;
            if( x == null )
                return -1;
            if( y == null )
                return 1;

            // Only the sign of the difference is kept. For SkillID 102 against 101, the difference
            // is 1 and the method returns 1, so 101 sorts first.
            int retval = x.SkillID - y.SkillID;
            if( retval > 0 )
                return 1;
            else if( retval < 0 )
                return -1;
            else
                return 0;
        }
    }
}
