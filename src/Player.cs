/*
 * Drives the controllable hero. On awake it caches scene and child references. Start loads its
 * configs, HP and the held weapon model. After that it is steered from three places: joystick
 * callbacks move and turn it, static PlayerSystem events change HP, power, buffs and skills, and
 * parameterless callbacks with no caller in this class spawn projectiles, deal melee or skill
 * damage and close skill states. FixedUpdate is the main loop: it pins the transform, ticks
 * invincibility, knockdown, death and regeneration, and picks a normal attack or idle against the
 * nearest monster. State changes go through SetAnimator, and shared PlayerSystem flags
 * (IsStartBattle, IsRotate, IsChangeRun) must be reset by the skill completion paths before normal
 * attacks resume.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using static Define;
using zFrame.UI;
using Config = ServerBase.Config;

/// <summary>
/// 玩家脚本
/// </summary>
public class Player : BasePlayer 
{
    /// <summary>
    /// 玩家单例
    /// </summary>
    public static Player Instance { get; private set; }
    
    /// <summary>
    /// 摇杆
    /// </summary>
    public Joystick joystick;
    /// <summary>
    /// 相机
    /// </summary>
    private Transform camera;

    /// <summary>
    /// 添加能量时间
    /// </summary>
    private float addPowerTime;
    /// <summary>
    /// 添加生命时间
    /// </summary>
    private float addHpTime;
    /// <summary>
    /// 释放技能后，使用摇杆中断后续动画
    /// </summary>
    private bool isAfterReleaseSkillUseJoystick;
    /// <summary>
    /// 移动速度等级配置
    /// </summary>
    private Config.LevelReference speedReference;
    /// <summary>
    /// 新手引导，触碰屏幕移动角色时间
    /// </summary>
    private float noviceGuideTouchScreenMovePlayerTime;
    /// <summary>
    /// 新手引导，是否已完成松开屏幕攻击怪物
    /// </summary>
    private bool isShowNoviceGuideReleaseScreenAttackMonsters;
    /// <summary>
    /// 暗器显示隐藏
    /// </summary>
    private GameObject dartShowHide;
    /// <summary>
    /// 技能特效列表
    /// </summary>
    private Dictionary<GameObject, float> skillEffects = new Dictionary<GameObject, float>();
    /// <summary>
    /// Scratch list reused by DesSkillEffects to snapshot the dictionary's keys, so the timers can
    /// be changed without touching skillEffects while it is being enumerated; it is cleared at the
    /// end of every call.
    /// </summary>
    private List<GameObject> skillEffectKeys = new List<GameObject>();
    /// <summary>
    /// Second scratch list that collects effects whose timer has reached zero; they are removed
    /// from the dictionary and destroyed after the timer pass, then the list is cleared.
    /// </summary>
    private List<GameObject> skillEffectRemoveKeys = new List<GameObject>();
    /// <summary>
    /// 法宝时间内攻击动画速度
    /// </summary>
    private float ArtifactTimeAttacktime = 1.5f;

    /// <summary>
    /// 获取角色武器等级配置
    /// </summary>
    public Config.WeaponLevelReference GetPlayerWeaponLevelReference() {
        // weaponLevelReference is assigned in Start from the weapon ID and the player's damage
        // level, so a call made before Start returns sees whatever value the field held earlier.
        return weaponLevelReference;
    }

    /// <summary>
    /// 获取角色武器配置
    /// </summary>
    public Config.WeaponReference GetPlayerWeaponReference() {
        // Holds the config chosen in Start from PlayerSystem.WeaponID; SwitchArtifact and
        // SwitchArtifactEnd branch on its ID to decide which hand and which prefab to swap.
        return weaponReference;
    }

    /// <summary>
    /// Caches the references the rest of the class dereferences without further lookups, so every
    /// hierarchy path named here must exist in the scene and in the player prefab.
    /// </summary>
    protected override void OnAwake() 
    {
        // The base class setup runs first, before this class caches its own references.
        base.OnAwake();

        // Publishes this instance as the singleton; OnBeginDestroy sets it back to null.
        Instance = this; // 玩家单例

        // 更新ui
        joystick = GameObject.Find("Canvas/Joystick").GetComponent<Joystick>();

        // 角色技能位置
        skillTrans = transform.Find("Skill");
        // 相机
        camera = GameObject.Find("Camera").transform;
        // The skin renderer is tinted red on hits by ChangeMeshColor, and its material is faded
        // during the post-revive blink by SetPlayerFlicker and SetPlayerRecover.
        skinnedMeshRenderer = transform.Find("HumanCharacterBase/Skin").GetComponent<SkinnedMeshRenderer>();
        // Reading Renderer.material yields this renderer's own material instance, so the colour
        // and rendering-mode changes made later do not spread to other objects that share the
        // asset.
        material = skinnedMeshRenderer.material;
        // Joystick movement goes through CharacterController.Move, so collisions are resolved by
        // the controller instead of by writing the position directly.
        characterController = GetComponent<CharacterController>();

        // Hand pivots under the arm bones. The bow model is parented to the left pivot, and every
        // other weapon model plus the bow's arrow goes on the right one. Projectile spawn points
        // are read from these pivots or from their children.
        leftHand = transform.Find("HumanCharacterBase/Armature/Pelvis/Abdomen/Thorax/Shoulder_L/UpperArm_L/ForeArm_L/Hand_L/LeftHandPivot");
        rightHand = transform.Find("HumanCharacterBase/Armature/Pelvis/Abdomen/Thorax/Shoulder_R/UpperArm_R/ForeArm_R/Hand_R/RightHandPivot");

        // 监听摇杆触发事件
        joystick.OnValueChanged.AddListener(OnJoystickValueChanged);
    }

    /// <summary>
    /// Subscribes to static PlayerSystem events. Each line here has a matching removal in
    /// OnUnregEvent, and the two lists must stay in step, or a destroyed player would remain
    /// attached to the static events.
    /// </summary>
    protected override void OnRegEvent()
    {
        // These events are shared by the whole game, so the handlers that receive a BasePlayer
        // argument compare it with this before acting.
        PlayerSystem.EventChangePlayerState += PlayerSystem_EventChangePlayerState;
        PlayerSystem.EventRefreshPower += PlayerSystem_EventRefreshPower;
        PlayerSystem.EventRefreshAddPower += PlayerSystem_EventRefreshAddPower;
        PlayerSystem.EventRefreshJudgePlayerState += PlayerSystem_EventRefreshJudgePlayerState;
        PlayerSystem.EventRefreshReleaseSkill += PlayerSystem_EventRefreshReleaseSkill;
        PlayerSystem.EventRefreshReleaseSkillComplete += PlayerSystem_EventRefreshReleaseSkillComplete;
        PlayerSystem.EventPlayerAttacked += PlayerSystem_EventPlayerAttacked;
        PlayerSystem.EventPlayerStriked += PlayerSystem_EventPlayerStriked;
        PlayerSystem.EventInitPlayerStriked += PlayerSystem_EventInitPlayerStriked;
        PlayerSystem.EventResurgence += PlayerSystem_EventResurgence;
        PlayerSystem.EventBuffTakeEffect += PlayerSystem_EventBuffTakeEffect;
        PlayerSystem.EventPlayBuffEffects += PlayerSystem_EventPlayBuffEffects;
    }

    /// <summary>
    /// Mirror of OnRegEvent; any event added there must also be removed here.
    /// </summary>
    protected override void OnUnregEvent()
    {
        PlayerSystem.EventChangePlayerState -= PlayerSystem_EventChangePlayerState;
        PlayerSystem.EventRefreshPower -= PlayerSystem_EventRefreshPower;
        PlayerSystem.EventRefreshAddPower -= PlayerSystem_EventRefreshAddPower;
        PlayerSystem.EventRefreshJudgePlayerState -= PlayerSystem_EventRefreshJudgePlayerState;
        PlayerSystem.EventRefreshReleaseSkill -= PlayerSystem_EventRefreshReleaseSkill;
        PlayerSystem.EventRefreshReleaseSkillComplete -= PlayerSystem_EventRefreshReleaseSkillComplete;
        PlayerSystem.EventPlayerAttacked -= PlayerSystem_EventPlayerAttacked;
        PlayerSystem.EventPlayerStriked -= PlayerSystem_EventPlayerStriked;
        PlayerSystem.EventInitPlayerStriked -= PlayerSystem_EventInitPlayerStriked;
        PlayerSystem.EventResurgence -= PlayerSystem_EventResurgence;
        PlayerSystem.EventBuffTakeEffect -= PlayerSystem_EventBuffTakeEffect;
        PlayerSystem.EventPlayBuffEffects -= PlayerSystem_EventPlayBuffEffects;
    }

    /// <summary>
    /// 刷新角色状态事件
    /// </summary>
    /// <param name="state"></param>
    private void PlayerSystem_EventChangePlayerState(PlayerState state) {
        // 已经处于某些状态下，不做处理，防止动画播放被重置
        if (playerState == PlayerState.Spawn || // 出生中
            playerState == PlayerState.BowSkill || // 释放弓技能
            playerState == PlayerState.SwordSkill || // 释放剑技能
            playerState == PlayerState.Down || // 倒下中
            playerState == PlayerState.Stay || // 待机
            playerState == PlayerState.Up) { // 正在起身
            // Returning leaves a running spawn, skill, knockdown, stay or get-up clip untouched.
            // Those states are left through other paths, such as OnUpComplete,
            // OnRefreshReleaseBowSkillComplete or the release-complete event.
            return;
        }
        // Any other current state, None included, is replaced by the requested one.
        SetAnimator(state);
    }

    /// <summary>
    /// 刷新角色爆气事件
    /// </summary>
    /// <param name="power"></param>
    private void PlayerSystem_EventRefreshPower(float currentPower, int power) {
        // 更新角色能量
        this.currentPower = currentPower;
    }

    /// <summary>
    /// 添加角色能量
    /// </summary>
    /// <param name="player"></param>
    /// <param name="addPower"></param>
    private void PlayerSystem_EventRefreshAddPower(BasePlayer player, float addPower) {
        // The power event is broadcast for every attacker, so only the player named in it adds the
        // power and refreshes the bar.
        if (player == this) {
            // 通过攻击增加能量
            currentPower += addPower;
            // 刷新爆气UI
            PlayerSystem.OnRefreshPower(currentPower, playerReference.Power);
        }
    }

    /// <summary>
    /// 刷新释放技能完毕
    /// </summary>
    private void OnRefreshReleaseBowSkillComplete() {
        // 释放技能完毕
        isReleaseSkillComplete = true;
        // 技能释放完毕后，使用摇杆中断后续动画
        isAfterReleaseSkillUseJoystick = false;
        // 防止其他地方中断idle动画
        PlayerSystem.IsChangeRun = false;
        // 设置状态为None，并且判断之后是否会释放技能等等。
        playerState = PlayerState.None;
    }

    /// <summary>
    /// 开启暗器显示
    /// </summary>
    void DartAttackShow() {
        // dartShowHide is only assigned where a dart model is created, so the weapon-type check
        // keeps other weapons from touching it.
        if (weaponReference.WeaponType == WeaponType.Dart) {
            dartShowHide.SetActive(true);
        }

        // After the dart reappears, the skill is closed out: the completion flags are reset and
        // the state becomes None, then Idle is fired at once, so FixedUpdate may choose the next
        // attack on its next step.
        OnRefreshReleaseBowSkillComplete();
        SetAnimator(PlayerState.Idle);
    }

    /// <summary>
    /// 隐藏暗器显示
    /// </summary>
    void DartAttackHide() {
        // Unlike DartAttackShow there is no weapon check here, so dartShowHide must already point
        // at a dart model when this runs.
        dartShowHide.SetActive(false);
    }

    /// <summary>
    /// 刷新判断角色状态事件
    /// </summary>
    private void PlayerSystem_EventRefreshJudgePlayerState() {
        // A dead or knocked-down player keeps its Down or Up animation; this handler only ever
        // chooses between idle and attack states.
        if (isDead || isDown) {
            return;
        }
        // Set when the stick was pushed during an unfinished bow skill. While it is set, this
        // handler changes nothing until a skill release or a skill completion clears it.
        if (isAfterReleaseSkillUseJoystick) {
            return;
        }

        // 寻找攻击范围内最近的怪
        var minMonster = MonsterSystem.GetMinRangeMonster(transform.position);
        // When no monster is returned, the else branch at the end forces Idle without checking the
        // current state.
        if (minMonster != null) {
            // 角色怪物距离
            var distance = Vector3.Distance(transform.position, minMonster.transform.position);
            // 判断怪物血量
            if (minMonster.currentHp > 0) {
                // range comes from the weapon grade config in Start. Unlike FixedUpdate, this
                // distance is not scaled by 0.9. Example with range 5 and a monster at 5.4: here
                // 5.4 > 5 counts as out of range, while FixedUpdate computes 4.86 <= 5 and
                // attacks.
                if (distance > range) { // 不在攻击范围内
                    // Idle is forced only when the player is not already idle and no joystick run
                    // is flagged, so this event does not cut a player-driven run short.
                    if (playerState != PlayerState.Idle && !PlayerSystem.IsChangeRun) {
                        SetAnimator(PlayerState.Idle);
                    }
                } else { // 站在攻击范围内
                    // Each weapon type maps to its own attack states; each inner check skips
                    // SetAnimator when that state is already current, so the clip is not
                    // restarted.
                    switch (weaponReference.WeaponType) {
                        case WeaponType.Bow: // 弓箭
                            // BuffAttackSpeedTime is the number of attack-speed buffs counted in
                            // PlayerSystem_EventBuffTakeEffect, and it picks one of three bow
                            // clips. A value above 2 matches no case and leaves the state
                            // unchanged.
                            switch (BuffAttackSpeedTime) {
                                case 0:
                                    if (playerState != PlayerState.BowAttack1) {
                                        SetAnimator(PlayerState.BowAttack1);
                                    }
                                    break;
                                case 1:
                                    if (playerState != PlayerState.BowAttack2) {
                                        SetAnimator(PlayerState.BowAttack2);
                                    }
                                    break;
                                case 2:
                                    if (playerState != PlayerState.BowAttack3) {
                                        SetAnimator(PlayerState.BowAttack3);
                                    }
                                    break;
                            }
                            break;
                        case WeaponType.Dart: // 暗器
                            // Integer Random.Range excludes its upper bound, so this yields 0 or 1
                            // with equal odds and picks one of the two dart clips.
                            switch (UnityEngine.Random.Range(0, 2)) {
                                case 0:
                                    if (playerState != PlayerState.DartAttack) {
                                        SetAnimator(PlayerState.DartAttack);
                                    }
                                    break;
                                case 1:
                                    if (playerState != PlayerState.DartAttack1) {
                                        SetAnimator(PlayerState.DartAttack1);
                                    }
                                    break;
                            }
                            break;
                        case WeaponType.Staff: // 武杖
                            // Same 0-or-1 random choice, here between the two staff clips.
                            switch (UnityEngine.Random.Range(0, 2)) {
                                case 0:
                                    if (playerState != PlayerState.StaffAttack1) {
                                        SetAnimator(PlayerState.StaffAttack1);
                                    }
                                    break;
                                case 1:
                                    if (playerState != PlayerState.StaffAttack2) {
                                        SetAnimator(PlayerState.StaffAttack2);
                                    }
                                    break;
                            }
                            break;
                        case WeaponType.Axe: // 重斧
                            // Same 0-or-1 random choice between the two axe clips.
                            switch (UnityEngine.Random.Range(0, 2)) {
                                case 0:
                                    if (playerState != PlayerState.AxeAttack1) {
                                        SetAnimator(PlayerState.AxeAttack1);
                                    }
                                    break;
                                case 1:
                                    if (playerState != PlayerState.AxeAttack2) {
                                        SetAnimator(PlayerState.AxeAttack2);
                                    }
                                    break;
                            }
                            break;
                        case WeaponType.Spear: // 矛
                            // Same 0-or-1 random choice between the two spear clips.
                            switch (UnityEngine.Random.Range(0, 2)) {
                                case 0:
                                    if (playerState != PlayerState.SpearAttack1) {
                                        SetAnimator(PlayerState.SpearAttack1);
                                    }
                                    break;
                                case 1:
                                    if (playerState != PlayerState.SpearAttack2) {
                                        SetAnimator(PlayerState.SpearAttack2);
                                    }
                                    break;
                            }
                            break;
                        case WeaponType.Sword: // 剑
                            // For the sword, the attack-speed buff count picks a clip set (11 to
                            // 13, 21 to 23 or 31 to 33). swordAttackIndex, advanced in
                            // OnSwordAttackHit, picks the step of the three-hit combo within that
                            // set.
                            switch (BuffAttackSpeedTime) {
                                case 0:
                                    if (playerState != PlayerState.SwordAttack11 ||
                                        playerState != PlayerState.SwordAttack12 ||
                                        playerState != PlayerState.SwordAttack13) {
                                        // swordAttackIndex cycles 0, 1, 2. Example: after two hits
                                        // it is 2, so with no speed buffs this plays
                                        // SwordAttack13, and the next hit wraps it back to 0.
                                        switch (swordAttackIndex) {
                                            case 0:
                                                SetAnimator(PlayerState.SwordAttack11);
                                                break;
                                            case 1:
                                                SetAnimator(PlayerState.SwordAttack12);
                                                break;
                                            case 2:
                                                SetAnimator(PlayerState.SwordAttack13);
                                                break;
                                        }
                                    }
                                    break;
                                case 1:
                                    if (playerState != PlayerState.SwordAttack21 ||
                                        playerState != PlayerState.SwordAttack22 ||
                                        playerState != PlayerState.SwordAttack23) {
                                        switch (swordAttackIndex) {
                                            case 0:
                                                SetAnimator(PlayerState.SwordAttack21);
                                                break;
                                            case 1:
                                                SetAnimator(PlayerState.SwordAttack22);
                                                break;
                                            case 2:
                                                SetAnimator(PlayerState.SwordAttack23);
                                                break;
                                        }
                                    }
                                    break;
                                case 2:
                                    if (playerState != PlayerState.SwordAttack31 ||
                                        playerState != PlayerState.SwordAttack32 ||
                                        playerState != PlayerState.SwordAttack33) {
                                        switch (swordAttackIndex) {
                                            case 0:
                                                SetAnimator(PlayerState.SwordAttack31);
                                                break;
                                            case 1:
                                                SetAnimator(PlayerState.SwordAttack32);
                                                break;
                                            case 2:
                                                SetAnimator(PlayerState.SwordAttack33);
                                                break;
                                        }
                                    }
                                    break;
                            }
                            break;
                    }
                }
            }
        } else { // 攻击范围内没有怪物
            // No monster found: Idle is set without the state or IsChangeRun checks used in the
            // out-of-range branch above.
            SetAnimator(PlayerState.Idle);
        }
    }

    /// <summary>
    /// 角色受到攻击事件
    /// </summary>
    /// <param name="player">角色</param>
    /// <param name="monsterSkillReference">怪物技能配置</param>
    /// <param name="attack">怪物攻击力</param>
    private void PlayerSystem_EventPlayerAttacked(BasePlayer player, Config.SkillReference monsterSkillReference, int attack) {
        // During post-revive invincibility, hits are ignored entirely, including the red flash.
        // The revive handler sets the flag, and FixedUpdate clears it after Define.InvincibleTime.
        if (isInvincible) {
            return;
        }
        // The attack event is global, so only the targeted player reacts.
        if (player == this) {
            // Damage is skipped while the whirlwind spins (IsRotate), while dead and while down;
            // the red flash at the end of the block still plays in those cases.
            if (!PlayerSystem.IsRotate && !isDead && !isDown && currentHp >= 0) {
                // The bow and sword skill states also block damage.
                if (playerState != PlayerState.BowSkill && playerState != PlayerState.SwordSkill) {
                    // HP is clamped at 0 here; FixedUpdate notices the 0 and starts the death
                    // sequence on its next step. Example: currentHp 30 and attack 50 give -20,
                    // which is stored as 0.
                    currentHp -= attack;
                    if (currentHp <= 0) {
                        currentHp = 0;
                    }
                    // 刷新生命UI
                    if (playerReference.PlayerType == PlayerType.Player) {
                        // Only an entity whose config type is Player pushes its HP to the UI.
                        PlayerSystem.OnRefreshHp(currentHp, hp);
                    }
                    
                    // Shows the floating damage number and a bleed effect at the player's
                    // position, then vibrates the device once for Define.VibrateOnceTime.
                    BloodFactory.Instance.CreateBlood(blood, attack, BloodType.Player);
                    BleedFactory.Instance.CreateBleed(transform.position);
                    SDKManager.GetInstance().VibrateOnce(Define.VibrateOnceTime);

                    // Knockdown comes from the monster skill config: IsKnockDown equal to 1 sets
                    // isDown, which FixedUpdate turns into the Down animation; any other value
                    // sets isDown to false.
                    isDown = monsterSkillReference.IsKnockDown == 1;
                }
            }
            // The red tint runs for every hit that reaches this point, whether or not damage was
            // applied above.
            StartCoroutine(ChangeMeshColor());
        }
    }

    /// <summary>
    /// 角色被普通技能攻击事件
    /// </summary>
    /// <param name="player"></param>
    /// <param name="monsterSkillReference"></param>
    /// <param name="attack"></param>
    private void PlayerSystem_EventPlayerStriked(BasePlayer player, Config.SkillReference monsterSkillReference, int attack) {
        // Differs from the attacked handler: isStriked limits this path to one hit until
        // PlayerSystem_EventInitPlayerStriked clears it, isPlayDown is checked instead of isDown,
        // and there is no invincibility check, damage number, bleed or vibration.
        if (player == this) {
            if (!isStriked && !PlayerSystem.IsRotate && !isDead && !isPlayDown) {
                // isStriked is set before the HP and skill checks, so even a hit that deals no
                // damage uses up this player's window until the init event reopens it.
                isStriked = true;
                // currentHp >= 0 still holds at 0, so a hit at zero HP runs the block and is
                // clamped back to 0.
                if (currentHp >= 0) {
                    if (playerState != PlayerState.BowSkill && playerState != PlayerState.SwordSkill) {
                        currentHp -= attack;
                        if (currentHp <= 0) {
                            currentHp = 0;
                        }
                        // 刷新生命UI
                        if (playerReference.PlayerType == PlayerType.Player) {
                            PlayerSystem.OnRefreshHp(currentHp, hp);
                        }
                        
                        
                        isDown = monsterSkillReference.IsKnockDown == 1;
                    }
                }
            }
            StartCoroutine(ChangeMeshColor());
        }
    }

    /// <summary>
    /// Tints the skin with Define.PlayerAttackedColor for Define.PlayerAttackedColorTime seconds,
    /// then restores defaultColor. Rapid hits start overlapping coroutines, and each one writes
    /// defaultColor back when its own wait ends.
    /// </summary>
    IEnumerator ChangeMeshColor()
    {
        skinnedMeshRenderer.material.color = Define.PlayerAttackedColor;
        yield return new WaitForSeconds(Define.PlayerAttackedColorTime);
        skinnedMeshRenderer.material.color = defaultColor;
    }

    /// <summary>
    /// 角色可以被攻击事件
    /// </summary>
    /// <param name="player"></param>
    private void PlayerSystem_EventInitPlayerStriked(BasePlayer player) {
        // Reopens this player to damage from EventPlayerStriked.
        if (player == this) {
            isStriked = false;
        }
    }

    /// <summary>
    /// 角色复活事件
    /// </summary>
    private void PlayerSystem_EventResurgence() {
        // Revive starts the blink. Flicker runs at 0, 0.4, 0.8 s and so on, and recover runs at
        // 0.2, 0.6, 1.0 s, so the model alternates between alpha 0 and alpha 0.6 every 0.2 s until
        // FixedUpdate cancels both timers.
        isInvincible = true;
        InvokeRepeating("SetPlayerFlicker", 0f, 0.4f);
        InvokeRepeating("SetPlayerRecover", 0.2f, 0.4f);
        // Resetting the timer starts the invincibility window now; FixedUpdate keeps adding
        // deltaTime and ends the window once the timer passes Define.InvincibleTime.
        invincibleTime = 0;

        // Up is one of the states PlayerSystem_EventChangePlayerState will not override;
        // OnUpComplete later clears isDead and refills HP.
        SetAnimator(PlayerState.Up);
    }

    /// <summary>
    /// buff开始生效事件
    /// </summary>
    private void PlayerSystem_EventBuffTakeEffect() {
        // Buff effects are recomputed from the whole selection list on every call. The
        // attack-speed count restarts at 0 and gains 1 per AttackSpeed buff. Critical, Motility
        // and Recover overwrite their value, so the last matching item in the list wins.
        BuffAttackSpeedTime = 0;
        for (int i = 0; i < PlayerSystem.SelectBuffItems.Count; i++) {
            var item = PlayerSystem.SelectBuffItems[i];
            switch (item.Reference.BuffType) {
                case BuffType.AttackSpeed:
                    BuffAttackSpeedTime++;
                    break;
                case BuffType.Critical:
                    BuffCritical = item.Reference.BuffValue;
                    break;
                case BuffType.Motility:
                    BuffMotility = item.Reference.BuffValue;
                    break;
                case BuffType.Recover:
                    // The Recover buff turns BuffValue, read as per mille of the energy-level
                    // Energy, into HP added on each regeneration tick. Example: Energy 2000 and
                    // BuffValue 50 give 2000 × 0.05 = 100 extra HP every 0.1 s.
                    ServerBase.Config.LevelReference levelReference = GlobalConfig.GetLevelReference(PlayerSystem.EnergyLevel);
                    // Convert.ToInt32 on a float rounds to the nearest integer, and exact halves
                    // go to the even neighbour.
                    BuffRecover = System.Convert.ToInt32(levelReference.Energy * (item.Reference.BuffValue / 1000f));
                    break;
            }
        }
    }

    /// <summary>
    /// 播放buff特效事件
    /// </summary>
    /// <param name="buffItems"></param>
    private void PlayerSystem_EventPlayBuffEffects(List<BuffItem> buffItems) {
        // Runs as a coroutine so the effects appear one after another without blocking the event
        // caller.
        StartCoroutine(PlayBuffEffects(buffItems));
    }

    private void PlayerSystem_EventDartAttackPos(Vector3 pos) {
        // Moves the first child of the right-hand pivot (the held weapon model) to the given local
        // position.
        rightHand.GetChild(0).localPosition = pos;
    }

    /// <summary>
    /// 播放buff选择音效，逐个显示
    /// </summary>
    IEnumerator PlayBuffEffects(List<BuffItem> buffItems) {
        // The prefab is loaded once, outside the loop, and instantiated once per buff.
        var buffEffectGO = Resources.Load<GameObject>("Prefabs/Effects/GetBuff");

        // Each buff gets one effect, one floating buff icon above nameTrans and one sound, spaced
        // 0.7 s apart. Example: three buffs take about 2.1 s before the panel flag is set.
        for (int i = 0; i < buffItems.Count; i++) {
            GameObject effect = GameObject.Instantiate(buffEffectGO);
            // The effect is placed at the player's current position and is not parented, so it
            // stays where the player stood.
            effect.transform.position = transform.position;
            effect.name = "BuffEffect";

            var buffItem = buffItems[i];
            BuffFactory.Instance.CreateBuff(nameTrans, buffItem.Reference);

            AudioManager.GetInstance().SoundPlay("SelectBuff");
            yield return new WaitForSeconds(0.7f);
        }

        // PlayerSystem.IsShow5WaveBuffPanelComplete is set only after every buff in the list has
        // been shown.
        if (!PlayerSystem.IsShow5WaveBuffPanelComplete) {
            PlayerSystem.IsShow5WaveBuffPanelComplete = true;
        }
    }

    /// <summary>
    /// 设置闪烁
    /// </summary>
    void SetPlayerFlicker() {
        // Invisible half of the revive blink: switches the skin material to transparent mode with
        // alpha 0, then does the same for the stored weapon renderers.
        Global.SetMaterialRenderingMode(material, Define.RenderingMode.Transparent);

        material.color = new Color(material.color.r, material.color.g, material.color.b, 0);

        SetMeshRenderer(RenderingMode.Transparent, 0);
    }

    /// <summary>
    /// 设置恢复
    /// </summary>
    void SetPlayerRecover() {
        // Visible half of the blink: the skin goes back to opaque mode with alpha 0.6, while the
        // weapon renderers stay in transparent mode at alpha 0.6.
        Global.SetMaterialRenderingMode(material, Define.RenderingMode.Opaque);

        material.color = new Color(material.color.r, material.color.g, material.color.b, 0.6f);

        SetMeshRenderer(RenderingMode.Transparent, 0.6f);
    }

    /// <summary>
    /// Applies one rendering mode and one alpha to every material of the bow, arrow and sword
    /// renderers. Only Start assigns these renderers, so dart, staff, spear and axe models are
    /// never faded by this method.
    /// </summary>
    void SetMeshRenderer(RenderingMode renderingMode, float alpha) {
        if (bowMeshRenderer != null) {
            // Each new Color keeps the material's RGB and replaces only the alpha.
            for (int i = 0; i < bowMeshRenderer.materials.Length; i++) {
                var material = bowMeshRenderer.materials[i];
                Global.SetMaterialRenderingMode(material, renderingMode);
                material.color = new Color(material.color.r, material.color.g, material.color.b, alpha);
            }
        }
        if (arrowMeshRenderer != null) {
            for (int i = 0; i < arrowMeshRenderer.materials.Length; i++) {
                var material = arrowMeshRenderer.materials[i];
                Global.SetMaterialRenderingMode(material, renderingMode);
                material.color = new Color(material.color.r, material.color.g, material.color.b, alpha);
            }
        }
        if (swordMeshRenderer != null) {
            for (int i = 0; i < swordMeshRenderer.materials.Length; i++) {
                var material = swordMeshRenderer.materials[i];
                Global.SetMaterialRenderingMode(material, renderingMode);
                material.color = new Color(material.color.r, material.color.g, material.color.b, alpha);
            }
        }
    }

    /// <summary>
    /// 初始化玩家信息
    /// </summary>
    /// <param name="playerReference">玩家参考数据</param>
    public void Init(Config.PlayerReference playerReference) {
        // Must be called before Start runs, because Start and the handlers read playerReference
        // for colour, power, HP regeneration and move speed.
        this.playerReference = playerReference;
    }

    /// <summary>
    /// 切换法宝
    /// </summary>
    public void SwitchArtifactEnd() {
        // Restores the normal model after an artifact period, case by case for IDs 1 to 6. It
        // destroys the hand's first child and instantiates the base prefab with fixed local
        // transforms. The bow and sword use the grade-0 models Bow0 and Sword0, not the grade
        // chosen in Start.
        switch (weaponReference.ID) {
            case 1:
                // Unity's Destroy takes effect at the end of the frame, so until then GetChild(0)
                // on this hand still returns the old model.
                Destroy(leftHand.GetChild(0).gameObject);
                var bowGO = Resources.Load<GameObject>("Prefabs/Models/Bow0");
                bowGO = Instantiate(bowGO);
                bowGO.name = "Bow";
                bowGO.transform.SetParent(leftHand);
                bowGO.transform.localPosition = Vector3.zero;
                bowGO.transform.localEulerAngles = Vector3.zero;
                // Scale values are tuned per prefab, for example 0.03 for this bow and 0.022 for
                // the artifact bow.
                bowGO.transform.localScale = Vector3.one * 0.03f;
                break;
            case 2:
                Destroy(rightHand.GetChild(0).gameObject);
                var swordGO = Resources.Load<GameObject>("Prefabs/Models/Sword0");
                swordGO = Instantiate(swordGO);
                swordGO.name = "Sword0";
                swordGO.transform.SetParent(rightHand);
                swordGO.transform.localEulerAngles = Vector3.zero;
                swordGO.transform.localScale = Vector3.one * 2;
                // The Sword component is added at runtime with grade 0. weaponTrail and endPoint
                // are re-bound to the new model because the old one is being destroyed and melee
                // hits read endPoint.position.
                Sword sword = swordGO.AddComponent<Sword>();
                sword.SetWeaponReference(0);

                weaponTrail = sword.transform.Find("WeaponTrail").GetComponent<XftWeapon.XWeaponTrail>();
                weaponTrail.Deactivate();
                endPoint = weaponTrail.transform.Find("EndPoint");
                break;
            case 3:
                Destroy(rightHand.GetChild(0).gameObject);
                var dartsGO = Resources.Load<GameObject>("Prefabs/Models/WeaponDarts");
                dartsGO = Instantiate(dartsGO);
                dartsGO.name = "WeaponDarts";
                dartsGO.transform.SetParent(rightHand);
                dartsGO.transform.localEulerAngles = Vector3.zero;
                dartsGO.transform.localPosition = Vector3.zero;
                dartsGO.transform.localScale = Vector3.one * 0.125f;
                // The dart trail stays off while the model is held in the hand.
                dartsGO.GetComponent<TrailRenderer>().enabled = false;

                // DartAttackShow and DartAttackHide toggle this object, so it must point at the
                // current dart model.
                dartShowHide = dartsGO;
                break;
            case 4:
                Destroy(rightHand.GetChild(0).gameObject);
                var staffGO = Resources.Load<GameObject>("Prefabs/Models/WeaponStaff");
                staffGO = Instantiate(staffGO);
                staffGO.name = "WeaponStaff";
                staffGO.transform.SetParent(rightHand);
                staffGO.transform.localEulerAngles = Vector3.zero;
                staffGO.transform.localPosition = Vector3.zero;
                staffGO.transform.localScale = Vector3.one * 0.0321f;
                break;
            case 5:
                Destroy(rightHand.GetChild(0).gameObject);
                var spearGO = Resources.Load<GameObject>("Prefabs/Models/WeaponSpear");
                spearGO = Instantiate(spearGO);
                spearGO.name = "WeaponSpear";
                spearGO.transform.SetParent(rightHand);
                spearGO.transform.Find("WeaponTrail").gameObject.SetActive(false);
                spearGO.transform.localPosition = Vector3.zero;
                spearGO.transform.localScale = Vector3.one * 0.0258f;
                spearGO.transform.localEulerAngles = new Vector3(-26.4f, -114.198f, 19.601f);

                // The spear trail and end point are re-bound to the new model for the same reason
                // as the sword: the destroyed model's trail would otherwise still be referenced.
                weaponTrail = spearGO.transform.Find("WeaponTrail").GetComponent<XftWeapon.XWeaponTrail>();
                weaponTrail.Deactivate();
                endPoint = weaponTrail.transform.Find("EndPoint");
                break;
            case 6:
                Destroy(rightHand.GetChild(0).gameObject);
                var axeGO = Resources.Load<GameObject>("Prefabs/Models/WeaponAxe");
                axeGO = Instantiate(axeGO);
                axeGO.name = "WeaponAxe";
                axeGO.transform.SetParent(rightHand);
                axeGO.transform.localEulerAngles = Vector3.zero;
                axeGO.transform.localPosition = Vector3.zero;
                axeGO.transform.localScale = Vector3.one * 0.0258f;

                // The axe trail and end point are re-bound to the new model, as for the sword and
                // spear.
                weaponTrail = axeGO.transform.Find("WeaponTrail").GetComponent<XftWeapon.XWeaponTrail>();
                weaponTrail.Deactivate();
                endPoint = weaponTrail.transform.Find("EndPoint");

                break;
        }
    }

    /// <summary>
    /// 开始切换法宝
    /// </summary>
    public void SwitchArtifact() {
        // Swaps the held weapon for its artifact model, branching on weapon config IDs 1 to 6; any
        // other ID leaves the hands untouched. The artifact bow goes on the left pivot and every
        // other weapon on the right.
        switch (weaponReference.ID) {
            case 1:
                Destroy(leftHand.GetChild(0).gameObject);
                var bowGO = Resources.Load<GameObject>("Prefabs/Models/Bow_Artifact");
                bowGO = Instantiate(bowGO);
                bowGO.name = "Bow_Artifact";
                bowGO.transform.SetParent(leftHand);
                bowGO.transform.localPosition = Vector3.zero;
                bowGO.transform.localEulerAngles = Vector3.zero;
                bowGO.transform.localScale = Vector3.one * 0.022f;
                break;
            case 2:
                Destroy(rightHand.GetChild(0).gameObject);
                var swordGO = Resources.Load<GameObject>("Prefabs/Models/Sword_Artifact");
                swordGO = Instantiate(swordGO);
                swordGO.name = "Sword_Artifact";
                swordGO.transform.SetParent(rightHand);
                swordGO.transform.localPosition = Vector3.zero;
                swordGO.transform.localEulerAngles = Vector3.zero;
                Sword sword = swordGO.AddComponent<Sword>();
                sword.SetWeaponReference(0);

                // The artifact sword's trail sits one level deeper, under a Sword_Artifact child,
                // unlike the normal sword's.
                weaponTrail = sword.transform.Find("Sword_Artifact/WeaponTrail").GetComponent<XftWeapon.XWeaponTrail>();
                weaponTrail.Deactivate();
                endPoint = weaponTrail.transform.Find("EndPoint");
                break;
            case 3:
                Destroy(rightHand.GetChild(0).gameObject);
                var dartsGO = Resources.Load<GameObject>("Prefabs/Models/WeaponDarts_Artifact");
                dartsGO = Instantiate(dartsGO);
                dartsGO.name = "WeaponDarts_Artifact";
                dartsGO.transform.SetParent(rightHand);
                // The artifact darts get a fixed local rotation instead of identity, and their
                // trail renderer is not switched off here.
                dartsGO.transform.localEulerAngles = new Vector3(-5.156f, -41.454f, 84.191f);
                dartsGO.transform.localPosition = Vector3.zero;
                dartsGO.transform.localScale = Vector3.one * 0.02f;

                dartShowHide = dartsGO;
                break;
            case 4:
                Destroy(rightHand.GetChild(0).gameObject);
                var staffGO = Resources.Load<GameObject>("Prefabs/Models/WeaponStaff_Artifact");
                staffGO = Instantiate(staffGO);
                staffGO.name = "WeaponStaff_Artifact";
                staffGO.transform.SetParent(rightHand);
                staffGO.transform.localEulerAngles = Vector3.zero;
                // The artifact staff is raised 0.015 along local up instead of sitting at the
                // pivot origin.
                staffGO.transform.localPosition = Vector3.up * 0.015f;
                staffGO.transform.localScale = Vector3.one * 0.0321f;
                break;
            case 5:
                Destroy(rightHand.GetChild(0).gameObject);
                var spearGO = Resources.Load<GameObject>("Prefabs/Models/WeaponSpear_Artifact");
                spearGO = Instantiate(spearGO);
                spearGO.name = "WeaponSpear_Artifact";
                spearGO.transform.SetParent(rightHand);
                spearGO.transform.Find("WeaponTrail").gameObject.SetActive(false);
                // The artifact spear and axe use hand-tuned local offsets and rotations, unlike
                // their normal models, which sit at the pivot origin.
                spearGO.transform.localPosition = new Vector3(-0.0117f, 0.0206f, -0.0102f);
                spearGO.transform.localScale = Vector3.one * 0.03f;
                spearGO.transform.localEulerAngles = new Vector3(30.602f, -93.429f, 21.737f);

                weaponTrail = spearGO.transform.Find("WeaponTrail").GetComponent<XftWeapon.XWeaponTrail>();
                weaponTrail.Deactivate();
                endPoint = weaponTrail.transform.Find("EndPoint");
                break;
            case 6:
                Destroy(rightHand.GetChild(0).gameObject);
                var axeGO = Resources.Load<GameObject>("Prefabs/Models/WeaponAxe_Artifact");
                axeGO = Instantiate(axeGO);
                axeGO.name = "WeaponAxe_Artifact";
                axeGO.transform.SetParent(rightHand);
                axeGO.transform.localEulerAngles = Vector3.up * -99.619f;
                axeGO.transform.localPosition = new Vector3(-0.0049f, 0.0215f, -0.0019f);
                axeGO.transform.localScale = Vector3.one * 0.0258f;

                weaponTrail = axeGO.transform.Find("WeaponTrail").GetComponent<XftWeapon.XWeaponTrail>();
                weaponTrail.Deactivate();
                endPoint = weaponTrail.transform.Find("EndPoint");

                break;
        }
    }

    /// <summary>
    /// Battle input stays off until OnStartBattle sets IsStartBattle; the joystick handler and most
    /// of FixedUpdate check this flag.
    /// </summary>
    void Start() {
        PlayerSystem.IsStartBattle = false;

        // The attack-speed count starts at 0 until PlayerSystem_EventBuffTakeEffect recounts it.
        BuffAttackSpeedTime = 0;

        // Spawn is one of the states that PlayerSystem_EventChangePlayerState refuses to override.
        playerState = PlayerState.Spawn;

        // 获取角色能量等级配置
        levelReference = GlobalConfig.GetLevelReference(PlayerSystem.EnergyLevel);
        // 获取角色武器ID配置
        weaponReference = GlobalConfig.GetWeaponReference(PlayerSystem.WeaponID);

        // 设置血量上限与初始血量，根据情况，决定是否用关卡配置
        if (PlayerSystem.IsPlayerConfig && PlayerSystem.IsPlayerHpConfig && PlayerSystem.PlayerHpConfig > 0) {
            // The stage config overrides HP only when both config flags are set and the value is
            // positive. Otherwise HP comes from the energy-level config's Energy, so Energy 1500
            // starts the player at 1500 of 1500.
            currentHp = PlayerSystem.PlayerHpConfig;
            hp = PlayerSystem.PlayerHpConfig;
        } else {
            currentHp = levelReference.Energy;
            hp = levelReference.Energy;
        }
        PlayerSystem.OnRefreshHp(currentHp, hp);

        // 获取角色伤害等级配置
        var damageLevel = PlayerSystem.GetDamageLevel();
        // The damage and upgrade configs are looked up by weapon ID plus the player's damage level
        // and weapon grade. Range, bullet speed and the skill ID all come from the grade config.
        weaponLevelReference = GlobalConfig.GetWeaponLevelReference(weaponReference.ID, damageLevel);
        // 获取角色武器升阶配置
        var weaponGrade = PlayerSystem.GetWeaponGrade(weaponReference.ID);
        weaponGradeReference = GlobalConfig.GetWeaponGradeReference(weaponReference.ID, weaponGrade);
        range = weaponGradeReference.Range;
        bulletSpeed = weaponGradeReference.BulletSpeed;
        // 获取技能配置
        skillReference = GlobalConfig.GetSkillReference(weaponGradeReference.SkillID);

        // 设置技能位置
        skillTrans.localPosition = new Vector3(0, 0, skillReference.Range);

        // 角色释放时能量衰减为0
        currentPower = 0;

        // 设置角色默认颜色
        if (GlobalConfig.GetItemReference(PlayerSystem.SelectSkin).ComposeCount <= 0) {
            // The config colour is parsed and applied only when the selected skin item's
            // ComposeCount is 0 or less. Otherwise defaultColor keeps its earlier value, and
            // ChangeMeshColor restores that value after each hit.
            ColorUtility.TryParseHtmlString(playerReference.Color, out defaultColor);
            skinnedMeshRenderer.material.color = defaultColor;
        }

        // 显示角色名称
        GameObject go = Resources.Load<GameObject>("Prefabs/UI/Name");
        // The name label is parented to the NameCanvas object and, through Init, follows nameTrans
        // with PlayerSystem.PlayerName.
        go = Instantiate(go);
        go.name = "Name";
        go.transform.SetParent(GameObject.Find("NameCanvas").transform);
        
        name = go.AddComponent<global::Name>();
        // 初始化角色头上名字
        name.Init(nameTrans, PlayerSystem.PlayerName);

        // 角色箭头指示
        go = Resources.Load<GameObject>("Prefabs/UI/Arrow");
        go = Instantiate(go);
        go.name = "Arrow";
        go.transform.SetParent(GameObject.Find("NameCanvas").transform);
        // The arrow indicator is parented to the same canvas and follows arrowTrans.
        go.AddComponent<Arrow>().Init(arrowTrans);

        // 角色目标位置预警圈
        go = Resources.Load<GameObject>("Prefabs/Models/PlayerCircle");
        go = Instantiate(go);
        go.name = "PlayerCircle";
        go.transform.parent = transform;
        // The target circle is a child of the player, so it moves with it, and sits 0.004 above
        // its origin.
        go.transform.localPosition = new Vector3(0f, 0.004f, 0f);

        // 角色武器
        var weaponGrade1 = PlayerSystem.GetWeaponGrade(weaponReference.ID);
        // Creates the starting weapon from the weapon ID. Bow and sword prefabs are picked by
        // grade, while the others use a single prefab. Example: ID 1 at grade 2 loads
        // Prefabs/Models/Bow2 onto the left pivot and an Arrow model onto the right.
        switch (weaponReference.ID) {
            case 1:
                go = Resources.Load<GameObject>($"Prefabs/Models/Bow{weaponGrade1}");
                go = Instantiate(go);
                go.name = $"Bow{weaponGrade1}";
                go.transform.SetParent(leftHand);
                go.transform.localPosition = Vector3.zero;
                go.transform.localEulerAngles = Vector3.zero;
                go.transform.localScale = Vector3.one * 0.03f;
                // Only the bow, arrow and sword store their MeshRenderer, which SetMeshRenderer
                // fades during the revive blink.
                bowMeshRenderer = go.GetComponent<MeshRenderer>();

                // 箭
                go = Resources.Load<GameObject>("Prefabs/Models/Arrow");
                go = Instantiate(go);
                go.name = "Arrow";
                go.transform.SetParent(rightHand);
                go.transform.localPosition = new Vector3(0.00161f, -0.01068f, 0f);
                go.transform.localEulerAngles = new Vector3(0f, 0f, -70f);
                go.transform.localScale = Vector3.one * 5;
                arrowMeshRenderer = go.GetComponent<MeshRenderer>();
                break;
            case 2:
                go = Resources.Load<GameObject>($"Prefabs/Models/Sword{weaponGrade1}");
                go = Instantiate(go);
                go.name = $"Sword{weaponGrade1}";
                go.transform.SetParent(rightHand);
                go.transform.localEulerAngles = Vector3.zero;
                swordMeshRenderer = go.GetComponent<MeshRenderer>();

                // The grade-0 sword prefab needs scale 2; every other grade uses 0.03.
                if (weaponGrade1 == 0) {
                    go.transform.localScale = Vector3.one * 2;
                }
                else {
                    go.transform.localScale = Vector3.one * 0.03f;
                }

                Sword sword = go.AddComponent<Sword>();
                // Sword receives the current grade. The trail and end point come from a
                // WeaponTrail child that every sword prefab must contain.
                sword.SetWeaponReference(weaponGrade1);

                weaponTrail = sword.transform.Find("WeaponTrail").GetComponent<XftWeapon.XWeaponTrail>();
                weaponTrail.Deactivate();
                endPoint = weaponTrail.transform.Find("EndPoint");
                break;
            case 3:
                go = Resources.Load<GameObject>("Prefabs/Models/WeaponDarts");
                go = Instantiate(go);
                go.name = "WeaponDarts";
                go.transform.SetParent(rightHand);
                go.transform.localEulerAngles = Vector3.zero;
                go.transform.localPosition = Vector3.zero;
                go.transform.localScale = Vector3.one * 0.125f;
                // The dart trail stays off while the model is held.
                go.GetComponent<TrailRenderer>().enabled = false;

                dartShowHide = go;
                break;
            case 4:
                go = Resources.Load<GameObject>("Prefabs/Models/WeaponStaff");
                go = Instantiate(go);
                go.name = "WeaponStaff";
                go.transform.SetParent(rightHand);
                go.transform.localEulerAngles = Vector3.zero;
                go.transform.localPosition = Vector3.zero;
                go.transform.localScale = Vector3.one * 0.0321f;
                break;
            case 5:
                go = Resources.Load<GameObject>("Prefabs/Models/WeaponSpear");
                go = Instantiate(go);
                go.name = "WeaponSpear";
                go.transform.SetParent(rightHand);
                go.transform.Find("WeaponTrail").gameObject.SetActive(false);
                go.transform.localPosition = Vector3.zero;
                go.transform.localScale = Vector3.one * 0.0258f;
                go.transform.localEulerAngles = new Vector3(-26.4f, -114.198f, 19.601f);

                // The spear's trail child was just deactivated, and its XWeaponTrail is also told
                // to deactivate before endPoint is cached.
                weaponTrail = go.transform.Find("WeaponTrail").GetComponent<XftWeapon.XWeaponTrail>();
                weaponTrail.Deactivate();
                endPoint = weaponTrail.transform.Find("EndPoint");
                break;
            case 6:
                go = Resources.Load<GameObject>("Prefabs/Models/WeaponAxe");
                go = Instantiate(go);
                go.name = "WeaponAxe";
                go.transform.SetParent(rightHand);
                go.transform.localEulerAngles = Vector3.zero;
                go.transform.localPosition = Vector3.zero;
                go.transform.localScale = Vector3.one * 0.0258f;

                weaponTrail = go.transform.Find("WeaponTrail").GetComponent<XftWeapon.XWeaponTrail>();
                weaponTrail.Deactivate();
                endPoint = weaponTrail.transform.Find("EndPoint");


                break;
        }

        // The move-speed bonus config is looked up from PlayerSystem.Damage; its Speed value is
        // used in OnJoystickValueChanged.
        speedReference = GlobalConfig.GetLevelReference(PlayerSystem.Damage);
    }

    /// <summary>
    /// 设置动画状态
    /// </summary>
    /// <param name="state"></param>
    public override void SetAnimator(PlayerState state) {
        // Storing the state and firing its trigger together keeps playerState in step with the
        // animator. OnIdle, OnUpComplete and the skill completion paths assign playerState
        // directly without firing a trigger.
        playerState = state;
        SetAnimatorState(state);
    }

    /// <summary>
    /// 摇杆数值变化时触发事件
    /// </summary>
    /// <param name="v"></param>
    private void OnJoystickValueChanged(Vector2 v) {
        // Movement is ignored before the battle starts, while dead or down, and while isStopRun is
        // set by the spear skill.
        if (!PlayerSystem.IsStartBattle) {
            return;
        }
        if (isDead ||
            isDown) {
            return;
        }
        if (isStopRun) {
            return;
        }
        // Pushing the stick during an unfinished bow skill does not move the player; it only sets
        // the flag that makes PlayerSystem_EventRefreshJudgePlayerState skip its state choice.
        if (playerState == PlayerState.BowSkill && !isReleaseSkillComplete) {
            isAfterReleaseSkillUseJoystick = true;
            return;
        }

        if (!PlayerSystem.IsCompleteNoviceGuideStage) {
            // Accumulates how long the stick is handled during the tutorial, using the deltaTime
            // of the frame this callback runs in. FixedUpdate advances the tutorial once the total
            // passes 2 s.
            noviceGuideTouchScreenMovePlayerTime += Time.deltaTime;
        }

        // A zero vector neither moves nor turns the player; the animation is left for FixedUpdate
        // and the judge event to change.
        if (v.magnitude != 0) {
            Vector3 moveV = new Vector3(v.x, 0f, v.y);
            // Speed per second is MoveSpeed plus (level Speed + motility buff) in thousandths,
            // scaled by the stick vector and deltaTime. Example: MoveSpeed 5, Speed 500 and
            // BuffMotility 100 give 5 + 0.6 = 5.6 at full stick.
            characterController.Move(moveV * (playerReference.MoveSpeed + (speedReference.Speed + BuffMotility) / 1000f) * Time.deltaTime);
            
            // 判断是否在技能释放中，技能释放中，不能改变朝向
            if (!PlayerSystem.IsRotate) {
                // Faces the player along the stick direction on the ground plane; this is skipped
                // while IsRotate is set, so the whirlwind spin is not disturbed.
                transform.rotation = Quaternion.LookRotation(new Vector3(v.x, 0f, v.y));
                // Run is fired when IsChangeRun is off, or when the state has left Run (for
                // example an attack took over) and the bow skill is not playing. IsChangeRun then
                // tells the judge event not to force Idle.
                if (!PlayerSystem.IsChangeRun || 
                    (playerState != PlayerState.Run &&
                    playerState != PlayerState.BowSkill)) {
                    PlayerSystem.IsChangeRun = true;
                    SetAnimator(PlayerState.Run);
                }
            }
        }
    }

    /// <summary>
    /// 刷新释放主动技能事件
    /// </summary>
    private void PlayerSystem_EventRefreshReleaseSkill() {
        // Skill release is refused while dead or while a knockdown animation is playing.
        if (isDead ||
            isPlayDown) {
            return;
        }

        // 释放技能后，使用摇杆中断后续动画
        isAfterReleaseSkillUseJoystick = false;

        // Only the staff and whirlwind cases use effect. Bow and dart projectiles are spawned in
        // OnBowSkill and OnDartSkill, and the axe and spear effects in OnAxeSkillEnd and
        // OnSpareSkillEff.
        GameObject effect = null;
        // The skill type comes from the grade config's skill. Staff, axe, spear and whirlwind
        // clear isReleaseSkillComplete, which stops FixedUpdate's normal attacks until a
        // completion path sets it again; arrow rain and dart leave that flag alone here.
        switch (skillReference.SkillType) {
            case SkillType.ArrowRain:
                if (playerState != PlayerState.BowSkill) {
                    // 设置角色动画状态
                    SetAnimator(PlayerState.BowSkill);
                }
                AudioManager.GetInstance().SoundPlay("PlayerBowSkill");
                // The daily mission ID is 6 for the bow, dart and staff skills and 5 for the axe,
                // spear and whirlwind skills.
                PlayerSystem.SetDailyMission(6);
                break;
            case SkillType.Dart:
                if (playerState != PlayerState.DartSkillAttack) {
                    // 设置角色动画状态
                    SetAnimator(PlayerState.DartSkillAttack);
                }
                AudioManager.GetInstance().SoundPlay("PlayerDartSkill");
                PlayerSystem.SetDailyMission(6);
                break;
            case SkillType.Staff:
                isReleaseSkillComplete = false;
                PlayerSystem.IsChangeRun = false; // 防止其他地方中断idle动画
                if (playerState != PlayerState.StaffSkill) {
                    // 设置角色动画状态
                    SetAnimator(PlayerState.StaffSkill);
                }
                AudioManager.GetInstance().SoundPlay("PlayerStaffSkill");
                PlayerSystem.SetDailyMission(6);

                SDKManager.GetInstance().VibrateOnce(Define.VibrateOnceTime);

                // The effect prefab path is Prefabs/Effects/ plus the skill config's Effect name;
                // if no prefab exists there, Instantiate receives null and throws.
                effect = Resources.Load<GameObject>("Prefabs/Effects/" + skillReference.Effect);
                effect = GameObject.Instantiate(effect);
                effect.name = skillReference.Effect;
                // The staff effect is placed 3 units ahead of the player in world space. Its
                // PlayerSkill receives the weapon, grade and skill configs, with a final argument
                // of true here and false for the whirlwind.
                effect.transform.position = transform.position + transform.forward * 3;

                PlayerSkill skill1 = effect.AddComponent<PlayerSkill>();
                skill1.SetWeaponReference(this, weaponReference, weaponGradeReference, skillReference, true);
                break;
            case SkillType.Axe:
                isReleaseSkillComplete = false;
                PlayerSystem.IsChangeRun = false; // 防止其他地方中断idle动画
                if (playerState != PlayerState.AxeAttackSkill) {
                    // 设置角色动画状态
                    SetAnimator(PlayerState.AxeAttackSkill);
                }

                SDKManager.GetInstance().VibrateOnce(Define.VibrateOnceTime);

                PlayerSystem.SetDailyMission(5);
                break;
            case SkillType.Spear:
                // isStopRun blocks joystick movement for the whole spear skill; OnSpareSkillEndRun
                // clears it.
                isStopRun = true;
                isReleaseSkillComplete = false;
                PlayerSystem.IsChangeRun = false; // 防止其他地方中断idle动画
                if (playerState != PlayerState.SpearSkill) {
                    // 设置角色动画状态
                    SetAnimator(PlayerState.SpearSkill);
                }
                AudioManager.GetInstance().SoundPlay("PlayerSpearSkill");

                SDKManager.GetInstance().VibrateOnce(Define.VibrateOnceTime);

                PlayerSystem.SetDailyMission(5);
                break;
            case SkillType.Whirlwind:
                isReleaseSkillComplete = false;
                // IsRotate makes FixedUpdate spin the player by rotateTime degrees each step, and
                // blocks damage and joystick turning until
                // PlayerSystem_EventRefreshReleaseSkillComplete clears it.
                PlayerSystem.IsRotate = true;
                PlayerSystem.IsChangeRun = false; // 防止其他地方中断idle动画
                if (playerState != PlayerState.SwordSkill) {
                    // 设置角色动画状态
                    SetAnimator(PlayerState.SwordSkill);
                }
                effect = Resources.Load<GameObject>("Prefabs/Effects/" + skillReference.Effect);
                effect = GameObject.Instantiate(effect);
                effect.name = skillReference.Effect;
                effect.transform.position = skillTrans.position;

                PlayerSkill skill2 = effect.AddComponent<PlayerSkill>();
                skill2.SetWeaponReference(this, weaponReference, weaponGradeReference, skillReference, false);

                AudioManager.GetInstance().SoundPlay("PlayerSwordSkill");

                SDKManager.GetInstance().VibrateOnce(Define.VibrateOnceTime);

                // IsFollow 1 parents the effect to the player so it spins and moves with it; 0
                // leaves it at the skill point in world space.
                switch (skillReference.IsFollow) {
                    case 0:
                        effect.transform.position = skillTrans.position;
                        break;
                    case 1:
                        effect.transform.parent = transform;
                        break;
                }
                PlayerSystem.SetDailyMission(5);
                break;
        }
    }

    /// <summary>
    /// 刷新能量
    /// </summary>
    private void RefEnergy() {
        // Empties the power bar display unless unlimited energy is on; currentPower itself is not
        // changed here.
        if (!PlayerSystem.IsUnlimitedEnergy) {
            // 刷新爆气UI
            PlayerSystem.OnRefreshPower(0, playerReference.Power);
        }
    }

    /// <summary>
    /// 刷新释放技能完了事件
    /// </summary>
    private void PlayerSystem_EventRefreshReleaseSkillComplete() {
        // 技能释放完毕
        isReleaseSkillComplete = true;
        // whiteCircle may be null; when it is set, it is asked to check whether to restore.
        if (whiteCircle != null) {
            whiteCircle.CheckRestore();
        }

        // In this class only the whirlwind sets IsRotate, so this branch ends that skill: its
        // sound stops, the spin stops and the state becomes None, so FixedUpdate picks the next
        // action.
        if (PlayerSystem.IsRotate) {
            AudioManager.GetInstance().SoundStop("PlayerSwordSkill");
            PlayerSystem.IsRotate = false;
            // 技能释放完毕后，使用摇杆中断后续动画
            isAfterReleaseSkillUseJoystick = false;
            // 防止其他地方中断idle动画
            PlayerSystem.IsChangeRun = false;
            // 设置状态为None，并且判断之后是否会释放技能等等。
            playerState = PlayerState.None;
        }
    }

    /// <summary>
    /// 销毁技能特效
    /// </summary>
    void DesSkillEffects() {
        // Counts down the lifetime of skill effects that were registered with 5 s, destroying each
        // one when its time runs out; an empty dictionary returns at once.
        if (skillEffects.Count == 0) {
            return;
        }
        foreach (var key in skillEffects.Keys) {
            skillEffectKeys.Add(key);
        }

        // 在遍历内部字典过程中Dictionary只能读取不能修改，在循环外更新Dictionary。
        for (int i = 0; i < skillEffectKeys.Count; i++) {
            var key = skillEffectKeys[i];
            // This runs from FixedUpdate, where Time.deltaTime is the fixed step. Example: at 0.02
            // s per step, a 5 s effect is destroyed after 250 steps.
            skillEffects[key] -= Time.deltaTime;
            if (skillEffects[key] <= 0) {
                skillEffectRemoveKeys.Add(key);
            }
        }
        for (int i = 0; i < skillEffectRemoveKeys.Count; i++) {
            var key = skillEffectRemoveKeys[i];
            skillEffects.Remove(key);
            // The key is removed from the dictionary first, so no destroyed object stays in it.
            Destroy(key);
        }

        // Both scratch lists are cleared so the next call starts empty.
        skillEffectKeys.Clear();
        skillEffectRemoveKeys.Clear();
    }

    // 固定帧函数
    void FixedUpdate() {
        // Pressing A swaps in the artifact weapon and B swaps back. These checks come before the
        // battle gate, so they work at any time.
        if (UnityEngine.Input.GetKeyDown(KeyCode.A)) {
            SwitchArtifact();
        }
        if (UnityEngine.Input.GetKeyDown(KeyCode.B)) {
            SwitchArtifactEnd();
        }

        // Skill effects keep expiring before the battle starts and while the player is dead or
        // down.
        DesSkillEffects();

        if (!PlayerSystem.IsStartBattle) {
            return;
        }

        // Pins the player to y = 0 and strips pitch and roll on every step, so controller
        // collisions or a LookAt toward a raised target cannot lift or tilt the model.
        transform.position = new Vector3(transform.position.x, 0, transform.position.z);
        transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);
        
        // invincibleTime keeps growing after invincibility ends; only the revive handler resets
        // it.
        invincibleTime += Time.deltaTime;
        // Ends invincibility: both blink timers are stopped and the skin and weapon materials go
        // back to opaque at full alpha, because either blink method may have run last.
        if (isInvincible && invincibleTime > Define.InvincibleTime) {
            isInvincible = false;
            CancelInvoke("SetPlayerFlicker");
            CancelInvoke("SetPlayerRecover");
            Global.SetMaterialRenderingMode(material, Define.RenderingMode.Opaque);
            material.color = new Color(material.color.r, material.color.g, material.color.b, 1f);

            SetMeshRenderer(RenderingMode.Opaque, 1);
        }

        // time counts seconds since the last Down. Starting 1.5 s after a knockdown, Up is
        // requested on every step until OnUpComplete clears isPlayDown.
        time += Time.deltaTime;
        if (time > 1.5f && isPlayDown && !isDead) {
            SetAnimator(PlayerState.Up);
        }
        // Death is detected here rather than in the damage handlers. The first step with HP at 0
        // sets isDead, plays Down, zeroes power, and shows the ResurgencePanel when
        // PlayerSystem.ResurgenceTime is 0 or less. The return skips regeneration and attacks.
        if (currentHp <= 0 && !isDead) {
            isDead = true;
            SetAnimator(PlayerState.Down);
            time = 0;
            currentPower = 0;
            // 刷新爆气UI
            PlayerSystem.OnRefreshPower(currentPower, playerReference.Power);
            if (PlayerSystem.ResurgenceTime <= 0) {
                UIManager.ShowPanel<ResurgencePanel>(); // 显示复活倒计时面板
            }
            return;
        }
        // A knockdown flagged by a damage handler starts playing here once; isPlayDown marks it as
        // in progress so it is not restarted.
        if (isDown && !isPlayDown) {
            isPlayDown = true;
            SetAnimator(PlayerState.Down);
            time = 0;
            return;
        }

        // 为角色增加能量
        addPowerTime += Time.deltaTime;
        // Power regenerates once 0.02 s have passed, while allowed. PowerReplySpeed is added until
        // the value reaches the cap, then it is held there. Example: Power 100, reply 3, current
        // 99 gives 102 on this tick and 100 on the next.
        if (addPowerTime > 0.02f && !isDead && !isDown && PlayerSystem.IsAddPower) {
            addPowerTime = 0;
            if (currentPower < playerReference.Power) {
                currentPower += playerReference.PowerReplySpeed;
                // 刷新爆气UI
                PlayerSystem.OnRefreshPower(currentPower, playerReference.Power);
            } else {
                currentPower = playerReference.Power;
            }
        }

        // 为角色增加生命
        addHpTime += Time.deltaTime;
        // HP regenerates every 0.1 s by HpReplySpeed plus the Recover buff, capped at hp. Example:
        // hp 1000, current 980, reply 10 and buff 20 give 1010, which is clamped to 1000.
        if (addHpTime >= 0.1f && currentHp < hp && !isDead && !isDown) {
            addHpTime = 0;
            currentHp += playerReference.HpReplySpeed + BuffRecover;
            if (currentHp >= hp) {
                currentHp = hp;
            }
            PlayerSystem.OnRefreshHp(currentHp, hp);
        }

        // 新手引导，玩家移动触碰屏体2秒后，下一步
        if (!PlayerSystem.IsCompleteNoviceGuideStage && noviceGuideTouchScreenMovePlayerTime > 2f && !isShowNoviceGuideReleaseScreenAttackMonsters) {
            // Fires once: the flag stops repeats, and two tutorial steps are marked done together
            // before the next step is announced.
            isShowNoviceGuideReleaseScreenAttackMonsters = true;
            PlayerSystem.IsCompleteTouchScreenMovePlayer = true;
            PlayerSystem.IsCompleteReleaseScreenAttackMonsters = true;
            PlayerSystem.OnNoviceGuideCompleteStep();
        }

        // 判断是否在技能释放中（需要旋转360°）
        if (PlayerSystem.IsRotate) {
            // Whirlwind spin: adds rotateTime degrees of yaw per fixed step and returns, so no
            // normal attack runs during the skill.
            transform.localEulerAngles = new Vector3(0, transform.localEulerAngles.y + rotateTime, 0);
            return;
        }
        // 在技能跑步中，不释放普通攻击
        if (playerState == PlayerState.BowSkill ||
            playerState == PlayerState.SwordSkill ||
            playerState == PlayerState.Run) {
            // Bow skill, sword skill and running keep their animation; normal attacks only start
            // from other states.
            return;
        }

        // 修复在技能释放出来之前，经过普通攻击的情况，旋转不回去
        transform.localEulerAngles = new Vector3(0, transform.localEulerAngles.y, 0);

        // This catches a knockdown already in progress and a death after its first step, since the
        // earlier early returns only fire once.
        if (isDown || isDead) {
            return;
        }

        // 技能释放完毕后才能释放普通攻击
        if (isReleaseSkillComplete) {
            // 寻找攻击范围内最近的怪
            var minMonster = MonsterSystem.GetMinRangeMonster(transform.position);
            // The target is remembered for the ranged callbacks OnBowAttack, OnDartAttack,
            // OnStaffAttack and OnCheckTarget.
            if (minMonster != null) {
                // 角色怪物距离
                targetMonster = minMonster.transform;

                // Scaling by 0.9 lets a monster count as in range up to range / 0.9. Example:
                // range 5 reaches about 5.56.
                float distance = Vector3.Distance(transform.position, targetMonster.position) * 0.9f;
                // 判断怪物血量
                if (minMonster.currentHp > 0) {
                    if (distance <= range) {
                        switch (weaponReference.WeaponType) {
                            case WeaponType.Bow: // 弓箭
                                switch (BuffAttackSpeedTime) {
                                    case 0:
                                        if (playerState != PlayerState.BowAttack1) {
                                            SetAnimator(PlayerState.BowAttack1);
                                        }
                                        break;
                                    case 1:
                                        if (playerState != PlayerState.BowAttack2) {
                                            SetAnimator(PlayerState.BowAttack2);
                                        }
                                        break;
                                    case 2:
                                        if (playerState != PlayerState.BowAttack3) {
                                            SetAnimator(PlayerState.BowAttack3);
                                        }
                                        break;
                                }
                                break;
                            case WeaponType.Dart: // 暗器
                                // For dart, staff, axe and spear, the buff count is stepped as a
                                // rotating clip index: it adds 1 and wraps above 2, giving 1, 2,
                                // 0, 1, 2, 0. The value 2 matches no case, so on that step the
                                // state is left as it is.
                                BuffAttackSpeedTime++;
                                if (BuffAttackSpeedTime > 2) {
                                    BuffAttackSpeedTime = 0;
                                }
                                switch (BuffAttackSpeedTime) {
                                    case 0:
                                        if (playerState != PlayerState.DartAttack) {
                                            SetAnimator(PlayerState.DartAttack);
                                        }
                                        break;
                                    case 1:
                                        if (playerState != PlayerState.DartAttack1) {
                                            SetAnimator(PlayerState.DartAttack1);
                                        }
                                        break;
                                }
                                break;
                            case WeaponType.Staff: // 武杖
                                BuffAttackSpeedTime++;
                                if (BuffAttackSpeedTime > 2) {
                                    BuffAttackSpeedTime = 0;
                                }
                                switch (BuffAttackSpeedTime) {
                                    case 0:
                                        if (playerState != PlayerState.StaffAttack1) {
                                            SetAnimator(PlayerState.StaffAttack1);
                                        }
                                        break;
                                    case 1:
                                        if (playerState != PlayerState.StaffAttack2) {
                                            SetAnimator(PlayerState.StaffAttack2);
                                        }
                                        break;
                                }
                                break;
                            case WeaponType.Axe: // 重斧
                                BuffAttackSpeedTime++;
                                if (BuffAttackSpeedTime > 2) {
                                    BuffAttackSpeedTime = 0;
                                }
                                switch (BuffAttackSpeedTime) {
                                    case 0:
                                        if (playerState != PlayerState.AxeAttack1) {
                                            SetAnimator(PlayerState.AxeAttack1);
                                        }
                                        break;
                                    case 1:
                                        if (playerState != PlayerState.AxeAttack2) {
                                            SetAnimator(PlayerState.AxeAttack2);
                                        }
                                        break;
                                }
                                break;
                            case WeaponType.Spear: // 矛
                                BuffAttackSpeedTime++;
                                if (BuffAttackSpeedTime > 2) {
                                    BuffAttackSpeedTime = 0;
                                }
                                switch (BuffAttackSpeedTime) {
                                    case 0:
                                        if (playerState != PlayerState.SpearAttack1) {
                                            SetAnimator(PlayerState.SpearAttack1);
                                        }
                                        break;
                                    case 1:
                                        if (playerState != PlayerState.SpearAttack2) {
                                            SetAnimator(PlayerState.SpearAttack2);
                                        }
                                        break;
                                }
                                break;
                            case WeaponType.Sword: // 剑
                                // The sword picks its clip as in
                                // PlayerSystem_EventRefreshJudgePlayerState: the buff count
                                // chooses the set and swordAttackIndex the combo step.
                                switch (BuffAttackSpeedTime) {
                                    case 0:
                                        if (playerState != PlayerState.SwordAttack11 || 
                                            playerState != PlayerState.SwordAttack12 ||
                                            playerState != PlayerState.SwordAttack13) {
                                            switch (swordAttackIndex) {
                                                case 0:
                                                    SetAnimator(PlayerState.SwordAttack11);
                                                    break;
                                                case 1:
                                                    SetAnimator(PlayerState.SwordAttack12);
                                                    break;
                                                case 2:
                                                    SetAnimator(PlayerState.SwordAttack13);
                                                    break;
                                            }
                                        }
                                        break;
                                    case 1:
                                        if (playerState != PlayerState.SwordAttack21 ||
                                            playerState != PlayerState.SwordAttack22 ||
                                            playerState != PlayerState.SwordAttack23) {
                                            switch (swordAttackIndex) {
                                                case 0:
                                                    SetAnimator(PlayerState.SwordAttack21);
                                                    break;
                                                case 1:
                                                    SetAnimator(PlayerState.SwordAttack22);
                                                    break;
                                                case 2:
                                                    SetAnimator(PlayerState.SwordAttack23);
                                                    break;
                                            }
                                        }
                                        break;
                                    case 2:
                                        if (playerState != PlayerState.SwordAttack31 ||
                                            playerState != PlayerState.SwordAttack32 ||
                                            playerState != PlayerState.SwordAttack33) {
                                            switch (swordAttackIndex) {
                                                case 0:
                                                    SetAnimator(PlayerState.SwordAttack31);
                                                    break;
                                                case 1:
                                                    SetAnimator(PlayerState.SwordAttack32);
                                                    break;
                                                case 2:
                                                    SetAnimator(PlayerState.SwordAttack33);
                                                    break;
                                            }
                                        }
                                        break;
                                }
                                break;
                        }

                        // Turns to face the target while attacking in place; any pitch that LookAt
                        // adds is stripped at the top of the next step.
                        if (isReleaseSkillComplete) {
                            // 原地攻击
                            transform.LookAt(minMonster.transform.position);
                        }
                        return;
                    } else { // 不在攻击范围内
                        // Out of range, or the target has no HP: Idle is set unless the player is
                        // idle or running, so a joystick run is not cut off here.
                        if (playerState != PlayerState.Idle && playerState != PlayerState.Run) {
                            SetAnimator(PlayerState.Idle);
                        }
                        return;
                    }
                } else { // 怪物没有血量
                    if (playerState != PlayerState.Idle && playerState != PlayerState.Run) {
                        SetAnimator(PlayerState.Idle);
                    }
                }
            }
        }
    }

    // 帧函数
    void LateUpdate() {
        // 相机跟随
        if (PlayerSystem.IsAngleA)
            camera.localPosition = new Vector3(transform.position.x, transform.position.y + 14, transform.position.z - 14);
        else
            camera.localPosition = new Vector3(transform.position.x, transform.position.y + 6, transform.position.z - 14);
    }

    /// <summary>
    /// 设置角色动画状态
    /// </summary>
    /// <param name="playerState"></param>
    private void SetAnimatorState(PlayerState playerState) {
        // 在设置新动画状态之前，要把之前的角色状态参数移除，防止之前的状态影响之后的代码运行状态。
        ResetTrigger();

        // 保障其他动画不受影响
        animator.speed = 1f;
        // animator.speed was just reset to 1, so only normal attacks speed up: while
        // PlayerSystem.ArtifactTime > 0 they play at ArtifactTimeAttacktime (1.5×). Skills, idle,
        // run, down and up stay at 1.
        switch (playerState) {
            // Idle and Run turn off the weapon trail and clear IsUseSwordAttack, which
            // OnSwordAttackUse sets during a sword swing.
            case PlayerState.Idle:
                animator.SetTrigger("IsIdle");
                if (weaponTrail != null) {
                    weaponTrail.Deactivate();
                }
                PlayerSystem.IsUseSwordAttack = false;
                break;
            case PlayerState.Run:
                animator.SetTrigger("IsRun");
                PlayerSystem.IsUseSwordAttack = false;
                if (weaponTrail != null) {
                    weaponTrail.Deactivate();
                }
                break;
            case PlayerState.BowAttack1:
                animator.SetTrigger("IsBowAttack1");
                if (PlayerSystem.ArtifactTime > 0) {
                    animator.speed = ArtifactTimeAttacktime;
                }
                break;
            case PlayerState.BowAttack2:
                animator.SetTrigger("IsBowAttack2");
                if (PlayerSystem.ArtifactTime > 0) {
                    animator.speed = ArtifactTimeAttacktime;
                }
                break;
            case PlayerState.BowAttack3:
                animator.SetTrigger("IsBowAttack3");
                if (PlayerSystem.ArtifactTime > 0) {
                    animator.speed = ArtifactTimeAttacktime;
                }
                break;
            case PlayerState.SwordAttack11:
                animator.SetTrigger("IsSwordAttack11");
                if (PlayerSystem.ArtifactTime > 0) {
                    animator.speed = ArtifactTimeAttacktime;
                }
                break;
            case PlayerState.SwordAttack12:
                animator.SetTrigger("IsSwordAttack12");
                if (PlayerSystem.ArtifactTime > 0) {
                    animator.speed = ArtifactTimeAttacktime;
                }
                break;
            case PlayerState.SwordAttack13:
                animator.SetTrigger("IsSwordAttack13");
                if (PlayerSystem.ArtifactTime > 0) {
                    animator.speed = ArtifactTimeAttacktime;
                }
                break;
            case PlayerState.SwordAttack21:
                animator.SetTrigger("IsSwordAttack21");
                if (PlayerSystem.ArtifactTime > 0) {
                    animator.speed = ArtifactTimeAttacktime;
                }
                break;
            case PlayerState.SwordAttack22:
                animator.SetTrigger("IsSwordAttack22");
                if (PlayerSystem.ArtifactTime > 0) {
                    animator.speed = ArtifactTimeAttacktime;
                }
                break;
            case PlayerState.SwordAttack23:
                animator.SetTrigger("IsSwordAttack23");
                if (PlayerSystem.ArtifactTime > 0) {
                    animator.speed = ArtifactTimeAttacktime;
                }
                break;
            case PlayerState.SwordAttack31:
                animator.SetTrigger("IsSwordAttack31");
                if (PlayerSystem.ArtifactTime > 0) {
                    animator.speed = ArtifactTimeAttacktime;
                }
                break;
            case PlayerState.SwordAttack32:
                animator.SetTrigger("IsSwordAttack32");
                if (PlayerSystem.ArtifactTime > 0) {
                    animator.speed = ArtifactTimeAttacktime;
                }
                break;
            case PlayerState.SwordAttack33:
                animator.SetTrigger("IsSwordAttack33");
                if (PlayerSystem.ArtifactTime > 0) {
                    animator.speed = ArtifactTimeAttacktime;
                }
                break;
            case PlayerState.BowSkill:
                animator.SetTrigger("IsBowSkill");
                break;
            case PlayerState.SwordSkill:
                animator.SetTrigger("IsSwordSkill");
                break;
            // Down and Up turn off any active weapon trail before firing their trigger.
            case PlayerState.Down:
                if (weaponTrail != null) {
                    weaponTrail.Deactivate();
                }
                animator.SetTrigger("IsDown");
                break;
            case PlayerState.Up:
                if (weaponTrail != null) {
                    weaponTrail.Deactivate();
                }
                animator.SetTrigger("IsUp");
                break;
            // The dart states also turn off any weapon trail, which the dart model itself does not
            // have.
            case PlayerState.DartAttack:
                if (weaponTrail != null) {
                    weaponTrail.Deactivate();
                }
                animator.SetTrigger("IsDartAttack");
                if (PlayerSystem.ArtifactTime > 0) {
                    animator.speed = ArtifactTimeAttacktime;
                }
                break;
            case PlayerState.DartAttack1:
                if (weaponTrail != null) {
                    weaponTrail.Deactivate();
                }
                animator.SetTrigger("IsDartAttack1");
                if (PlayerSystem.ArtifactTime > 0) {
                    animator.speed = ArtifactTimeAttacktime;
                }
                break;
            case PlayerState.DartSkillAttack:
                if (weaponTrail != null) {
                    weaponTrail.Deactivate();
                }
                animator.SetTrigger("IsDartSkillAttack");
                break;
            case PlayerState.AxeAttack1:
                animator.SetTrigger("IsAxeAttack1");
                if (PlayerSystem.ArtifactTime > 0) {
                    animator.speed = ArtifactTimeAttacktime;
                }
                break;
            case PlayerState.AxeAttack2:
                animator.SetTrigger("IsAxeAttack2");
                if (PlayerSystem.ArtifactTime > 0) {
                    animator.speed = ArtifactTimeAttacktime;
                }
                break;
            case PlayerState.AxeAttackSkill:
                animator.SetTrigger("IsAxeSkill");
                break;
            case PlayerState.SpearAttack1:
                animator.SetTrigger("IsSpearAttack1");
                if (PlayerSystem.ArtifactTime > 0) {
                    animator.speed = ArtifactTimeAttacktime;
                }
                break;
            case PlayerState.SpearAttack2:
                animator.SetTrigger("IsSpearAttack2");
                if (PlayerSystem.ArtifactTime > 0) {
                    animator.speed = ArtifactTimeAttacktime;
                }
                break;
            case PlayerState.SpearSkill:
                animator.SetTrigger("IsSpearSkill");
                break;
            case PlayerState.StaffAttack1:
                animator.SetTrigger("IsStaffAttack1");
                if (PlayerSystem.ArtifactTime > 0) {
                    animator.speed = ArtifactTimeAttacktime;
                }
                break;
            case PlayerState.StaffAttack2:
                animator.SetTrigger("IsStaffAttack2");
                if (PlayerSystem.ArtifactTime > 0) {
                    animator.speed = ArtifactTimeAttacktime;
                }
                break;
            case PlayerState.StaffSkill:
                animator.SetTrigger("IsStaffSkill");
                break;
            case PlayerState.Win:
                animator.SetTrigger("Win");
                break;
        }
    }

    /// <summary>
    /// 重置角色动画状态
    /// </summary>
    private void ResetTrigger() {
        // Clears the triggers that SetAnimatorState sets for every state except Win, so a trigger
        // left unconsumed from an earlier request cannot fire after the new one. A trigger added
        // to SetAnimatorState needs a matching reset here.
        animator.ResetTrigger("IsIdle");
        animator.ResetTrigger("IsRun");
        animator.ResetTrigger("IsBowAttack1");
        animator.ResetTrigger("IsBowAttack2");
        animator.ResetTrigger("IsBowAttack3");
        animator.ResetTrigger("IsSwordAttack11");
        animator.ResetTrigger("IsSwordAttack12");
        animator.ResetTrigger("IsSwordAttack13");
        animator.ResetTrigger("IsSwordAttack21");
        animator.ResetTrigger("IsSwordAttack22");
        animator.ResetTrigger("IsSwordAttack23");
        animator.ResetTrigger("IsSwordAttack31");
        animator.ResetTrigger("IsSwordAttack32");
        animator.ResetTrigger("IsSwordAttack33");
        animator.ResetTrigger("IsBowSkill");
        animator.ResetTrigger("IsSwordSkill");
        animator.ResetTrigger("IsDown");
        animator.ResetTrigger("IsUp");

        // 暗器动画
        animator.ResetTrigger("IsDartAttack");
        animator.ResetTrigger("IsDartAttack1");
        animator.ResetTrigger("IsDartSkillAttack");

        // 重斧动画，（1）普通攻击动作，（1）技能攻击动作
        animator.ResetTrigger("IsAxeAttack1");
        animator.ResetTrigger("IsAxeAttack2");
        animator.ResetTrigger("IsAxeSkill");

        // 矛动画，（1）普通攻击动作，（1）技能攻击动作
        animator.ResetTrigger("IsSpearAttack1");
        animator.ResetTrigger("IsSpearAttack2");
        animator.ResetTrigger("IsSpearSkill");

        // 武杖动画，（1）普通攻击动作，（1）技能攻击动作
        animator.ResetTrigger("IsStaffAttack1");
        animator.ResetTrigger("IsStaffAttack2");
        animator.ResetTrigger("IsStaffSkill");
    }

    /// <summary>
    /// 开始战斗
    /// </summary>
    void OnStartBattle() {
        // Enables joystick movement and the battle part of FixedUpdate; until then, only the
        // weapon-swap keys and the skill-effect timers are processed.
        PlayerSystem.IsStartBattle = true;
    }

    /// <summary>
    /// 角色进入待机状态
    /// </summary>
    void OnIdle() {
        // Marks the state as Idle without firing a trigger; this is ignored while dead or down, so
        // the Down and Up sequence keeps its state.
        if (isDead || isDown) {
            return;
        }
        playerState = PlayerState.Idle;
    }

    /// <summary>
    /// 起身处理
    /// </summary>
    void OnUpComplete() {
        // Finishes a revive: death is cleared and HP is refilled to its maximum.
        if (isDead) {
            isDead = false;
            currentHp = hp;
            // 刷新生命UI
            PlayerSystem.OnRefreshHp(currentHp, hp);
        }
        // Ends a knockdown: both down flags are cleared, so FixedUpdate can start a new one later.
        if (isPlayDown) {
            isDown = false;
            // 起身状态完成
            isPlayDown = false;
        }

        // 状态设置不处理则添加，防止之后的状态无法发生变更
        playerState = PlayerState.None;
    }

    /// <summary>
    /// 跑步播放音效
    /// </summary>
    void OnRun() {
        AudioManager.GetInstance().SoundPlay("PlayerFootstep");
    }

    // 检查攻击目标是否死亡事件
    void OnCheckTarget() {
        // Drops to Idle if the remembered target has died; the target must carry a BaseMonster
        // component.
        if (targetMonster != null && targetMonster.GetComponent<BaseMonster>().currentHp <= 0) {
            SetAnimator(PlayerState.Idle);
        }
    }

    /// <summary>
    /// 释放弓箭攻击事件
    /// </summary>
    void OnBowAttack() {
        // Fires one arrow from the left-hand pivot, but only while the target is still alive.
        if (targetMonster != null && targetMonster.GetComponent<BaseMonster>().currentHp > 0) {
            BowArrowFactroy.Instance.CreateBowArrow(this, targetMonster, leftHand.position, playerReference, weaponReference);
            AudioManager.GetInstance().SoundPlay("PlayerBowAttack");
        }
    }

    /// <summary>
    /// 释放弓箭攻击事件
    /// </summary>
    void OnBowSkill() {
        // Freezes the animation, spawns weaponGradeReference.Special arrows in a fan and
        // deferred-launches them through Shooting. The Idle set below resets animator.speed to 1
        // before Shooting runs.
        animator.speed = 0;

        bowArrows.Clear();

        // Arrow i is aimed at the player's yaw plus (i - (Special - 1) / 2) × 5 degrees, using
        // integer division. Example: Special 3 gives -5, 0 and +5; Special 4 gives (4 - 1) / 2 =
        // 1, so -5, 0, 5 and 10.
        for (int i = 0; i < weaponGradeReference.Special; i++) {
            // 以玩家为基点，沿y轴正方向距离
            Vector2 playerPos = new Vector2(transform.position.x, transform.position.z);
            Vector2 monsterPos = new Vector2(0,  Define.BowSkillLength);
            // 得到要旋转的角度（直接赋值，单位是弧度 ）
            // 得到目的角度（x轴向右为0 ，转换成unity坐标系角度）
            float currentAngle = 360 - (transform.localEulerAngles.y + (i - ((int)weaponGradeReference.Special - 1) / 2) * 5);
            // 要旋转的弧度 
            float roateAngle = currentAngle * Mathf.Deg2Rad;
            // 旋转后的x和y 
            float x1 = monsterPos.x * Mathf.Cos(roateAngle) - monsterPos.y * Mathf.Sin(roateAngle) + playerPos.x;
            // A 2D rotation of (0, L) by 360 - θ degrees, where θ is yaw plus the offset. Since
            // sin(360 - θ) = -sin θ, this is (L sin θ, L cos θ): L units along that yaw. Example:
            // yaw 90 and offset 0 put the target at player x + L, same z, height 0.7.
            float y1 = monsterPos.y * Mathf.Cos(roateAngle) + monsterPos.x * Mathf.Sin(roateAngle) + playerPos.y;
            // currentAngle2 uses the same offset, (Special / 2 + 1) × 5, for every arrow; Special
            // 3 gives 10 degrees. Both angles are passed to the factory negated.
            float currentAngle2 = 360 - (transform.localEulerAngles.y + ((int)weaponGradeReference.Special / 2 + 1) * 5);
            // Projectile speed is the grade bullet speed scaled by the skill's per-mille
            // SpeedPercent. Example: 20 × 1500 / 1000 = 30.
            var bowArrow = BowArrowFactroy.Instance.CreateBowArrow(this, leftHand.position, new Vector3(x1, 0.7f, y1), weaponGradeReference.BulletSpeed * skillReference.SpeedPercent / 1000f, -currentAngle, -currentAngle2, playerReference, weaponReference, skillReference);
            bowArrows.Add(bowArrow);
        }
        SetAnimator(PlayerState.Idle);
        // Invoke with zero delay still defers Shooting instead of calling it inline.
        Invoke("Shooting", 0f);
    }

    /// <summary>
    /// 释放弓箭攻击事件
    /// </summary>
    void OnAxeSkill() {
        // Same steps as OnBowSkill: the same arrow factory, 5-degree spacing and left-hand start
        // point.
        animator.speed = 0;

        bowArrows.Clear();

        for (int i = 0; i < weaponGradeReference.Special; i++) {
            // 以玩家为基点，沿y轴正方向距离
            Vector2 playerPos = new Vector2(transform.position.x, transform.position.z);
            Vector2 monsterPos = new Vector2(0, Define.BowSkillLength);
            // 得到要旋转的角度（直接赋值，单位是弧度 ）
            // 得到目的角度（x轴向右为0 ，转换成unity坐标系角度）
            float currentAngle = 360 - (transform.localEulerAngles.y + (i - ((int)weaponGradeReference.Special - 1) / 2) * 5);
            // 要旋转的弧度 
            float roateAngle = currentAngle * Mathf.Deg2Rad;
            // 旋转后的x和y 
            float x1 = monsterPos.x * Mathf.Cos(roateAngle) - monsterPos.y * Mathf.Sin(roateAngle) + playerPos.x;
            float y1 = monsterPos.y * Mathf.Cos(roateAngle) + monsterPos.x * Mathf.Sin(roateAngle) + playerPos.y;
            float currentAngle2 = 360 - (transform.localEulerAngles.y + ((int)weaponGradeReference.Special / 2 + 1) * 5);
            var bowArrow = BowArrowFactroy.Instance.CreateBowArrow(this, leftHand.position, new Vector3(x1, 0.7f, y1), weaponGradeReference.BulletSpeed * skillReference.SpeedPercent / 1000f, -currentAngle, -currentAngle2, playerReference, weaponReference, skillReference);
            bowArrows.Add(bowArrow);
        }
        SetAnimator(PlayerState.Idle);
        Invoke("Shooting", 0f);
    }

    // 释放暗器
    void OnDartAttack() {
        if (targetMonster != null && targetMonster.GetComponent<BaseMonster>().currentHp > 0) {
            WeaponDartsFactory.Instance.CreateWeaponDarts(this, targetMonster, rightHand.GetChild(0).GetChild(0).position, playerReference, weaponReference);
            AudioManager.GetInstance().SoundPlay("PlayerDartAttack");
        }
    }

    void OnDartSkill() {
        // Dart version of the fan: 15-degree spacing instead of 5, darts start at the first
        // grandchild of the right-hand weapon, and no state change follows, so animator speed
        // stays 0 until Shooting sets it to 1.
        animator.speed = 0;

        bowArrows.Clear();

        for (int i = 0; i < weaponGradeReference.Special; i++) {
            // 以玩家为基点，沿y轴正方向距离
            Vector2 playerPos = new Vector2(transform.position.x, transform.position.z);
            Vector2 monsterPos = new Vector2(0, Define.BowSkillLength);
            // 得到要旋转的角度（直接赋值，单位是弧度 ）
            float currentAngle = 360 - (transform.localEulerAngles.y + (i - ((int)weaponGradeReference.Special - 1) / 2) * 15);
            // 得到目的角度（x轴向右为0 ，转换成unity坐标系角度）
            // 要旋转的弧度 
            float roateAngle = currentAngle * Mathf.Deg2Rad;
            // 旋转后的x和y 
            float x1 = monsterPos.x * Mathf.Cos(roateAngle) - monsterPos.y * Mathf.Sin(roateAngle) + playerPos.x;
            float y1 = monsterPos.y * Mathf.Cos(roateAngle) + monsterPos.x * Mathf.Sin(roateAngle) + playerPos.y;
            float currentAngle2 = 360 - (transform.localEulerAngles.y + ((int)weaponGradeReference.Special / 2 + 1) * 5);
            var bowArrow = WeaponDartsFactory.Instance.CreateWeaponDarts(this, rightHand.GetChild(0).GetChild(0).position, new Vector3(x1, 0.7f, y1), weaponGradeReference.BulletSpeed * skillReference.SpeedPercent / 1000f, -currentAngle, -currentAngle2, playerReference, weaponReference, skillReference);
            bowArrows.Add(bowArrow);
        }

        Invoke("Shooting", 0f);
    }

    // 设置远程攻击射击
    void Shooting() {
        // Restores animation speed and releases every projectile collected by the last fan
        // callback; entries that are neither BowArrow nor WeaponDarts are skipped.
        animator.speed = 1;
        for (int i = 0; i < bowArrows.Count; i++) {
            if (bowArrows[i] is BowArrow) {
                (bowArrows[i] as BowArrow).SetShooting();
            }
            else if (bowArrows[i] is WeaponDarts) {
                (bowArrows[i] as WeaponDarts).SetShooting();
            }
        }
    }

    void OnSwordAttack() {
        AudioManager.GetInstance().SoundPlay("PlayerSwordAttack");
    }

    void OnAxeAttack() {
        AudioManager.GetInstance().SoundPlay("PlayerAxeAttack");
    }

    void OnSpearAttack() {
        AudioManager.GetInstance().SoundPlay("PlayerSpearAttack");
    }

    void OnSwordAttackStart() {
        // Turns the trail on at the start of a swing; weaponTrail is only bound by the sword,
        // spear and axe setups.
        weaponTrail.Activate();
    }

    // 释放近战攻击事件
    void OnSwordAttackHit() {
        // Advances the combo step before damage is dealt, so the next attack choice plays the
        // following clip: 0, 1, 2, then back to 0.
        swordAttackIndex++;
        if (swordAttackIndex >= 3) {
            swordAttackIndex = 0;
        }

        bool isHit = false;
        // Hits every monster within 1.1 × the grade range that lies in front and within 45° of the
        // player's forward direction.
        for (int i = 0; i < MonsterSystem.Monsters.Count; i++) {
            var monster = MonsterSystem.Monsters[i];
            // 角色怪物距离
            float distance = Vector3.Distance(transform.position, monster.transform.position);

            // 计算别人是否在我的前方
            Vector3 dir = monster.transform.position - transform.position;
            float dot = Vector3.Dot(transform.forward, dir);

            // 求前方和敌人之间的夹角
            float angle = Vector3.Angle(transform.forward, dir);

            if (distance <= weaponGradeReference.Range * 1.1f && dot > 0 && angle <= 45) {
                // Integer Random.Range(0, 101) yields 0 to 100. The crit rates are summed and
                // divided by 10 to get a percent. Example: 50 + 30 + 20 = 100 gives 10, so rolls 0
                // to 9 crit, which is 10 of the 101 outcomes.
                int ran = UnityEngine.Random.Range(0, 101);
                BloodType bloodType = 0;
                // Base damage is level attack plus grade attack. Each selected Attack buff adds
                // BuffValue per mille of that base, summed before rounding. Example: base 200 with
                // buffs 100 and 50 adds 20 + 10 = 30, giving 230, or 460 on a crit.
                int attack = weaponLevelReference.Attack + weaponGradeReference.Attack;
                float add = 0f;
                for (int j = 0; j < PlayerSystem.SelectBuffItems.Count; j++) {
                    var item = PlayerSystem.SelectBuffItems[j];
                    if (item.Reference.BuffType == (int)BuffType.Attack) {
                        add += attack * item.Reference.BuffValue / 1000f;
                    }
                }
                attack += System.Convert.ToInt32(add);

                if (ran < (weaponLevelReference.CritRate + weaponGradeReference.CritRate + BuffCritical) / 10f) {
                    bloodType = BloodType.Crit;
                    // 暴击翻倍
                    attack *= 2;
                }
                else {
                    bloodType = BloodType.Normal;
                }
                // Damage numbers appear at the weapon trail's end point, so endPoint must belong
                // to the current weapon.
                Vector3 pos = endPoint.position;
                // 刷新怪物血量UI，使用角色武器攻击力+爆气等级攻击力
                MonsterSystem.OnAttacked(monster, this, attack, pos, bloodType);
                // 角色攻击增加能量
                PlayerSystem.OnRefreshAddPower(this, weaponGradeReference.AddPower);

                // Power is added once per monster hit, so a swing that catches three monsters adds
                // AddPower three times. The hit sound and vibration play once per swing, and only
                // when the weapon type is Sword.
                if (weaponReference.WeaponType == WeaponType.Sword) {
                    isHit = true;
                }
            }
        }

        if (isHit) {
            AudioManager.GetInstance().SoundPlay("PlayerSwordHit");
            SDKManager.GetInstance().VibrateOnce(Define.VibrateOnceTime);
        }
    }

    /// <summary>
    /// Ends the axe skill: plays its sound, spawns the effect, deals skill damage to every monster
    /// within 1.1 × the grade range in any direction, then closes the skill and returns to Idle.
    /// </summary>
    void OnAxeSkillEnd() {
        AudioManager.GetInstance().SoundPlay("PlayerAxeSkill");
        GameObject effect = Resources.Load<GameObject>("Prefabs/Effects/" + skillReference.Effect);
        effect = GameObject.Instantiate(effect);
        effect.name = skillReference.Effect;
        effect.transform.position = skillTrans.position;
        // Registering the effect with 5 s hands its destruction to DesSkillEffects.
        skillEffects.Add(effect, 5f);
        switch (skillReference.IsFollow) {
            case 0:
                effect.transform.position = skillTrans.position;
                break;
            case 1:
                effect.transform.parent = transform;
                break;
        }

        for (int i = 0; i < MonsterSystem.Monsters.Count; i++) {
            var monster = MonsterSystem.Monsters[i];
            // 角色怪物距离
            float distance = Vector3.Distance(transform.position, monster.transform.position);
            if (distance <= weaponGradeReference.Range * 1.1f) {
                int ran = UnityEngine.Random.Range(0, 101);
                BloodType bloodType = 0;
                int attack = weaponLevelReference.Attack + weaponGradeReference.Attack;
                float add = 0f;
                for (int j = 0; j < PlayerSystem.SelectBuffItems.Count; j++) {
                    var item = PlayerSystem.SelectBuffItems[j];
                    if (item.Reference.BuffType == (int)BuffType.Attack) {
                        add += attack * item.Reference.BuffValue / 1000f;
                    }
                }
                attack += System.Convert.ToInt32(add);

                if (ran < (weaponLevelReference.CritRate + weaponGradeReference.CritRate + BuffCritical) / 10f) {
                    bloodType = BloodType.Crit;
                    // 暴击翻倍
                    attack *= 2;
                }
                else {
                    bloodType = BloodType.Normal;
                }
                Vector3 pos = endPoint.position;
                // Skill damage is the crit-adjusted attack scaled by the skill's per-mille
                // AttackPercent. Example: 230 × 2500 / 1000 = 575. Unlike normal hits, no power is
                // gained here.
                attack = System.Convert.ToInt32(attack * skillReference.AttackPercent / 1000f);
                // 刷新怪物血量UI，使用角色武器攻击力+爆气等级攻击力
                MonsterSystem.OnAttacked(monster, this, attack, pos, bloodType);
            }
        }

        OnRefreshReleaseBowSkillComplete();
        SetAnimator(PlayerState.Idle);
    }

    /// <summary>
    /// skillTrans is a direct child of the player, so its parent's origin is the player root. The
    /// effect is placed there, detached into world space, pointed along the player's right axis and
    /// destroyed by DesSkillEffects after 5 s.
    /// </summary>
    void OnSpareSkillEff() {
        GameObject effect = Resources.Load<GameObject>("Prefabs/Effects/" + skillReference.Effect);
        effect = GameObject.Instantiate(effect);
        effect.name = skillReference.Effect;
        effect.transform.parent = skillTrans.parent;
        effect.transform.localPosition = Vector3.zero;
        effect.transform.parent = null;
        effect.transform.forward = transform.right;
        skillEffects.Add(effect, 5f);
    }

    /// <summary>
    /// Spear skill damage uses the skill's range rather than the grade range. A monster must pass
    /// both dot &gt; 0, meaning an angle below 90°, and angle &lt;= 135, so hits land within 90° of
    /// forward.
    /// </summary>
    void OnSpearSkillEnd() {
        for (int i = 0; i < MonsterSystem.Monsters.Count; i++) {
            var monster = MonsterSystem.Monsters[i];
            // 角色怪物距离
            float distance = Vector3.Distance(transform.position, monster.transform.position);

            // 计算别人是否在我的前方
            Vector3 dir = monster.transform.position - transform.position;
            float dot = Vector3.Dot(transform.forward, dir);

            // 求前方和敌人之间的夹角
            float angle = Vector3.Angle(transform.forward, dir);

            if (distance <= skillReference.Range * 1.1f && dot > 0 && angle <= 135) {
                int ran = UnityEngine.Random.Range(0, 101);
                BloodType bloodType = 0;
                int attack = weaponLevelReference.Attack + weaponGradeReference.Attack;
                float add = 0f;
                for (int j = 0; j < PlayerSystem.SelectBuffItems.Count; j++) {
                    var item = PlayerSystem.SelectBuffItems[j];
                    if (item.Reference.BuffType == (int)BuffType.Attack) {
                        add += attack * item.Reference.BuffValue / 1000f;
                    }
                }
                attack += System.Convert.ToInt32(add);

                if (ran < (weaponLevelReference.CritRate + weaponGradeReference.CritRate + BuffCritical) / 10f) {
                    bloodType = BloodType.Crit;
                    // 暴击翻倍
                    attack *= 2;
                }
                else {
                    bloodType = BloodType.Normal;
                }
                Vector3 pos = endPoint.position;
                attack = System.Convert.ToInt32(attack * skillReference.AttackPercent / 1000f);
                // 刷新怪物血量UI，使用角色武器攻击力+爆气等级攻击力
                MonsterSystem.OnAttacked(monster, this, attack, pos, bloodType);
            }
        }

        // Closes the spear skill's attack state; movement stays blocked until OnSpareSkillEndRun
        // clears isStopRun.
        OnRefreshReleaseBowSkillComplete();
        SetAnimator(PlayerState.Idle);
    }

    /// <summary>
    /// 释放矛技能结束
    /// </summary>
    void OnSpareSkillEndRun() {
        // Ends the spear dash: the player goes to Idle and joystick movement is allowed again.
        SetAnimator(PlayerState.Idle);
        isStopRun = false;
    }

    /// <summary>
    /// Same cone, damage and power rules as OnSwordAttackHit, without advancing the combo index;
    /// the hit sound plays once per swing when the weapon type is Axe.
    /// </summary>
    void OnAxeAttackHit() {
        bool isHit = false;
        for (int i = 0; i < MonsterSystem.Monsters.Count; i++) {
            var monster = MonsterSystem.Monsters[i];
            // 角色怪物距离
            float distance = Vector3.Distance(transform.position, monster.transform.position);

            // 计算别人是否在我的前方
            Vector3 dir = monster.transform.position - transform.position;
            float dot = Vector3.Dot(transform.forward, dir);

            // 求前方和敌人之间的夹角
            float angle = Vector3.Angle(transform.forward, dir);

            if (distance <= weaponGradeReference.Range * 1.1f && dot > 0 && angle <= 45) {
                int ran = UnityEngine.Random.Range(0, 101);
                BloodType bloodType = 0;
                int attack = weaponLevelReference.Attack + weaponGradeReference.Attack;
                float add = 0f;
                for (int j = 0; j < PlayerSystem.SelectBuffItems.Count; j++) {
                    var item = PlayerSystem.SelectBuffItems[j];
                    if (item.Reference.BuffType == (int)BuffType.Attack) {
                        add += attack * item.Reference.BuffValue / 1000f;
                    }
                }
                attack += System.Convert.ToInt32(add);

                if (ran < (weaponLevelReference.CritRate + weaponGradeReference.CritRate + BuffCritical) / 10f) {
                    bloodType = BloodType.Crit;
                    // 暴击翻倍
                    attack *= 2;
                }
                else {
                    bloodType = BloodType.Normal;
                }
                Vector3 pos = endPoint.position;
                // 刷新怪物血量UI，使用角色武器攻击力+爆气等级攻击力
                MonsterSystem.OnAttacked(monster, this, attack, pos, bloodType);
                // 角色攻击增加能量
                PlayerSystem.OnRefreshAddPower(this, weaponGradeReference.AddPower);
                if (weaponReference.WeaponType == WeaponType.Axe) {
                    isHit = true;
                }
            }
        }

        if (isHit) {
            AudioManager.GetInstance().SoundPlay("PlayerAxeHit");
            SDKManager.GetInstance().VibrateOnce(Define.VibrateOnceTime);
        }
    }

    /// <summary>
    /// Same cone, damage and power rules as the axe hit; the sound and vibration play once per
    /// swing when the weapon type is Spear.
    /// </summary>
    void OnSpearAttackHit() {
        bool isHit = false;
        for (int i = 0; i < MonsterSystem.Monsters.Count; i++) {
            var monster = MonsterSystem.Monsters[i];
            // 角色怪物距离
            float distance = Vector3.Distance(transform.position, monster.transform.position);

            // 计算别人是否在我的前方
            Vector3 dir = monster.transform.position - transform.position;
            float dot = Vector3.Dot(transform.forward, dir);

            // 求前方和敌人之间的夹角
            float angle = Vector3.Angle(transform.forward, dir);

            if (distance <= weaponGradeReference.Range * 1.1f && dot > 0 && angle <= 45) {
                int ran = UnityEngine.Random.Range(0, 101);
                BloodType bloodType = 0;
                int attack = weaponLevelReference.Attack + weaponGradeReference.Attack;
                float add = 0f;
                for (int j = 0; j < PlayerSystem.SelectBuffItems.Count; j++) {
                    var item = PlayerSystem.SelectBuffItems[j];
                    if (item.Reference.BuffType == (int)BuffType.Attack) {
                        add += attack * item.Reference.BuffValue / 1000f;
                    }
                }
                attack += System.Convert.ToInt32(add);

                if (ran < (weaponLevelReference.CritRate + weaponGradeReference.CritRate + BuffCritical) / 10f) {
                    bloodType = BloodType.Crit;
                    // 暴击翻倍
                    attack *= 2;
                }
                else {
                    bloodType = BloodType.Normal;
                }
                Vector3 pos = endPoint.position;
                // 刷新怪物血量UI，使用角色武器攻击力+爆气等级攻击力
                MonsterSystem.OnAttacked(monster, this, attack, pos, bloodType);
                // 角色攻击增加能量
                PlayerSystem.OnRefreshAddPower(this, weaponGradeReference.AddPower);
                if (weaponReference.WeaponType == WeaponType.Spear) {
                    isHit = true;
                }
            }
        }

        if (isHit) {
            AudioManager.GetInstance().SoundPlay("PlayerSpearHit");
            SDKManager.GetInstance().VibrateOnce(Define.VibrateOnceTime);
        }
    }

    /// <summary>
    /// 开始释放剑攻击事件
    /// </summary>
    void OnSwordAttackUse() {
        // Marks a sword swing in progress; OnSwordAttackComplete clears it, and so does an Idle or
        // Run change in SetAnimatorState.
        PlayerSystem.IsUseSwordAttack = true;
    }

    /// <summary>
    /// 释放剑攻击事件完了
    /// </summary>
    void OnSwordAttackComplete() {
        PlayerSystem.IsUseSwordAttack = false;
        // weaponTrail must already be bound here, as in OnSwordAttackStart.
        weaponTrail.Deactivate();
    }

    // 释放近战攻击事件
    void OnStaffAttack() {
        // Fires one staff projectile from the first grandchild of the right-hand weapon, only
        // while the target is alive.
        if (targetMonster != null && targetMonster.GetComponent<BaseMonster>().currentHp > 0) {
            StaffAttackFactory.Instance.CreateStaffAttack(this, targetMonster, rightHand.GetChild(0).GetChild(0).position, playerReference, weaponReference);
            AudioManager.GetInstance().SoundPlay("PlayerStaffAttack");
        }
    }

    /// <summary>
    /// Closes the staff skill and returns to Idle; it also clears isStopRun.
    /// </summary>
    void OnStaffSkillEnd() {
        OnRefreshReleaseBowSkillComplete();
        SetAnimator(PlayerState.Idle);
        isStopRun = false;
    }

    /// <summary>
    /// 销毁事件
    /// </summary>
    protected override void OnBeginDestroy() {
        // Clears the singleton, so Player.Instance is null once this player is destroyed.
        Instance = null;
    }
}
