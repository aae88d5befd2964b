/*
 * Drives one dinosaur enemy, either the small or the boss variant as set by its reference's
 * MonsterType, from spawn to death. OnAwake adds animation events to clips that all instances
 * share through MonsterSystem, and those events call back into OnStomp, OnSummonMeteorites,
 * OnAttack and the idle and turn helpers at fixed fractions of each clip. Init sets HP, texture,
 * skill list and spawn position, and must run first, because FixedUpdate returns at once until
 * isStartGame is set. Each FixedUpdate step applies a knockback, plays death once, or picks a
 * random skill every SkillTimeCycle and moves it forward through flags. Damage arrives through
 * MonsterSystem events that each handler filters down to this instance.
 */
using DG.Tweening;
using ServerBase.Config;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// The Restore property below is this type's IAutoRestoreChecker state. It is false while the
/// monster is active and becomes true only after the death sink tween in Disappear completes.
/// </summary>
public class Dinosaur : BaseMonster, Com.ObjectPool.Pool.IAutoRestoreChecker
{
    #region Logic Code

    /// <summary>
    /// 是否被Attack攻击到
    /// </summary>
    private bool isAttacked = false;


    // 推动方向
    private Vector3 direction;
    /// <summary>
    /// 技能结束
    /// </summary>
    private void SkillEndToIdel()
    {
        // Animation event added to the end of the Attack clip in OnAwake. It only fires the Idle
        // trigger and leaves the recorded monsterState unchanged.
        SetAnimatorState(Define.MonsterState.Idle);
    }

    #endregion

    /// <summary>
    /// Body renderer found by child name in OnAwake. ChangeMeshColor, Init and Transparent change
    /// its materials.
    /// </summary>
    SkinnedMeshRenderer skinnedMeshRenderer;

    // 舌头
    private Material tongue;

    // 是否显示过新手指引的红区提示显示了
    private bool isShowNoviceGuideRedZonesTip = false;

    // 是否是技能结束后的转向
    private bool isRotationRotate;



    #region Init
    /// <summary>
    /// Runs base setup first, then wires animation events and caches the body and tongue materials
    /// that later steps recolour.
    /// </summary>
    protected override void OnAwake()
    {
        base.OnAwake();

        animator = GetComponent<Animator>();
        // The clip array lives in a static on MonsterSystem and is filled only while it is null or
        // empty. Events are therefore added once for all instances, so a second dinosaur does not
        // stack a second OnStomp or OnAttack on the same clip.
        if (MonsterSystem.DinosaurAnimationClips == null || MonsterSystem.DinosaurAnimationClips.Length == 0)
        {
            MonsterSystem.DinosaurAnimationClips = animator.runtimeAnimatorController.animationClips;
            for (int i = 0; i < MonsterSystem.DinosaurAnimationClips.Length; i++)
            {
                AnimationClip animationClip = MonsterSystem.DinosaurAnimationClips[i];
                switch (animationClip.name)
                {
                    case "Stomp":
                        // Event times are fractions of each clip's length. For a 2.5 s
                        // SummonMeteorites clip, meteorites spawn at 2.0 s and the turn back
                        // toward the player starts at 2.5 s.
                        AddAnimationEvent(animationClip.name, "OnStomp", animationClip.length * 0.6f);
                        break;
                    case "SummonMeteorites":
                        meteoritesRedCircleTime = animationClip.length * 0.8f;
                        AddAnimationEvent(animationClip.name, "OnSummonMeteorites", meteoritesRedCircleTime);
                        AddAnimationEvent(animationClip.name, "ToIsRotateToTargetDirection", animationClip.length);
                        break;
                    case "Attack":
                        AddAnimationEvent(animationClip.name, "OnAttack", animationClip.length * 0.4f);
                        AddAnimationEvent(animationClip.name, "SkillEndToIdel", animationClip.length);
                        break;
                    default:
                        break;
                }
            }
        }

        // meteoritesRedCircleTime is set per instance, while the block above runs only for the
        // first instance. This loop therefore sets it again for every dinosaur, so each red circle
        // expands over 80% of the clip.
        for (int i = 0; i < MonsterSystem.DinosaurAnimationClips.Length; i++)
        {
            AnimationClip animationClip = MonsterSystem.DinosaurAnimationClips[i];
            switch (animationClip.name)
            {
                case "SummonMeteorites":
                    meteoritesRedCircleTime = animationClip.length * 0.8f;
                    break;
                default:
                    break;
            }
        }

        // Transform.Find uses literal hierarchy paths. Renaming those bones or meshes in the model
        // makes these lookups return null, and the GetComponent calls then fail.
        skinnedMeshRenderer = transform.Find("aaa1").GetComponent<SkinnedMeshRenderer>();
        MeshRenderer tongueMeshRenderer = transform.Find("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Neck/Bip001 Head/Bone007/shetou").GetComponent<MeshRenderer>();
        // Reading .material gives this renderer its own material, so the opacity changes in Init
        // and Transparent touch only this dinosaur's tongue.
        tongue = tongueMeshRenderer.material;
    }

    /// <summary>
    /// 设置monster动画片段
    /// </summary>
    private void AddAnimationEvent(string clipName, string eventFunctionName, float time)
    {
        // Only the first clip whose name matches gets the event. Names not found are ignored
        // without error.
        for (int i = 0; i < MonsterSystem.DinosaurAnimationClips.Length; i++)
        {
            if (MonsterSystem.DinosaurAnimationClips[i].name == clipName)
            {
                AnimationEvent animationEvent = new AnimationEvent();
                animationEvent.functionName = eventFunctionName;
                animationEvent.time = time;
                MonsterSystem.DinosaurAnimationClips[i].AddEvent(animationEvent);
                break;
            }
        }
        // Rebind runs after every added event so the animator picks up the changed clips.
        animator.Rebind();
    }

    /// <summary>
    /// All four handlers are static MonsterSystem events shared by every monster. Each handler
    /// below therefore checks monster == this before acting.
    /// </summary>
    protected override void OnRegEvent()
    {
        MonsterSystem.EventAttackPlayer += MonsterSystem_EventAttackPlayer;
        MonsterSystem.EventMeteoriteRedCircleExpand += MonsterSystem_EventMeteoriteRedCircleExpand;
        MonsterSystem.EventAttacked += MonsterSystem_EventAttacked;
        MonsterSystem.EventSkillAttacked += MonsterSystem_EventSkillAttacked;
    }

    protected override void OnUnregEvent()
    {
        MonsterSystem.EventAttackPlayer -= MonsterSystem_EventAttackPlayer;
        MonsterSystem.EventMeteoriteRedCircleExpand -= MonsterSystem_EventMeteoriteRedCircleExpand;
        MonsterSystem.EventAttacked -= MonsterSystem_EventAttacked;
        MonsterSystem.EventSkillAttacked -= MonsterSystem_EventSkillAttacked;
    }

    /// <summary>
    /// Raised when a meteorite lands. The index is the meteorite's slot from CreateMeteorites,
    /// which lines up with meteoriteRedCircles and meteoritesPosition as they were filled together.
    /// The bounds check ignores indices left over after the lists are cleared for a new cast.
    /// </summary>
    private void MonsterSystem_EventAttackPlayer(BaseMonster monster, int skillType, int index)
    {
        if (monster == this && meteoriteRedCircles != null && index < meteoriteRedCircles.Count)
        {
            // Returns the red circle marker for this slot, then deals area damage centred on that
            // meteorite's stored position.
            meteoriteRedCircles[index].CheckRestore();
            AttackPlayers(meteoritesPosition[index]);
        }
    }

    /// <summary>
    /// Starts expanding circle index over meteoritesRedCircleTime, the same delay after which the
    /// SummonMeteorites clip spawns the meteorites.
    /// </summary>
    private void MonsterSystem_EventMeteoriteRedCircleExpand(BaseMonster monster, int index)
    {
        if (monster == this && meteoriteRedCircles != null && index < meteoriteRedCircles.Count)
        {
            meteoriteRedCircles[index].RedCircleExpand(meteoritesRedCircleTime);
        }
    }

    /// <summary>
    /// Applies hit damage from a player and remembers that player, which FixedUpdate uses for the
    /// knockback check.
    /// </summary>
    private void MonsterSystem_EventAttacked(BaseMonster monster, BasePlayer player, int attack, Vector3 position, Define.BloodType bloodType)
    {
        if (monster == this)
        {
            this.player = player;
            // A living small dinosaur is marked for knockback along the attacker's facing.
            // FixedUpdate consumes the flag on its next step.
            if (monster.monsterReference.MonsterType == Define.MonsterType.SmallDinosaur&& isPlayedDead == false)
            {
                isAttacked = true;
                direction = player.transform.forward;
                SetAnimator(Define.MonsterState.Idle);
            }
            if (player.playerReference.PlayerType == Define.PlayerType.Player)
            {
                // bloodAttack is the number shown, while attack is the HP actually removed. With
                // ArtifactTime active and attack 10, Monster_HP set gives a shown 60 and removes
                // 60 from a small dinosaur or 20 from the boss. Without Monster_HP, both values
                // become 100.
                int bloodAttack = attack;
                if (PlayerSystem.ArtifactTime > 0)
                {
                    if (MonsterSystem.Monster_HP)
                    {
                        bloodAttack = attack * 6;
                        if (monster.monsterReference.MonsterType == Define.MonsterType.SmallDinosaur)
                        {
                            attack = attack * 6;
                        }
                        else
                        {
                            attack = attack * 2;
                        }
                    }
                    else
                    {
                        attack = attack * 10;
                        bloodAttack = attack;
                    }
                }
                BloodFactory.Instance.CreateBlood(blood, bloodAttack, bloodType);
                PlayerSystem.OnPullCamera();
            }

            // HP is floored at zero, so the death branch in FixedUpdate sees a value of exactly 0
            // rather than a negative one.
            currentHp -= attack;
            if (currentHp <= 0)
            {
                currentHp = 0;
            }
            BleedFactory.Instance.CreateBleed(position);
            if (monster.monsterReference.MonsterType == Define.MonsterType.Dinosaur)
            {
                // Only the boss type reports to the boss HP display, passing current and maximum
                // HP.
                MonsterSystem.OnRefreshBossHp(monster.monsterReference, currentHp, hp);
            }
            // A player's kill of a small dinosaur counts toward daily mission 2. Later hits on a
            // corpse already at 0 HP also meet this condition.
            if (monster.monsterReference.MonsterType == Define.MonsterType.SmallDinosaur && player.playerReference.PlayerType == Define.PlayerType.Player && currentHp <= 0)
            {
                PlayerSystem.SetDailyMission(2);
            }
            // Each hit starts its own flash coroutine, so overlapping hits each restore the
            // texture when their own timer ends.
            StartCoroutine(ChangeMeshColor());
        }
    }

    /// <summary>
    /// Same damage rules as the hit handler, but for skill damage. There is no knockback, and the
    /// bleed effect spawns 3 units above the monster's pivot instead of at a given point.
    /// </summary>
    private void MonsterSystem_EventSkillAttacked(BaseMonster monster, BasePlayer player, int attack, Define.BloodType bloodType)
    {
        if (monster == this)
        {
            this.player = player;
            if (player.playerReference.PlayerType == Define.PlayerType.Player)
            {
                int bloodAttack = attack;
                if (PlayerSystem.ArtifactTime > 0)
                {
                    if (MonsterSystem.Monster_HP)
                    {
                        bloodAttack = attack * 6;
                        if (monster.monsterReference.MonsterType == Define.MonsterType.SmallDinosaur)
                        {
                            attack = attack * 6;
                        }
                        else
                        {
                            attack = attack * 2;
                        }
                    }
                    else
                    {
                        attack = attack * 10;
                        bloodAttack = attack;
                    }

                }
                BloodFactory.Instance.CreateBlood(blood, bloodAttack, bloodType);
                PlayerSystem.OnPullCamera();
            }

            currentHp -= attack;
            if (currentHp <= 0)
            {
                currentHp = 0;
            }
            BleedFactory.Instance.CreateBleed(new Vector3(transform.position.x, transform.position.y + 3, transform.position.z));
            if (monsterReference.MonsterType == Define.MonsterType.Dinosaur)
            {
                MonsterSystem.OnRefreshBossHp(monster.monsterReference, currentHp, hp);
            }
            if (monster.monsterReference.MonsterType == Define.MonsterType.SmallDinosaur && player.playerReference.PlayerType == Define.PlayerType.Player && currentHp <= 0)
            {
                PlayerSystem.SetDailyMission(2);
            }
            StartCoroutine(ChangeMeshColor());
        }
    }

    /// <summary>
    /// Flash on hit: clearing _MainTex shows the material's bare colour, and the cached texture
    /// returns after Define.MonsterAttcdedColorTime seconds.
    /// </summary>
    private IEnumerator ChangeMeshColor()
    {
        skinnedMeshRenderer.materials[0].SetTexture("_MainTex", null);
        yield return new WaitForSeconds(Define.MonsterAttcdedColorTime);
        skinnedMeshRenderer.materials[0].SetTexture("_MainTex", texture);
    }
    /// <summary>
    /// 初始化
    /// </summary>
    public void Init(MonsterReference reference)
    {
        // Must be called before FixedUpdate does any work. It also resets the death and restore
        // flags, so an instance that has already died can be set up again.
        monsterReference = reference;
        // A positive configured normal-monster HP replaces the reference HP, but only when both
        // player config switches are on. Otherwise the reference value is used. In both cases hp
        // and currentHp start equal.
        if ((PlayerSystem.IsPlayerConfig && PlayerSystem.IsNormalMonsterHpConfig && PlayerSystem.NormalMonsterHpConfig > 0))
        {
            currentHp = PlayerSystem.NormalMonsterHpConfig;
            hp = PlayerSystem.NormalMonsterHpConfig;
        }
        else
        {
            currentHp = reference.Hp;
            hp = reference.Hp;
        }
        // The texture is loaded once per instance by type, and the null check skips reloading. The
        // small type also sets its body and tongue back to opaque with alpha 1, undoing the fade
        // that Transparent applies on death.
        switch (monsterReference.MonsterType)
        {
            case Define.MonsterType.SmallDinosaur:
                if (texture == null)
                {
                    texture = Resources.Load<Texture>($"Models/Dinosaur/Textures/SmallDinosaur");

                }
                for (int i = 0; i < skinnedMeshRenderer.materials.Length; i++)
                {
                    Material material = skinnedMeshRenderer.materials[i];
                    Global.SetMaterialRenderingMode(material, Define.RenderingMode.Opaque);
                    material.color = new Color(material.color.r, material.color.g, material.color.b, 1);
                }
                Global.SetMaterialRenderingMode(tongue, Define.RenderingMode.Opaque);
                tongue.color = new Color(tongue.color.r, tongue.color.g, tongue.color.b, 1);
                break;
            case Define.MonsterType.Dinosaur:
                if (texture == null)
                {
                    texture = Resources.Load<Texture>($"Models/Dinosaur/Textures/Dinosaur");
                }
                break;
            default:
                break;
        }
        // Only material slot 0 gets the type texture. ChangeMeshColor swaps the same slot.
        skinnedMeshRenderer.materials[0].SetTexture("_MainTex", texture);

        // The skill list depends on the HP percentage, which is 100 here. FixedUpdate asks again
        // each cycle with the current percentage, so lower HP can unlock different skills.
        monsterSkillList = GlobalConfig.GetMonsterSkillListByID(reference.ID, ((float)currentHp / (float)hp) * 100);
        gameObject.name = reference.Model + reference.ID;
        // On stage 0 the spawn is relative to the player. These are the integer overloads of
        // Random.Range, so rx is one of -3 to 2 and rz is 4 or 5, both excluding the upper bound.
        if (PlayerSystem.Stage == 0)
        {
            float rx = UnityEngine.Random.Range(-3, 3);
            float rz = UnityEngine.Random.Range(4, 6);

            transform.position = new Vector3(PlayerSystem.Player.transform.position.x + rx, 0, PlayerSystem.Player.transform.position.z + rz);
        }
        else
        {
            // On other stages, any wave except 5 picks a random point from GameManager's range
            // list. Wave 5 uses the X and Z fixed in the reference.
            if (PlayerSystem.WaveControl != 5)
            {
                Vector2 vector2 = GameManager.Instance._waveControlRange[UnityEngine.Random.Range(0, GameManager.Instance._waveControlRange.Count)];
                transform.position = new Vector3(vector2.x, 0, vector2.y);
            }
            else
            {
                transform.position = new Vector3(reference.X, 0, reference.Z);
            }
        }
        // The spawn effect plays at the final position chosen above.
        RefreshMonsterFactory.Instance.CreateRefreshMonster(transform.position);
        // skillReference starts as the first skill in the list, so FixedUpdate can read
        // SkillTimeCycle before any skill has been rolled. An empty list throws here.
        skillReference = GlobalConfig.GetSkillReference(monsterSkillList[0].SkillID);
        monsterState = Define.MonsterState.Idle;

        // Setting isStartGame lets FixedUpdate run. Clearing Restore keeps the pool from
        // reclaiming the instance while it is alive.
        isStartGame = true;
        isPlayedDead = false;
        Restore = false;
    }
    #endregion

    /// <summary>
    /// 逻辑更新
    /// </summary>
    public void FixedUpdate()
    {
        // Main loop, one step per physics tick. In FixedUpdate, Time.deltaTime returns the fixed
        // step, so the skill timer and movement advance by that amount.
        if (isStartGame == false)
        {
            return;
        }

        // During the novice guide, a small dinosaur stays frozen until both touch-move and
        // release-attack steps are done. The boss stays frozen until the guide allows it to act.
        if (PlayerSystem.IsCompleteNoviceGuideStage == false)
        {
            switch (monsterReference.MonsterType)
            {
                case Define.MonsterType.SmallDinosaur:
                    if (PlayerSystem.IsCompleteTouchScreenMovePlayer == false)
                    {
                        return;
                    }
                    if (PlayerSystem.IsCompleteReleaseScreenAttackMonsters == false)
                    {
                        return;
                    }
                    break;
                case Define.MonsterType.Dinosaur:
                    if (PlayerSystem.IsCanNoviceGuideBossAction == false)
                    {
                        return;
                    }
                    break;
                default:
                    break;
            }

        }
        // Pitch and roll are cleared every step, so only yaw from LookAt and RotateTowards
        // remains.
        time += Time.deltaTime;
        transform.localEulerAngles = new Vector3(0f, transform.localEulerAngles.y, 0f);
        // Knockback runs only for player hits on a small dinosaur. It consumes isAttacked and, in
        // that step, skips the death and skill branches.
        if (player != null && player.playerReference.PlayerType == Define.PlayerType.Player && monsterReference.MonsterType == Define.MonsterType.SmallDinosaur && isAttacked == true)
        {
            isAttacked = false;
            SetAnimatorState(Define.MonsterState.Idle);
            // The attacker's forward vector has unit length, so doubling it tweens the monster
            // about 2 units on X and Z over Define.MonsterRepelTime, with its height unchanged.
            direction = direction * 2;
            Vector3 targetPos = new Vector3(transform.position.x + direction.x, transform.position.y, transform.position.z + direction.z);
            transform.DOMove(targetPos, Define.MonsterRepelTime);
        }
        else if (currentHp <= 0)
        {

            // isPlayedDead makes the death sequence run once. The damage handlers read the same
            // flag to stop knockback on a corpse.
            if (isPlayedDead == false)
            {
                isPlayedDead = true;
                // 停止灼烧效果
                CancelInvoke("SetStrikeEffect");

                // Stops any active strike and returns the strike marker and every meteorite red
                // circle still held, so no warning marker stays after death.
                if (monsterState != Define.MonsterState.Death)
                {
                    SetAnimator(Define.MonsterState.Death);
                }
                if (strike != null)
                {
                    strike.CheckRestore();
                }
                for (int i = 0; i < meteoriteRedCircles.Count; i++)
                {
                    meteoriteRedCircles[i].CheckRestore();
                }
                // BossDeadPosition is written for both types. The monster then leaves
                // MonsterSystem.Monsters so other systems stop counting it.
                MonsterSystem.BossDeadPosition = transform.position;
                MonsterSystem.Monsters.Remove(this);
                // A small dinosaur fades out at 0.5 s and starts sinking at 1 s. When the sink
                // tween ends, Restore is set. The boss only plays its death sound and never sets
                // Restore here.
                switch (monsterReference.MonsterType)
                {
                    case Define.MonsterType.SmallDinosaur:


                        Invoke("Disappear", 1);
                        Invoke("Transparent", 0.5f);
                        break;
                    case Define.MonsterType.Dinosaur:
                        AudioManager.GetInstance().SoundPlay("DinosaurDeath", false);
                        break;
                    default:
                        break;
                }

            }
        }
        else
        {
            // Once the timer reaches the skill's cycle, isRandomSkill is cleared so the block
            // below rolls a new skill. Several skill steps reset time to 0, which restarts this
            // wait.
            if (time >= skillReference.SkillTimeCycle)
            {
                isRandomSkill = false;
                time = 0f;
            }
            if (isRotateToTargetDirection == true)
            {
                PlayRotateToTargetDirection();
            }
            // Rolls a new skill from the list for the current HP percentage. Random.Range with
            // ints excludes the upper bound, so any index from 0 to Count - 1 can come up.
            if (isRandomSkill == false && currentHp > 0)
            {
                isRandomSkill = true;// 随机技能类型
                isCanCountdown = false;
                time = 0f;

                monsterSkillList = GlobalConfig.GetMonsterSkillListByID(monsterReference.ID, ((float)currentHp / (float)hp) * 100);

                int skillCount = UnityEngine.Random.Range(0, monsterSkillList.Count);

                monsterSkillReference = monsterSkillList[skillCount];
                skillReference = GlobalConfig.GetSkillReference(monsterSkillReference.SkillID);

                bool isCastingMonsterSkill = true;
                targetPlayer = null;
                // 如果该技能是震地，检查检查附近有无可攻击的玩家，如果没有玩家则不会出现该技能，并且计时器清零
                if (skillReference.SkillType == Define.SkillType.Stomp)
                {
                    targetPlayer = PlayerSystem.GetMinRangePlayer(transform.position);
                    // Stomp is dropped when the nearest player is beyond the skill radius plus the
                    // collider's scaled radius. For example, with Radius 3, collider radius 1 and
                    // scale 2, the limit is 5 units. isRandomSkill stays true and time is 0, so
                    // the next roll waits a full cycle.
                    if (Vector3.Distance(targetPlayer.transform.position, transform.position) > (skillReference.Radius + GetComponent<SphereCollider>().radius * transform.localScale.x))
                    {
                        isCastingMonsterSkill = false;
                    }
                }
                if (isCastingMonsterSkill == false)
                {
                    return;
                }
                float x = 0;
                float z = 0;
                switch (skillReference.SkillType)
                {
                    case Define.SkillType.PursueTarget:
                        targetPlayer = PlayerSystem.GetPlayer();
                        // Pursuit and throw lock the target's position now, when the skill is
                        // chosen. The monster first turns toward it, and
                        // PlayRotateToTargetDirection starts the movement only after the turn
                        // finishes.
                        targetPosition = targetPlayer.transform.position;
                        isRotateToTargetDirection = true;
                        SetAnimatorState(Define.MonsterState.Walk);
                        break;
                    case Define.SkillType.Stomp:
                        isCanCountdown = true;
                        // The stomp warning circle uses diameter Radius * 2, matching the damage
                        // radius used in AttackPlayers. The OnStomp animation event deals the
                        // damage later.
                        StompRedCircleFactory.Instance.CreateStompRedCircle(transform.position, skillReference.Radius * 2);
                        AudioManager.GetInstance().SoundPlay("DinosaurRoar", false);
                        SetAnimator(Define.MonsterState.Stomp);
                        if (PlayerSystem.IsCompleteNoviceGuideStage == false && isShowNoviceGuideRedZonesTip == false)
                        {
                            isShowNoviceGuideRedZonesTip = true;
                            UIManager.ShowPanel<NoviceGuidePanel>();
                        }
                        break;
                    case Define.SkillType.SummonMeteorites:
                        isCanCountdown = true;
                        SetAnimator(Define.MonsterState.SummonMeteorites);

                        meteoritesPosition.Clear();
                        meteoriteRedCircles.Clear();
                        // Both lists are cleared and refilled together, so index j matches across
                        // meteoritesPosition, meteoriteRedCircles and the meteorite indices used
                        // later.
                        for (int j = 0; j < skillReference.Count; j++)
                        {
                            // The first meteorite always targets the player's current spot. The
                            // rest fall at random inside a square of half-width Range around the
                            // monster, at ground height 0.
                            if (j == 0)
                            {
                                x = PlayerSystem.Player.transform.position.x;
                                z = PlayerSystem.Player.transform.position.z;
                            }
                            else
                            {
                                x = UnityEngine.Random.Range(transform.position.x - skillReference.Range, transform.position.x + skillReference.Range);
                                z = UnityEngine.Random.Range(transform.position.z - skillReference.Range, transform.position.z + skillReference.Range);
                            }
                            Vector3 vector3 = new Vector3(x, 0, z);
                            float radius = skillReference.Radius * 2;
                            // Each circle marker is drawn with diameter Radius * 2, matching the
                            // damage radius checked in AttackPlayers.
                            MeteoriteRedCircle meteoriteRedCircle = MeteoriteRedCircleFactory.Instance.CreateMeteoriteRedCircle(skillReference.IntervalTime, vector3, radius);
                            meteoriteRedCircles.Add(meteoriteRedCircle);
                            meteoritesPosition.Add(vector3);
                            // j is the index of the circle just added, which is the index
                            // MonsterSystem_EventMeteoriteRedCircleExpand uses to look it up.
                            MonsterSystem.OnMeteoriteRedCircleExpand(this, j);
                        }
                        if (PlayerSystem.IsCompleteNoviceGuideStage == false && isShowNoviceGuideRedZonesTip == false)
                        {
                            isShowNoviceGuideRedZonesTip = true;
                            UIManager.ShowPanel<NoviceGuidePanel>();
                        }
                        break;
                    case Define.SkillType.Strike:
                        // Strike targets a random player within Range. InitPlayerStriked runs for
                        // every player before the charge begins.
                        targetPlayer = PlayerSystem.GetWithinRangeRandomPlayer(transform.position, skillReference.Range);
                        if (targetPlayer != null)
                        {
                            targetPosition = targetPlayer.transform.position;
                            isRotateToTargetDirection = true;
                            InitPlayerStriked();
                            SetAnimatorState(Define.MonsterState.Walk);
                        }
                        else
                        {
                            // With no target, the monster stays idle and time is set to
                            // Define.MaxTime instead of turning.
                            isCanCountdown = true;
                            time = Define.MaxTime;
                            SetAnimatorState(Define.MonsterState.Idle);
                        }
                        if (PlayerSystem.IsCompleteNoviceGuideStage == false && isShowNoviceGuideRedZonesTip == false)
                        {
                            isShowNoviceGuideRedZonesTip = true;
                            UIManager.ShowPanel<NoviceGuidePanel>();
                        }
                        break;
                    case Define.SkillType.ThrowStone:
                        // Throw picks any player without a range limit. After turning it walks
                        // into Range, and OnAttack then lands the hit.
                        targetPlayer = PlayerSystem.GetRandomPlayer();
                        if (targetPlayer != null)
                        {
                            targetPosition = targetPlayer.transform.position;
                            isRotateToTargetDirection = true;
                            SetAnimatorState(Define.MonsterState.Walk);
                        }
                        else
                        {
                            isCanCountdown = true;
                            time = Define.MaxTime;
                            SetAnimatorState(Define.MonsterState.Idle);
                        }
                        break;
                    default:
                        break;
                }
            }
            if (isWalk == true)
            {
                PlayWalk();
            }
            if (isPursueTarget == true)
            {
                PlayPursueTarget();
            }

            if (isStrike == true)
            {

                // First strike step after the turn: it places the strike and rectangle markers and
                // starts SetStrikeEffect. isPlayStrikeEffect keeps this setup to one run per
                // strike.
                if (isPlayStrikeEffect == false)
                {
                    isPlayStrikeEffect = true;
                    isStrikeRestore = false;
                    strikeIndex = 0;
                    strike = null;
                    // The strike path is divided into 0.05-unit cells. With a count of 60, (60 +
                    // 1) / 2 is 30 in integer division, so the marker centre lies 30 * 0.05 = 1.5
                    // units ahead.
                    int count = (int)(skillReference.Range / 0.05f);

                    // 以物体坐标作为中心点
                    Vector2 centerPoint = new Vector2(transform.position.x, transform.position.z);
                    // 移动的距离
                    Vector2 position = new Vector2(0, ((count + 1) / 2) * 0.05f);
                    //通过旋转，计算中心点，区别于物体旋转
                    float radian = (360f - transform.localEulerAngles.y) * Mathf.Deg2Rad;
                    // Rotating (0, d) by 360 minus the yaw gives (cx + d·sin yaw, cz + d·cos yaw),
                    // a point d units along the monster's forward direction on the ground.
                    float x = position.x * Mathf.Cos(radian) - position.y * Mathf.Sin(radian) + centerPoint.x;
                    float z = position.y * Mathf.Cos(radian) + position.x * Mathf.Sin(radian) + centerPoint.y;
                    float distance = Vector3.Distance(new Vector3(x, 0, z), transform.position);
                    // The scale is 7.5 divided by the centre's distance from the monster. For a
                    // centre 1.5 units ahead that gives 5, and the marker sits at y 0.04 just
                    // above the ground.
                    float scale = 7.5f / distance;
                    strike = StrikeFactory.Instance.CreateStrike(new Vector3(x, 0.04f, z), transform.localEulerAngles.y, scale);

                    count = (int)(skillReference.Range / 0.05f);

                    // 以物体坐标作为中心点
                    centerPoint = new Vector2(transform.position.x, transform.position.z);
                    // 移动的距离
                    position = new Vector2(0, ((count + 1) / 2) * 0.05f);
                    //通过旋转，计算中心点，区别于物体旋转
                    radian = (360f - transform.localEulerAngles.y) * Mathf.Deg2Rad;
                    x = position.x * Mathf.Cos(radian) - position.y * Mathf.Sin(radian) + centerPoint.x;
                    z = position.y * Mathf.Cos(radian) + position.x * Mathf.Sin(radian) + centerPoint.y;
                    distance = Vector3.Distance(new Vector3(x, 0, z), transform.position);
                    scale = 7.5f / distance;
                    rectangle = RectangleFactory.Instance.CreateRectangle(new Vector3(x, 0.04f, z), transform.localEulerAngles.y, scale);

                    // SetStrikeEffect fills the strike marker one cell per
                    // Define.StrikeEffectIntervalTime. When the fill is complete, it sets
                    // isPlayStrike, which starts the charge below.
                    InvokeRepeating("SetStrikeEffect", 0f, Define.StrikeEffectIntervalTime);
                }

                if (isPlayStrike == true)
                {
                    PlayStrike();
                }
            }

            // isAttack is set only after the turn for ThrowStone. AttackPlayer clears it once the
            // monster is in range.
            if (isAttack == true)
            {
                AttackPlayer();
            }
        }
    }

    #region Update
    /// <summary>
    /// 播放转动到目标方向
    /// </summary>
    private void PlayRotateToTargetDirection()
    {
        // Turns at up to 150 degrees per second toward the locked target point. RotateTowards
        // returns the exact target rotation once it is within one step, so the equality check
        // below does end the turn.
        Quaternion targetRotation = Quaternion.LookRotation(targetPosition - transform.position, Vector3.up);
        transform.rotation = Quaternion.RotateTowards(transform.rotation, targetRotation, Time.deltaTime * 150);

        if (targetRotation.eulerAngles == transform.rotation.eulerAngles)
        {
            isRotateToTargetDirection = false;
            // isRotationRotate marks the turn that follows a finished skill, which only returns to
            // idle. Any other turn starts the chosen skill's movement phase.
            if (isRotationRotate)
            {
                isRotationRotate = false;
                SetAnimatorState(Define.MonsterState.Idle);
            }
            else
            {
                // Stomp and SummonMeteorites need no phase after turning, because their effects
                // come from animation events.
                isCanCountdown = true;
                time = 0;
                switch (skillReference.SkillType)
                {
                    case Define.SkillType.PursueTarget:
                        isPursueTarget = true;
                        SetAnimator(Define.MonsterState.PursueTarget);
                        break;
                    case Define.SkillType.Stomp:
                    case Define.SkillType.SummonMeteorites:
                        break;
                    case Define.SkillType.Strike:
                        isStrike = true;
                        SetAnimator(Define.MonsterState.Idle);
                        break;
                    case Define.SkillType.ThrowStone:
                        isAttack = true;
                        SetAnimator(Define.MonsterState.PursueTarget);
                        break;
                    default:
                        break;
                }
            }
        }
    }

    /// <summary>
    /// 播放走路
    /// </summary>
    private void PlayWalk()
    {
        // Moves toward targetPosition until within the skill radius, then goes idle and clears
        // isWalk.
        if (Vector3.Distance(targetPosition, transform.position) > skillReference.Radius)
        {
            if (monsterState != Define.MonsterState.Walk)
            {
                SetAnimator(Define.MonsterState.Walk);
            }

            transform.LookAt(targetPosition);
            float angle = Mathf.Min(1, (Vector3.Distance(transform.position, targetPosition) / 10)) * 45;
            transform.rotation *= Quaternion.Euler(Mathf.Clamp(-angle, 0, 0), 0, 0);
            float distance = Vector3.Distance(transform.position, targetPosition);
            // The step is SpeedPercent per mille of the reference speed per second, capped at the
            // remaining distance so the monster never passes the target. For example, 500 per
            // mille at speed 4 with a 0.02 s tick moves it 0.04 units.
            transform.Translate(Vector3.forward * Mathf.Min(((float)skillReference.SpeedPercent / 1000) * monsterReference.Speed * Time.deltaTime, distance));
        }
        else
        {
            SetAnimator(Define.MonsterState.Idle);
            isWalk = false;
            isCanCountdown = true;
        }
    }

    /// <summary>
    /// 播放追逐目标
    /// </summary>
    private void PlayPursueTarget()
    {
        // Same movement as PlayWalk, but using the PursueTarget animation. It stops within the
        // skill radius and clears isPursueTarget.
        if (Vector3.Distance(targetPosition, transform.position) > skillReference.Radius)
        {
            if (monsterState != Define.MonsterState.PursueTarget)
            {
                SetAnimator(Define.MonsterState.PursueTarget);
            }
            transform.LookAt(targetPosition);
            float angle = Mathf.Min(1, (Vector3.Distance(transform.position, targetPosition) / 10)) * 45;
            transform.rotation *= Quaternion.Euler(Mathf.Clamp(-angle, 0, 0), 0, 0);
            float distance = Vector3.Distance(transform.position, targetPosition);
            transform.Translate(Vector3.forward * Mathf.Min(((float)skillReference.SpeedPercent / 1000) * monsterReference.Speed * Time.deltaTime, distance));
        }
        else
        {
            SetAnimator(Define.MonsterState.Idle);
            isPursueTarget = false;
            isCanCountdown = true;
        }
    }

    /// <summary>
    /// 播放释放技能
    /// </summary>
    private void PlayStrike()
    {
        // The charge runs until the monster is within 0.05 units of the strike end point that
        // SetStrikeEffect set.
        if (Vector3.Distance(targetPosition, transform.position) >= 0.05f)
        {
            if (monsterState != Define.MonsterState.Strike)
            {
                SetAnimator(Define.MonsterState.Strike);
            }

            transform.LookAt(targetPosition);
            float angle = Mathf.Min(1, (Vector3.Distance(transform.position, targetPosition) / 10)) * 45;
            transform.rotation *= Quaternion.Euler(Mathf.Clamp(-angle, 0, 0), 0, 0);
            float distance = Vector3.Distance(transform.position, targetPosition);
            transform.Translate(Vector3.forward * Mathf.Min(((float)skillReference.SpeedPercent / 1000) * monsterReference.Speed * Time.deltaTime, distance));
            // The markers are returned once, on the first charge step. isStrikeRestore stays true
            // until the next strike setup clears it.
            if (isStrikeRestore == false)
            {
                isStrikeRestore = true;
                rectangle.CheckRestore();
                if (strike != null)
                {
                    strike.CheckRestore();
                }
            }

            // Damage is checked on every step of the charge, so a player who stays within Radius
            // is reported again each tick.
            CheckPlayersStriked();
        }
        else
        {
            // Ends the strike: it clears all strike flags, resets the skill timer, and turns back
            // toward the player as a post-skill turn.
            SetAnimator(Define.MonsterState.Idle);
            targetPosition = transform.position;
            isStrike = false;
            isPlayStrikeEffect = false;
            isPlayStrike = false;
            isCanCountdown = true;
            time = 0;
            ToIsRotateToTargetDirection();
        }
    }


    /// <summary>
    /// 转向目标位置
    /// </summary>
    private void ToIsRotateToTargetDirection()
    {
        // Shared by the end of Stomp, the end of SummonMeteorites and the end of Strike. It aims
        // at Player.Instance, not at the skill's target, and marks the turn as post-skill so it
        // ends in Idle.
        SetAnimatorState(Define.MonsterState.Walk);
        targetPosition = Player.Instance.transform.position;
        isRotateToTargetDirection = true;
        isRotationRotate = true;
    }

    /// <summary>
    /// 走到攻击范围内后攻击目标玩家
    /// </summary>
    private void AttackPlayer()
    {
        // Closes in on the position locked at skill selection, not on the player's current
        // position, until within Range.
        if (Vector3.Distance(targetPosition, transform.position) >= skillReference.Range)
        {
            if (monsterState != Define.MonsterState.Walk)
            {
                SetAnimator(Define.MonsterState.Walk);
            }

            transform.LookAt(targetPosition);
            float angle = Mathf.Min(1, (Vector3.Distance(transform.position, targetPosition) / 10)) * 45;
            transform.rotation *= Quaternion.Euler(Mathf.Clamp(-angle, 0, 0), 0, 0);
            float distance = Vector3.Distance(transform.position, targetPosition);
            transform.Translate(Vector3.forward * Mathf.Min(((float)skillReference.SpeedPercent / 1000) * monsterReference.Speed * Time.deltaTime, distance));
        }
        else if (targetPlayer != null && targetPlayer.currentHp > 0)
        {
            // The Attack animation's OnAttack event checks range and angle again at 40% of the
            // clip. If the target is dead, the monster idles and keeps isAttack set.
            SetAnimator(Define.MonsterState.Attack);
            isAttack = false;
            isCanCountdown = true;
        }
        else
        {
            SetAnimator(Define.MonsterState.Idle);
        }
    }
    #endregion 死亡后消失
    /// <summary>
    /// Scheduled 1 s after death for the small type. It sinks to y -2.5 over 1 s, and the tween's
    /// completion sets Restore.
    /// </summary>
    private void Disappear()
    {
        transform.DOMove(new Vector3(transform.position.x, -2.5f, transform.position.z), 1f).OnComplete(() =>
        {
            Restore = true;
        });
    }
    /// <summary>
    /// 死亡后变透明
    /// </summary>
    private void Transparent()
    {

        // Switches every body material and the tongue to Fade mode, then tweens alpha to 0 over
        // 0.5 s. Init undoes this for the small type.
        for (int i = 0; i < skinnedMeshRenderer.materials.Length; i++)
        {
            Material material = skinnedMeshRenderer.materials[i];
            Global.SetMaterialRenderingMode(material, Define.RenderingMode.Fade);
            material.DOColor(new Color(material.color.r, material.color.g, material.color.b, 0), 0.5f);
        }
        Global.SetMaterialRenderingMode(tongue, Define.RenderingMode.Fade);
        tongue.DOColor(new Color(tongue.color.r, tongue.color.g, tongue.color.b, 0), 0.5f);
    }
    /// <summary>
    /// 生成陨石
    /// </summary>
    private void CreateMeteorites()
    {
        // Spawns one meteorite per stored position, 2 units along X and 4 units above it. It
        // passes the slot index and this monster so the landing event can find the matching circle
        // and position.
        for (int i = 0; i < meteoritesPosition.Count; i++)
        {
            Vector3 item = meteoritesPosition[i];
            MeteoriteFactory.Instance.CreateMeteorite(new Vector3(item.x + 2, item.y + 4, item.z), item, i, this);
        }
    }
    /// <summary>
    /// Checked through IAutoRestoreChecker. The private setter means only this class changes it:
    /// Init clears it and the Disappear tween sets it.
    /// </summary>
    public bool Restore { get; private set; }

    #region 动画状态管理
    /// <summary>
    /// 设置动画状态
    /// </summary>
    /// <param name="monsterState">状态</param>
    private void SetAnimator(Define.MonsterState monsterState)
    {
        // Records the state before triggering. The monsterState checks in the movement methods
        // rely on this, while SetAnimatorState alone only fires the trigger.
        this.monsterState = monsterState;
        SetAnimatorState(monsterState);
    }


    /// <summary>
    /// 设置动画状态
    /// </summary>
    /// <param name="monsterState">状态</param>
    private void SetAnimatorState(Define.MonsterState monsterState)
    {
        // Clears every trigger first so a trigger that has not been consumed cannot fire a second
        // transition after this one.
        ResetTrigger();
        switch (monsterState)
        {
            case Define.MonsterState.Idle:
                animator.SetTrigger("IsIdle");
                break;
            case Define.MonsterState.Walk:
                animator.SetTrigger("IsWalk");
                break;
            case Define.MonsterState.PursueTarget:
                animator.SetTrigger("IsPursueTarget");
                break;
            case Define.MonsterState.Stomp:
                animator.SetTrigger("IsStomp");
                break;
            case Define.MonsterState.SummonMeteorites:
                animator.SetTrigger("IsSummonMeteorites");
                break;
            case Define.MonsterState.Strike:
                animator.SetTrigger("IsStrike");
                break;
            case Define.MonsterState.Death:
                animator.SetTrigger("IsDeath");
                break;
            case Define.MonsterState.Attack:
                animator.SetTrigger("IsAttack");
                break;
            case Define.MonsterState.Backward:
                animator.SetTrigger("IsBackward");
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 重置动画状态
    /// </summary>
    private void ResetTrigger()
    {
        // Must list every trigger that SetAnimatorState can set. A trigger added there but not
        // here would stay set.
        animator.ResetTrigger("IsWalk");
        animator.ResetTrigger("IsIdle");
        animator.ResetTrigger("IsPursueTarget");
        animator.ResetTrigger("IsStomp");
        animator.ResetTrigger("IsSummonMeteorites");
        animator.ResetTrigger("IsStrike");
        animator.ResetTrigger("IsDeath");
        animator.ResetTrigger("IsAttack");
        animator.ResetTrigger("IsBackward");
    }
    #endregion

    #region 动画事件

    /// <summary>
    /// 震地动画播放震地效果事件
    /// </summary>
    private void OnStomp()
    {
        // The stomp effect uses diameter Radius * 2. Only the boss shakes the camera.
        StompFactory.Instance.CreateStomp(transform.position, skillReference.Radius * 2);
        if (monsterReference.MonsterType == Define.MonsterType.Dinosaur)
        {
            PlayerSystem.OnShakeCamera();
        }

        // Damage is centred on the monster's position at the moment of the event, not where it
        // stood when the skill was chosen.
        AttackPlayers(transform.position);
        ToIsRotateToTargetDirection();
    }

    /// <summary>
    /// 攻击玩家
    /// </summary>
    /// <param name="position"></param>
    private void AttackPlayers(Vector3 position)
    {
        // Hits every player strictly closer than Radius. Damage is Attack times AttackPercent per
        // mille, truncated: Attack 200 at 1500 gives 300.
        for (int i = 0; i < PlayerSystem.Players.Count; i++)
        {
            BasePlayer playerItem = PlayerSystem.Players[i];
            if (Vector3.Distance(position, playerItem.transform.position) < skillReference.Radius)
            {
                int attack = (int)(monsterReference.Attack * ((float)skillReference.AttackPercent / 1000));
                PlayerSystem.OnPlayerAttacked(playerItem, skillReference, attack);
            }
        }
    }

    /// <summary>
    /// 召唤陨石动画生成陨石事件
    /// </summary>
    private void OnSummonMeteorites()
    {
        // Animation event at 80% of the SummonMeteorites clip, the same moment the red circles
        // finish expanding.
        CreateMeteorites();
    }

    /// <summary>
    /// Animation event at 40% of the Attack clip, used by ThrowStone. The hit lands only if the
    /// locked position is within Range and the live target is in front, with a positive dot product
    /// and an angle within Define.MonsterAttackAngle.
    /// </summary>
    private void OnAttack()
    {
        if (targetPlayer != null)
        {
            float dis = Vector3.Distance(transform.position, targetPosition);
            Vector3 targetDir = (targetPlayer.transform.position - transform.position);
            // 计算targetDir和forward的夹角
            float dot = Vector3.Dot(transform.forward, targetDir);
            // 这里返回的是角度值
            float angle = Vector3.Angle(transform.forward, targetDir);
            if (dis <= skillReference.Range && dot > 0 && angle <= Define.MonsterAttackAngle)
            {
                int attack = (int)(monsterReference.Attack * ((float)skillReference.AttackPercent / 1000));
                PlayerSystem.OnPlayerAttacked(targetPlayer, skillReference, attack);
            }
        }
    }

    /// <summary>
    /// 检查玩家是否被灼烧到
    /// </summary>
    private void CheckPlayersStriked()
    {
        // Uses Radius, not Range, around the monster's current position, and applies the same
        // per-mille damage as AttackPlayers through the strike report.
        for (int i = 0; i < PlayerSystem.Players.Count; i++)
        {
            BasePlayer playerItem = PlayerSystem.Players[i];
            if (Vector3.Distance(transform.position, playerItem.transform.position) <= skillReference.Radius)
            {
                int attack = (int)(monsterReference.Attack * ((float)skillReference.AttackPercent / 1000));
                PlayerSystem.OnPlayerStriked(PlayerSystem.Players[i], skillReference, attack);
            }
        }
    }


    private void InitPlayerStriked()
    {
        // Called once per strike, before the turn, for each player in PlayerSystem.Players.
        for (int i = 0; i < PlayerSystem.Players.Count; i++)
        {
            PlayerSystem.OnInitPlayerStriked(PlayerSystem.Players[i]);
        }
    }
    #endregion

    /// <summary>
    /// 灼烧效果
    /// </summary>
    private void SetStrikeEffect()
    {
        // Each call fills one more cell. The fill ratio is strikeIndex over count, so with count
        // 60 the marker is half full after 30 calls.
        int count = (int)(skillReference.Range / 0.05f);
        strikeIndex = strikeIndex + 1;
        if (strike != null)
        {
            strike.SetFill((float)strikeIndex / (float)count);
        }
        // When the fill completes, the charge target is set (strikeIndex + 1) * 0.05 units ahead
        // along the current facing, one cell past the marked length. The repeating invoke is then
        // stopped.
        if (strikeIndex >= count)
        {
            isPlayStrike = true;

            // 以物体坐标作为中心点
            Vector2 centerPoint = new Vector2(transform.position.x, transform.position.z);
            // 移动的距离
            Vector2 position = new Vector2(0, (strikeIndex + 1) * 0.05f);
            //通过旋转，计算中心点，区别于物体旋转
            float radian = (360f - transform.localEulerAngles.y) * Mathf.Deg2Rad;
            float x = position.x * Mathf.Cos(radian) - position.y * Mathf.Sin(radian) + centerPoint.x;
            float z = position.y * Mathf.Cos(radian) + position.x * Mathf.Sin(radian) + centerPoint.y;
            targetPosition = new Vector3(x, 0, z);
            SetAnimator(Define.MonsterState.Strike);
            CancelInvoke("SetStrikeEffect");
        }
    }
}
