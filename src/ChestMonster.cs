/*
 * Runs a chest-shaped monster in Unity in two variants, a boss (ChestMonster) and a small one
 * (SmallChestMonster), chosen by monsterReference.MonsterType. OnAwake adds animation events once
 * to the animation clips shared in MonsterSystem, so clip playback calls back into OnStomp,
 * OnSummonMeteorites, OnAttack, SkillEndToIdel and ToIsRotateToTargetDirection by name. Init must
 * run after OnAwake; it sets HP, position and the first skill, then enables FixedUpdate. Each
 * FixedUpdate picks a random skill when the cycle allows, and a set of flags then drives the
 * per-step rotate, pursue, strike and attack methods. Hits arrive through static MonsterSystem
 * events and lower currentHp, and FixedUpdate detects death and plays the variant's death
 * sequence.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using ServerBase.Config;
using Com.ObjectPool.Pool;

public class ChestMonster : BaseMonster, IAutoRestoreChecker
{
    /// <summary>
    /// Init sets this false, and the tween completion in Disappear sets it true; Disappear is
    /// invoked only for the small variant.
    /// </summary>
    public bool Restore { get; private set; }
    /// <summary>
    /// Set by a hit on a living small variant and consumed once by FixedUpdate, which knocks the
    /// monster back on the next step.
    /// </summary>
    private bool isAttacked;
    /// <summary>
    /// Forward vector of the player who landed the last hit; FixedUpdate doubles it to get the
    /// knockback offset.
    /// </summary>
    private Vector3 direction;
    /// <summary>
    /// Original "_Color" of each material, index-aligned with skinnedMeshRenderer.materials, so
    /// ChangeMeshColor can restore each one after the white flash.
    /// </summary>
    private Color[] colors;
    private SkinnedMeshRenderer skinnedMeshRenderer;
    private Material tongue;
    /// <summary>
    /// Keeps the novice guide panel to at most one showing per instance; Init does not reset it.
    /// </summary>
    private bool isShowNoviceGuideRedZonesTip;
    private Color SmallColor0;
    private Color SmallColor1;
    /// <summary>
    /// Marks a turn that only faces the player after a skill, so PlayRotateToTargetDirection ends
    /// in Idle instead of starting a new skill phase.
    /// </summary>
    private bool isRotationRotate;

    /// <summary>
    /// Called by the animation event placed at the very end of the "Attack" clip.
    /// </summary>
    private void SkillEndToIdel()
    {
        SetAnimatorState(Define.MonsterState.Idle);
    }
    /// <summary>
    /// Adds animation events to the clips held in the static
    /// MonsterSystem.ChestMonsterAnimationClips and caches each material's original color for the
    /// hit flash.
    /// </summary>
    protected override void OnAwake()
    {
        base.OnAwake();

        // Needs to be assigned before AddAnimationEvent runs, because that method calls
        // animator.Rebind.
        animator = GetComponent<Animator>();

        // AnimationClip.AddEvent changes the clip asset itself, so every animator using it
        // receives the events; the null-or-empty check lets only the first instance add them and
        // keeps events from stacking up per instance.
        if (MonsterSystem.ChestMonsterAnimationClips == null || MonsterSystem.ChestMonsterAnimationClips.Length == 0)
        {
            MonsterSystem.ChestMonsterAnimationClips = animator.runtimeAnimatorController.animationClips;

            for (int i = 0; i < MonsterSystem.ChestMonsterAnimationClips.Length; i++)
            {
                AnimationClip clip = MonsterSystem.ChestMonsterAnimationClips[i];

                switch (clip.name)
                {
                    case "Stomp":
                        // The stomp damage event fires at 60% of the clip; for a 2 s clip, OnStomp
                        // runs at 1.2 s.
                        AddAnimationEvent(clip.name, "OnStomp", clip.length * 0.6f);
                        break;
                    case "SummonMeteorites":
                        // Stored so the red circles expand over exactly the time left before
                        // OnSummonMeteorites drops the meteors; a 2.5 s clip gives 2.0 s. It is
                        // assigned only in this first-instance branch.
                        meteoritesRedCircleTime = clip.length * 0.8f;
                        AddAnimationEvent(clip.name, "OnSummonMeteorites", meteoritesRedCircleTime);  // add OnSummonMeteorites StatusEvent
                        // At the end of the summon clip the monster turns back toward the player.
                        AddAnimationEvent(clip.name, "ToIsRotateToTargetDirection", clip.length);
                        break;
                    case "Attack":
                        // The hit check runs at 40% of the clip, and SkillEndToIdel returns to
                        // Idle when the clip ends.
                        AddAnimationEvent(clip.name, "OnAttack", clip.length * 0.4f);  // add OnAttack StatusEvent
                        AddAnimationEvent(clip.name, "SkillEndToIdel", clip.length);
                        break;
                }
            }
        }

        // Requires a child named "ChestMesh". Renderer.materials returns per-renderer material
        // instances, so the color and texture changes made later affect only this monster.
        skinnedMeshRenderer = transform.Find("ChestMesh").GetComponent<SkinnedMeshRenderer>();
        // Sized to the material count so that colors[i] pairs with materials[i].
        colors = new Color[skinnedMeshRenderer.materials.Length];

        for (int i = 0; i < skinnedMeshRenderer.materials.Length; i++)
        {
            Material material = skinnedMeshRenderer.materials[i];
            colors[i] = material.GetColor("_Color");
        }
    }

    /// <summary>
    /// Adds the event to the first clip whose name matches; with no match nothing is added, but the
    /// animator is still rebound.
    /// </summary>
    private void AddAnimationEvent(string clipName, string eventFunctionName, float time)
    {
        for (int i = 0; i < MonsterSystem.ChestMonsterAnimationClips.Length; i++)
        {
            if (MonsterSystem.ChestMonsterAnimationClips[i].name == clipName)
            {
                AnimationEvent animationEvent = new AnimationEvent();
                animationEvent.functionName = eventFunctionName;
                animationEvent.time = time;
                MonsterSystem.ChestMonsterAnimationClips[i].AddEvent(animationEvent);
                break;
            }
        }

        animator.Rebind();
    }
    /// <summary>
    /// The events are static, so every chest monster receives every raise; each handler therefore
    /// filters on monster == this.
    /// </summary>
    protected override void OnRegEvent()
    {
        MonsterSystem.EventAttackPlayer += MonsterSystem_EventAttackPlayer;
        MonsterSystem.EventMeteoriteRedCircleExpand += MonsterSystem_EventMeteoriteRedCircleExpand;
        MonsterSystem.EventAttacked += MonsterSystem_EventAttacked;
        MonsterSystem.EventSkillAttacked += MonsterSystem_EventSkillAttacked;
    }
    /// <summary>
    /// Must mirror OnRegEvent exactly. A static event keeps a reference to each subscribed instance
    /// and would go on calling handlers on an inactive one.
    /// </summary>
    protected override void OnUnregEvent()
    {
        MonsterSystem.EventAttackPlayer -= MonsterSystem_EventAttackPlayer;
        MonsterSystem.EventMeteoriteRedCircleExpand -= MonsterSystem_EventMeteoriteRedCircleExpand;
        MonsterSystem.EventAttacked -= MonsterSystem_EventAttacked;
        MonsterSystem.EventSkillAttacked -= MonsterSystem_EventSkillAttacked;
    }

    /// <summary>
    /// The index is the meteor's position in meteoritesPosition and meteoriteRedCircles, which are
    /// filled together. Only this monster's own meteors count, skillType is not used, and indices
    /// past the end are ignored.
    /// </summary>
    private void MonsterSystem_EventAttackPlayer(BaseMonster monster, int skillType, int index)
    {
        if (monster == this && meteoriteRedCircles != null && index < meteoriteRedCircles.Count)
        {
            // The circle for this meteor is handed back through CheckRestore before damage is
            // applied at the same index's stored position.
            meteoriteRedCircles[index].CheckRestore();

            AttackPlayers(meteoritesPosition[index]);
        }
    }
    /// <summary>
    /// Raised by FixedUpdate once per circle as the circle is created. The expansion lasts
    /// meteoritesRedCircleTime, which lines up with the meteor drop.
    /// </summary>
    private void MonsterSystem_EventMeteoriteRedCircleExpand(BaseMonster monster, int index)
    {
        if (monster == this && meteoriteRedCircles != null && index < meteoriteRedCircles.Count)
        {
            meteoriteRedCircles[index].RedCircleExpand(meteoritesRedCircleTime);
        }
    }
    /// <summary>
    /// Handles a normal hit. It records the attacker, knocks back a living small variant, scales
    /// damage while the artifact is active, clamps HP, spawns effects, refreshes the boss HP bar,
    /// reports the daily mission and flashes the mesh.
    /// </summary>
    private void MonsterSystem_EventAttacked(BaseMonster monster, BasePlayer player, int attack, Vector3 position, Define.BloodType bloodType)
    {
        if (monster == this)
        {
            // Stored for FixedUpdate, which checks this player's type before applying knockback.
            this.player = player;

            if (monster.monsterReference.MonsterType == Define.MonsterType.SmallChestMonster && isPlayedDead == false)
            {
                isAttacked = true;
                direction = player.transform.forward;
                // Interrupts the current action so the knockback in FixedUpdate starts from Idle.
                SetAnimator(Define.MonsterState.Idle);
            }

            if (player.playerReference.PlayerType == Define.PlayerType.Player)
            {
                int bloodAttack = attack;

                // Example with attack 10 and ArtifactTime > 0. If Monster_HP is true, the shown
                // number is 60, and the damage is 60 on the small variant and 20 on the boss. If
                // Monster_HP is false, both are 100. When ArtifactTime is 0, both stay 10.
                if (PlayerSystem.ArtifactTime > 0)
                {
                    if (MonsterSystem.Monster_HP)
                    {
                        bloodAttack = attack * 6;

                        if (monster.monsterReference.MonsterType == Define.MonsterType.SmallChestMonster)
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

                // The floating damage number and the camera pull happen only for hits by a
                // PlayerType.Player.
                BloodFactory.Instance.CreateBlood(blood, bloodAttack, bloodType);
                PlayerSystem.OnPullCamera();
            }

            // Clamped at zero so the HP bar never shows a negative value; FixedUpdate acts on the
            // zero and plays the death.
            currentHp = currentHp - attack;
            if (currentHp <= 0)
            {
                currentHp = 0;
            }

            BleedFactory.Instance.CreateBleed(position);

            // Only the boss variant updates the boss HP bar.
            if (monster.monsterReference.MonsterType == Define.MonsterType.ChestMonster)
            {
                MonsterSystem.OnRefreshBossHp(monster.monsterReference, currentHp, hp);
            }

            if (monster.monsterReference.MonsterType == Define.MonsterType.SmallChestMonster)
            {
                if (player.playerReference.PlayerType == Define.PlayerType.Player)
                {
                    // Reports daily mission 2 when a hit by a PlayerType.Player leaves the small
                    // variant at 0 HP.
                    if (currentHp <= 0)
                    {
                        PlayerSystem.SetDailyMission(2);
                    }
                }
            }

            // Each hit starts its own coroutine, so flashes can overlap, and each one restores the
            // colors after its own delay.
            StartCoroutine(ChangeMeshColor());
        }
    }

    /// <summary>
    /// Handles a skill hit with the same damage rules as MonsterSystem_EventAttacked, except that
    /// there is no knockback. Without a hit position, it places the bleed effect 3 units above the
    /// pivot.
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

                        if (monster.monsterReference.MonsterType == Define.MonsterType.SmallChestMonster)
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

            currentHp = currentHp - attack;
            if (currentHp <= 0)
            {
                currentHp = 0;
            }

            BleedFactory.Instance.CreateBleed(new Vector3(transform.position.x, transform.position.y + 3, transform.position.z));

            // monsterReference here is the same object as monster.monsterReference, because the
            // handler only runs when monster == this.
            if (monsterReference.MonsterType == Define.MonsterType.ChestMonster)
            {
                MonsterSystem.OnRefreshBossHp(monster.monsterReference, currentHp, hp);
            }

            if (monster.monsterReference.MonsterType == Define.MonsterType.SmallChestMonster)
            {
                if (player.playerReference.PlayerType == Define.PlayerType.Player)
                {
                    if (currentHp <= 0)
                    {
                        PlayerSystem.SetDailyMission(2);
                    }
                }
            }

            StartCoroutine(ChangeMeshColor());
        }
    }
    /// <summary>
    /// Shows a short hit flash lasting Define.MonsterAttcdedColorTime. The boss drops its main
    /// texture and then puts back the texture cached by Init. The small variant turns every
    /// material white and then restores the colors saved in OnAwake.
    /// </summary>
    private IEnumerator ChangeMeshColor()
    {
        if (monsterReference.MonsterType == Define.MonsterType.ChestMonster)
        {
            skinnedMeshRenderer.materials[0].SetTexture("_MainTex", null);
            yield return new WaitForSeconds(Define.MonsterAttcdedColorTime);
            skinnedMeshRenderer.materials[0].SetTexture("_MainTex", texture);
        }
        else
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
    }

    /// <summary>
    /// Prepares the monster for a round and must run after OnAwake, since it uses
    /// skinnedMeshRenderer. The configured normal-monster HP replaces reference.Hp only when all
    /// three PlayerSystem conditions hold and the value is above 0.
    /// </summary>
    public void Init(MonsterReference reference)
    {
        monsterReference = reference;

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
            // Undoes the Fade mode and zero alpha that Transparent leaves after a death, so a
            // reused small monster shows fully opaque again.
            case Define.MonsterType.SmallChestMonster:
                for (int i = 0; i < skinnedMeshRenderer.materials.Length; i++)
                {
                    Material material = skinnedMeshRenderer.materials[i];
                    Global.SetMaterialRenderingMode(material, Define.RenderingMode.Opaque);
                    material.color = new Color(material.color.r, material.color.g, material.color.b, 1);
                }
                break;
            case Define.MonsterType.ChestMonster:
                // The boss texture is loaded from Resources once and kept in the field;
                // ChangeMeshColor also uses it to restore the texture after a flash.
                if (texture == null)
                {
                    texture = Resources.Load<Texture>("Models/ChestMonster/Textures/ChestMonster");
                }
                break;
        }

        skinnedMeshRenderer.materials[0].SetTexture("_MainTex", texture);

        // The skill list depends on the HP percentage. A fresh monster passes 100, while 250 of
        // 1000 HP would pass 25.
        monsterSkillList = GlobalConfig.GetMonsterSkillListByID(reference.ID, (float)currentHp / (float)hp * 100);
        gameObject.name = reference.Model + reference.ID;

        if (PlayerSystem.Stage == 0)
        {
            // Random.Range with int arguments returns an int and excludes the maximum, so offsetX
            // is one of -3 to 2 and offsetZ is 4 or 5. The monster appears just ahead of the
            // player.
            float offsetX = Random.Range(-3, 3);
            float offsetZ = Random.Range(4, 6);
            transform.position = new Vector3(PlayerSystem.Player.transform.position.x + offsetX, 0, PlayerSystem.Player.transform.position.z + offsetZ);
        }
        else
        {
            // Wave 5 uses the configured X and Z. Other waves pick an entry from
            // _waveControlRange, mapping Vector2.x to X and Vector2.y to Z, so that list needs at
            // least one entry.
            if (PlayerSystem.WaveControl == 5)
            {
                transform.position = new Vector3(reference.X, 0, reference.Z);
            }
            else
            {
                Vector2 position = GameManager.Instance._waveControlRange[Random.Range(0, GameManager.Instance._waveControlRange.Count)];
                transform.position = new Vector3(position.x, 0, position.y);
            }
        }

        RefreshMonsterFactory.Instance.CreateRefreshMonster(transform.position);

        // monsterSkillList needs at least one entry. This first skill mainly supplies
        // SkillTimeCycle until FixedUpdate picks a skill.
        skillReference = GlobalConfig.GetSkillReference(monsterSkillList[0].SkillID);

        monsterState = Define.MonsterState.Idle;

        // Until this is set, FixedUpdate returns immediately.
        isStartGame = true;

        isPlayedDead = false;
        Restore = false;
    }

    /// <summary>
    /// Runs one physics step. Its order is: the start and novice-guide gates, the timer, knockback,
    /// death, the cycle reset, rotation, skill selection, and then the active movement phase.
    /// </summary>
    public void FixedUpdate()
    {
        if (isStartGame == false)
        {
            return;
        }

        // During the novice guide, the small variant waits until the move and attack lessons are
        // done, and the boss waits for IsCanNoviceGuideBossAction.
        if (PlayerSystem.IsCompleteNoviceGuideStage == false)
        {
            switch (monsterReference.MonsterType)
            {
                case Define.MonsterType.SmallChestMonster:

                    if (PlayerSystem.IsCompleteTouchScreenMovePlayer == false)
                    {
                        return;
                    }

                    if (PlayerSystem.IsCompleteReleaseScreenAttackMonsters == false)
                    {
                        return;
                    }
                    break;
                case Define.MonsterType.ChestMonster:

                    if (PlayerSystem.IsCanNoviceGuideBossAction == false)
                    {
                        return;
                    }
                    break;
            }
        }

        // Inside FixedUpdate, Time.deltaTime returns the fixed timestep, so time counts physics
        // seconds.
        time += Time.deltaTime;
        // Flattens any pitch or roll each step so that only the yaw remains.
        transform.localEulerAngles = new Vector3(0, transform.localEulerAngles.y, 0);

        // Knockback pushes the monster twice the stored forward vector. For example, a hit from a
        // player facing (0,0,1) moves it 2 units along +z over Define.MonsterRepelTime, and the
        // step ends there.
        if (player != null && player.playerReference.PlayerType == Define.PlayerType.Player && monsterReference.MonsterType == Define.MonsterType.SmallChestMonster && isAttacked == true)
        {
            isAttacked = false;
            SetAnimatorState(Define.MonsterState.Idle);
            direction = direction * 2;
            Vector3 position = new Vector3(transform.position.x + direction.x, transform.position.y, transform.position.z + direction.z);
            transform.DOMove(position, Define.MonsterRepelTime);
            return;
        }

        // Once HP reaches zero, the rest of FixedUpdate never runs again for this round.
        // isPlayedDead makes the death sequence below run only once.
        if (currentHp <= 0)
        {
            if (isPlayedDead == false)
            {
                isPlayedDead = true;

                // Stops the repeating strike-fill calls in case the monster died while charging a
                // strike.
                CancelInvoke("SetStrikeEffect");

                if (monsterState != Define.MonsterState.Death)
                {
                    SetAnimator(Define.MonsterState.Death);
                }

                if (strike != null)
                {
                    strike.CheckRestore();
                }

                // Returns every meteor circle still showing; this loop expects meteoriteRedCircles
                // to be non-null.
                for (int i = 0; i < meteoriteRedCircles.Count; i++)
                {
                    meteoriteRedCircles[i].CheckRestore();
                }

                MonsterSystem.BossDeadPosition = transform.position;

                MonsterSystem.Monsters.Remove(this);

                switch (monsterReference.MonsterType)
                {
                    case Define.MonsterType.SmallChestMonster:
                        // The small variant starts fading at 0.5 s and finishes at 1 s. At 1 s it
                        // begins sinking for 1 s, after which Disappear sets Restore.
                        Invoke("Disappear", 1);
                        Invoke("Transparent", 0.5f);
                        break;
                    case Define.MonsterType.ChestMonster:
                        AudioManager.GetInstance().SoundPlay("DinosaurDeath", false);
                        break;
                }
            }

            return;
        }

        // When the timer reaches the skill's SkillTimeCycle, the next block may pick a new skill.
        if (time >= skillReference.SkillTimeCycle)
        {
            isRandomSkill = false;
            time = 0;
        }

        if (isRotateToTargetDirection == true)
        {
            PlayRotateToTargetDirection();
        }

        // Picks a skill uniformly from the list for the current HP percentage, then sets the flags
        // and targets for that skill type.
        if (isRandomSkill == false && currentHp > 0)
        {
            isRandomSkill = true;
            isCanCountdown = false;
            time = 0;

            monsterSkillList = GlobalConfig.GetMonsterSkillListByID(monsterReference.ID, (float)currentHp / (float)hp * 100);
            int index = Random.Range(0, monsterSkillList.Count);
            monsterSkillReference = monsterSkillList[index];
            skillReference = GlobalConfig.GetSkillReference(monsterSkillReference.SkillID);

            bool isNext = true;
            targetPlayer = null;

            // A stomp is dropped if the nearest player is beyond the skill radius plus the scaled
            // collider radius. With Radius 3, collider radius 0.5 and scale 2, the limit is 4.
            // isRandomSkill stays true, so no new pick happens until the cycle time passes.
            if (skillReference.SkillType == Define.SkillType.Stomp)
            {
                targetPlayer = PlayerSystem.GetMinRangePlayer(transform.position);

                float distance = Vector3.Distance(targetPlayer.transform.position, transform.position);

                if (distance > (skillReference.Radius + (GetComponent<SphereCollider>().radius * transform.localScale.x)))
                {
                    isNext = false;
                }
            }

            if (isNext == false)
            {
                return;
            }

            float randomTargetPositionX = 0;
            float randomTargetPositionZ = 0;

            switch (skillReference.SkillType)
            {
                // Turns to face the player's current position; PlayRotateToTargetDirection then
                // starts the pursuit.
                case Define.SkillType.PursueTarget:
                    targetPlayer = PlayerSystem.GetPlayer();
                    targetPosition = targetPlayer.transform.position;
                    isRotateToTargetDirection = true;
                    SetAnimatorState(Define.MonsterState.Walk);
                    break;
                case Define.SkillType.Stomp:
                    isCanCountdown = true;
                    // The warning circle's diameter is twice the damage radius. Damage is applied
                    // later by OnStomp through the animation event.
                    StompRedCircleFactory.Instance.CreateStompRedCircle(transform.position, skillReference.Radius * 2);
                    AudioManager.GetInstance().SoundPlay("DinosaurRoar", false);
                    SetAnimator(Define.MonsterState.Stomp);

                    if (PlayerSystem.IsCompleteNoviceGuideStage == false)
                    {
                        if (isShowNoviceGuideRedZonesTip == false)
                        {
                            isShowNoviceGuideRedZonesTip = true;
                            UIManager.ShowPanel<NoviceGuidePanel>();
                        }
                    }
                    break;
                case Define.SkillType.SummonMeteorites:
                    isCanCountdown = true;
                    SetAnimator(Define.MonsterState.SummonMeteorites);
                    // Both lists are cleared and refilled together, so index i refers to the same
                    // meteor in each.
                    meteoritesPosition.Clear();
                    meteoriteRedCircles.Clear();

                    for (int i = 0; i < skillReference.Count; i++)
                    {
                        // The first meteor targets the player's position. The others fall anywhere
                        // in a square extending Range on each side of the monster, and a Count of
                        // 0 creates none.
                        if (i == 0)
                        {
                            randomTargetPositionX = PlayerSystem.Player.transform.position.x;
                            randomTargetPositionZ = PlayerSystem.Player.transform.position.z;
                        }
                        else
                        {
                            randomTargetPositionX = Random.Range(transform.position.x - skillReference.Range, transform.position.x + skillReference.Range);
                            randomTargetPositionZ = Random.Range(transform.position.z - skillReference.Range, transform.position.z + skillReference.Range);
                        }

                        Vector3 position = new Vector3(randomTargetPositionX, 0, randomTargetPositionZ);
                        float radius = skillReference.Radius * 2;
                        MeteoriteRedCircle meteoriteRedCircle = MeteoriteRedCircleFactory.Instance.CreateMeteoriteRedCircle(skillReference.IntervalTime, position, radius);
                        meteoriteRedCircles.Add(meteoriteRedCircle);
                        meteoritesPosition.Add(position);

                        MonsterSystem.OnMeteoriteRedCircleExpand(this, i);
                    }

                    if (PlayerSystem.IsCompleteNoviceGuideStage == false)
                    {
                        if (isShowNoviceGuideRedZonesTip == false)
                        {
                            isShowNoviceGuideRedZonesTip = true;
                            UIManager.ShowPanel<NoviceGuidePanel>();
                        }
                    }
                    break;
                case Define.SkillType.Strike:
                    // Strikes only a player within Range. If there is none, the monster idles and
                    // the cycle timer jumps to Define.MaxTime instead of counting from zero.
                    targetPlayer = PlayerSystem.GetWithinRangeRandomPlayer(transform.position, skillReference.Range);

                    if (targetPlayer != null)
                    {
                        targetPosition = targetPlayer.transform.position;
                        isRotateToTargetDirection = true;
                        // Calls PlayerSystem.OnInitPlayerStriked for every player before the
                        // charge begins.
                        InitPlayerStriked();
                        SetAnimatorState(Define.MonsterState.Walk);
                    }
                    else
                    {
                        isCanCountdown = true;
                        time = Define.MaxTime;
                        SetAnimatorState(Define.MonsterState.Idle);
                    }

                    if (PlayerSystem.IsCompleteNoviceGuideStage == false)
                    {
                        if (isShowNoviceGuideRedZonesTip == false)
                        {
                            isShowNoviceGuideRedZonesTip = true;
                            UIManager.ShowPanel<NoviceGuidePanel>();
                        }
                    }
                    break;
                case Define.SkillType.Attack:
                    // Walks toward a random player. If GetRandomPlayer returns null, the monster
                    // idles with the same timer jump as the strike case.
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

        // On the first strike step, this creates the strike indicator and the rectangle, then
        // starts SetStrikeEffect. PlayStrike moves the monster only after the fill completes.
        if (isStrike == true)
        {
            if (isPlayStrikeEffect == false)
            {
                isPlayStrikeEffect = true;
                isStrikeRestore = false;
                strikeIndex = 0;
                strike = null;

                // The strike range is split into 0.05-unit steps. Integer division drops halves,
                // so with spacing 120 the offset is (121 / 2) * 0.05 = 60 * 0.05 = 3 units ahead.
                int spacing = (int)(skillReference.Range / 0.05f);
                Vector2 center = new Vector2(transform.position.x, transform.position.z);
                Vector2 targetPosition = new Vector2(0, (spacing + 1) / 2 * 0.05f);
                // Rotating the point (0, d) by 360 minus the yaw places it d units ahead in the XZ
                // plane. At yaw 0 it lands at +z, and at yaw 90 the sine is -1, giving x = d,
                // which is +x.
                float rad = (360 - transform.localEulerAngles.y) * Mathf.Deg2Rad;
                float x = targetPosition.x * Mathf.Cos(rad) - targetPosition.y * Mathf.Sin(rad) + center.x;
                float y = targetPosition.y * Mathf.Cos(rad) + targetPosition.x * Mathf.Sin(rad) + center.y;
                float distance = Vector3.Distance(new Vector3(x, 0, y), transform.position);
                // Example: a point 3 units ahead gives a speed of 7.5 / 3 = 2.5, which is passed
                // to the factory.
                float speed = 7.5f / distance;
                strike = StrikeFactory.Instance.CreateStrike(new Vector3(x, 0.04f, y), transform.localEulerAngles.y, speed);

                // Repeats the same computation, so the rectangle is placed at the same point as
                // the strike indicator.
                spacing = (int)(skillReference.Range / 0.05f);
                center = new Vector2(transform.position.x, transform.position.z);
                targetPosition = new Vector2(0, (spacing + 1) / 2 * 0.05f);
                rad = (360 - transform.localEulerAngles.y) * Mathf.Deg2Rad;
                x = targetPosition.x * Mathf.Cos(rad) - targetPosition.y * Mathf.Sin(rad) + center.x;
                y = targetPosition.y * Mathf.Cos(rad) + targetPosition.x * Mathf.Sin(rad) + center.y;
                distance = Vector3.Distance(new Vector3(x, 0, y), transform.position);
                speed = 7.5f / distance;
                rectangle = RectangleFactory.Instance.CreateRectangle(new Vector3(x, 0.04f, y), transform.localEulerAngles.y, speed);

                // The first fill call happens immediately, and then one follows every
                // Define.StrikeEffectIntervalTime.
                InvokeRepeating("SetStrikeEffect", 0, Define.StrikeEffectIntervalTime);
            }

            if (isPlayStrike == true)
            {
                PlayStrike();
            }
        }

        if (isAttack == true)
        {
            AttackPlayer();
        }
    }

    /// <summary>
    /// Turns at 150 degrees per second toward targetPosition. When the Euler angles match exactly,
    /// a face-the-player turn ends in Idle; otherwise the skill's phase begins within this same
    /// FixedUpdate. Stomp and SummonMeteorites start no phase here, because their animation events
    /// do the work.
    /// </summary>
    private void PlayRotateToTargetDirection()
    {
        Quaternion rotation = Quaternion.LookRotation(targetPosition - transform.position, Vector3.up);
        transform.rotation = Quaternion.RotateTowards(transform.rotation, rotation, Time.deltaTime * 150);

        if (rotation.eulerAngles == transform.rotation.eulerAngles)
        {
            isRotateToTargetDirection = false;

            if (isRotationRotate == true)
            {
                isRotationRotate = false;
                SetAnimatorState(Define.MonsterState.Idle);
            }
            else
            {
                isCanCountdown = true;
                time = 0;

                switch (skillReference.SkillType)
                {
                    case Define.SkillType.PursueTarget:
                        isPursueTarget = true;
                        SetAnimator(Define.MonsterState.PursueTarget);
                        break;
                    case Define.SkillType.Stomp:

                        break;
                    case Define.SkillType.SummonMeteorites:

                        break;
                    case Define.SkillType.Strike:
                        isStrike = true;
                        SetAnimator(Define.MonsterState.Idle);
                        break;
                    case Define.SkillType.Attack:
                        isAttack = true;
                        SetAnimator(Define.MonsterState.PursueTarget);
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Moves toward targetPosition until within the skill Radius. Each step moves SpeedPercent/1000
    /// × Speed × dt, capped at the remaining distance so it never overshoots. For example, 1500, 4
    /// and 0.02 give 0.12 units.
    /// </summary>
    private void PlayWalk()
    {
        if (Vector3.Distance(targetPosition, transform.position) > skillReference.Radius)
        {
            if (monsterState != Define.MonsterState.Walk)
            {
                SetAnimator(Define.MonsterState.Walk);
            }

            transform.LookAt(targetPosition);
            float angle = Mathf.Min(1, (Vector3.Distance(transform.position, targetPosition) / 10)) * 45;
            transform.rotation = transform.rotation * Quaternion.Euler(Mathf.Clamp(-angle, 0, 0), 0, 0);

            float distance = Vector3.Distance(transform.position, targetPosition);
            transform.Translate(Vector3.forward * Mathf.Min(((skillReference.SpeedPercent / 1000f) * monsterReference.Speed) * Time.deltaTime, distance));
        }
        else
        {
            SetAnimator(Define.MonsterState.Idle);
            isWalk = false;
            isCanCountdown = true;
        }
    }

    /// <summary>
    /// Chases the position captured when the skill was picked, not the player's live position, and
    /// stops within the skill Radius.
    /// </summary>
    private void PlayPursueTarget()
    {
        if (Vector3.Distance(targetPosition, transform.position) > skillReference.Radius)
        {
            if (monsterState != Define.MonsterState.PursueTarget)
            {
                SetAnimator(Define.MonsterState.PursueTarget);
            }

            transform.LookAt(targetPosition);
            float angle = Mathf.Min(1, (Vector3.Distance(transform.position, targetPosition) / 10)) * 45;
            transform.rotation = transform.rotation * Quaternion.Euler(Mathf.Clamp(-angle, 0, 0), 0, 0);

            float distance = Vector3.Distance(transform.position, targetPosition);
            transform.Translate(Vector3.forward * Mathf.Min(((skillReference.SpeedPercent / 1000f) * monsterReference.Speed) * Time.deltaTime, distance));
        }
        else
        {
            SetAnimator(Define.MonsterState.Idle);
            isPursueTarget = false;
            isCanCountdown = true;
        }
    }

    /// <summary>
    /// Charges to the strike end point until within 0.05 units, damaging players near the monster
    /// on each step. On arrival it clears every strike flag, resets the timer and turns back toward
    /// the player.
    /// </summary>
    private void PlayStrike()
    {
        if (Vector3.Distance(targetPosition, transform.position) >= 0.05f)
        {
            if (monsterState != Define.MonsterState.Strike)
            {
                SetAnimator(Define.MonsterState.Strike);
            }

            transform.LookAt(targetPosition);
            float angle = Mathf.Min(1, (Vector3.Distance(transform.position, targetPosition) / 10)) * 45;
            transform.rotation = transform.rotation * Quaternion.Euler(Mathf.Clamp(-angle, 0, 0), 0, 0);

            float distance = Vector3.Distance(transform.position, targetPosition);
            transform.Translate(Vector3.forward * Mathf.Min(((skillReference.SpeedPercent / 1000f) * monsterReference.Speed) * Time.deltaTime, distance));

            // On the first moving step, both ground indicators are handed back once.
            if (isStrikeRestore == false)
            {
                isStrikeRestore = true;

                rectangle.CheckRestore();

                if (strike != null)
                {
                    strike.CheckRestore();
                }
            }

            CheckPlayersStriked();
        }
        else
        {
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
    /// Starts a turn toward Player.Instance. isRotationRotate makes the turn end in Idle instead of
    /// starting a skill phase; the walk animation plays while turning.
    /// </summary>
    private void ToIsRotateToTargetDirection()
    {
        SetAnimatorState(Define.MonsterState.Walk);
        targetPosition = Player.Instance.transform.position;
        isRotateToTargetDirection = true;
        isRotationRotate = true;
    }

    /// <summary>
    /// Approaches the target until within the skill Range, then plays Attack; the actual damage is
    /// applied by OnAttack through the clip event. If the target is gone or dead, the monster idles
    /// and isAttack stays set, so it checks again on the next step.
    /// </summary>
    private void AttackPlayer()
    {
        if (Vector3.Distance(targetPosition, transform.position) >= skillReference.Range)
        {
            if (monsterState != Define.MonsterState.Walk)
            {
                SetAnimator(Define.MonsterState.Walk);
            }

            transform.LookAt(targetPosition);
            float angle = Mathf.Min(1, (Vector3.Distance(transform.position, targetPosition) / 10)) * 45;
            transform.rotation = transform.rotation * Quaternion.Euler(Mathf.Clamp(-angle, 0, 0), 0, 0);

            float distance = Vector3.Distance(transform.position, targetPosition);
            transform.Translate(Vector3.forward * Mathf.Min(((skillReference.SpeedPercent / 1000f) * monsterReference.Speed) * Time.deltaTime, distance));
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
    /// Runs on every charging step and calls OnPlayerStriked for each player within Radius of the
    /// monster's current position.
    /// </summary>
    private void CheckPlayersStriked()
    {
        for (int i = 0; i < PlayerSystem.Players.Count; i++)
        {
            BasePlayer player = PlayerSystem.Players[i];

            if (Vector3.Distance(transform.position, player.transform.position) <= skillReference.Radius)
            {
                // AttackPercent is in thousandths: Attack 200 with AttackPercent 1500 gives 300,
                // and the cast truncates any fraction.
                int attack = (int)(monsterReference.Attack * ((float)skillReference.AttackPercent / 1000));
                PlayerSystem.OnPlayerStriked(PlayerSystem.Players[i], skillReference, attack);
            }
        }
    }

    private void InitPlayerStriked()
    {
        for (int i = 0; i < PlayerSystem.Players.Count; i++)
        {
            PlayerSystem.OnInitPlayerStriked(PlayerSystem.Players[i]);
        }
    }

    /// <summary>
    /// Each call advances the fill by one 0.05-unit step; with spacing 120, 60 calls show a fill of
    /// 0.5. When full, it sets the charge end point (strikeIndex + 1) × 0.05 ahead, which is 121 ×
    /// 0.05 = 6.05 units. It then stops repeating and turns to face that point.
    /// </summary>
    private void SetStrikeEffect()
    {
        int spacing = (int)(skillReference.Range / 0.05f);
        strikeIndex++;
        if (strike != null)
        {
            strike.SetFill((float)strikeIndex / (float)spacing);
        }

        if (strikeIndex >= spacing)
        {
            isPlayStrike = true;

            Vector2 center = new Vector2(transform.position.x, transform.position.z);
            Vector2 targetPosition = new Vector2(0, (strikeIndex + 1) * 0.05f);
            float rad = (360 - transform.localEulerAngles.y) * Mathf.Deg2Rad;
            float x = targetPosition.x * Mathf.Cos(rad) - targetPosition.y * Mathf.Sin(rad) + center.x;
            float y = targetPosition.y * Mathf.Cos(rad) + targetPosition.x * Mathf.Sin(rad) + center.y;
            this.targetPosition = new Vector3(x, 0, y);

            SetAnimator(Define.MonsterState.Strike);
            CancelInvoke("SetStrikeEffect");
            isRotateToTargetDirection = true;
        }
    }

    /// <summary>
    /// Sinks the body to y = -2.5 over 1 s. Restore becomes true only when the tween completes.
    /// </summary>
    private void Disappear()
    {
        transform.DOMove(new Vector3(transform.position.x, -2.5f, transform.position.z), 1).OnComplete(() =>
        {
            Restore = true;
        });
    }

    /// <summary>
    /// Switches every material to Fade mode and tweens its alpha to 0 over 0.5 s; Init restores
    /// Opaque mode and alpha 1.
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
    /// Runs from the summon clip event. Each meteor starts 2 units along x and 4 units above its
    /// target, and index i matches its entry in meteoritesPosition and meteoriteRedCircles.
    /// </summary>
    private void CreateMeteorites()
    {
        for (int i = 0; i < meteoritesPosition.Count; i++)
        {
            Vector3 position = meteoritesPosition[i];

            MeteoriteFactory.Instance.CreateMeteorite(new Vector3(position.x + 2, position.y + 4, position.z), position, i, this);
        }
    }

    /// <summary>
    /// Records monsterState as well as firing the trigger. SetAnimatorState alone leaves
    /// monsterState unchanged, and checks such as monsterState != Walk read the recorded value.
    /// </summary>
    private void SetAnimator(Define.MonsterState monsterState)
    {
        this.monsterState = monsterState;
        SetAnimatorState(monsterState);
    }

    /// <summary>
    /// Clears all triggers first so only one is pending. ShootFireballs and ThrowStone fire no
    /// trigger but still clear the others.
    /// </summary>
    private void SetAnimatorState(Define.MonsterState monsterState)
    {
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
            case Define.MonsterState.ShootFireballs:

                break;
            case Define.MonsterState.ThrowStone:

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
        }
    }

    private void ResetTrigger()
    {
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

    /// <summary>
    /// Runs at 60% of the Stomp clip. The effect's diameter is twice the damage radius, and only
    /// the boss shakes the camera. Players within Radius of the monster take damage, and then the
    /// monster turns back to the player.
    /// </summary>
    private void OnStomp()
    {
        StompFactory.Instance.CreateStomp(transform.position, skillReference.Radius * 2);

        if (monsterReference.MonsterType == Define.MonsterType.ChestMonster)
        {
            PlayerSystem.OnShakeCamera();
        }

        AttackPlayers(transform.position);

        isRotateToTargetDirection = true;

        ToIsRotateToTargetDirection();
    }

    /// <summary>
    /// Damages each player strictly closer than the skill Radius to position. Stomps use the
    /// monster's position, and meteors use their stored target.
    /// </summary>
    private void AttackPlayers(Vector3 position)
    {
        for (int i = 0; i < PlayerSystem.Players.Count; i++)
        {
            BasePlayer player = PlayerSystem.Players[i];

            if (Vector3.Distance(position, player.transform.position) < skillReference.Radius)
            {
                int attack = (int)(monsterReference.Attack * ((float)skillReference.AttackPercent / 1000));
                PlayerSystem.OnPlayerAttacked(player, skillReference, attack);
            }
        }
    }

    private void OnSummonMeteorites()
    {
        CreateMeteorites();
    }

    /// <summary>
    /// Runs at 40% of the Attack clip. The distance uses targetPosition captured at skill start,
    /// while the facing test uses the target's current position. A positive dot product means the
    /// target is in front, and the angle must be within Define.MonsterAttackAngle.
    /// </summary>
    private void OnAttack()
    {
        if (targetPlayer != null)
        {
            float distance = Vector3.Distance(transform.position, targetPosition);
            Vector3 relativePosition = targetPlayer.transform.position - transform.position;
            float dot = Vector3.Dot(transform.forward, relativePosition);
            float angle = Vector3.Angle(transform.forward, relativePosition);

            if (distance <= skillReference.Range && dot > 0 && angle <= Define.MonsterAttackAngle)
            {
                int attack = (int)(monsterReference.Attack * ((float)skillReference.AttackPercent / 1000));
                PlayerSystem.OnPlayerAttacked(targetPlayer, skillReference, attack);
            }
        }
    }
}
