/*
 * Base behaviour for player characters: it holds the shared combat, buff and movement state that
 * derived classes work with, and wires animation clips to callback names. On Awake it caches a few
 * child transforms and the Animator, then runs OnAwake before OnRegEvent; OnDestroy runs
 * OnUnregEvent before OnBeginDestroy, and derived classes override these hooks. The first time
 * through, OnAwake fills the static PlayerSystem.PlayerAnimationClips array from the controller
 * and, through AddAnimationEvent, attaches events to each known clip by name, at fractions of its
 * length. Unity then calls the methods with those names on components of the animated GameObject
 * while the clips play.
 */
using ServerBase.Config;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using XftWeapon;

public class BasePlayer : MonoBehaviour
{
    protected Color defaultColor = Color.white;

    /// <summary>
    /// 转身时间
    /// </summary>
    protected float rotateTime = 50;
    /// <summary>
    /// 血量
    /// </summary>
    public float currentHp = 0;

    /// <summary>
    /// 血量
    /// </summary>
    protected int hp = 0;
    /// <summary>
    /// 角色数据
    /// </summary>
    public PlayerReference playerReference;
    /// <summary>
    /// 血条
    /// </summary>
    protected Transform blood;
    protected Define.PlayerState playerState;
    /// <summary>
    /// 动画组件
    /// </summary>
    protected Animator animator;
    protected CharacterController characterController;
    protected Transform leftHand;
    protected Transform rightHand;
    protected Transform targetMonster;
    protected Transform skillTrans;
    protected Transform nameTrans;
    protected Transform arrowTrans;
    protected Name name;
    protected XWeaponTrail weaponTrail;
    protected Transform endPoint;
    protected SkinnedMeshRenderer skinnedMeshRenderer;
    protected Material material;
    protected MeshRenderer bowMeshRenderer;
    protected MeshRenderer arrowMeshRenderer;
    protected MeshRenderer swordMeshRenderer;
    protected WeaponReference weaponReference;
    protected WeaponLevelReference weaponLevelReference;
    protected WeaponGradeReference weaponGradeReference;
    protected LevelReference levelReference;
    protected SkillReference skillReference;
    protected WhiteCircle whiteCircle;
    protected BaseMonster monster;
    protected float currentPower = 0;
    protected float range = 0;
    protected int bulletSpeed = 0;
    protected float time = 0;
    protected bool isDead = false;
    protected bool isDown = false;

    /// <summary>
    /// 是否正在转身（转身不能攻击）
    /// </summary>
    public bool isStopRun = false;
    /// <summary>
    /// 是否播放倒地动画
    /// </summary>
    protected bool isPlayDown = false;
    /// <summary>
    /// 是否播放劣势剑攻击
    /// </summary>
    public bool isUseSwordAttack = false;
    /// <summary>
    /// 是否能够释放技能
    /// </summary>
    protected bool isReleaseSkillComplete = true;
    /// <summary>
    /// 是否随机等待
    /// </summary>
    protected bool isRandomWalk = true;
    /// <summary>
    /// 是否为随机技能时间
    /// </summary>
    protected bool isRandomSkillTime;
    /// <summary>
    /// 随机技能时间
    /// </summary>
    protected float randomSkillTime;
    /// <summary>
    /// 技能时间
    /// </summary>
    protected float skillTime = 0;
    protected float RunX = 0;
    protected float RunZ = 0;

    /// <summary>
    /// 是否被攻击打中
    /// </summary>
    protected bool isStriked = false;
    /// <summary>
    /// 是否无敌
    /// </summary>
    protected bool isInvincible = false;
    /// <summary>
    /// 无敌时间
    /// </summary>
    protected float invincibleTime = 0;

    /// <summary>
    /// 弓箭列表
    /// </summary>
    protected List<BaseSkill> bowArrows = new List<BaseSkill>();

    /// <summary>
    /// 剑攻击次数
    /// </summary>
    protected int swordAttackIndex = 0;

    /// <summary>
    /// 增加攻击速度BUFF时间
    /// </summary>
    public int BuffAttackSpeedTime = 0;
    /// <summary>
    /// 增加暴击BUFF比例
    /// </summary>
    public float BuffCritical = 0;
    /// <summary>
    /// 增加移动速度BUFF
    /// </summary>
    protected int BuffMotility = 0;
    /// <summary>
    /// 增加回复速度BUFF
    /// </summary>
    protected int BuffRecover = 0;

    protected virtual void OnAwake()
    {
        // Transform.Find searches only direct children by name and yields null when none matches,
        // so a prefab without a "Blood", "Name" or "Arrow" child leaves that field null.
        blood = transform.Find("Blood");
        nameTrans = transform.Find("Name");
        arrowTrans = transform.Find("Arrow");
        animator = GetComponent<Animator>();

        // The clip array is static and shared, and clips are shared assets, so events added here
        // reach every animator that plays them. Filling it only while it is null or empty keeps
        // each later player instance from adding the same events again.
        if (PlayerSystem.PlayerAnimationClips == null || PlayerSystem.PlayerAnimationClips.Length == 0)
        {
            // The controller's clip list can name the same clip more than once. For the bow and
            // sword attack clips, the isAdd flags below skip the repeat so their events are
            // attached only once.
            PlayerSystem.PlayerAnimationClips = animator.runtimeAnimatorController.animationClips;

            for (int i = 0; i < PlayerSystem.PlayerAnimationClips.Length; i++)
            {
                AnimationClip clip = PlayerSystem.PlayerAnimationClips[i];
                switch (clip.name)
                {
                    case "PlayerSpawn":
                        // Event times are seconds from the clip start, so clip.length puts the
                        // callback on the last frame. A factor such as 0.2f on a 1.5 s clip gives
                        // 0.3 s.
                        AddAnimationEvent(clip.name, "OnStartBattle", clip.length);
                        break;
                    case "PlayerIdle":
                        AddAnimationEvent(clip.name, "OnIdle", 0);
                        break;
                    case "PlayerRun":
                        // The run clip shows the dart at its start and calls OnRun twice per loop.
                        // For a 0.8 s clip that is at 0.4 s and 0.8 s.
                        AddAnimationEvent(clip.name, "DartAttackShow", 0);

                        AddAnimationEvent(clip.name, "OnRun", clip.length * 0.5f);
                        AddAnimationEvent(clip.name, "OnRun", clip.length * 1);
                        break;
                    case "PlayerBowAttack":
                        // Inside the switch, continue moves the for loop on to the next clip, so
                        // none of this case's events are added a second time.
                        if (isAddBowAttackEvent) continue;

                        isAddBowAttackEvent = true;
                        AddAnimationEvent(clip.name, "OnCheckTarget", 0);
                        AddAnimationEvent(clip.name, "OnBowAttack", clip.length * 0.2f);
                        break;
                    case "PlayerSwordAttack1":
                        if (isAddSwordAttack1Event) continue;

                        isAddSwordAttack1Event = true;
                        AddAnimationEvent(clip.name, "OnCheckTarget", 0);
                        AddAnimationEvent(clip.name, "OnSwordAttackStart", 0);
                        // Each sword attack is laid out the same way: start and target check at 0,
                        // then attack at 20%, use at 40%, hit at 60% and completion at 100% of the
                        // clip.
                        AddAnimationEvent(clip.name, "OnSwordAttack", clip.length * 0.2f);
                        AddAnimationEvent(clip.name, "OnSwordAttackUse", clip.length * 0.4f);
                        AddAnimationEvent(clip.name, "OnSwordAttackHit", clip.length * 0.6f);
                        AddAnimationEvent(clip.name, "OnSwordAttackComplete", clip.length * 1);
                        break;
                    case "PlayerSwordAttack2":
                        if (isAddSwordAttack2Event) continue;

                        isAddSwordAttack2Event = true;
                        AddAnimationEvent(clip.name, "OnCheckTarget", 0);
                        AddAnimationEvent(clip.name, "OnSwordAttackStart", 0);
                        AddAnimationEvent(clip.name, "OnSwordAttack", clip.length * 0.2f);
                        AddAnimationEvent(clip.name, "OnSwordAttackUse", clip.length * 0.4f);
                        AddAnimationEvent(clip.name, "OnSwordAttackHit", clip.length * 0.6f);
                        AddAnimationEvent(clip.name, "OnSwordAttackComplete", clip.length * 1);
                        break;
                    case "PlayerSwordAttack3":
                        if (isAddSwordAttack3Event) continue;

                        isAddSwordAttack3Event = true;
                        AddAnimationEvent(clip.name, "OnCheckTarget", 0);
                        AddAnimationEvent(clip.name, "OnSwordAttackStart", 0);
                        AddAnimationEvent(clip.name, "OnSwordAttack", clip.length * 0.2f);
                        AddAnimationEvent(clip.name, "OnSwordAttackUse", clip.length * 0.4f);
                        AddAnimationEvent(clip.name, "OnSwordAttackHit", clip.length * 0.6f);
                        AddAnimationEvent(clip.name, "OnSwordAttackComplete", clip.length * 1);
                        break;
                    case "PlayerBowSkill":
                        AddAnimationEvent(clip.name, "RefEnergy", clip.length * 0.2f);
                        AddAnimationEvent(clip.name, "OnBowSkill", clip.length * 0.5f);
                        AddAnimationEvent(clip.name, "OnRefreshReleaseBowSkillComplete", clip.length * 1);
                        break;
                    case "PlayerSwordSkill":
                        AddAnimationEvent(clip.name, "OnIdle", 0);
                        AddAnimationEvent(clip.name, "RefEnergy", clip.length * 0.2f);
                        break;
                    case "PlayerUp":
                        AddAnimationEvent(clip.name, "OnUpComplete", clip.length * 1);
                        break;
                    case "DartAttack":
                        AddAnimationEvent(clip.name, "DartAttackShow", 0);
                        AddAnimationEvent(clip.name, "DartAttackHide", clip.length * 0.4f);
                        // The dart is hidden and the first OnDartAttack fires together at 40%, a
                        // second OnDartAttack follows at 80%, and the dart is shown again at the
                        // end.
                        AddAnimationEvent(clip.name, "OnDartAttack", clip.length * 0.4f);
                        AddAnimationEvent(clip.name, "OnDartAttack", clip.length * 0.8f);
                        AddAnimationEvent(clip.name, "DartAttackShow", clip.length * 1);
                        break;
                    case "DartSkillAttack":
                        AddAnimationEvent(clip.name, "DartAttackShow", 0);
                        AddAnimationEvent(clip.name, "RefEnergy", clip.length * 0.2f);
                        AddAnimationEvent(clip.name, "DartAttackHide", clip.length * 0.6f);
                        AddAnimationEvent(clip.name, "OnDartSkill", clip.length * 0.6f);
                        AddAnimationEvent(clip.name, "DartAttackShow", clip.length * 1);
                        break;
                    case "DartAttack1":
                        AddAnimationEvent(clip.name, "DartAttackShow", 0);
                        AddAnimationEvent(clip.name, "DartAttackHide", clip.length * 0.3f);
                        AddAnimationEvent(clip.name, "OnDartAttack", clip.length * 0.3f);
                        AddAnimationEvent(clip.name, "OnDartAttack", clip.length * 0.6f);
                        AddAnimationEvent(clip.name, "DartAttackShow", clip.length * 1);
                        break;
                    case "PlayerAxeAttack1":
                        AddAnimationEvent(clip.name, "OnCheckTarget", 0);
                        AddAnimationEvent(clip.name, "OnSwordAttackStart", 0);
                        // The axe and spear attacks reuse the sword start and complete callbacks
                        // and add their own attack at 20% and hit at 60%.
                        AddAnimationEvent(clip.name, "OnAxeAttack", clip.length * 0.2f);
                        AddAnimationEvent(clip.name, "OnAxeAttackHit", clip.length * 0.6f);
                        AddAnimationEvent(clip.name, "OnSwordAttackComplete", clip.length * 1);
                        break;
                    case "PlayerAxeAttack2":
                        AddAnimationEvent(clip.name, "OnCheckTarget", 0);
                        AddAnimationEvent(clip.name, "OnSwordAttackStart", 0);
                        AddAnimationEvent(clip.name, "OnAxeAttack", clip.length * 0.2f);
                        AddAnimationEvent(clip.name, "OnAxeAttackHit", clip.length * 0.6f);
                        AddAnimationEvent(clip.name, "OnSwordAttackComplete", clip.length * 1);
                        break;
                    case "PlayerAxeSkill":
                        AddAnimationEvent(clip.name, "RefEnergy", clip.length * 0.2f);
                        AddAnimationEvent(clip.name, "OnAxeSkillEnd", clip.length * 0.5f);
                        break;
                    case "PlayerSpearAttack1":
                        AddAnimationEvent(clip.name, "OnCheckTarget", 0);
                        AddAnimationEvent(clip.name, "OnSwordAttackStart", 0);
                        AddAnimationEvent(clip.name, "OnSpearAttack", clip.length * 0.2f);
                        AddAnimationEvent(clip.name, "OnSpearAttackHit", clip.length * 0.6f);
                        AddAnimationEvent(clip.name, "OnSwordAttackComplete", clip.length * 1);
                        break;
                    case "PlayerSpearAttack2":
                        AddAnimationEvent(clip.name, "OnCheckTarget", 0);
                        AddAnimationEvent(clip.name, "OnSwordAttackStart", 0);
                        AddAnimationEvent(clip.name, "OnSpearAttack", clip.length * 0.2f);
                        AddAnimationEvent(clip.name, "OnSpearAttackHit", clip.length * 0.6f);
                        AddAnimationEvent(clip.name, "OnSwordAttackComplete", clip.length * 1);
                        break;
                    case "PlayerSpearSkill":
                        AddAnimationEvent(clip.name, "RefEnergy", clip.length * 0.2f);

                        // This time is not scaled by clip.length, so OnSpareSkillEff fires at 0.4
                        // s whatever the clip length. The next line's clip.length * 0 places
                        // OnSpearSkillEnd at time 0.
                        AddAnimationEvent(clip.name, "OnSpareSkillEff", 0.4f);
                        AddAnimationEvent(clip.name, "OnSpearSkillEnd", clip.length * 0);
                        AddAnimationEvent(clip.name, "OnSpareSkillEndRun", clip.length);
                        break;
                    case "PlayerSpearSkillEnd":
                        AddAnimationEvent(clip.name, "RefEnergy", clip.length * 0.2f);
                        AddAnimationEvent(clip.name, "OnSpareSkillEff", 0.4f);
                        AddAnimationEvent(clip.name, "OnSpareSkillEndRun", clip.length);
                        break;
                    case "PlayerStaffAttack1":
                        AddAnimationEvent(clip.name, "OnStaffAttack", clip.length * 0.4f);
                        break;
                    case "PlayerStaffAttack2":
                        AddAnimationEvent(clip.name, "OnStaffAttack", clip.length * 0.4f);
                        break;
                    case "PlayerStaffSkill":
                        AddAnimationEvent(clip.name, "RefEnergy", clip.length * 0.2f);
                        AddAnimationEvent(clip.name, "OnStaffSkillEnd", clip.length * 1);
                        break;
                    default:
                        break;
                }
            }
        }
    }

    /// <summary>
    /// These flags belong to each instance, but they only take effect during the single pass that
    /// fills the shared clip array.
    /// </summary>
    private bool isAddBowAttackEvent = false;
    private bool isAddSwordAttack1Event = false;
    private bool isAddSwordAttack2Event = false;
    private bool isAddSwordAttack3Event = false;

    /// <summary>
    /// Scans the shared clip array for the first clip with a matching name and adds one event to
    /// that clip only; when no name matches, nothing is added. It needs
    /// PlayerSystem.PlayerAnimationClips to be non-null and animator to be assigned, because
    /// animator.Rebind runs after every call, matched or not.
    /// </summary>
    public void AddAnimationEvent(string clipName, string eventFunctionName, float time)
    {
        for (int i = 0; i < PlayerSystem.PlayerAnimationClips.Length; i++)
        {
            if (PlayerSystem.PlayerAnimationClips[i].name == clipName)
            {
                AnimationEvent ae = new AnimationEvent();
                ae.functionName = eventFunctionName;
                ae.time = time;
                PlayerSystem.PlayerAnimationClips[i].AddEvent(ae);

                break;
            }
        }

        animator.Rebind();
    }

    /// <summary>
    /// Hook that runs in Awake right after OnAwake, so fields cached there are ready for any
    /// subscriptions made here. Empty here; derived classes override it.
    /// </summary>
    protected virtual void OnRegEvent()
    {

    }

    /// <summary>
    /// Runs first in OnDestroy, before OnBeginDestroy; derived classes override it.
    /// </summary>
    protected virtual void OnUnregEvent()
    {

    }

    protected virtual void OnBeginDestroy()
    {

    }

    /// <summary>
    /// Empty here; derived classes override it to drive the animator for the given state.
    /// </summary>
    public virtual void SetAnimator(Define.PlayerState state)
    {

    }

    void Awake()
    {
        // OnAwake must come first so the Animator and child transforms are cached before
        // OnRegEvent runs.
        OnAwake();
        OnRegEvent();
    }

    void OnDestroy()
    {
        OnUnregEvent();
        OnBeginDestroy();
    }
}
