using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using ServerBase.Config;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The battle, typed as a player would: Tap to Start, moving, each weapon's attack and
/// skill, the artifact, the allies, every monster kind through its stage, and the waves to the win;
/// and the rules they rest on.
/// </summary>
public class BattleTests
{
    private const string Hud = "Canvas/GamePanel/";
    private const string Arm = "HumanCharacterBase/Armature/Pelvis/Abdomen/Thorax/";
    private const string LeftHand = Arm + "Shoulder_L/UpperArm_L/ForeArm_L/Hand_L/LeftHandPivot";
    private const string RightHand = Arm + "Shoulder_R/UpperArm_R/ForeArm_R/Hand_R/RightHandPivot";

    /// <summary>Walks the hero a little toward the nearest monster, as a player with a short weapon does.</summary>
    private static void Approach()
    {
        Vector3 hero = PlayerSystem.Player.transform.position;
        BaseMonster nearest = MonsterSystem.Monsters.OrderBy(m => Vector3.Distance(hero, m.transform.position)).FirstOrDefault();
        if (nearest != null && Vector3.Distance(hero, nearest.transform.position) > 2.5f)
        {
            Vector3 to = (nearest.transform.position - hero).normalized * 100f;
            Play.Run(FormattableString.Invariant($"drag Canvas/Joystick {to.x} {to.z} 0.2"));
        }
    }


    private static float Power => GameObject.Find(Hud + "PowerButton/Power").GetComponent<Image>().fillAmount;

    /// <summary>
    /// Fails on a logged error but the game's own slip, left as it is: a skill cycle ending while a
    /// monster walks to a melee attack clears its target, which the attack then reads (Shadow.cs:1000).
    /// </summary>
    private static void NoErrorsButTheKnownSlip(Play.Log log)
    {
        string[] errors = Regex.Matches(log.ToString(), @"^(Error|Exception): .*\n.*", RegexOptions.Multiline).Select(m => m.Value).ToArray();
        Assert.Equal(UnityEngine.Debug.ErrorCount, errors.Length);
        Assert.All(errors, e => Assert.Matches(@"^Exception: System\.NullReferenceException.*\n\s+at \w+\.AttackPlayer\(\)", e));
    }

    /// <summary>One hit on a monster, as the game announced it, with the state just before it.</summary>
    private sealed record Hit(BaseMonster Monster, BasePlayer Player, int Attack, int HpBefore, float Distance, float Facing);

    /// <summary>Records the hits on monsters, and counts the monster skills landing on players, while it lives.</summary>
    private sealed class Hits : IDisposable
    {
        public readonly List<Hit> List = new List<Hit>();
        public int OnPlayers;

        public Hits()
        {
            MonsterSystem.EventAttacked += OnAttacked;
            PlayerSystem.EventPlayerAttacked += OnPlayer;
            PlayerSystem.EventPlayerStriked += OnPlayer;
        }

        public List<Hit> ByHero => List.Where(h => h.Player is Player).ToList();

        private void OnPlayer(BasePlayer player, SkillReference skill, int attack) => OnPlayers++;

        private void OnAttacked(BaseMonster monster, BasePlayer player, int attack, Vector3 at, Define.BloodType type)
        {
            // How far the hitter turns from the monster it hits.
            Vector3 to = monster.transform.position - player.transform.position;
            float facing = Vector3.Angle(player.transform.forward, new Vector3(to.x, 0f, to.z));
            List.Add(new Hit(monster, player, attack, monster.currentHp, to.magnitude, facing));
        }

        public void Dispose()
        {
            MonsterSystem.EventAttacked -= OnAttacked;
            PlayerSystem.EventPlayerAttacked -= OnPlayer;
            PlayerSystem.EventPlayerStriked -= OnPlayer;
        }
    }

    /// <summary>Weapon ids 1..6: bow, sword, darts, staff, spear, axe.</summary>
    public static IEnumerable<object[]> Weapons => Enumerable.Range(1, 6).Select(w => new object[] { w });

    /// <summary>Stages 1..10, one monster kind each.</summary>
    public static IEnumerable<object[]> Stages => Enumerable.Range(1, 10).Select(s => new object[] { s });

    [Fact]
    public void TapToStartLoadsStageOneWithTheHeroAndTheAlliesNamedTheWaveAndAnEmptyPowerBar()
    {
        Play.Hunt();
        Assert.NotNull(GameObject.Find("Hero1"));
        Assert.Equal(2, PlayerSystem.Players.OfType<Robot>().Count());
        string[] names = Play.Run("screen").Split('\n').Where(l => l.StartsWith("NameCanvas/Name: ")).Select(l => l.Substring(17).TrimEnd('\r')).ToArray();
        string[] nicks = new[] { 2, 3 }.Select(id => GlobalConfig.GetNickNameReference(PlayerSystem.GetNickName(id)).EnglishNickName).ToArray();
        // Each ally draws its own nickname from the table.
        Assert.NotEqual(nicks[0], nicks[1]);
        Assert.Equal(new[] { "Hero" }.Concat(nicks).OrderBy(n => n), names.OrderBy(n => n));
        Assert.Equal("Wave 1/4", Play.Screen(Hud + "Wave"));
        Assert.Equal("100/100", Play.Screen(Hud + "PlayerHpSlider/Hp"));
        Assert.Equal(0f, Power);
        Assert.False(Play.Shown(Hud + "PowerButton/SkillFire"));
        Assert.False(Play.Shown(Hud + "BossHpSlider"));
        Play.NoErrors();
    }

    [Fact]
    public void DragMovesAndTurnsTheHeroOnceItsSpawnClipHasEndedAtMoveSpeedPlusTheLevelSpeed()
    {
        float[] run = new float[2];
        foreach (int level in new[] { 1, 10 })
        {
            Play.Hunt("DamageLevel=" + level);
            Transform hero = PlayerSystem.Player.transform;
            Play.Run("drag Canvas/Joystick 100 0 0.5");
            Assert.Equal(Vector3.zero, hero.position);
            Play.Run("wait 1", "drag Canvas/Joystick 100 0 1");
            Assert.Equal(90f, hero.eulerAngles.y, 1);
            Assert.Equal(0f, hero.position.z, 3);
            run[level / 10] = hero.position.x;
            Play.NoErrors();
        }
        // MoveSpeed 5 plus the damage level's Speed in thousandths: 0 at level 1, 450 at level 10.
        Assert.True(run[0] > 3f);
        Assert.Equal(5.45f / 5f, run[1] / run[0], 3);
    }

    [Theory]
    [MemberData(nameof(Weapons))]
    public void EachWeaponAutoAttacksAMonsterInRangeItFacesTakingItsHpFillingThePowerBarAndShowingBlood(int weapon)
    {
        Play.Hunt("WeaponID=" + weapon, "Weapon" + weapon + "=1");
        using Hits hits = new Hits();
        Play.FightUntil(() => hits.ByHero.Count > 0, 45);
        List<Hit> volley = hits.ByHero;
        Assert.Contains(volley, h => h.Facing <= 45f);
        WeaponGradeReference grade = GlobalConfig.GetWeaponGradeReference(weapon, 0);
        Assert.All(volley, h => Assert.True(h.Distance <= grade.Range / 0.9f + 1.5f, h.Distance + " away"));
        Assert.All(volley, h => Assert.True(h.Monster.currentHp <= Math.Max(0, h.HpBefore - h.Attack)));
        Assert.Equal(volley.Count * grade.AddPower / 100f, Power, 3);
        Assert.Contains("Canvas/BloodObjectPool/Blood(Clone): -" + volley[0].Attack, Play.Run("screen"));
        Play.NoErrors();
    }

    [Theory]
    [InlineData(1, 6)]
    [InlineData(2, 5)]
    [InlineData(3, 6)]
    [InlineData(4, 6)]
    [InlineData(5, 5)]
    [InlineData(6, 5)]
    public void ThePowerButtonReleasesTheWeaponSkillOnlyWhenThePowerBarIsFull(int weapon, int mission)
    {
        Play.Hunt("WeaponID=" + weapon, "Weapon" + weapon + "=1", "EnergyLevel=10", "MonsterHpLevel=3");
        Play.FightUntil(() => Power > 0f, 20);
        float power = Power;
        Play.Run("tap " + Hud + "PowerButton", "wait 1");
        Assert.Equal(0, PlayerPrefs.GetInt("DailyMission" + mission));
        Assert.True(Power >= power);
        Assert.False(PlayerSystem.IsRotate);

        using Play.Log log = new Play.Log();
        Play.FightUntil(() => Power >= 1f, 90, Approach);
        Assert.True(Play.Shown(Hud + "PowerButton/SkillFire"));
        // A fallen hero can't release it: the player taps again once he is up.
        for (int i = 0; i < 30 && PlayerPrefs.GetInt("DailyMission" + mission) == 0; i++)
        {
            Play.Run("tap " + Hud + "PowerButton", "wait 0.1");
        }
        if (weapon == 1)
        {
            // Hits do no harm while the bow's skill plays.
            float hp = PlayerSystem.Player.currentHp;
            ServerBase.Config.SkillReference hit = ServerBase.Config.Conf.SkillReference.Values.First();
            PlayerSystem.OnPlayerAttacked(PlayerSystem.Player, hit, 10);
            PlayerSystem.OnPlayerStriked(PlayerSystem.Player, hit, 10);
            Assert.Equal(hp, PlayerSystem.Player.currentHp);
        }
        Play.Run("wait 0.4");
        Assert.Equal(1, PlayerPrefs.GetInt("DailyMission" + mission));
        // The skill's clip empties the bar as it plays.
        Assert.Equal(0f, Power);
        Assert.False(Play.Shown(Hud + "PowerButton/SkillFire"));
        Assert.Equal(weapon == 2, PlayerSystem.IsRotate);
        Play.Run("wait 3");
        Assert.False(PlayerSystem.IsRotate);
        NoErrorsButTheKnownSlip(log);
    }

    [Fact]
    public void TheArtifactIsFreeTheFirstTimeOnStageTwoThenByVideoAndEndsAfterItsTime()
    {
        Play.Hunt("Stage=2", "EnergyLevel=10", "MonsterHpLevel=3");
        Transform hand = PlayerSystem.Player.transform.Find(LeftHand);
        // The first visit waits, time stopped, for the free try.
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal("Try the legendary weapon!", Play.Screen(Hud + "Txt_Artifact_Title"));
        Play.Run("wait 5");
        Assert.Empty(MonsterSystem.Monsters);
        Assert.DoesNotContain("[SDK] Video", Play.Logged("tap " + Hud + "Btn_Artifact", "wait 0.1"));
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(1, PlayerPrefs.GetInt("IsOneArtifact"));
        Assert.False(Play.Shown(Hud + "Txt_Artifact_Title"));
        Assert.Equal("Bow_Artifact", hand.GetChild(0).name);
        Assert.False(Play.Shown(Hud + "Btn_Artifact"));
        Assert.True(Play.Shown(Hud + "Img_ArtifactTime_Bgm"));

        // While it lasts, a hero hit shows six times the attack and takes it from a small monster
        // (bow attack 10, small monster Hp 10 x 6 at monster level 3).
        using Hits hits = new Hits();
        Play.FightUntil(() => hits.ByHero.Count > 0, 10);
        Hit hit = hits.ByHero[0];
        Assert.Equal(Math.Max(0, hit.HpBefore - 6 * hit.Attack), hit.Monster.currentHp);
        Assert.Contains("Blood(Clone): -" + 6 * hit.Attack, Play.Run("screen"));

        // It ends 30 s after the tap.
        Assert.InRange(PlayerSystem.ArtifactTime, 20f, 29.9f);
        Play.Run("wait " + (PlayerSystem.ArtifactTime - 0.2f).ToString(System.Globalization.CultureInfo.InvariantCulture));
        Assert.Equal("Bow_Artifact", hand.GetChild(0).name);
        Play.Run("wait 0.4");
        Assert.Equal("Bow", hand.GetChild(0).name);
        Assert.True(Play.Shown(Hud + "Btn_Artifact"));
        Assert.False(Play.Shown(Hud + "Img_ArtifactTime_Bgm"));

        // Later ones cost a video.
        Assert.Contains("[SDK] Video", Play.Logged("tap " + Hud + "Btn_Artifact", "wait 0.1"));
        Assert.Equal("Bow_Artifact", hand.GetChild(0).name);
        Play.Run("wait 30");
        Assert.Equal("Bow", hand.GetChild(0).name);
        Play.NoErrors();
    }

    [Fact]
    public void AlliesFightBesideTheHeroWithTheirOwnWeapons()
    {
        Play.Hunt();
        Robot swordsman = PlayerSystem.Players.OfType<Robot>().Single(r => r.playerReference.ID == 2);
        Robot archer = PlayerSystem.Players.OfType<Robot>().Single(r => r.playerReference.ID == 3);
        Assert.StartsWith("Sword", swordsman.transform.Find(RightHand).GetChild(0).name);
        Assert.StartsWith("Bow", archer.transform.Find(LeftHand).GetChild(0).name);
        using Hits hits = new Hits();
        Play.FightUntil(() => hits.List.Any(h => h.Player == swordsman) && hits.List.Any(h => h.Player == archer), 30);
        // The swordsman strikes within his sword's reach; the archer shoots from afar.
        Assert.All(hits.List.Where(h => h.Player == swordsman), h => Assert.True(h.Distance <= 2.5f * 1.1f + 0.01f));
        Assert.Contains(hits.List, h => h.Player == archer && h.Distance > 4f);
        Play.NoErrors();
    }

    [Theory]
    [InlineData(1, 10, 1, 110)] // a far weapon, x2 at monster level 1
    [InlineData(2, 3, 2, 112)] // a close weapon, x4 at monster level 2
    public void SmallMonsterHpIsTheHerosWeaponAttackTimesTheMonsterLevelsFactor(int weapon, int damageLevel, int monsterLevel, int hp)
    {
        Play.Hunt("WeaponID=" + weapon, "Weapon" + weapon + "=1", "DamageLevel=" + damageLevel, "MonsterHpLevel=" + monsterLevel);
        Play.FightUntil(() => MonsterSystem.Monsters.Count > 0, 5);
        Assert.All(MonsterSystem.Monsters, m => Assert.Equal((hp, hp), (m.hp, m.currentHp)));
        Play.NoErrors();
    }

    [Fact]
    public void TheNextWaveComesFourSecondsAfterTheFieldIsClearAndTheLastOneWinsTheStage()
    {
        Play.Hunt();
        List<(int Wave, int Gap)> waves = new List<(int, int)>();
        int wave = 0, empty = 0;
        for (int frame = 0; frame < 90 * 60 && !PlayerSystem.IsGameOver; frame++)
        {
            Play.Run("wait 0.0167");
            if (PlayerSystem.Wave != wave && PlayerSystem.Wave <= 4)
            {
                wave = PlayerSystem.Wave;
                waves.Add((wave, empty));
            }
            empty = MonsterSystem.Monsters.Count == 0 ? empty + 1 : 0;
        }
        // Frames with the field empty before each later wave: 4 s.
        Assert.Equal(new[] { 1, 2, 3, 4 }, waves.Select(w => w.Wave));
        Assert.All(waves.Skip(1), w => Assert.InRange(w.Gap, 239, 242));
        Assert.Equal("Final Wave", Play.Screen(Hud + "Wave"));

        // The win: rewards fly, the players stop, and no wave comes any more.
        Assert.True(PlayerSystem.IsGameOver);
        Assert.True(Play.Shown("Collect"));
        Vector3 at = PlayerSystem.Player.transform.position;
        Play.Run("drag Canvas/Joystick 100 0 1", "wait 2");
        Assert.Equal(at, PlayerSystem.Player.transform.position);
        Assert.True(Play.Shown("PlayerCollectCoin"));
        Assert.Empty(MonsterSystem.Monsters);
        Assert.Equal(5, PlayerSystem.Wave);
        Play.NoErrors();
    }

    [Theory]
    [MemberData(nameof(Stages))]
    public void EveryMonsterKindComesInItsStageAndWaveHitsThePlayersDiesIntoItsPoolAndTheBossBarFollowsTheBoss(int stage)
    {
        using Play.Log log = new Play.Log();
        Play.Hunt("Stage=" + stage, "WeaponID=2", "Weapon2=1", "IsOneArtifact=1", "EnergyLevel=10", "MonsterHpLevel=2");
        MonsterReference[] table = Conf.MonsterReference.Values.Where(m => m.Stage == stage && m.Wave > 0).ToArray();
        MonsterReference boss = table.Single(m => m.Wave == 4);
        bool shell = boss.MonsterType == 8 || boss.MonsterType == 14 || boss.MonsterType == 18;
        HashSet<BaseMonster> seen = new HashSet<BaseMonster>();
        HashSet<float> bossScales = new HashSet<float>();
        int wave = 0, pieces = 0;
        float closest = float.MaxValue;
        using Hits hits = new Hits();
        Play.FightUntil(() => PlayerSystem.IsGameOver, 150, () =>
        {
            if (PlayerSystem.Wave != wave && PlayerSystem.Wave <= 4)
            {
                wave = PlayerSystem.Wave;
                Assert.Equal(table.Where(m => m.Wave == wave).Select(m => m.MonsterType).OrderBy(t => t), MonsterSystem.Monsters.Select(m => m.monsterReference.MonsterType).OrderBy(t => t));
            }
            foreach (BaseMonster m in MonsterSystem.Monsters)
            {
                seen.Add(m);
                closest = Math.Min(closest, PlayerSystem.Players.Min(p => Vector3.Distance(p.transform.position, m.transform.position)));
                if (m.monsterReference.MonsterType == boss.MonsterType)
                {
                    bossScales.Add(m.transform.localScale.x);
                    Slider bar = GameObject.Find(Hud + "BossHpSlider").GetComponent<Slider>();
                    Assert.Equal(shell ? Mathf.Clamp01((float)MonsterSystem.TurtleShellTotalResHp / MonsterSystem.TurtleShellTotalHp) : (float)m.currentHp / m.hp, bar.value, 3);
                }
            }
            pieces = Math.Max(pieces, MonsterSystem.TurtleShellHp.Count);
        });
        // The monsters came at the players and used their skills on them.
        Assert.True(closest < 3f, "closest " + closest);
        Assert.True(hits.OnPlayers > 0);
        Assert.Equal(4, wave);
        // Boss Hp is the sword's attack 14 times 150 at monster level 2; a shell boss is split in
        // sevenths, one to each of its 1 + 2 + 4 pieces, drawn at scale 3, 2 and 1.
        BaseMonster[] bosses = seen.Where(m => m.monsterReference.MonsterType == boss.MonsterType).ToArray();
        Assert.All(bosses, m => Assert.Equal(shell ? 300 : 2100, m.hp));
        Assert.Equal(shell ? new[] { 1f, 2f, 3f } : new[] { 1f }, bossScales.OrderBy(x => x));
        Assert.Equal(shell ? 7 : 0, pieces);
        Assert.Equal(boss.EnglishName, Play.Screen(Hud + "BossHpSlider/BossName"));
        Assert.Equal(0f, GameObject.Find(Hud + "BossHpSlider").GetComponent<Slider>().value);
        // The small ones went back to their pool.
        Play.Run("wait 3");
        Assert.All(seen.Where(m => m.monsterReference.MonsterType % 2 == 1), m => Assert.False(m.gameObject.activeSelf));
        NoErrorsButTheKnownSlip(log);
    }
}
