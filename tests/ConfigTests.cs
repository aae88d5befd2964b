/*
 * Checks what PlayerSystem.InitGameData saves on a first launch and keeps on later ones, plus
 * three config lookups: the daily mission draw, grill level from experience, and monster skills by
 * Hp share. Each test that changes shared static state puts it back in finally: the UI culture,
 * PlayerSystem.GrillExp and Conf.MonsterReference. Launch sets the culture before starting,
 * because the default player name follows it.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ServerBase.Config;
using Xunit;

/// <summary>First launch (PlayerSystem.InitGameData) and the config rules the jobs rest on.</summary>
public class ConfigTests
{
    private static void Launch(string culture, params string[] prefs)
    {
        CultureInfo.CurrentUICulture = new CultureInfo(culture);
        Play.Start(prefs);
        PlayerSystem.InitGameData();
    }

    [Fact]
    public void FirstLaunchSavesDefaultsAndSecondLaunchKeepsThem()
    {
        CultureInfo saved = CultureInfo.CurrentUICulture;
        try
        {
            Launch("en-US");
            // Weapon and skin are read from the config tables instead of being fixed ids, so the
            // asserts hold whatever the defaults are.
            int weapon = GlobalConfig.GetPlayerReference().DefaultWeaponID;
            int skin = GlobalConfig.GetDefaultSkinReference().ID;
            Assert.Equal(weapon, PlayerSystem.GetWeaponID());
            Assert.True(PlayerSystem.GetWeapon(weapon));
            Assert.Equal(1, PlayerSystem.GetStage());
            Assert.Equal(1, PlayerSystem.GetGrillStageLevel());
            Assert.Equal(new[] { 1, 1, 1 }, new[] { PlayerSystem.GetEnergyLevel(), PlayerSystem.GetDamageLevel(), PlayerSystem.GetOfflineLevel() });
            Assert.True(PlayerSystem.GetSkin(skin));
            Assert.Equal(skin, PlayerSystem.GetSelectSkin());
            Assert.True(PlayerSystem.GetIsAudio() && PlayerSystem.GetIsVibrate());
            Assert.Equal("Hero", PlayerSystem.GetPlayerName());

            // A second launch on the same data keeps what the player changed.
            PlayerSystem.SetStage(3);
            PlayerSystem.SetIsAudio(false);
            // Program.Boot followed by InitGameData, without Play.Start, stands for a second
            // launch on the prefs already saved.
            Program.Boot();
            PlayerSystem.InitGameData();
            Assert.Equal(3, PlayerSystem.GetStage());
            Assert.False(PlayerSystem.GetIsAudio());
            Assert.Equal(weapon, PlayerSystem.GetWeaponID());

            // A Chinese system gets the Chinese default name.
            Launch("zh-CN");
            Assert.Equal("勇者", PlayerSystem.GetPlayerName());

            // An old install (first flag saved, second not) is wiped and given the defaults again,
            // once: the next InitGameData keeps what the player won since.
            Play.Start("IsInitGameData=1", "Stage=4", "Gold=500");
            // Stage 4 and Gold 500 are gone right after Play.Start, so the wipe has run by the
            // time it returns.
            Assert.Equal(1, PlayerSystem.GetStage());
            Assert.Equal(0, PlayerSystem.GetGold());
            Assert.Equal(weapon, PlayerSystem.GetWeaponID());
            // Progress made after the wipe has to survive the next InitGameData, so the wipe
            // happens only once.
            PlayerSystem.SetStage(2);
            PlayerSystem.InitGameData();
            Assert.Equal(2, PlayerSystem.GetStage());
            Play.NoErrors();
        }
        finally
        {
            CultureInfo.CurrentUICulture = saved;
        }
    }

    [Fact]
    public void DailyMissionRollCanPickEveryMission()
    {
        Play.Start();
        // Drawing as many ids as the table holds leaves no room for a repeat, so any id the draw
        // could never reach would show up here.
        List<DailyMissionReference> missions = GlobalConfig.GetDailyMissionList();
        // Picking as many as the table holds returns each of them once, the first one too.
        Assert.Equal(missions.Select(m => m.ID).OrderBy(id => id), Global.RandomMums(missions, missions.Count).OrderBy(id => id));
    }

    [Fact]
    public void GrillLevelComesFromExperienceSummedOverLevels()
    {
        // Loads the config tables directly, with no scene, since the grill lookups only need them.
        Conf.InitConfSettings();
        int saved = PlayerSystem.GrillExp;
        try
        {
            // NeedExp 10, 20, 30, ... is the experience that leaves levels 1, 2, 3, ...
            int[] exp = { -1, 0, 9, 10, 29, 30, 100000 };
            // Exp 29 pays 10 for level 1 and keeps 19, which is below 20, so it stays at level 2.
            // Exp 30 pays 10 + 20 and reaches level 3. Exp -1 is level 0. 100000 stops at the
            // table's max level.
            int[] level = { 0, 1, 1, 2, 2, 3, GlobalConfig.GetGrillMaxLevel() };
            for (int i = 0; i < exp.Length; i++)
            {
                PlayerSystem.GrillExp = exp[i];
                Assert.Equal(level[i], PlayerSystem.GetGrillLevel());
            }
            // At level 3, 35 minus 10 and 20 leaves 5. At level 1 nothing is subtracted, so 35 is
            // returned.
            Assert.Equal(5, PlayerSystem.GetGrillCurrentExp(35, 3));
            Assert.Equal(35, PlayerSystem.GetGrillCurrentExp(35, 1));
        }
        finally
        {
            PlayerSystem.GrillExp = saved;
        }
    }

    [Fact]
    public void MonsterSkillsMatchTheHpShareOpenBelowClosedAbove()
    {
        Conf.InitConfSettings();
        Dictionary<int, MonsterReference> monsters = Conf.MonsterReference;
        try
        {
            // Each '/'-separated group reads as low, high and skill id, with the Hp share in
            // percent.
            Conf.MonsterReference = new Dictionary<int, MonsterReference>
            {
                { 1, new MonsterReference { ID = 1, Skills = "50,100,9/0,50,7/0,50,3" } },
                { 2, new MonsterReference { ID = 2, Skills = "0,50,7" } },
            };
            int[] Skills(int id, float percent) => GlobalConfig.GetMonsterSkillListByID(id, percent).Select(s => s.SkillID).ToArray();

            // At exactly 50 the 50-100 group is out, because its low end is open. Both 0-50 groups
            // are in, because their high end is closed.
            Assert.Equal(new[] { 3, 7 }, Skills(1, 50));
            Assert.Equal(new[] { 9 }, Skills(1, 50.5f));
            Assert.Equal(new[] { 9 }, Skills(1, 100));
            // No group matches a share of 0 or one above every high end.
            Assert.Empty(Skills(1, 0));
            Assert.Empty(Skills(1, 101));
            Assert.Equal(new[] { 7 }, Skills(2, 50));
            Assert.Empty(Skills(2, 0));
            Assert.Empty(Skills(2, 51));
            // An id missing from the table throws instead of giving an empty list.
            Assert.Throws<System.NullReferenceException>(() => Skills(3, 50));
        }
        finally
        {
            // Restores the loaded table so later tests read the real monster skills.
            Conf.MonsterReference = monsters;
        }
    }
}
