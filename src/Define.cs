/*
 * Game-wide constants: sentinel and tuning numbers, static colors and timings, state enums, and
 * nested holders of integer ids and string keys that other code compares against or passes on,
 * such as the layer Gold checks, the skill ids Fireball and Meteorite report and the sound key
 * FireExplosion plays. Nothing here runs, and changing a value changes it for every reader at
 * once.
 */
using UnityEngine;

/// <summary>
/// Serves only as a container reached as Define.X; it has no instance state.
/// </summary>
public class Define
{
    /// <summary>
    /// INVALID is -1, outside every positive id defined below.
    /// </summary>
    public const int INVALID = -1;
    /// <summary>
    /// MaxTime (int) and MaxDistance (float) are both 99999, large finite values that still give
    /// finite results when added to or subtracted from.
    /// </summary>
    public const int MaxTime = 99999;
    public const float MaxDistance = 99999f;
    public const float AttackedDistance = 2f;

    /// <summary>
    /// Each Min/Middle/Max triple is symmetric about zero: ±0.1 for the camera's local Z euler
    /// angle and ±0.05 for its local position, with Middle exactly 0.
    /// </summary>
    public const float MinCameraLocalEulerAnglesZ = -0.1f;
    public const float MiddleCameraLocalEulerAnglesZ = 0f;
    public const float MaxCameraLocalEulerAnglesZ = 0.1f;

    public const float MinCameraLocalPosition = -0.05f;
    public const float MiddleCameraLocalPosition = 0f;
    public const float MaxCameraLocalPosition = 0.05f;
    public const float PushCameraDeltaTime = 0.005f;
    public const float StrikeEffectIntervalTime = 0.0003f;

    /// <summary>
    /// Color is a struct and cannot be const, so these colors and the tunables below are plain
    /// static fields; any code may reassign them at runtime and every later reader sees the new
    /// value. Both colors are currently opaque white (1, 1, 1, 1).
    /// </summary>
    public static Color MonsterAttackedColor = new Color(1f, 1f, 1f, 1f);
    public static Color PlayerAttackedColor = new Color(1f, 1f, 1f, 1f);
    public static float MonsterAttcdedColorTime = 0.1f;
    public static float PlayerAttackedColorTime = 0.1f;
    public static float ResurgenceTime = 10;
    public static float BowSkillLength = 30f;
    public static float TurtleShellSplitTime = 1f;
    public static float InvincibleTime = 5;
    public static int VibrateOnceTime = 100;
    public static float MonsterRepelTime = 0.08f;
    public static float MonsterAttackAngle = 25f;
    public static float ShowButtonTime = 3f;
    public static float RedPointBasicScale = 0.6f;
    public static float RedPointDeltaScale = 0.07f;
    public static float RedPointSpeed = 2.5f;
    public static float ShowSkipButtonTime = 2;

    /// <summary>
    /// Analytics key prefixes, followed by the stage and wave or weapon like GameManager's
    /// "Pass_Level": stage 3, wave 2 gives "Failed_Level3_2".
    /// </summary>
    public const string Failed_Level = "Failed_Level";
    public const string Revive_Level = "Revive_Level";


    /// <summary>
    /// Members take implicit values from 0 in declaration order, so Idle is 0 and FlySnowball 13;
    /// inserting or reordering members shifts every later value wherever these are stored,
    /// serialized or compared as integers.
    /// </summary>
    public enum MonsterState
    {
        Idle,
        Walk,
        PursueTarget,
        Stomp,
        SummonMeteorites,
        ShootFireballs,
        Strike,
        Death,
        Attack,
        ThrowStone,
        Backward,
        Fly,
        SpitSnowball,
        FlySnowball
    }

    /// <summary>
    /// None is 0, so a PlayerState field left at its default reads as None; Win is the last member,
    /// at 48.
    /// </summary>
    public enum PlayerState
    {
        None,
        Spawn,
        Idle,
        Run,
        BowAttack,
        BowAttack1,
        BowAttack2,
        BowAttack3,
        SwordAttack1,
        SwordAttack2,
        SwordAttack3,
        SwordAttack11,
        SwordAttack12,
        SwordAttack13,
        SwordAttack21,
        SwordAttack22,
        SwordAttack23,
        SwordAttack31,
        SwordAttack32,
        SwordAttack33,
        BowSkill,
        SwordSkill,
        Down,
        Stay,
        Up,
        Cheer,
        Dance,
        Dance1,
        Dance2,
        Dance3,
        Dance4,
        Dance5,
        Sad,
        Sad1,
        Sad2,
        Sad3,
        DartAttack,
        DartAttack1,
        DartSkillAttack,
        AxeAttack1,
        AxeAttack2,
        AxeAttackSkill,
        SpearAttack1,
        SpearAttack2,
        SpearSkill,
        StaffAttack1,
        StaffAttack2,
        StaffSkill,
        Win
    }

    /// <summary>
    /// A DialState never assigned is None (0); Start, Prepared and End follow as 1 to 3.
    /// </summary>
    public enum DialState
    {
        None,
        Start,
        Prepared,
        End
    }

    /// <summary>
    /// Weapons is 0, so a default ButtonType is Weapons rather than an empty choice; the trailing
    /// comma after Offline adds no member.
    /// </summary>
    public enum ButtonType
    {
        Weapons,
        GameLand,
        Hook,
        Energy,
        Damage,
        Offline,
    }

    /// <summary>
    /// Values run Opaque 0, Cutout 1, Fade 2, Transparent 3, the same order as the rendering modes
    /// of Unity's Standard shader.
    /// </summary>
    public enum RenderingMode
    {
        Opaque,
        Cutout,
        Fade,
        Transparent
    }


    /// <summary>
    /// Normal is 0 and therefore the default; Crit is 1 and Player 2.
    /// </summary>
    public enum BloodType
    {
        Normal,
        Crit,
        Player
    }

    /// <summary>
    /// Unity layer indices that must match the project's layer slots, since Gold compares a raycast
    /// hit's gameObject.layer with Gold (17). Slot 13 has no name here.
    /// </summary>
    public struct Layer
    {
        public const int Player = 8;
        public const int Monster = 9;
        public const int Bullet = 10;
        public const int Plane = 11;
        public const int Boss = 12;
        public const int Robot = 14;
        public const int MonsterBullet1 = 15;
        public const int MonsterBullet2 = 16;
        public const int Gold = 17;
    }

    /// <summary>
    /// Ids pair up with the small variant on the odd number and the large one on the next even
    /// number, e.g. SmallGolem 5 and Golem 6; for k from 1 to 10 the small id is 2k-1 and the large
    /// one 2k.
    /// </summary>
    public struct MonsterType
    {
        public const int SmallDinosaur = 1;
        public const int Dinosaur = 2;
        public const int SmallDragon = 3;
        public const int Dragon = 4;
        public const int SmallGolem = 5;
        public const int Golem = 6;
        public const int SmallTurtleShell = 7;
        public const int TurtleShell = 8;
        public const int SmallSnowman = 9;
        public const int Snowman = 10;
        public const int SmallOrcSk = 11;
        public const int OrcSk = 12;
        public const int SmallFungi = 13;
        public const int Fungi = 14;
        public const int SmallChestMonster = 15;
        public const int ChestMonster = 16;
        public const int SmallShadow = 17;
        public const int Shadow = 18;
        public const int SmallEvilMage = 19;
        public const int EvilMage = 20;
    }

    public struct PlayerType
    {
        public const int Player = 1;
        public const int Robot = 2;
    }

    /// <summary>
    /// Player skills occupy 101 to 106, each 100 plus the WeaponType value listed in the same
    /// position; monster skills sit in the 200s, with 210 not defined. Fireball reports
    /// ShootFireballs (209) and Meteorite SummonMeteorites (205) to MonsterSystem.OnAttackPlayer.
    /// </summary>
    public struct SkillType
    {
        public const int ArrowRain = 101;
        public const int Whirlwind = 102;
        public const int Dart = 103;
        public const int Staff = 104;
        public const int Spear = 105;
        public const int Axe = 106;
        public const int PursueTarget = 203;
        public const int Stomp = 204;
        public const int SummonMeteorites = 205;
        public const int Strike = 206;
        public const int Attack = 207;
        public const int ThrowStone = 208;
        public const int ShootFireballs = 209;
        public const int SpitSnowball = 211;
        public const int FlySnowballs = 212;
    }

    /// <summary>
    /// Starts at 1, so 0 is never a weapon id.
    /// </summary>
    public struct WeaponType
    {
        public const int Bow = 1;
        public const int Sword = 2;
        public const int Dart = 3;
        public const int Staff = 4;
        public const int Spear = 5;
        public const int Axe = 6;
    }

    /// <summary>
    /// Each value equals its member name, and every name here also exists as a MonsterState member.
    /// </summary>
    public class MonsterAnimator
    {
        public const string Stomp = "Stomp";
        public const string ShootFireballs = "ShootFireballs";
        public const string SummonMeteorites = "SummonMeteorites";
        public const string Attack = "Attack";
        public const string ThrowStone = "ThrowStone";
        public const string SpitSnowball = "SpitSnowball";
    }

    /// <summary>
    /// Callers receive the value, not the member name, and the two differ in places:
    /// PlayerDartAttack holds "DartAttack" and PlayerSperAttack1 holds "PlayerSpearAttack1".
    /// </summary>
    public class PlayerAnimator
    {
        public const string PlayerSpawn = "PlayerSpawn";
        public const string PlayerIdle = "PlayerIdle";
        public const string PlayerBowAttack = "PlayerBowAttack";
        public const string PlayerSwordAttack1 = "PlayerSwordAttack1";
        public const string PlayerSwordAttack2 = "PlayerSwordAttack2";
        public const string PlayerSwordAttack3 = "PlayerSwordAttack3";
        public const string PlayerRun = "PlayerRun";

        public const string PlayerBowSkill = "PlayerBowSkill";
        public const string PlayerSwordSkill = "PlayerSwordSkill";

        public const string PlayerUp = "PlayerUp";
        public const string PlayerCheer = "PlayerCheer";
        public const string PlayerDartAttack = "DartAttack";
        public const string PlayerDartSkillAttack = "DartSkillAttack";
        public const string PlayerDartAttack1 = "DartAttack1";
        public const string PlayerAxeAttack1 = "PlayerAxeAttack1";
        public const string PlayerAxeAttack2 = "PlayerAxeAttack2";
        public const string PlayerAxeSkill = "PlayerAxeSkill";
        public const string PlayerSperAttack1 = "PlayerSpearAttack1";
        public const string PlayerSperAttack2 = "PlayerSpearAttack2";
        public const string PlayerSpearSkill = "PlayerSpearSkill";
        public const string PlayerSpearSkillEnd = "PlayerSpearSkillEnd";
        public const string PlayerStaffAttack1 = "PlayerStaffAttack1";
        public const string PlayerStaffAttack2 = "PlayerStaffAttack2";
        public const string PlayerStaffSkill = "PlayerStaffSkill";
    }

    /// <summary>
    /// Sound keys; FireExplosion passes Bomb to AudioManager.SoundPlay. Each value equals its
    /// member name, TrutleShellDeath included, so callers pass exactly that spelling.
    /// </summary>
    public class Audio
    {
        public const string Button = "Button";
        public const string PlayerSpawn = "PlayerSpawn";
        public const string PlayerFootstep = "PlayerFootstep";
        public const string PlayerBowAttack = "PlayerBowAttack";
        public const string PlayerDartAttack = "PlayerDartAttack";
        public const string PlayerBowSkill = "PlayerBowSkill";
        public const string PlayerDartSkill = "PlayerDartSkill";
        public const string PlayerStaffSkill = "PlayerStaffSkill";
        public const string PlayerAxeAttack = "PlayerAxeAttack";
        public const string PlayerSpearAttack = "PlayerSpearAttack";
        public const string PlayerStaffAttack = "PlayerStaffAttack";
        public const string PlayerAxeSkill = "PlayerAxeSkill";
        public const string PlayerSwordAttack = "PlayerSwordAttack";
        public const string PlayerSwordSkill = "PlayerSwordSkill";
        public const string PlayerSpearSkill = "PlayerSpearSkill";
        public const string PlayerBowArrowHit = "PlayerBowArrowHit";
        public const string PlayerDartHit = "PlayerDartHit";
        public const string PlayerStaffHit = "PlayerStaffHit";
        public const string PlayerSwordHit = "PlayerSwordHit";
        public const string PlayerAxeHit = "PlayerAxeHit";
        public const string PlayerSpearHit = "PlayerSpearHit";
        public const string MonsterCry = "MonsterCry";
        public const string DinosaurDeath = "DinosaurDeath";
        public const string DinosaurRoar = "DinosaurRoar";
        public const string Victory = "Victory";
        public const string PlayerDeath = "PlayerDeath";
        public const string Bomb = "Bomb";
        public const string PlayerHit = "PlayerHit";
        public const string CollectGold = "CollectGold";
        public const string BarbecueFire = "BarbecueFire";
        public const string Gold = "Gold";
        public const string TrutleShellDeath = "TrutleShellDeath";
        public const string SnowmanDeath = "SnowmanDeath";
        public const string SelectBuff = "SelectBuff";
        public const string BuffRoll = "BuffRoll";
    }

    public class Scene
    {
        public const string Main = "Main";
        public const string Barbecue = "Barbecue";
    }

    /// <summary>
    /// The first ten values repeat their names, but later ones differ, e.g. SmallOrcSk holds
    /// "Enemy_Orc" and Fungi "BOSS_Toadstool". The order also differs from MonsterType, with the
    /// chest monster before fungi and the evil mage before shadow, so the two can't be matched by
    /// position.
    /// </summary>
    public class Model
    {
        public const string SmallDinosaur = "SmallDinosaur";
        public const string Dinosaur = "Dinosaur";
        public const string SmallDragon = "SmallDragon";
        public const string Dragon = "Dragon";
        public const string SmallGolem = "SmallGolem";
        public const string Golem = "Golem";
        public const string SmallTurtleShell = "SmallTurtleShell";
        public const string TurtleShell = "TurtleShell";
        public const string SmallSnowman = "SmallSnowman";
        public const string Snowman = "Snowman";
        public const string SmallOrcSk = "Enemy_Orc";
        public const string OrcSk = "BOSS_Orc";
        public const string SmallChestMonster = "Enemy_ChestMonster";
        public const string ChestMonster = "BOSS_ChestMonster";
        public const string SmallFungi = "Enemy_Fungi";
        public const string Fungi = "BOSS_Toadstool";
        public const string SmallEvilMage = "Enemy_EvilMage";
        public const string EvilMage = "BOSS_EvilMage";
        public const string SmallShadow = "Enemy_Shade";
        public const string Shadow = "BOSS_Shadow";
    }

    /// <summary>
    /// Mission ids run 1 to 10 in declaration order; being plain ints rather than an enum, any int
    /// is accepted wherever one is expected.
    /// </summary>
    public class DailyMissionType
    {
        public const int Kill5WavesOfMonsters = 1;
        public const int Kill5Monsters = 2;
        public const int Grill5Times = 3;
        public const int SpeedupGrill5Times = 4;
        public const int UseTheSwordSpecialBility5Times = 5;
        public const int UseTheBowSpecialBility5Times = 6;
        public const int StrengthenTheWeapon5Times = 7;
        public const int UpgradeTheEnergyLevel5Times = 8;
        public const int UpgradeTheSpeedLevel5Times = 9;
        public const int UpgradeTheOfflineReward5Times = 10;
    }

    /// <summary>
    /// Buff ids run 1 to 5; none of them is 0.
    /// </summary>
    public class BuffType
    {
        public const int Attack = 1;
        public const int AttackSpeed = 2;
        public const int Critical = 3;
        public const int Motility = 4;
        public const int Recover = 5;
    }

    /// <summary>
    /// Item ids run from Exp 1 to Weapon 8.
    /// </summary>
    public class ItemType
    {
        public const int Exp = 1;
        public const int Gold = 2;
        public const int BowFragment = 3;
        public const int SwordFragment = 4;
        public const int Diamond = 5;
        public const int Meat = 6;
        public const int Skin = 7;
        public const int Weapon = 8;
    }

    /// <summary>
    /// None is 0 and the default; the other thirteen members run from OfflinePanelTrible 1 to
    /// MainPanelDial 13.
    /// </summary>
    public enum RewardType
    {
        None,
        OfflinePanelTrible,
        ResurgencePanelRevive,
        BarbecuePanelGetMeat,
        BarbecuePanelSpeedUp,
        NewSkinPanelGetSkin,
        SkinPanelGetSkin,
        BuffPanelGetAllBuff,
        SettlementPanelDoubleReward,
        MainPanelEnergy,
        MainPanelSpeed,
        MainPanelOffline,
        SkinPanelUnlockSkin,
        MainPanelDial
    }

    /// <summary>
    /// None is 0; the guide steps number 1 to 6.
    /// </summary>
    public class NoviceGuideStep
    {
        public const int None = 0;
        public const int TouchScreenMovePlayer = 1;
        public const int ReleaseScreenAttackMonsters = 2;
        public const int BossWarning = 3;
        public const int Weapons = 4;
        public const int UpgradeWeapon = 5;
        public const int ChangeWeapon = 6;
    }
}
