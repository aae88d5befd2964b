/*
 * Drives one golem, either the boss Golem or a SmallGolem, as a state machine stepped in
 * FixedUpdate over flags such as isRandomSkill, isCanCountdown, isAttack and isThrowStone. Init
 * sets HP, spawn point and a first skill. Whenever the skill countdown lapses, FixedUpdate draws a
 * random skill for the current HP percentage, turns toward the target, then chases, attacks,
 * stomps or throws stones. Animation events added once to the shared GolemAnimationClips call back
 * into OnStomp, OnThrowStones, OnAttack, SkillEndToIdel and ToIsRotateToTargetDirection at set
 * points of each clip. Damage arrives through static MonsterSystem events that each golem filters
 * by checking monster == this.
 */
using Com.ObjectPool.Pool;
using DG.Tweening;
using ServerBase.Config;
using System.Collections;
using UnityEngine;
using static Define;

public class Golem : BaseMonster, IAutoRestoreChecker
{
    /// <summary>
    /// Stays false from Init until the sinking tween of a dead SmallGolem finishes in Disappear; a
    /// boss Golem never sets it true in this class.
    /// </summary>
    public bool Restore { get; private set; }

    /// <summary>
    /// Set by a hit on a living SmallGolem and consumed by the next FixedUpdate, which knocks it
    /// back along direction.
    /// </summary>
    private bool isAttacked;
    /// <summary>
    /// Forward vector of the player who last hit a SmallGolem; FixedUpdate doubles it to get the
    /// knock-back offset.
    /// </summary>
    private Vector3 direction;
    private SkinnedMeshRenderer skinnedMeshRenderer;
    private Transform rightHand;
    /// <summary>
    /// Original _Color of each material, read in OnAwake so ChangeMeshColor can put them back after
    /// the white hit flash; indexes match skinnedMeshRenderer.materials.
    /// </summary>
    private Color[] colors;
    /// <summary>
    /// Marks a turn started by ToIsRotateToTargetDirection; when that turn completes,
    /// PlayRotateToTargetDirection returns to Idle instead of starting the skill's next phase.
    /// </summary>
    private bool isRotationRotate;
    /// <summary>
    /// Runs from the event at the end of the Attack clip; it changes only the animator trigger and
    /// leaves monsterState as the last SetAnimator call set it.
    /// </summary>
    private void SkillEndToIdel()
    {
        SetAnimatorState(Define.MonsterState.Idle);
    }
    protected override void OnAwake()
    {
        base.OnAwake();
        rightHand = transform.Find("Hips/Spine/Upper_Arm_R/Lower_Arm_R/Hand_R/Index_Proximal_R");
        animator = GetComponent<Animator>();
        // GolemAnimationClips is static and shared by every golem, and AddEvent changes the clips
        // themselves, so events are added only by the first golem to wake; doing it for every
        // golem would stack duplicate events on the same clips.
        if (MonsterSystem.GolemAnimationClips == null || MonsterSystem.GolemAnimationClips.Length == 0)
        {
            MonsterSystem.GolemAnimationClips = animator.runtimeAnimatorController.animationClips;
            for (int i = 0; i < MonsterSystem.GolemAnimationClips.Length; i++)
            {
                AnimationClip animationClip = MonsterSystem.GolemAnimationClips[i];
                switch (animationClip.name)
                {
                    case "Stomp":
                        // Events fire at 60% of the clip length: for a 2-second Stomp clip,
                        // OnStomp runs at 1.2 s.
                        AddAnimationEvent(animationClip.name, "OnStomp", animationClip.length * 0.6f);
                        break;
                    case "ThrowStone":
                        stonesRedCircleTime = animationClip.length * 0.6f;
                        AddAnimationEvent(animationClip.name, "OnThrowStones", stonesRedCircleTime);
                        break;
                    case "Attack":
                        AddAnimationEvent(animationClip.name, "OnAttack", animationClip.length * 0.6f);
                        AddAnimationEvent(animationClip.name, "SkillEndToIdel", animationClip.length);
                        // If monsterReference is null at this point, the ?. makes the comparison
                        // false and the event is skipped. Since the clips are shared, whether all
                        // golems get this event depends on the first golem to wake.
                        if (monsterReference?.MonsterType == MonsterType.Golem)
                        {
                            AddAnimationEvent(animationClip.name, "ToIsRotateToTargetDirection", animationClip.length);
                        }
                        break;
                }
            }
        }

        // Runs for every golem, including those that skipped the block above, so each instance
        // gets its own stonesRedCircleTime.
        for (int i = 0; i < MonsterSystem.GolemAnimationClips.Length; i++)
        {
            AnimationClip animationClip = MonsterSystem.GolemAnimationClips[i];
            switch (animationClip.name)
            {
                case "ThrowStone":
                    stonesRedCircleTime = animationClip.length * 0.6f;
                    break;
            }
        }

        // Renderer.materials returns this renderer's own material instances, so the colour changes
        // in this class affect only this golem.
        skinnedMeshRenderer = transform.Find("RockGolemMesh2").GetComponent<SkinnedMeshRenderer>();
        colors = new Color[skinnedMeshRenderer.materials.Length];
        for (int i = 0; i < skinnedMeshRenderer.materials.Length; i++)
        {
            Material material = skinnedMeshRenderer.materials[i];
            colors[i] = material.GetColor("_Color");
        }
    }


    /// <summary>
    /// Adds the event to the first shared clip whose name matches clipName, then rebinds this
    /// golem's animator; with no matching clip only the rebind happens.
    /// </summary>
    private void AddAnimationEvent(string clipName, string eventFunctionName, float time)
    {
        for (int i = 0; i < MonsterSystem.GolemAnimationClips.Length; i++)
        {
            if (MonsterSystem.GolemAnimationClips[i].name == clipName)
            {
                AnimationEvent animationEvent = new AnimationEvent();
                animationEvent.functionName = eventFunctionName;
                animationEvent.time = time;
                MonsterSystem.GolemAnimationClips[i].AddEvent(animationEvent);
                break;
            }
        }
        animator.Rebind();
    }

    protected override void OnRegEvent()
    {
        // Every golem subscribes to the same static events and gets every call, so each handler
        // first checks monster == this.
        MonsterSystem.EventAttackPlayer += MonsterSystem_EventAttackPlayer;
        MonsterSystem.EventStoneRedCircleExpand += MonsterSystem_EventStoneRedCircleExpand;
        MonsterSystem.EventAttacked += MonsterSystem_EventAttacked;
        MonsterSystem.EventSkillAttacked += MonsterSystem_EventSkillAttacked;
    }

    protected override void OnUnregEvent()
    {
        // Must remove the same four handlers added in OnRegEvent, or this instance's handlers
        // would stay on the static events.
        MonsterSystem.EventAttackPlayer -= MonsterSystem_EventAttackPlayer;
        MonsterSystem.EventStoneRedCircleExpand -= MonsterSystem_EventStoneRedCircleExpand;
        MonsterSystem.EventAttacked -= MonsterSystem_EventAttacked;
        MonsterSystem.EventSkillAttacked -= MonsterSystem_EventSkillAttacked;
    }

    /// <summary>
    /// Stone impact at index: ends that stone's red circle and damages players near the stored
    /// strike point. An index outside the current list is ignored.
    /// </summary>
    private void MonsterSystem_EventAttackPlayer(BaseMonster monster, int skillType, int index)
    {
        if (monster == this && stoneRedCircles != null)
        {
            if (index < stoneRedCircles.Count)
            {
                stoneRedCircles[index].CheckRestore();
                AttackPlayers(stonesPosition[index]);
            }
        }
    }

    /// <summary>
    /// Expands the circle over stonesRedCircleTime, which is 60% of the ThrowStone clip, the same
    /// point at which OnThrowStones launches the stones.
    /// </summary>
    private void MonsterSystem_EventStoneRedCircleExpand(BaseMonster monster, int index)
    {
        if (monster == this && stoneRedCircles != null)
        {
            if (index < stoneRedCircles.Count)
                stoneRedCircles[index].RedCircleExpand(stonesRedCircleTime);
        }
    }

    /// <summary>
    /// Handles a normal hit. Damage is subtracted after any artifact boost and HP is clamped at 0;
    /// the death sequence itself runs in FixedUpdate once it sees currentHp &lt;= 0.
    /// </summary>
    private void MonsterSystem_EventAttacked(BaseMonster monster, BasePlayer player, int attack, Vector3 position, Define.BloodType bloodType)
    {
        if (monster == this)
        {
            this.player = player;
            // A hit on a living SmallGolem interrupts it: the animator goes to Idle and the next
            // FixedUpdate applies the knock-back.
            if (monster.monsterReference.MonsterType == MonsterType.SmallGolem)
            {
                if (isPlayedDead == false)
                {
                    isAttacked = true;
                    direction = player.transform.forward;
                    SetAnimator(Define.MonsterState.Idle);
                }
            }
            // Only hits from a player of type Player show a damage number, pull the camera and get
            // the artifact boost; other attackers deal their attack unchanged.
            if (player.playerReference.PlayerType == PlayerType.Player)
            {
                int bloodAttack = attack;
                // While an artifact is active, bloodAttack is the number shown and attack is what is
                // taken off HP. With Monster_HP on and attack 100, it shows 600 and removes 600
                // from a normal golem or 200 from a boss. Otherwise both are 1000.
                if (PlayerSystem.ArtifactTime > 0)
                {
                    if (MonsterSystem.Monster_HP)
                    {
                        bloodAttack = attack * 6;
                        if (monster.monsterReference.MonsterType == MonsterType.SmallGolem)
                        {
                            attack *= 6;
                        }
                        else
                        {
                            attack *= 2;
                        }
                    }
                    else
                    {
                        attack *= 10;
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
            BleedFactory.Instance.CreateBleed(position);
            // Only the boss refreshes the boss HP display.
            if (monster.monsterReference.MonsterType == MonsterType.Golem)
                MonsterSystem.OnRefreshBossHp(monster.monsterReference, currentHp, hp);
            // A SmallGolem at 0 HP after a player's hit counts toward the kill mission.
            if (monster.monsterReference.MonsterType == MonsterType.SmallGolem && player.playerReference.PlayerType == PlayerType.Player)
            {
                if (currentHp <= 0)
                    PlayerSystem.SetDailyMission((int)DailyMissionType.Kill5Monsters);
            }

            StartCoroutine(ChangeMeshColor());
        }
    }

    /// <summary>
    /// Skill hits follow the same damage, blood and mission rules as MonsterSystem_EventAttacked,
    /// but cause no SmallGolem knock-back and place the bleed effect 3 units above the golem's
    /// origin instead of at a hit point.
    /// </summary>
    private void MonsterSystem_EventSkillAttacked(BaseMonster monster, BasePlayer player, int attack, Define.BloodType bloodType)
    {
        if (monster == this)
        {
            this.player = player;
            if (player.playerReference.PlayerType == PlayerType.Player)
            {
                int bloodAttack = attack;
                if (PlayerSystem.ArtifactTime > 0)
                {
                    if (MonsterSystem.Monster_HP)
                    {
                        bloodAttack = attack * 6;
                        if (monster.monsterReference.MonsterType == MonsterType.SmallGolem)
                        {
                            attack *= 6;
                        }
                        else
                        {
                            attack *= 2;
                        }
                    }
                    else
                    {
                        attack *= 10;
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
            BleedFactory.Instance.CreateBleed(new Vector3(transform.position.x, transform.position.y + 3f, transform.position.z));
            if (monsterReference.MonsterType == MonsterType.Golem)
                MonsterSystem.OnRefreshBossHp(monster.monsterReference, currentHp, hp);
            if (monster.monsterReference.MonsterType == MonsterType.SmallGolem && player.playerReference.PlayerType == PlayerType.Player)
            {
                if (currentHp <= 0)
                    PlayerSystem.SetDailyMission((int)DailyMissionType.Kill5Monsters);
            }

            StartCoroutine(ChangeMeshColor());
        }
    }

    /// <summary>
    /// Flashes every material white for MonsterAttcdedColorTime seconds, then restores the colours
    /// saved in OnAwake.
    /// </summary>
    private IEnumerator ChangeMeshColor()
    {
        for (int i = 0; i < skinnedMeshRenderer.materials.Length; i++)
        {
            skinnedMeshRenderer.materials[i].SetColor("_Color", Color.white);
        }
        yield return new WaitForSeconds(Define.MonsterAttcdedColorTime);

        for (int i = 0; i < skinnedMeshRenderer.materials.Length; i++)
        {
            skinnedMeshRenderer.materials[i].SetColor("_Color", colors[i]);
        }
    }

    /// <summary>
    /// Must run after OnAwake, since the SmallGolem branch uses skinnedMeshRenderer; GolemFactory
    /// calls it each time it hands out a pooled golem.
    /// </summary>
    public void Init(MonsterReference reference)
    {
        monsterReference = reference;

        // A player-side normal-monster HP setting, when enabled and positive, replaces the
        // reference HP for both kinds of golem.
        if (PlayerSystem.IsPlayerConfig && PlayerSystem.IsNormalMonsterHpConfig && PlayerSystem.NormalMonsterHpConfig > 0)
        {
            currentHp = PlayerSystem.NormalMonsterHpConfig;
            hp = PlayerSystem.NormalMonsterHpConfig;
        }
        else
        {
            currentHp = reference.Hp;
            hp = reference.Hp;
        }

        switch (monsterReference.MonsterType)
        {
            // A reused SmallGolem was faded out by Transparent when it died, so its materials go
            // back to opaque with full alpha.
            case MonsterType.SmallGolem:
                for (int i = 0; i < skinnedMeshRenderer.materials.Length; i++)
                {
                    Material material = skinnedMeshRenderer.materials[i];
                    Global.SetMaterialRenderingMode(material, Define.RenderingMode.Opaque);
                    material.color = new Color(material.color.r, material.color.g, material.color.b, 1f);
                }
                break;
        }

        // The skill list depends on HP percentage; here currentHp equals hp, so the 100% list is
        // requested.
        monsterSkillList = GlobalConfig.GetMonsterSkillListByID(reference.ID, currentHp / (float)hp * 100);
        name = $"{ reference.Model}{ reference.ID}";

        // Outside WaveControl 5 the spawn point is a random entry of _waveControlRange, whose
        // Vector2 holds x and z; in WaveControl 5 it comes from the reference's X and Z. y is 0 in
        // both.
        if (PlayerSystem.WaveControl != 5)
        {
            int index = UnityEngine.Random.Range(0, GameManager.Instance._waveControlRange.Count);
            Vector2 pos = GameManager.Instance._waveControlRange[index];
            transform.position = new Vector3(pos.x, 0f, pos.y);
        }
        else
        {
            transform.position = new Vector3(reference.X, 0f, reference.Z);
        }
        RefreshMonsterFactory.Instance.CreateRefreshMonster(transform.position);
        // Gives skillReference a value before the first FixedUpdate reads SkillTimeCycle.
        skillReference = GlobalConfig.GetSkillReference(monsterSkillList[0].SkillID);
        monsterState = Define.MonsterState.Idle;
        // isStartGame gates FixedUpdate, so no behaviour runs before Init.
        isStartGame = true;
        isPlayedDead = false;
        Restore = false;
    }

    /// <summary>
    /// Inside FixedUpdate, Time.deltaTime returns the fixed step, so time and all movement advance
    /// per physics step. Per step the order is knock-back, death, countdown, turning, skill draw,
    /// then the active phase.
    /// </summary>
    public void FixedUpdate()
    {
        if (!isStartGame)
            return;

        time += Time.deltaTime;
        // Clears any x and z rotation each step, keeping only the heading.
        transform.localEulerAngles = new Vector3(0f, transform.localEulerAngles.y, 0f);
        if (player != null && player.playerReference.PlayerType == PlayerType.Player)
        {
            if (monsterReference.MonsterType == MonsterType.SmallGolem)
            {
                // Knock-back: direction is doubled, so a player facing (0,0,1) pushes the golem 2
                // units along z over MonsterRepelTime; returning skips the rest of this step.
                if (isAttacked)
                {
                    isAttacked = false;
                    SetAnimatorState(Define.MonsterState.Idle);
                    direction *= 2;
                    Vector3 a = new Vector3(transform.position.x + direction.x, transform.position.y, transform.position.z + direction.z);
                    transform.DOMove(a, Define.MonsterRepelTime);
                    return;
                }
            }
        }

        if (currentHp <= 0)
        {
            // isPlayedDead makes the death steps run once; returning below every step keeps a dead
            // golem from choosing skills.
            if (!isPlayedDead)
            {
                isPlayedDead = true;
                if (monsterState != Define.MonsterState.Death)
                    SetAnimator(Define.MonsterState.Death);
                for (int i = 0; i < stoneRedCircles.Count; i++)
                {
                    stoneRedCircles[i].CheckRestore();
                }
                // Written by every dying golem, small ones included, so it holds the position of
                // the last golem to die.
                MonsterSystem.BossDeadPosition = transform.position;
                MonsterSystem.Monsters.Remove(this);
                // A SmallGolem fades from 0.5 s and starts sinking at 1 s; the sink takes another
                // second before Restore turns true.
                switch (monsterReference.MonsterType)
                {
                    case MonsterType.SmallGolem:
                        Invoke("Disappear", 1f);
                        Invoke("Transparent", 0.5f);
                        break;
                    case MonsterType.Golem:
                        AudioManager.GetInstance().SoundPlay("DinosaurDeath", false);
                        break;
                }
            }
            return;
        }

        // While a skill phase runs or waits, time counts up to SkillTimeCycle; reaching it clears
        // isRandomSkill so a new skill is drawn below in the same step. Setting time to MaxTime
        // when a skill can't start makes this trigger on the next step whenever MaxTime is at
        // least SkillTimeCycle.
        if (isCanCountdown)
        {
            if (time >= skillReference.SkillTimeCycle)
            {
                isRandomSkill = false;
                time = 0;
            }
        }

        if (isRotateToTargetDirection)
            PlayRotateToTargetDirection();

        if (!isRandomSkill)
        {
            if (currentHp > 0)
            {
                isRandomSkill = true;
                isCanCountdown = false;
                time = 0;
                // At 450 of 1000 HP, for example, the list is requested for 45%.
                monsterSkillList = GlobalConfig.GetMonsterSkillListByID(monsterReference.ID, (float)currentHp / (float)hp * 100);
                int index = UnityEngine.Random.Range(0, monsterSkillList.Count);
                monsterSkillReference = monsterSkillList[index];
                skillReference = GlobalConfig.GetSkillReference(monsterSkillReference.SkillID);
                bool isExecution = true;
                targetPlayer = null;
                // A stomp needs the nearest player within Radius plus the collider radius times
                // the x scale: Radius 3, collider radius 1 and scale 2 give a reach of 5. Out of
                // reach, this step starts no skill.
                if (skillReference.SkillType == SkillType.Stomp)
                {
                    targetPlayer = PlayerSystem.GetMinRangePlayer(transform.position);
                    if (Vector3.Distance(targetPlayer.transform.position, transform.position) > (skillReference.Radius + GetComponent<SphereCollider>().radius * transform.localScale.x))
                        isExecution = false;
                }

                if (!isExecution)
                    return;

                switch (skillReference.SkillType)
                {
                    // Attack, PursueTarget and ThrowStone first turn toward the target with a Walk
                    // trigger; PlayRotateToTargetDirection starts the skill's own phase once the
                    // turn completes.
                    case SkillType.Attack:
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
                            time = MaxTime;
                            SetAnimatorState(Define.MonsterState.Idle);
                        }
                        break;
                    case SkillType.PursueTarget:
                        targetPlayer = PlayerSystem.GetPlayer();
                        targetPosition = targetPlayer.transform.position;
                        isRotateToTargetDirection = true;
                        SetAnimatorState(Define.MonsterState.Walk);
                        break;
                    // Stomp needs no turn: it shows a red circle of diameter 2 × Radius, plays the
                    // clip and hops 0.5 units up and back down over 1 s; damage comes from OnStomp
                    // at 60% of the clip.
                    case SkillType.Stomp:
                        isCanCountdown = true;
                        StompRedCircleFactory.Instance.CreateStompRedCircle(transform.position, skillReference.Radius * 2f);
                        AudioManager.GetInstance().SoundPlay("DinosaurRoar", false);
                        SetAnimator(Define.MonsterState.Stomp);
                        float currentY = transform.position.y;
                        transform.DOMove(new Vector3(transform.position.x, currentY + 0.5f, transform.position.z), 0.5f).OnComplete(() =>
                        {
                            transform.DOMove(new Vector3(transform.position.x, currentY, transform.position.z), 0.5f);
                        });
                        break;
                    case SkillType.ThrowStone:
                        // ThrowStone always targets PlayerSystem.Player and is used only within
                        // skillReference.Range of it.
                        targetPlayer = PlayerSystem.Player;
                        if (Vector3.Distance(transform.position, PlayerSystem.Player.transform.position) < skillReference.Range)
                        {
                            targetPosition = targetPlayer.transform.position;
                            isRotateToTargetDirection = true;
                            SetAnimatorState(Define.MonsterState.Walk);
                        }
                        else
                        {
                            isCanCountdown = true;
                            time = MaxTime;
                            SetAnimatorState(Define.MonsterState.Idle);
                        }
                        break;
                }
            }
        }
        // The phase flags below stay set until their method finishes its phase, so a phase
        // continues over many steps.
        if (isWalk)
        {
            PlayWalk();
        }
        if (isPursueTarget)
        {
            PlayPursueTarget();
        }
        if (isAttack)
        {
            AttackPlayer();
        }
        if (isThrowStone)
        {
            ThrowStone();
        }
    }

    /// <summary>
    /// Turns on the horizontal plane at 150 degrees per second: with a 0.02 s step that is 3
    /// degrees, so a 90-degree turn takes 30 steps. Vector3 == compares approximately, so the turn
    /// ends once the rotation reaches the target within a tiny margin.
    /// </summary>
    private void PlayRotateToTargetDirection()
    {
        Vector3 endPosition = new Vector3(targetPosition.x, 0, targetPosition.z);
        Vector3 startPosition = new Vector3(transform.position.x, 0, transform.position.z);
        Quaternion targetRotation = Quaternion.LookRotation(endPosition - startPosition, Vector3.up);
        transform.rotation = Quaternion.RotateTowards(transform.rotation, targetRotation, Time.deltaTime * 150f);
        if (targetRotation.eulerAngles == transform.rotation.eulerAngles)
        {
            isRotateToTargetDirection = false;
            if (isRotationRotate)
            {
                isRotationRotate = false;
                SetAnimatorState(Define.MonsterState.Idle);
                return;
            }
            // Restarts the countdown to the next skill while the chosen phase plays.
            isCanCountdown = true;
            time = 0f;
            switch (skillReference.SkillType)
            {
                case SkillType.PursueTarget:
                    isPursueTarget = true;
                    SetAnimator(Define.MonsterState.Walk);
                    break;
                case SkillType.Attack:
                    isAttack = true;
                    SetAnimator(Define.MonsterState.Walk);
                    break;
                case SkillType.ThrowStone:
                    isThrowStone = true;
                    SetAnimator(Define.MonsterState.ThrowStone);
                    break;
            }
        }
    }

    /// <summary>
    /// Moves on the xz plane toward targetPosition until within skillReference.Radius, then idles
    /// and re-enables the countdown. Step length is SpeedPercent / 1000 × Speed × deltaTime, capped
    /// by the remaining distance: SpeedPercent 500 and Speed 4 give 2 units per second.
    /// </summary>
    private void PlayWalk()
    {
        Vector3 endPosition = new Vector3(targetPosition.x, 0, targetPosition.z);
        Vector3 startPosition = new Vector3(transform.position.x, 0, transform.position.z);
        if (Vector3.Distance(endPosition, startPosition) > skillReference.Radius)
        {
            if (monsterState != Define.MonsterState.Walk)
            {
                SetAnimator(Define.MonsterState.Walk);
            }
            // head to face chase towards target
            transform.LookAt(endPosition);
            float headTilt = Mathf.Min(1, Vector3.Distance(startPosition, endPosition) / 10) * 45;
            transform.rotation = transform.rotation * Quaternion.Euler(Mathf.Clamp(-headTilt, 0, 0), 0, 0);
            float distance = Vector3.Distance(startPosition, endPosition);
            transform.Translate(Vector3.forward * Mathf.Min(skillReference.SpeedPercent / 1000f * monsterReference.Speed * Time.deltaTime, distance));
        }
        else
        {
            SetAnimator(Define.MonsterState.Idle);
            isWalk = false;
            isCanCountdown = true;
        }
    }

    /// <summary>
    /// Same movement rule as PlayWalk; the target point is the one stored when the skill was drawn,
    /// not the player's current position.
    /// </summary>
    private void PlayPursueTarget()
    {
        Vector3 endPosition = new Vector3(targetPosition.x, 0, targetPosition.z);
        Vector3 startPosition = new Vector3(transform.position.x, 0, transform.position.z);
        if (Vector3.Distance(endPosition, startPosition) > skillReference.Radius)
        {
            if (monsterState != Define.MonsterState.Walk)
            {
                SetAnimator(Define.MonsterState.Walk);
            }
            // head to face chase towards target
            transform.LookAt(endPosition);
            float headTilt = Mathf.Min(1, Vector3.Distance(startPosition, endPosition) / 10) * 45;
            transform.rotation = transform.rotation * Quaternion.Euler(Mathf.Clamp(-headTilt, 0, 0), 0, 0);
            float distance = Vector3.Distance(startPosition, endPosition);
            transform.Translate(Vector3.forward * Mathf.Min(skillReference.SpeedPercent / 1000f * monsterReference.Speed * Time.deltaTime, distance));
        }
        else
        {
            SetAnimator(Define.MonsterState.Idle);
            isPursueTarget = false;
            isCanCountdown = true;
        }
    }

    /// <summary>
    /// Unlike the walk methods, distance here is measured in 3D and the stop threshold is Range. In
    /// range with a living target it plays Attack and leaves damage to the OnAttack event; if the
    /// target is dead or missing it idles and keeps isAttack set, so the check repeats each step.
    /// </summary>
    private void AttackPlayer()
    {
        if (Vector3.Distance(targetPosition, transform.position) >= skillReference.Range)
        {
            if (monsterState != Define.MonsterState.Walk)
            {
                SetAnimator(Define.MonsterState.Walk);
            }
            // head to face chase towards target
            transform.LookAt(targetPosition);
            float headTilt = Mathf.Min(1, Vector3.Distance(transform.position, targetPosition) / 10) * 45;
            transform.rotation = transform.rotation * Quaternion.Euler(Mathf.Clamp(-headTilt, 0, 0), 0, 0);
            float distance = Vector3.Distance(transform.position, targetPosition);
            transform.Translate(Vector3.forward * Mathf.Min(skillReference.SpeedPercent / 1000f * monsterReference.Speed * Time.deltaTime, distance));
        }
        else
        {
            if (targetPlayer != null && targetPlayer.currentHp > 0)
            {
                SetAnimator(Define.MonsterState.Attack);
                isAttack = false;
                isCanCountdown = true;
            }
            else
            {
                SetAnimator(Define.MonsterState.Idle);
            }
        }
    }

    /// <summary>
    /// Runs once per throw: replaces the previous stones' positions and circles with Count new ones
    /// at the player's current xz position and asks MonsterSystem to expand each circle by index.
    /// The stones themselves are launched later, from OnThrowStones at 60% of the clip.
    /// </summary>
    private void ThrowStone()
    {
        isThrowStone = false;
        isCanCountdown = true;
        stonesPosition.Clear();
        stoneRedCircles.Clear();
        for (int i = 0; i < skillReference.Count; i++)
        {

            float x = PlayerSystem.Player.transform.position.x;
            float z = PlayerSystem.Player.transform.position.z;
            Vector3 strikePosition = new Vector3(x, 0f, z);
            // Circles take a diameter, hence Radius × 2, while AttackPlayers tests hits against
            // Radius.
            float radius = skillReference.Radius * 2;
            StoneRedCircle stoneRedCircle = StoneRedCircleFactory.Instance.CreateStoneRedCircle((float)skillReference.IntervalTime, strikePosition, radius);
            stoneRedCircles.Add(stoneRedCircle);
            stonesPosition.Add(strikePosition);
            MonsterSystem.OnStoneRedCircleExpand(this, i);
        }
    }

    /// <summary>
    /// Sinks the golem to y = -2.5 over 1 s and sets Restore only once that tween completes.
    /// </summary>
    private void Disappear()
    {
        Vector3 a = new Vector3(transform.position.x, -2.5f, transform.position.z);
        transform.DOMove(a, 1f).OnComplete(() => {
            Restore = true;
        });
    }

    /// <summary>
    /// Switches each material to fade mode and tweens its alpha to 0 over 0.5 s; Init undoes this
    /// for a reused SmallGolem.
    /// </summary>
    private void Transparent()
    {
        for (int i = 0; i < skinnedMeshRenderer.materials.Length; i++)
        {
            Material material = skinnedMeshRenderer.materials[i];
            Global.SetMaterialRenderingMode(material, Define.RenderingMode.Fade);
            material.DOColor(new Color(material.color.r, material.color.g, material.color.b, 0), 0.5f);
        }
    }

    /// <summary>
    /// One stone per stored strike point, thrown from the right hand; i is passed with each stone
    /// and matches the index MonsterSystem_EventAttackPlayer uses for stoneRedCircles and
    /// stonesPosition.
    /// </summary>
    private void CreateStones()
    {
        for (int i = 0; i < stonesPosition.Count; i++)
        {
            Vector3 stonePosition = stonesPosition[i];
            StoneFactory.Instance.CreateStone(rightHand.position, stonePosition, skillReference.SpeedPercent / 1000f, i, this);
        }
    }

    /// <summary>
    /// Records the state in monsterState as well as triggering it. SetAnimatorState alone only
    /// changes the animation, so callers that use it keep monsterState unchanged, which PlayWalk
    /// and AttackPlayer compare against before triggering Walk again.
    /// </summary>
    private void SetAnimator(Define.MonsterState monsterState)
    {
        this.monsterState = monsterState;
        SetAnimatorState(monsterState);
    }

    private void SetAnimatorState(Define.MonsterState monsterState)
    {
        // Clears the other triggers first so one set earlier can't fire after this one.
        ResetTrigger();
        switch (monsterState)
        {
            case Define.MonsterState.Idle:
                animator.SetTrigger("IsIdle");
                break;
            case Define.MonsterState.Walk:
                animator.SetTrigger("IsWalk");
                break;
            case Define.MonsterState.Attack:
                animator.SetTrigger("IsAttack");
                break;
            case Define.MonsterState.ThrowStone:
                animator.SetTrigger("IsThrowStone");
                break;
            case Define.MonsterState.Stomp:
                animator.SetTrigger("IsStomp");
                break;
            case Define.MonsterState.Death:
                animator.SetTrigger("IsDeath");
                break;
        }
    }

    private void ResetTrigger()
    {
        animator.ResetTrigger("IsIdle");
        animator.ResetTrigger("IsWalk");
        animator.ResetTrigger("IsAttack");
        animator.ResetTrigger("IsThrowStone");
        animator.ResetTrigger("IsStomp");
    }

    /// <summary>
    /// Damages every player within skillReference.Radius of position, measured in 3D. Damage is
    /// Attack × AttackPercent / 1000, truncated: Attack 250 and AttackPercent 1200 give 300.
    /// </summary>
    private void AttackPlayers(Vector3 position)
    {
        for (int i = 0; i < PlayerSystem.Players.Count; i++)
        {
            BasePlayer player = PlayerSystem.Players[i];
            if (Vector3.Distance(position, player.transform.position) < skillReference.Radius)
            {
                int attack = (int)((float)monsterReference.Attack * ((float)skillReference.AttackPercent / 1000f));
                PlayerSystem.OnPlayerAttacked(player, skillReference, attack);
            }
        }
    }
    /// <summary>
    /// Event at 60% of Stomp: spawns the effect, shakes the camera for the boss only, damages
    /// players within Radius of the golem, then turns back toward the player.
    /// </summary>
    private void OnStomp()
    {
        StompFactory.Instance.CreateStomp(transform.position, skillReference.Radius * 2f);
        if (monsterReference.MonsterType == MonsterType.Golem)
            PlayerSystem.OnShakeCamera();
        AttackPlayers(transform.position);

        ToIsRotateToTargetDirection();
    }

    /// <summary>
    /// Starts a turn toward Player.Instance with the Walk animation; isRotationRotate makes that
    /// turn end in Idle without starting another skill phase.
    /// </summary>
    private void ToIsRotateToTargetDirection()
    {
        SetAnimatorState(Define.MonsterState.Walk);
        targetPosition = Player.Instance.transform.position;
        isRotateToTargetDirection = true;
        isRotationRotate = true;
    }

    private void OnThrowStones()
    {
        CreateStones();
    }

    /// <summary>
    /// Event at 60% of Attack. The range test uses targetPosition stored when the attack began,
    /// while the facing and angle tests use the target's current position, so a player who moved
    /// aside can avoid the hit.
    /// </summary>
    private void OnAttack()
    {
        if (targetPlayer != null)
        {
            float distance = Vector3.Distance(transform.position, targetPosition);
            Vector3 directionToTarget = targetPlayer.transform.position - transform.position;
            float dot = Vector3.Dot(transform.forward, directionToTarget);
            float angle = Vector3.Angle(transform.forward, directionToTarget);
            if (distance <= skillReference.Range && dot > 0.0f && angle <= Define.MonsterAttackAngle)
            {
                int attack = (int)((float)monsterReference.Attack * ((float)skillReference.AttackPercent / 1000f));
                PlayerSystem.OnPlayerAttacked(targetPlayer, skillReference, attack);
            }
        }
    }
}
