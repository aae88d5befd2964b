/*
 * Runs a turtle-shell monster in two variants: a small shell that is knocked back when hit and
 * fades out on death, and a large shell that splits into two smaller copies twice before it dies.
 * Init sets scale, texture, HP, skill and spawn position, and FixedUpdate, once isStartGame is
 * set, handles death or splitting, rolls a skill from the HP-dependent list, turns toward the
 * target and then walks, charges or strikes. Hits come from static MonsterSystem events; they
 * lower currentHp, update the shared HP entries behind the boss bar, and flash the materials
 * white. Restore marks when the object can go back to its pool.
 */
using DG.Tweening;
using ServerBase.Config;
using UnityEngine;

/// <summary>
/// 怪物 龟壳
/// </summary>
public class TurtleShell : BaseMonster, Com.ObjectPool.Pool.IAutoRestoreChecker
{
    /// <summary>
    /// Set by the normal hit handler for a living small shell. The next FixedUpdate reads it to
    /// start the knockback and clears it.
    /// </summary>
    private bool isAttacked;
    /// <summary>
    /// Knockback direction, taken from the attacker's forward vector at the moment of the hit.
    /// FixedUpdate doubles it before moving.
    /// </summary>
    private Vector3 direction;
    /// <summary>
    /// Renderer of the child named "polySurface7". Its materials are tinted for hit flashes,
    /// retextured in Init and faded in Transparent.
    /// </summary>
    private SkinnedMeshRenderer skinnedMeshRenderer;
    /// <summary>
    /// The starting "_Color" of each material, captured in OnAwake in the same order as the
    /// material array. ChangeMeshColor uses it to undo the white flash index by index.
    /// </summary>
    private Color[] colors;
    /// <summary>
    /// Split depth of a large shell: 0 for the first one, 1 or 2 for copies. Scale is 3 -
    /// splitTime, giving 3, 2 and 1. At 2 the shell dies instead of splitting, and any nonzero
    /// value means the shell was spawned by a split and slides apart before it becomes active.
    /// </summary>
    private int splitTime;
    /// <summary>
    /// Entry that is also held in MonsterSystem.TurtleShellHp. Its CurrentHp mirrors this shell's
    /// currentHp so the combined boss bar can be summed across all pieces.
    /// </summary>
    private TurtleShellHp turtleShellHp;
    /// <summary>
    /// Set only for the turn-back after a strike. When that rotation completes,
    /// PlayRotateToTargetDirection goes to Idle instead of starting a skill action.
    /// </summary>
    private bool isRotationRotate;

    /// <summary>
    /// 释放技能结束 换为idle
    /// </summary>
    private void SkillEndToIdel()
    {
        // Called by name from the event at the last frame of the Attack clip. It fires the Idle
        // trigger but leaves monsterState as it is.
        SetAnimatorState(Define.MonsterState.Idle);
    }

    /// <summary>
    /// Caches the animator, adds the Attack clip events once for all shells, and records each
    /// material's starting color.
    /// </summary>
    protected override void OnAwake()
    {
        base.OnAwake();

        animator = GetComponent<Animator>();
        // The clip array is static on MonsterSystem, so only the first shell to wake adds events.
        // Adding them on every Awake would stack duplicate events on the same shared clips, and
        // OnAttack would fire several times per swing.
        if (MonsterSystem.TurtleShellAnimationClips == null || MonsterSystem.TurtleShellAnimationClips.Length == 0)
        {
            MonsterSystem.TurtleShellAnimationClips = animator.runtimeAnimatorController.animationClips;
            for (int i = 0; i < MonsterSystem.TurtleShellAnimationClips.Length; i++)
            {
                AnimationClip clip = MonsterSystem.TurtleShellAnimationClips[i];

                switch (clip.name)
                {
                    case "Attack":
                        // OnAttack fires at 60% of the clip, so a 1.0 s clip calls it at 0.6 s.
                        // SkillEndToIdel fires at the full length, 1.0 s.
                        AddAnimationEvent(clip.name, "OnAttack", clip.length * 0.6f);
                        AddAnimationEvent(clip.name, "SkillEndToIdel", clip.length);
                        break;
                }
            }
        }

        skinnedMeshRenderer = transform.Find("polySurface7").GetComponent<SkinnedMeshRenderer>();
        // Renderer.materials returns this renderer's own material instances, so later color and
        // mode changes affect only this shell.
        colors = new Color[(skinnedMeshRenderer).materials.Length];
        for (int i = 0; i < (skinnedMeshRenderer).materials.Length; i++)
        {
            Material material = (skinnedMeshRenderer).materials[i];
            colors[i] = material.GetColor("_Color");
        }
    }

    /// <summary>
    /// 添加动画事件
    /// </summary>
    /// <param name="clipName"></param>
    /// <param name="eventFunctionName"></param>
    /// <param name="time"></param>
    private void AddAnimationEvent(string clipName, string eventFunctionName, float time)
    {
        // Finds the first clip with a matching name in the shared array and adds a single event to
        // it. A name with no match adds nothing.
        for (int i = 0; i < MonsterSystem.TurtleShellAnimationClips.Length; i++)
        {
            if (MonsterSystem.TurtleShellAnimationClips[i].name == clipName)
            {
                AnimationEvent clickEvent = new AnimationEvent();
                clickEvent.functionName = eventFunctionName;
                clickEvent.time = time;
                MonsterSystem.TurtleShellAnimationClips[i].AddEvent(clickEvent);

                break;
            }
        }

        // Rebinds the animator after the clip has been changed.
        animator.Rebind();
    }

    protected override void OnRegEvent()
    {
        // The events are static and shared, so every live shell receives every hit, and the
        // handlers filter on monster == this. OnUnregEvent must remove the same handlers, or a
        // pooled or destroyed shell would keep reacting.
        MonsterSystem.EventAttacked += MonsterSystem_EventAttacked;
        MonsterSystem.EventSkillAttacked += MonsterSystem_EventSkillAttacked;
    }

    protected override void OnUnregEvent()
    {
        MonsterSystem.EventAttacked -= MonsterSystem_EventAttacked;
        MonsterSystem.EventSkillAttacked -= MonsterSystem_EventSkillAttacked;
    }

    /// <summary>
    /// 怪物被击中
    /// </summary>
    /// <param name="monster"></param>
    /// <param name="player"></param>
    /// <param name="attack"></param>
    private void MonsterSystem_EventAttacked(BaseMonster monster, BasePlayer player, int attack, Vector3 position, Define.BloodType bloodType)
    {
        // Every subscribed shell is notified, so only the shell that was actually hit goes on.
        if (monster == this)
        {
            // Stores the last attacker. FixedUpdate checks its player type before applying the
            // knockback.
            this.player = player;

            switch (monsterReference.MonsterType)
            {
                case Define.MonsterType.SmallTurtleShell:
                    // A small shell that has already played its death gets no knockback.
                    if (!isPlayedDead)
                    {
                        isAttacked = true;
                        direction = player.transform.forward;
                        SetAnimator(Define.MonsterState.Idle);
                    }
                    break;
                case Define.MonsterType.TurtleShell:

                        // For the large shell, the shared entry is synced with the HP from before
                        // this hit. It is set again after the damage is subtracted further down.
                        turtleShellHp.CurrentHp = currentHp;

                    break;
            }

            // Only hits from the Player type get the artifact multiplier, the floating number and
            // the camera pull.
            if (player.playerReference.PlayerType == Define.PlayerType.Player)
            {
                int bloodAttack = attack;

                // While ArtifactTime is positive, damage is multiplied. With Monster_HP on, the
                // shown number is 6x, while the real damage is 6x on a small shell and 2x on a
                // large one: attack 10 shows 60 and removes 60 or 20. With it off, both become
                // 10x, 100.
                if (PlayerSystem.ArtifactTime > 0)
                {
                    if (MonsterSystem.Monster_HP)
                    {
                        bloodAttack = attack * 6;
                        if (monster.monsterReference.MonsterType == Define.MonsterType.SmallTurtleShell)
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
                // The number shown uses bloodAttack, which can differ from the damage actually
                // subtracted below.
                BloodFactory.Instance.CreateBlood(blood, bloodAttack, bloodType);

                PlayerSystem.OnPullCamera();
            }

            // HP is clamped at zero, so the death branch in FixedUpdate sees exactly 0 and this
            // shell never adds a negative amount to the boss sum.
            currentHp -= attack;
            if (currentHp <= 0)
            {
                currentHp = 0;
            }

            // The bleed effect is placed at the world hit position supplied with the event.
            BleedFactory.Instance.CreateBleed(position);

            if (monsterReference.MonsterType == Define.MonsterType.TurtleShell)
            {
                turtleShellHp.CurrentHp = currentHp;

                // Boss bar value: start from the configured total, and for every piece in the
                // shared list replace its full Hp with its CurrentHp. With a total of 1000 and two
                // pieces of Hp 300 at 200 and 300, the result is 1000 - 300 + 200 - 300 + 300 =
                // 900.
                int totalhp = MonsterSystem.TurtleShellTotalHp;
                for (int i = 0; i < MonsterSystem.TurtleShellHp.Count; i++)
                {
                    TurtleShellHp hp = MonsterSystem.TurtleShellHp[i];
                    totalhp = totalhp - hp.Hp + hp.CurrentHp;
                }

                // With Monster_HP on, the bar instead shows a running remainder, reduced by the
                // actual damage of each hit on any large piece, and the per-piece sum is not used.
                if (MonsterSystem.Monster_HP)
                {
                    MonsterSystem.TurtleShellTotalResHp -= attack;
                    MonsterSystem.OnRefreshBossHp(monster.monsterReference, MonsterSystem.TurtleShellTotalResHp, MonsterSystem.TurtleShellTotalHp);
                }
                else
                {
                    MonsterSystem.OnRefreshBossHp(monster.monsterReference, totalhp, MonsterSystem.TurtleShellTotalHp);
                }
            }

            // Counts toward the daily kill mission when a small shell is at 0 HP after a hit from
            // the Player type.
            if (monster.monsterReference.MonsterType == Define.MonsterType.SmallTurtleShell
                && player.playerReference.PlayerType == Define.PlayerType.Player 
                && currentHp <= 0)
            {
                PlayerSystem.SetDailyMission((int)Define.DailyMissionType.Kill5Monsters);
            }

            // Each hit starts its own flash coroutine. When overlapping flashes end, each restores
            // the saved colors.
            StartCoroutine(ChangeMeshColor());
        }
    }

    /// <summary>
    /// 怪物被大招击中
    /// </summary>
    /// <param name="monster"></param>
    /// <param name="player"></param>
    /// <param name="attack"></param>
    private void MonsterSystem_EventSkillAttacked(BaseMonster monster, BasePlayer player, int attack, Define.BloodType bloodType)
    {
        // Same flow as the normal hit handler, but with no knockback and no pre-hit HP sync. The
        // bleed effect appears 3 units above the shell's origin instead of at a hit point.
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
                        if (monster.monsterReference.MonsterType == Define.MonsterType.SmallTurtleShell)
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

            if (monsterReference.MonsterType == Define.MonsterType.TurtleShell)
            {
                turtleShellHp.CurrentHp = currentHp;

                // Same per-piece sum as in the normal hit handler: the configured total minus each
                // piece's missing HP.
                int totalhp = MonsterSystem.TurtleShellTotalHp;
                for (int i = 0; i < MonsterSystem.TurtleShellHp.Count; i++)
                {
                    TurtleShellHp hp = MonsterSystem.TurtleShellHp[i];
                    totalhp = totalhp - hp.Hp + hp.CurrentHp;
                }

                if (MonsterSystem.Monster_HP)
                {
                    MonsterSystem.TurtleShellTotalResHp -= attack;
                    MonsterSystem.OnRefreshBossHp(monster.monsterReference, MonsterSystem.TurtleShellTotalResHp, MonsterSystem.TurtleShellTotalHp);
                }
                else
                {
                    MonsterSystem.OnRefreshBossHp(monster.monsterReference, totalhp, MonsterSystem.TurtleShellTotalHp);
                }
            }

            if (monster.monsterReference.MonsterType == Define.MonsterType.SmallTurtleShell
                && player.playerReference.PlayerType == Define.PlayerType.Player
                && currentHp <= 0)
            {
                PlayerSystem.SetDailyMission((int)Define.DailyMissionType.Kill5Monsters);
            }

            StartCoroutine(ChangeMeshColor());
        }
    }

    private System.Collections.IEnumerator ChangeMeshColor()
    {
        // Sets every material to white, waits Define.MonsterAttcdedColorTime, then restores the
        // colors captured in OnAwake by matching index.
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
    /// Prepares a shell for play. FixedUpdate relies on the monsterReference, hp, monsterSkillList
    /// and skillReference assigned here, and splitTime and index decide where the shell appears.
    /// </summary>
    public void Init(MonsterReference reference, TurtleShellHp turtleShellHp, int splitTime, Vector3 position, int index)
    {
        monsterReference = reference;
        this.turtleShellHp = turtleShellHp;
        this.splitTime = splitTime;

        switch (monsterReference.MonsterType)
        {
            case Define.MonsterType.SmallTurtleShell:
                // A small shell is reset to opaque and full alpha, which undoes the Fade mode and
                // zero alpha that Transparent sets on death.
                transform.localScale = Vector3.one;
                // The texture is loaded once and then kept in the field, so later Init calls on
                // the same object reuse it.
                if (texture == null)
                {
                    texture = Resources.Load<Texture>("Models/TurtleShell/Textures/SmallTurtleShell");
                }

                for (int i = 0; i < skinnedMeshRenderer.materials.Length; i++)
                {
                    Material material = skinnedMeshRenderer.materials[i];
                    Global.SetMaterialRenderingMode(material, Define.RenderingMode.Opaque);
                    material.color = new Color(material.color.r, material.color.g, material.color.b, 1f);
                }
                break;
            case Define.MonsterType.TurtleShell:
                // Each split makes the shell smaller: splitTime 0, 1 and 2 give scales 3, 2 and 1.
                transform.localScale = Vector3.one * (3 - splitTime);
                if (texture == null)
                {
                    texture = Resources.Load<Texture>("Models/TurtleShell/Textures/TurtleShell");
                }
                break;
        }

        // Only the first material receives the texture.
        skinnedMeshRenderer.materials[0].SetTexture("_MainTex", texture);

        // A positive configured normal-monster HP overrides the reference HP. Both current and max
        // HP are set, so the percentage passed to the skill lookup is 100 either way.
        if (PlayerSystem.IsPlayerConfig && PlayerSystem.IsNormalMonsterHpConfig && PlayerSystem.NormalMonsterHpConfig > 0)
        {
            currentHp = PlayerSystem.NormalMonsterHpConfig;
            hp = PlayerSystem.NormalMonsterHpConfig;
            monsterSkillList = GlobalConfig.GetMonsterSkillListByID(reference.ID, (float)currentHp / (float)hp * 100f);
        }
        else
        {
            currentHp = reference.Hp;
            hp = reference.Hp;
            monsterSkillList = GlobalConfig.GetMonsterSkillListByID(reference.ID, (float)currentHp / (float)hp * 100f);
        }
        gameObject.name = reference.Model + reference.ID;
        // Takes the first skill of the full-HP list as the starting skill, so that list needs at
        // least one entry.
        skillReference = GlobalConfig.GetSkillReference(monsterSkillList[0].SkillID);

        monsterState = Define.MonsterState.Idle;

        // Split copies start at the parent's position and slide apart before they become active.
        // Other shells are placed and become active at once.
        if (splitTime > 0)
        {
            transform.position = position;
            switch (index)
            {
                case 0:
                    // Rotating the offset (0, 2) by 90 degrees gives (-2, 0), so copy 0 slides 2
                    // units toward -X. Copy 1, rotated by 270 degrees, gets (2, 0) and slides
                    // toward +X.
                    Vector2 firstPoint = new Vector2(position.x, position.z);
                    Vector2 firstCenterPoint = new Vector2(0, 2);
                    float angleCl = 90 * Mathf.Deg2Rad;
                    float firstDirX = firstCenterPoint.x * Mathf.Cos(angleCl) - firstCenterPoint.y * Mathf.Sin(angleCl) + firstPoint.x;
                    float firstDirY = firstCenterPoint.y * Mathf.Cos(angleCl) + firstCenterPoint.x * Mathf.Sin(angleCl) + firstPoint.y;
                    transform.DOMove(new Vector3(firstDirX, 0, firstDirY), Define.TurtleShellSplitTime);
                    break;
                case 1:
                    Vector2 secondPoint = new Vector2(position.x, position.z);
                    Vector2 secondCenterPoint = new Vector2(0, 2);
                    float angleCt = 270 * Mathf.Deg2Rad;
                    float secondDirX = secondCenterPoint.x * Mathf.Cos(angleCt) - secondCenterPoint.y * Mathf.Sin(angleCt) + secondPoint.x;
                    float secondDirY = secondCenterPoint.y * Mathf.Cos(angleCt) + secondCenterPoint.x * Mathf.Sin(angleCt) + secondPoint.y;
                    transform.DOMove(new Vector3(secondDirX, 0, secondDirY), Define.TurtleShellSplitTime);
                    break;
            }
            // StartGame runs at 1.5 times the slide duration, so the copy waits a moment after it
            // arrives before acting.
            Invoke("StartGame", Define.TurtleShellSplitTime * 1.5f);
        }
        else
        {
            // Outside wave 5, the shell picks a random entry from the wave range list and uses its
            // x and y as world x and z. In wave 5 it uses the reference's fixed X and Z.
            if (PlayerSystem.WaveControl != 5)
            {
                Vector2 randomPosition = GameManager.Instance._waveControlRange[Random.Range(0, GameManager.Instance._waveControlRange.Count)];
                transform.position = new Vector3(randomPosition.x, 0, randomPosition.y);
            }
            else
            {
                transform.position = new Vector3(reference.X, 0, reference.Z);
            }
            isStartGame = true;
        }

        // The spawn effect uses the position set above. For split copies this is the parent's
        // position, because the slide has only just begun.
        RefreshMonsterFactory.Instance.CreateRefreshMonster(transform.position);

        // Clears the death and pool flags so that a reused object behaves like a fresh one.
        isPlayedDead = false;
        Restore = false;
    }

    /// <summary>
    /// 初始化完成，开始游戏
    /// </summary>
    private void StartGame()
    {
        isStartGame = true;
    }

    /// <summary>
    /// Per-physics-tick driver. Each tick it runs, in order: knockback, death or split, skill
    /// timer, rotation, skill roll, and then the movement and strike stages.
    /// </summary>
    public void FixedUpdate()
    {
        if (!isStartGame)
        {
            return;
        }

        // Skill-cycle timer, compared with SkillTimeCycle below. Inside FixedUpdate,
        // Time.deltaTime returns the fixed step.
        time += Time.deltaTime;

        // 只保留y轴旋转
        transform.localEulerAngles = new Vector3(0, transform.localEulerAngles.y, 0);

        // The if has no braces, so it governs only the knockback block. A small shell hit by the
        // Player type is pushed and the rest of the tick is skipped.
        if (player != null && player.playerReference.PlayerType == Define.PlayerType.Player)
            if (monsterReference.MonsterType == Define.MonsterType.SmallTurtleShell && isAttacked)
            {
                isAttacked = false;
                SetAnimatorState(Define.MonsterState.Idle);
                // transform.forward has unit length, so doubling it pushes the shell 2 units along
                // the attacker's facing. For example (0,0,1) becomes (0,0,2), tweened over
                // MonsterRepelTime.
                direction *= 2.0f;
                Vector3 a = new Vector3(transform.position.x + direction.x, transform.position.y, transform.position.z + direction.z);
                transform.DOMove(a, Define.MonsterRepelTime);
                return;
            }

        // isPlayedDead makes this branch run only once. Every later tick at 0 HP returns early, so
        // the shell no longer moves or rolls skills.
        if (currentHp <= 0)
        {
            if (!isPlayedDead)
            {
                isPlayedDead = true;
                // Stops any pending strike ticks and returns the strike marker if there is one.
                CancelInvoke("SetStrikeEffect");
                if (turtleShellStrike != null)
                {
                    turtleShellStrike.CheckRestore();
                }

                // When this is the only entry in Monsters, its position is stored before it is
                // removed.
                if (MonsterSystem.Monsters.Count == 1)
                {
                    MonsterSystem.BossDeadPosition = transform.position;
                }
                MonsterSystem.Monsters.Remove(this);

                switch (monsterReference.MonsterType)
                {
                    case Define.MonsterType.SmallTurtleShell:
                        if (monsterState != Define.MonsterState.Death)
                        {
                            SetAnimator(Define.MonsterState.Death);
                        }

                        // The small shell starts fading at 0.5 s and starts sinking at 1.0 s.
                        // Disappear sets Restore when the sink ends.
                        Invoke("Disappear", 1.0f);
                        Invoke("Transparent", 0.5f);
                        break;
                    case Define.MonsterType.TurtleShell:
                        // At splitTime 0 or 1, the large shell spawns two copies with splitTime
                        // one higher, each with a new HP entry in the shared list and the parent's
                        // facing. The parent is then marked for pool return. At 2 it plays its
                        // death instead.
                        switch (splitTime)
                        {
                            case 0:
                                splitTime++;
                                // The reference is fetched again by the same ID. With Monster_HP
                                // on, its Hp is set to TurtleShellOneHp before the copies read it.
                                MonsterReference firstReference = GlobalConfig.GetMonsterReferenceByMonsterID(monsterReference.ID);
                                if (MonsterSystem.Monster_HP)
                                {
                                    firstReference.Hp = MonsterSystem.TurtleShellOneHp;
                                }
                                // The loop index is passed to Init as the copy index, which
                                // chooses the -X or +X slide.
                                for (int i = 0; i < 2; i++)
                                {
                                    TurtleShellHp firstTurtleShellHp = new TurtleShellHp();
                                    firstTurtleShellHp.CurrentHp = firstReference.Hp;
                                    firstTurtleShellHp.Hp = firstReference.Hp;
                                    MonsterSystem.TurtleShellHp.Add(firstTurtleShellHp);

                                    TurtleShell turtleShell = TurtleShellFactory.Instance.CreateTurtleShell(firstReference, firstTurtleShellHp, splitTime, transform.position, i);
                                    turtleShell.transform.localEulerAngles = transform.localEulerAngles;
                                    MonsterSystem.Monsters.Add(turtleShell);
                                }
                                // Setting Restore right away lets the pool reclaim this parent
                                // while its two copies carry on.
                                Restore = true;
                                break;
                            case 1:
                                splitTime++;
                                MonsterReference secondReference = GlobalConfig.GetMonsterReferenceByMonsterID(monsterReference.ID);
                                if (MonsterSystem.Monster_HP)
                                {
                                    secondReference.Hp = MonsterSystem.TurtleShellOneHp;
                                }

                                for (int i = 0; i < 2; i++)
                                {
                                    TurtleShellHp secondTurtleShellHp = new TurtleShellHp();
                                    secondTurtleShellHp.CurrentHp = secondReference.Hp;
                                    secondTurtleShellHp.Hp = secondReference.Hp;
                                    MonsterSystem.TurtleShellHp.Add(secondTurtleShellHp);

                                    TurtleShell turtleShell = TurtleShellFactory.Instance.CreateTurtleShell(secondReference, secondTurtleShellHp, splitTime, transform.position, i);
                                    turtleShell.transform.localEulerAngles = transform.localEulerAngles;
                                    MonsterSystem.Monsters.Add(turtleShell);
                                }
                                Restore = true;
                                break;
                            case 2:
                                // Final size: plays the death animation and the death sound.
                                if (monsterState != Define.MonsterState.Death)
                                {
                                    SetAnimator(Define.MonsterState.Death);
                                }

                                switch (monsterReference.MonsterType)
                                {
                                    case Define.MonsterType.SmallTurtleShell:
                                        Invoke("Disappear", 1.0f);
                                        Invoke("Transparent", 0.5f);
                                        break;
                                    case Define.MonsterType.TurtleShell:
                                        AudioManager.GetInstance().SoundPlay("TrutleShellDeath", false);
                                        break;
                                }
                                break;
                        }
                        break;
                }
            }

            return;
        }

        // Once the countdown is armed and the timer reaches SkillTimeCycle, a new skill may be
        // rolled this tick.
        if (isCanCountdown && time >= skillReference.SkillTimeCycle)
        {
            isRandomSkill = false;
            time = 0;
        }

        // Keeps turning each tick until the target facing is reached. Completing the turn starts
        // the chosen skill's action.
        if (isRotateToTargetDirection)
        {
            PlayRotateToTargetDirection();
        }

        // The skill list is fetched again for the current HP percentage, so a lower HP can offer a
        // different set. For example, 250 of 1000 HP gives 25.
        if (!isRandomSkill && currentHp > 0)
        {
            isRandomSkill = true;

            isCanCountdown = false;
            time = 0;

            monsterSkillList = GlobalConfig.GetMonsterSkillListByID(monsterReference.ID, (float)currentHp / (float)hp * 100f);
            // Random.Range with int arguments excludes the maximum, so every list entry can be
            // picked.
            int randomSkillID = Random.Range(0, monsterSkillList.Count);
            monsterSkillReference = monsterSkillList[randomSkillID];

            // 随机一个技能
            skillReference = GlobalConfig.GetSkillReference(monsterSkillReference.SkillID);

            bool isRandomSkillExecution = true; // 是否可以执行随机技能
            // 需要检查玩家的情况
            targetPlayer = null;
            switch (skillReference.SkillType)
            {
                case Define.SkillType.Stomp:
                    // The shell has no stomp of its own, so the countdown is armed and the next
                    // skill is rolled once the cycle has passed, whether the stomp is skipped or not.
                    isCanCountdown = true;
                    targetPlayer = PlayerSystem.GetMinRangePlayer(transform.position);
                    // The Stomp skill is used only when the nearest player is within Radius plus
                    // the collider radius scaled by the shell's X scale. Otherwise the rest of
                    // this step is skipped.
                    if (Vector3.Distance(targetPlayer.transform.position, transform.position) > skillReference.Radius + GetComponent<SphereCollider>().radius * transform.localScale.x)
                    {
                        isRandomSkillExecution = false;
                    }
                    break;
            }
            // A skipped stomp leaves isRandomSkill true with the countdown armed, so nothing else
            // happens until the cycle passes.
            if (!isRandomSkillExecution)
            {
                return;
            }

            switch (skillReference.SkillType)
            {
                // Pursuit always targets PlayerSystem.GetPlayer(). The chase itself starts when
                // the turn completes.
                case Define.SkillType.PursueTarget:  // 追击
                    targetPlayer = PlayerSystem.GetPlayer();
                    targetPosition = targetPlayer.transform.position;
                    isRotateToTargetDirection = true;
                    SetAnimatorState(Define.MonsterState.Walk);
                    break;
                case Define.SkillType.Strike:  // 释放 横扫 消耗玩家血量
                    // Picks a random player within Range. If there is none, the timer jumps to
                    // Define.MaxTime with the countdown armed, so the cycle check can pass on the
                    // next tick instead of waiting a full cycle.
                    targetPlayer = PlayerSystem.GetWithinRangeRandomPlayer(transform.position, (float)skillReference.Range);
                    if (targetPlayer != null)
                    {
                        targetPosition = targetPlayer.transform.position;
                        isRotateToTargetDirection = true;
                        // Notifies every player that a strike has begun, not only the chosen
                        // target.
                        InitPlayerStriked();
                    }
                    else
                    {
                        isCanCountdown = true;
                        time = Define.MaxTime;
                        SetAnimatorState(Define.MonsterState.Idle);
                    }
                    break;
                case Define.SkillType.Attack:  // 冲锋 
                    // The charge targets any random player. If there is none, it uses the same
                    // MaxTime fallback as the strike.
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

        // Movement stages run after the roll. Each one clears its own flag when it finishes.
        if (isWalk)
        {
            PlayWalk();
        }

        if (isPursueTarget)
        {
            PlayPursueTarget();
        }

        // A strike has three stages. On the first tick this block places the markers and starts
        // SetStrikeEffect. SetStrikeEffect later sets isPlayStrike and a new target. PlayStrike
        // then drives the shell forward each tick.
        if (isStrike)
        {
            if (!isPlayStrikeEffect)
            {
                isPlayStrikeEffect = true;
                isStrikeRestore = false;

                strikeIndex = 0;
                strike = null;

                // 根据技能范围模拟Rectangle

                int maxCount = (int)(skillReference.Range / 0.05f);// 每次前进0.05

                Vector2 p1 = new Vector2(transform.position.x, transform.position.z);
                Vector2 e1 = new Vector2(0, (maxCount + 1) / 2 * 0.05f);
                // The angle (360 - yaw) rotates the forward offset (0, d) into world XZ. A yaw of
                // 90 gives 270 degrees, which turns (0, d) into (d, 0), along +X where the shell
                // faces.
                float angle1 = (360 - transform.localEulerAngles.y) * Mathf.Deg2Rad;
                float posX1 = (e1.x * Mathf.Cos(angle1)) - (e1.y * Mathf.Sin(angle1)) + p1.x;
                float posY1 = (e1.y * Mathf.Cos(angle1)) + (e1.x * Mathf.Sin(angle1)) + p1.y;

                // 怪物当前到目标点的距离
                float distance1 = Vector3.Distance(new Vector3(posX1, 0, posY1), transform.position);
                // The marker scale is 7.5 divided by the center distance, so a center 1.5 units
                // away gives a scale of 5.
                float scale1 = 7.5f / distance1;

                // The marker is placed slightly above the ground, at y 0.04, and turned to the
                // shell's yaw.
                turtleShellStrike = TurtleShellStrikeFactory.Instance.CreateTurtleShellStrike(new Vector3(posX1, 0.04f, posY1), transform.localEulerAngles.y, scale1);

                // 根据技能范围模拟Rectangle

                maxCount = (int)(skillReference.Range / 0.05f);// 每次前进0.05

                // The same center and scale are computed again for the rectangle marker.
                p1 = new Vector2(transform.position.x, transform.position.z);
                e1 = new Vector2(0, (maxCount + 1) / 2 * 0.05f);
                angle1 = (360 - transform.localEulerAngles.y) * Mathf.Deg2Rad;
                posX1 = (e1.x * Mathf.Cos(angle1)) - (e1.y * Mathf.Sin(angle1)) + p1.x;
                posY1 = (e1.y * Mathf.Cos(angle1)) + (e1.x * Mathf.Sin(angle1)) + p1.y;

                // 怪物当前到目标点的距离
                distance1 = Vector3.Distance(new Vector3(posX1, 0, posY1), transform.position);
                scale1 = 7.5f / distance1;

                rectangle = RectangleFactory.Instance.CreateRectangle(new Vector3(posX1, 0.04f, posY1), transform.localEulerAngles.y, scale1);

                // SetStrikeEffect ticks every StrikeEffectIntervalTime starting now, until
                // strikeIndex reaches maxCount or the death branch cancels it.
                InvokeRepeating("SetStrikeEffect", 0f, Define.StrikeEffectIntervalTime);
            }

            // PlayStrike runs only after SetStrikeEffect has reached the full range and set a
            // target.
            if (isPlayStrike)
            {
                PlayStrike();
            }
        }

        // The charge approaches until within Range. The hit itself comes from the OnAttack
        // animation event.
        if (isAttack)
        {
            AttackPlayer();
        }
    }

    /// <summary>
    /// 旋转至目标方向
    /// </summary>
    private void PlayRotateToTargetDirection()
    {
        // Turns at most 150 degrees per second toward the target.
        Quaternion toQuaternion = Quaternion.LookRotation(targetPosition - transform.position, Vector3.up);
        transform.rotation = Quaternion.RotateTowards(transform.rotation, toQuaternion, Time.deltaTime * 150f);

        // 目前旋转完成，判断Idel是否需要转身完成
        if (toQuaternion.eulerAngles == transform.rotation.eulerAngles)
        {
            isRotateToTargetDirection = false;

            if (isRotationRotate)
            {
                isRotationRotate = false;
                SetAnimatorState(Define.MonsterState.Idle);
            }
            else
            {
                // After a turn for a skill, the countdown restarts from 0 and the skill's flag is
                // set. PursueTarget starts the chase, Strike enables the strike setup block in
                // FixedUpdate, and Attack starts the approach in AttackPlayer.
                isCanCountdown = true;
                time = 0;

                switch (skillReference.SkillType)
                {
                    case Define.SkillType.PursueTarget:
                        isPursueTarget = true;
                        SetAnimator(Define.MonsterState.PursueTarget);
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
    /// 播放Walk
    /// </summary>
    private void PlayWalk()
    {
        // Walks toward targetPosition until it is within the skill's Radius, then goes idle and
        // arms the countdown.
        if (Vector3.Distance(targetPosition, transform.position) > skillReference.Radius)
        {
            if (monsterState != Define.MonsterState.Walk)
            {
                SetAnimator(Define.MonsterState.Walk);
            }

            transform.LookAt(targetPosition);

            // 怪物面朝目标点
            float angle = Mathf.Min(1, Vector3.Distance(transform.position, targetPosition) / 10f) * 45f;

            transform.rotation = transform.rotation * Quaternion.Euler(Mathf.Clamp(-angle, 0.0f, 0.0f), 0, 0);

            float distance = Vector3.Distance(transform.position, targetPosition);
            // Speed is scaled by SpeedPercent / 1000, so 1500 with a Speed of 4 gives 6 units per
            // second. The step is capped at the remaining distance, so the shell never overshoots
            // the target.
            transform.Translate(Vector3.forward * Mathf.Min((skillReference.SpeedPercent / 1000f) * monsterReference.Speed * Time.deltaTime, distance));
        }
        else
        {
            SetAnimator(Define.MonsterState.Idle);
            isWalk = false;
            isCanCountdown = true;
        }
    }

    /// <summary>
    /// 播放PursueTarget
    /// </summary>
    private void PlayPursueTarget()
    {
        // Same approach as PlayWalk, but it uses the PursueTarget state and clears isPursueTarget
        // on arrival.
        if (Vector3.Distance(targetPosition, transform.position) > skillReference.Radius)
        {
            if (monsterState != Define.MonsterState.PursueTarget)
            {
                SetAnimator(Define.MonsterState.PursueTarget);
            }

            transform.LookAt(targetPosition);

            // 怪物面朝目标点
            float angle = Mathf.Min(1, Vector3.Distance(transform.position, targetPosition) / 10f) * 45f;
            transform.rotation = transform.rotation * Quaternion.Euler(Mathf.Clamp(-angle, 0.0f, 0.0f), 0, 0);

            float distance = Vector3.Distance(transform.position, targetPosition);
            transform.Translate(Vector3.forward * Mathf.Min((skillReference.SpeedPercent / 1000f) * monsterReference.Speed * Time.deltaTime, distance));
        }
        else
        {
            SetAnimator(Define.MonsterState.Idle);
            isPursueTarget = false;
            isCanCountdown = true;
        }
    }

    /// <summary>
    /// 播放Attack
    /// </summary>
    private void PlayStrike()
    {
        // 技能距离要小
        if (Vector3.Distance(targetPosition, transform.position) >= 0.05f)
        {
            // Keeps driving toward the target placed by SetStrikeEffect until it is within 0.05
            // units of it.
            if (monsterState != Define.MonsterState.Strike)
            {
                SetAnimator(Define.MonsterState.Strike);
            }

            transform.LookAt(targetPosition);

            // 怪物面朝目标点
            float angle = Mathf.Min(1, Vector3.Distance(transform.position, targetPosition) / 10f) * 45;
            transform.rotation = transform.rotation * Quaternion.Euler(Mathf.Clamp(-angle, 0.0f, 0.0f), 0, 0);

            float distance = Vector3.Distance(transform.position, targetPosition);
            transform.Translate(Vector3.forward * Mathf.Min((skillReference.SpeedPercent / 1000f) * monsterReference.Speed * Time.deltaTime, distance));

            // 走到头打下来
            if (!isStrikeRestore)
            {
                // The flag limits this to the first moving tick of each strike: both ground
                // markers are returned then.
                isStrikeRestore = true;
                rectangle.CheckRestore();
                if (turtleShellStrike != null)
                {
                    turtleShellStrike.CheckRestore();
                }
            }
            // Checks on every moving tick, so a player who stays inside the Radius along the path
            // can be damaged on several ticks.
            CheckPlayersStriked();
        }
        else
        {
            // On arrival, the strike flags are cleared, the target is pinned to the current
            // position and the cycle restarts from 0. The shell then turns back toward the main
            // player.
            SetAnimator(Define.MonsterState.Idle);
            targetPosition = transform.position;
            isStrike = false;

            isPlayStrikeEffect = false;
            isPlayStrike = false;
            isCanCountdown = true;
            time = 0;

            // Strike后 等玩家恢复 走回去
            ToIsRotateToTargetDirection();
        }
    }

    /// <summary>
    /// 翻滚后回到待机
    /// </summary>
    private void ToIsRotateToTargetDirection()
    {
        // Sets up a turn-only rotation toward Player.Instance's current position. isRotationRotate
        // makes the turn end in Idle rather than start a skill action.
        SetAnimatorState(Define.MonsterState.Walk);
        targetPosition = Player.Instance.transform.position;
        isRotateToTargetDirection = true;
        isRotationRotate = true;
    }

    /// <summary>
    /// 播放AttackPlayer
    /// </summary>
    private void AttackPlayer()
    {
        // Moves toward the target position recorded when the skill began, until it is within
        // Range.
        if (Vector3.Distance(targetPosition, transform.position) >= skillReference.Range)
        {
            if (monsterState != Define.MonsterState.Walk)
            {
                SetAnimator(Define.MonsterState.Walk);
            }

            transform.LookAt(targetPosition);

            // 怪物面朝目标点
            float angle = Mathf.Min(1, Vector3.Distance(transform.position, targetPosition) / 10f) * 45f;

            transform.rotation = transform.rotation * Quaternion.Euler(Mathf.Clamp(-angle, 0.0f, 0.0f), 0, 0);

            float distance = Vector3.Distance(transform.position, targetPosition);
            transform.Translate(Vector3.forward * Mathf.Min((skillReference.SpeedPercent / 1000f) * monsterReference.Speed * Time.deltaTime, distance));
        }
        else
        {
            // With a living target, the shell plays Attack once and arms the countdown. Otherwise
            // it stays Idle with isAttack still set, so this check repeats every tick.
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
    /// 判断踩到哪些 玩家
    /// </summary>
    private void CheckPlayersStriked()
    {
        // Measures from the shell's center. Damage is Attack * AttackPercent / 1000, truncated:
        // 120 with 1500 gives 180.
        for (int i = 0; i < PlayerSystem.Players.Count; i++)
        {
            BasePlayer player = PlayerSystem.Players[i];
            if (Vector3.Distance(transform.position, player.transform.position) <= skillReference.Radius)
            {
                int attack = (int)(monsterReference.Attack * (skillReference.AttackPercent / 1000f));
                PlayerSystem.OnPlayerStriked(PlayerSystem.Players[i], skillReference, attack);
            }
        }
    }

    /// <summary>
    /// 让玩家歪掉
    /// </summary>
    private void InitPlayerStriked()
    {
        // Calls the strike-start notice for every player in the list, whatever their distance.
        for (int i = 0; i < PlayerSystem.Players.Count; i++)
        {
            PlayerSystem.OnInitPlayerStriked(PlayerSystem.Players[i]);
        }
    }

    /// <summary>
    /// 设置Strike特效
    /// </summary>
    private void SetStrikeEffect()
    {
        // Advances one 0.05 step per tick. At maxCount, the target is placed (strikeIndex + 1) *
        // 0.05 ahead along the facing: with maxCount 60 that is 3.05 units, using the same
        // rotation as the markers.
        int maxCount = (int)(skillReference.Range / 0.05f);// 每次前进0.05
        strikeIndex++;

        if (strikeIndex >= maxCount)
        {
            // strike到达最大射程 角色开始被强制前移
            isPlayStrike = true;

            Vector2 p1 = new Vector2(transform.position.x, transform.position.z);
            Vector2 c1 = new Vector2(0, (strikeIndex + 1) * 0.05f);

            float angle1 = (360 - transform.localEulerAngles.y) * Mathf.Deg2Rad;

            float posX1 = (c1.x * Mathf.Cos(angle1)) - (c1.y * Mathf.Sin(angle1)) + p1.x;
            float posY1 = (c1.y * Mathf.Cos(angle1)) + (c1.x * Mathf.Sin(angle1)) + p1.y;

            targetPosition = new Vector3(posX1, 0, posY1);

            // The small shell plays its Attack animation for the strike, and the large shell plays
            // Strike.
            switch (monsterReference.MonsterType)
            {
                case Define.MonsterType.SmallTurtleShell:
                    SetAnimator(Define.MonsterState.Attack);
                    break;
                case Define.MonsterType.TurtleShell:
                    SetAnimator(Define.MonsterState.Strike);
                    break;
            }

            CancelInvoke("SetStrikeEffect");

            // Turns toward the new point before PlayStrike moves the shell.
            isRotateToTargetDirection = true;
        }
    }

    /// <summary>
    /// Disappear
    /// </summary>
    private void Disappear()
    {
        // Sinks to y -2.5 over one second. Restore is set only when the tween completes.
        transform.DOMove(new Vector3(transform.position.x, -2.5f, transform.position.z), 1f).OnComplete(() =>
        {
            Restore = true;
        });
    }

    /// <summary>
    /// 透明化
    /// </summary>
    private void Transparent()
    {
        // Switches each material to Fade mode and tweens its alpha to 0 over 0.5 s. For small
        // shells, Init reverses this.
        for (int i = 0; i < skinnedMeshRenderer.materials.Length; i++)
        {
            Material material = skinnedMeshRenderer.materials[i];
            Global.SetMaterialRenderingMode(material, Define.RenderingMode.Fade);
            material.DOColor(new Color(material.color.r, material.color.g, material.color.b, 0f), 0.5f);
        }
    }

    private void SetAnimator(Define.MonsterState monsterState)
    {
        // Records monsterState, which other methods check to avoid firing the same trigger again,
        // and then fires the trigger.
        this.monsterState = monsterState;
        SetAnimatorState(monsterState);
    }

    private void SetAnimatorState(Define.MonsterState monsterState)
    {
        // Clears the pending movement and attack triggers so that only the new trigger is queued.
        ResetTrigger();
        switch (monsterState)
        {
            case Define.MonsterState.Idle:
                animator.SetTrigger("IsIdle");
                break;
            case Define.MonsterState.Walk:
                animator.SetTrigger("IsWalk");
                break;
            case Define.MonsterState.Death:
                animator.SetTrigger("IsDeath");
                break;
            case Define.MonsterState.Attack:
                animator.SetTrigger("IsAttack");
                break;
            case Define.MonsterState.Strike:
                animator.SetTrigger("IsStrike");
                break;
        }
    }

    /// <summary>
    /// 重制过渡动画
    /// </summary>
    private void ResetTrigger()
    {
        animator.ResetTrigger("IsWalk");
        animator.ResetTrigger("IsIdle");
        animator.ResetTrigger("IsAttack");
        animator.ResetTrigger("IsStrike");
    }

    /// <summary>
    /// 攻击范围内的玩家
    /// </summary>
    private void AttackPlayers(Vector3 position)
    {
        // Strict less-than check against the given position. Damage uses the same Attack *
        // AttackPercent / 1000 formula as the strike.
        for (int i = 0; i < PlayerSystem.Players.Count; i++)
        {
            BasePlayer player = PlayerSystem.Players[i];
            if (Vector3.Distance(position, player.transform.position) < skillReference.Radius)
            {
                int attack = (int)(monsterReference.Attack * (skillReference.AttackPercent / 1000f));
                PlayerSystem.OnPlayerAttacked(player, skillReference, attack);
            }
        }
    }

    /// <summary>
    /// OnAttack 动画回调
    /// </summary>
    private void OnAttack()
    {
        // Runs from the Attack clip event. Distance is measured to targetPosition, recorded at the
        // roll, while the angle uses the player's current position. The hit needs all three:
        // within Range, in front (dot > 0) and within MonsterAttackAngle.
        if (targetPlayer != null)
        {
            // 是否在攻击距离
            float distance = Vector3.Distance(transform.position, targetPosition);

            // 角度判断
            Vector3 dirA = (targetPlayer.transform.position - transform.position);
            float dot = Vector3.Dot(transform.forward, dirA);
            float angle = Vector3.Angle(transform.forward, dirA);

            if (distance <= skillReference.Range && dot > 0f && angle <= Define.MonsterAttackAngle)
            {
                int attack = (int)(monsterReference.Attack * (skillReference.AttackPercent / 1000f));
                PlayerSystem.OnPlayerAttacked(targetPlayer, skillReference, attack);
            }
        }
    }

    /// <summary>
    /// True once the shell can be reclaimed: right after a split, or when the sink tween ends. Init
    /// clears it.
    /// </summary>
    public bool Restore { get; private set; }
}
