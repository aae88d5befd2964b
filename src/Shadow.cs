/*
 * Runs one pooled monster of either the SmallShadow or the Shadow kind. FixedUpdate works as a
 * flag-driven state machine: it picks a random skill from a list that depends on the HP
 * percentage, and then turning, walking, striking and attacking each run on their own flags.
 * Shared clips carry animation events (added only on the first Awake) that deal stomp, meteor and
 * melee damage at set points. Hits arrive through static MonsterSystem events that every instance
 * filters by `monster == this`; each hit lowers currentHp, flashes the mesh and, for a Shadow,
 * refreshes the boss HP bar. At zero HP a SmallShadow fades and sinks, and a Shadow at split level
 * 0 or 1 spawns two smaller pieces. Init must run before FixedUpdate does any work.
 */
using DG.Tweening;
using ServerBase.Config;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Com.ObjectPool.Pool;


/// <summary>
/// Runs both SmallShadow and Shadow monsters, branching on monsterReference.MonsterType. Restore
/// marks an instance as finished.
/// </summary>
public class Shadow : BaseMonster, IAutoRestoreChecker
{

	/// <summary>
	/// 击退标记
	/// </summary>
	private bool isAttacked;
	/// <summary>
	/// 击退位移
	/// </summary>
	private Vector3 direction;

	/// <summary>
	/// Found on the child named "Shadow" in OnAwake. Its first material's main texture is swapped
	/// to flash on hits, and all its materials are faded on SmallShadow death.
	/// </summary>
	private SkinnedMeshRenderer skinnedMeshRenderer;
    private Color[] colors;
    /// <summary>
    /// Split level. A Shadow is scaled to 3 - splitTime, so levels 0, 1 and 2 give scales 3, 2 and
    /// 1, and only level 2 dies instead of splitting.
    /// </summary>
    private int splitTime;

    /// <summary>
    /// HP record for this piece, also held in MonsterSystem.TurtleShellHp. A Shadow writes
    /// currentHp into it on each hit so the boss total can be summed over all pieces.
    /// </summary>
    private TurtleShellHp turtleShellHp;

    /// <summary>
    /// Called by name as an animation event placed at the end of the Attack clip (see OnAwake),
    /// returning the animator to Idle.
    /// </summary>
    void SkillEndToIdel()
	{
		SetAnimatorState(Define.MonsterState.Idle);
	}

	/// <summary>
	/// The Animator must be fetched before AddAnimationEvent runs, because that method calls
	/// animator.Rebind.
	/// </summary>
	protected override void OnAwake()
	{
		base.OnAwake();
        animator = GetComponent<Animator>();

		// The clips are shared assets cached in a static field, so events are added only once per
		// run. Adding them again on every Awake would stack duplicate events, and each damage
		// callback would then fire several times.
		if (MonsterSystem.ShadowAnimationClips == null || MonsterSystem.ShadowAnimationClips.Length == 0)
		{
			MonsterSystem.ShadowAnimationClips = animator.runtimeAnimatorController.animationClips;
			for (int i = 0; i < MonsterSystem.ShadowAnimationClips.Length; i++)
			{
				var clip = MonsterSystem.ShadowAnimationClips[i];
				switch (clip.name)
				{
					case "Stomp":
						// Stomp damage lands at 60% of the clip; for a 2 s clip OnStomp fires at
						// 1.2 s.
						AddAnimationEvent(clip.name, "OnStomp", clip.length * 0.6f);
						break;
					case "SummonMeteorites":
						// The same 80% mark is stored as the red-circle expand duration, so a
						// circle finishes growing when OnSummonMeteorites spawns the meteors.
						meteoritesRedCircleTime = clip.length * 0.8f;
						AddAnimationEvent(clip.name, "OnSummonMeteorites", meteoritesRedCircleTime);
                        // At the end of SummonMeteorites the monster turns back toward the local
                        // player.
                        AddAnimationEvent(clip.name, "ToIsRotateToTargetDirection", clip.length);
                        break;
					case "Attack":
						// The melee hit check runs at 40% of the Attack clip, and the return to
						// Idle runs at its very end.
						AddAnimationEvent(clip.name, "OnAttack", clip.length * 0.4f);
						AddAnimationEvent(clip.name, "SkillEndToIdel", clip.length);
						break;
				}
			}
		}
		// Throws a NullReferenceException if the model has no child named "Shadow".
		skinnedMeshRenderer = transform.Find("Shadow").GetComponent<SkinnedMeshRenderer>();
	}

	/// <summary>
	/// Adds an event to the first cached clip whose name matches. Animation events call methods by
	/// name on this GameObject, so eventFunctionName must match a method here exactly. Rebind runs
	/// even when no clip matched.
	/// </summary>
	private void AddAnimationEvent(string clipName, string eventFunctionName, float time)
	{
		for (int i = 0; i < MonsterSystem.ShadowAnimationClips.Length; i++)
		{
			if (MonsterSystem.ShadowAnimationClips[i].name == clipName)
			{
				AnimationEvent animationEvent = new AnimationEvent();
				animationEvent.functionName = eventFunctionName;
				animationEvent.time = time;

				MonsterSystem.ShadowAnimationClips[i].AddEvent(animationEvent);
                break;
			}
		}
		animator.Rebind();
	}

	/// <summary>
	/// The events are static and broadcast to every monster, so each handler below checks `monster
	/// == this` before acting. OnUnregEvent must remove exactly the same set.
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

    //攻击玩家
    private void MonsterSystem_EventAttackPlayer(BaseMonster monster, int skillType, int index)
    {
        //判断是否是自己的技能
        if (monster == this && meteoriteRedCircles != null && index < meteoriteRedCircles.Count)
        {
            //检查是否回收
            meteoriteRedCircles[index].CheckRestore();
            //判断是否命中player
            AttackPlayers(meteoritesPosition[index]);
        }
    }

    //陨石红圈放大
    private void MonsterSystem_EventMeteoriteRedCircleExpand(BaseMonster monster, int index)
    {
        // The bounds check drops indexes left over from a previous summon after the lists were
        // cleared.
        if (monster == this && meteoriteRedCircles != null && index < meteoriteRedCircles.Count)
        {
            meteoriteRedCircles[index].RedCircleExpand(meteoritesRedCircleTime);
        }
    }

    //怪物被攻击
    private void MonsterSystem_EventAttacked(BaseMonster monster, BasePlayer player, int attack, Vector3 position, Define.BloodType bloodType)
	{
        if (monster == this)
		{
			// Remembers the attacker; FixedUpdate only applies knockback when this is the host
			// player.
			this.player = player;

			switch (monsterReference.MonsterType)
			{
				case Define.MonsterType.SmallShadow:
					// Knockback is queued only while alive. The push direction is the attacker's
					// facing, and FixedUpdate moves the monster along it.
					if (!isPlayedDead)
					{
						isAttacked = true;
						direction = player.transform.forward;

						SetAnimator(Define.MonsterState.Idle);
					}
					break;
				case Define.MonsterType.Shadow:
                    turtleShellHp.CurrentHp = currentHp;
                    break;
			}

            if (player.playerReference.PlayerType == Define.PlayerType.Player)
            {
                // The artifact bonus applies only to the host's hits. bloodAttack is the number
                // shown and attack is the HP actually removed. With Monster_HP and an attack of
                // 100, both types show 600, a SmallShadow loses 600 and others lose 200. Without
                // Monster_HP, both values become 1000. Hits from other players are not multiplied
                // and show no number.
                int bloodAttack = attack;
                if (PlayerSystem.ArtifactTime > 0)
                {
                    if (MonsterSystem.Monster_HP)
                    {
                        bloodAttack = attack * 6;
                        if (monster.monsterReference.MonsterType == Define.MonsterType.SmallShadow)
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
                // Creates the floating damage number with the display value, which can differ from
                // the HP actually removed.
                BloodFactory.Instance.CreateBlood(blood, bloodAttack, bloodType);


                PlayerSystem.OnPullCamera();
            }

            // HP is clamped at zero: 150 HP hit for 200 becomes 0, not -50, which FixedUpdate then
            // treats as death.
            currentHp -= attack;
            if (currentHp <= 0)
            {
                currentHp = 0;
            }

            // The bleed effect appears at the reported hit point; the skill handler below uses a
            // fixed point instead.
            BleedFactory.Instance.CreateBleed(position);

			if (monsterReference.MonsterType == Define.MonsterType.Shadow)
            {
                turtleShellHp.CurrentHp = currentHp;

                // Boss HP when Monster_HP is off is the configured total minus every piece's
                // missing HP. With a total of 3000 and records 1000/1000 and 500/300, this gives
                // 3000 - 0 - 200 = 2800.
                int hp = MonsterSystem.TurtleShellTotalHp;
                for (int i = 0; i < MonsterSystem.TurtleShellHp.Count; i++)
                {
                    TurtleShellHp turtleShellHp = MonsterSystem.TurtleShellHp[i];
                    hp = hp - turtleShellHp.Hp + turtleShellHp.CurrentHp;
                }

                // With Monster_HP on, a running remainder is decremented by the multiplied attack
                // instead of summing the piece records.
                if (MonsterSystem.Monster_HP)
                {
                    MonsterSystem.TurtleShellTotalResHp -= attack;
                    MonsterSystem.OnRefreshBossHp(monster.monsterReference, MonsterSystem.TurtleShellTotalResHp, MonsterSystem.TurtleShellTotalHp);

                }
                else
                {
                    MonsterSystem.OnRefreshBossHp(monster.monsterReference, hp, MonsterSystem.TurtleShellTotalHp);
                }
            }

            // The daily mission counter advances when a host's hit leaves a SmallShadow at zero
            // HP.
            if (monster.monsterReference.MonsterType == Define.MonsterType.SmallShadow && player.playerReference.PlayerType == Define.PlayerType.Player)
            {
                if (currentHp <= 0)
                {
                    PlayerSystem.SetDailyMission(2);
                }
            }

            // Each hit starts its own flash coroutine, so several can overlap.
            StartCoroutine(ChangeMeshColor());
        }
	}

    //技能造成的伤害
    private void MonsterSystem_EventSkillAttacked(BaseMonster monster, BasePlayer player, int attack, Define.BloodType bloodType)
    {
        // Same damage path as the hit handler above, except that there is no knockback and the
        // bleed is placed 3 units above the pivot.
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
                        if (monster.monsterReference.MonsterType == Define.MonsterType.SmallShadow)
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

            // Skill hits carry no position, so the bleed spawns 3 units above the monster's pivot.
            BleedFactory.Instance.CreateBleed(new Vector3(transform.position.x, transform.position.y + 3, transform.position.z));

			if (monsterReference.MonsterType == Define.MonsterType.Shadow)
			{
				// The summing loop below reads this record, so it must hold the new HP first.
				turtleShellHp.CurrentHp = currentHp;

				int hp = MonsterSystem.TurtleShellTotalHp;
				for (int i = 0; i < MonsterSystem.TurtleShellHp.Count; i++)
				{
					TurtleShellHp turtleShellHp = MonsterSystem.TurtleShellHp[i];
					hp = hp - turtleShellHp.Hp + turtleShellHp.CurrentHp;
				}

				if (MonsterSystem.Monster_HP)
				{
					MonsterSystem.TurtleShellTotalResHp -= attack;
					MonsterSystem.OnRefreshBossHp(monster.monsterReference, MonsterSystem.TurtleShellTotalResHp, MonsterSystem.TurtleShellTotalHp);

				}
				else
				{
					MonsterSystem.OnRefreshBossHp(monster.monsterReference, hp, MonsterSystem.TurtleShellTotalHp);
				}
			}

			if (monster.monsterReference.MonsterType == Define.MonsterType.SmallShadow && player.playerReference.PlayerType == Define.PlayerType.Player)
            {
                if (currentHp <= 0)
                {
                    PlayerSystem.SetDailyMission(2);
                }
            }

            StartCoroutine(ChangeMeshColor());
        }
	}

	/// <summary>
	/// Removing the main texture shows the material untextured for Define.MonsterAttcdedColorTime
	/// seconds; the cached texture is then put back.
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
    public void Init(MonsterReference reference, TurtleShellHp turtleShellHp, int splitTime, Vector3 position, int index)
	{
		// Init reuses a pooled instance, so every per-life field is reset here rather than in
		// Awake.
		this.monsterReference = reference;
		this.turtleShellHp = turtleShellHp;
        this.splitTime = splitTime;
		switch(monsterReference.MonsterType)
		{
			case Define.MonsterType.SmallShadow:
				// The texture is loaded from Resources only once per pooled object and kept in the
				// field afterwards.
				if (texture == null)
                {
					texture = Resources.Load<Texture>("Models/Shadow/Textures/SmallShadow");

				}

                // Undoes Transparent from a previous life by setting the materials back to Opaque
                // with alpha 1; otherwise a reused SmallShadow would stay invisible.
                for (int i = 0; i < skinnedMeshRenderer.materials.Length; i++)
                {
                    Material material = skinnedMeshRenderer.materials[i];
                    Global.SetMaterialRenderingMode(material, Define.RenderingMode.Opaque);
                    material.color = new Color(material.color.r, material.color.g, material.color.b, 1);
                }
                break;
			case Define.MonsterType.Shadow:
				// Scale shrinks with split level: splitTime 1 gives 2, splitTime 2 gives 1.
				transform.localScale = Vector3.one * (3 - splitTime);
                if (texture == null)
                {
					texture = Resources.Load<Texture>("Models/Shadow/Textures/Shadow");
				}
				
				break;
		}
		// Applies the kind-specific texture; ChangeMeshColor later restores this same texture
		// after each flash.
		skinnedMeshRenderer.materials[0].SetTexture("_MainTex", texture);

		// Both branches load monsterSkillList. The lookup after it reads the first entry, so the
		// list must hold at least one.
		if (PlayerSystem.IsPlayerConfig && PlayerSystem.IsNormalMonsterHpConfig && PlayerSystem.NormalMonsterHpConfig > 0)
		{
            // currentHp and hp start equal, so the skill list is requested at 100% HP.
            currentHp = PlayerSystem.NormalMonsterHpConfig;
            hp = PlayerSystem.NormalMonsterHpConfig;
            monsterSkillList = GlobalConfig.GetMonsterSkillListByID(reference.ID, ((float)currentHp / hp) * 100);
		}
		else
		{
            currentHp = reference.Hp;
            hp = reference.Hp;
            monsterSkillList = GlobalConfig.GetMonsterSkillListByID(reference.ID, ((float)currentHp / hp) * 100);
        }

        
        name = reference.Model + reference.ID.ToString();
        skillReference = GlobalConfig.GetSkillReference(monsterSkillList[0].SkillID);
        // Starts idle; the first skill is chosen once isStartGame is true and the cooldown allows
        // it.
        monsterState = Define.MonsterState.Idle;


        // A split piece starts at the parent's position and glides sideways; a fresh spawn is
        // placed directly.
        if (splitTime > 0)
        {
            transform.position = position;
            switch (index)
            {
                case 0:
                    // Rotating (0, 2) by 90° gives x = origin.x - 2 and y = origin.y, so piece 0
                    // slides 2 units toward -X.
                    Vector2 origin1 = new Vector2(position.x, position.z);
                    Vector2 start1 = new Vector2(0, 2);
                    float rotateAngle1 = 90 * Mathf.Deg2Rad;

                    float x1 = start1.x * Mathf.Cos(rotateAngle1) - start1.y * Mathf.Sin(rotateAngle1) + origin1.x;
                    float y1 = start1.y * Mathf.Cos(rotateAngle1) + start1.x * Mathf.Sin(rotateAngle1) + origin1.y;
                    transform.DOMove(new Vector3(x1, 0, y1), Define.TurtleShellSplitTime, false);
                    break;
                case 1:
                    Vector2 origin = new Vector2(position.x, position.z);
                    Vector2 start = new Vector2(0, 2);
                    // Rotating (0, 2) by 270° gives x = origin.x + 2, so piece 1 slides 2 units
                    // toward +X, opposite to piece 0.
                    float rotateAngle = 270 * Mathf.Deg2Rad;

                    float x = start.x * Mathf.Cos(rotateAngle) - start.y * Mathf.Sin(rotateAngle) + origin.x;
                    float y = start.y * Mathf.Cos(rotateAngle) + start.x * Mathf.Sin(rotateAngle) + origin.y;
                    transform.DOMove(new Vector3(x, 0, y), Define.TurtleShellSplitTime, false);
                    break;
            }
            // The AI stays off for 1.5 times the glide time, so the pieces finish moving before
            // they pick skills.
            Invoke("StartGame", Define.TurtleShellSplitTime * 1.5f);
        }

        else
        {
            if (PlayerSystem.WaveControl != 5)
            {
                // Unless WaveControl is 5, the spawn point is drawn from _waveControlRange, which
                // must not be empty.
                Vector2 tempPosition = GameManager.Instance._waveControlRange[UnityEngine.Random.Range(0, GameManager.Instance._waveControlRange.Count)];
                transform.position = new Vector3(tempPosition.x, 0, tempPosition.y);
            }

            else
            {
                // When WaveControl is 5, the spawn uses the X and Z from the monster's
                // configuration.
                transform.position = new Vector3((float)reference.X, 0, (float)reference.Z);
            }

            // Fresh spawns start their AI at once; split pieces wait for StartGame.
            isStartGame = true;
        }

        //出现刷新特效
        RefreshMonsterFactory.Instance.CreateRefreshMonster(transform.position);

        // Clears the death and pool flags so FixedUpdate treats the reused instance as alive.
        isPlayedDead = false;
        Restore = false;
		
	}

	/// <summary>
	/// Invoked by name from Init after the split glide.
	/// </summary>
	private void StartGame()
	{
		isStartGame = true;
	}

    /// <summary>
    /// Order per step: start guard, knockback, death, cooldown, turning, skill choice, then the
    /// movement and attack flags. Death returns early, so a dead monster never picks skills.
    /// </summary>
    public void FixedUpdate()
    {
        if (!isStartGame)
        {
            return;
        }

        // Inside FixedUpdate, Unity's Time.deltaTime returns the fixed timestep, so time advances
        // once per physics step.
        time += Time.deltaTime;
        // Keeps the body upright by zeroing pitch and roll and keeping only the yaw.
        transform.localEulerAngles = new Vector3(0, transform.localEulerAngles.y, 0);
        // Knockback is only applied when the last attacker is the host player.
        if (player != null && player.playerReference.PlayerType == Define.PlayerType.Player)
        {
            if (monsterReference.MonsterType == Define.MonsterType.SmallShadow)
            {
                if (isAttacked)
                {
                    isAttacked = false;
                    SetAnimatorState(Define.MonsterState.Idle);
                    // The attacker's forward is a unit vector, so doubling it pushes 2 units
                    // horizontally; the Y part is ignored below.
                    direction *= 2;

                    Vector3 position = new Vector3(transform.position.x + direction.x, transform.position.y, transform.position.z + direction.z);
                    transform.DOMove(position, Define.MonsterRepelTime);
                    // Skips the rest of this step so the knockback tween does not compete with
                    // skill movement.
                    return;
                }
            }
        }

		//时间判断是否已死亡
		if (currentHp <= 0)
		{
            // The death work runs once; later steps only reach the return below.
            if (!isPlayedDead)
            {
                isPlayedDead = true;

                // Stops any pending strike-preview ticks and takes back the strike preview.
                CancelInvoke("SetStrikeEffect");
                if (turtleShellStrike != null)
                {
                    turtleShellStrike.CheckRestore();
                }

                // When this is the last monster in the list, its position is recorded before
                // removal.
                if (MonsterSystem.Monsters.Count == 1)
                {
                    MonsterSystem.BossDeadPosition = transform.position;
                }
                MonsterSystem.Monsters.Remove(this);
                switch (monsterReference.MonsterType)
                {
                    case Define.MonsterType.SmallShadow:
                        if (monsterState != Define.MonsterState.Death)
                        {
                            SetAnimator(Define.MonsterState.Death);
                        }
                        // Transparent fades the materials from 0.5 s to 1 s, then Disappear sinks
                        // the body over one more second and sets Restore.
                        Invoke("Disappear", 1);
                        Invoke("Transparent", 0.5f);
                        break;
                    case Define.MonsterType.Shadow:
                        // A Shadow with splitTime 0 or 1 splits instead of dying. It spawns
                        // two pieces carrying splitTime + 1 and sets Restore at once. Only a piece
                        // with splitTime 2 plays the death animation. The increment must come
                        // before the pieces are created so they inherit the next level.
                        switch (splitTime)
                        {
                            case 0:
                                splitTime++;

                                // A fresh reference is fetched by ID. With Monster_HP, its Hp is
                                // set to TurtleShellOneHp for the pieces.
                                MonsterReference turtleShellOne = GlobalConfig.GetMonsterReferenceByMonsterID(monsterReference.ID);

                                if (MonsterSystem.Monster_HP)
                                {
                                    turtleShellOne.Hp = MonsterSystem.TurtleShellOneHp;
                                }
                                
                                // Exactly two pieces, with index 0 and 1 choosing the left and
                                // right glide in Init.
                                for (int i = 0; i < 2; i++)
                                {
                                    TurtleShellHp turtleShellHp = new TurtleShellHp();
                                    turtleShellHp.CurrentHp = turtleShellOne.Hp;
                                    turtleShellHp.Hp = turtleShellOne.Hp;

                                    // The record is added to the global list so the boss total in
                                    // the hit handlers includes the new piece.
                                    MonsterSystem.TurtleShellHp.Add(turtleShellHp);

                                    Shadow shadow = ShadowFactory.Instance.CreateShadow(turtleShellOne, turtleShellHp, splitTime, transform.position, i);
                                    // The pieces inherit the parent's facing.
                                    shadow.transform.localEulerAngles = transform.localEulerAngles;
                                    MonsterSystem.Monsters.Add(shadow);
                                }
                                // The parent is marked finished at once, with no death animation,
                                // since its pieces replace it.
                                Restore = true;
                                break;
                            case 1:
                                // Same as level 0 but one level deeper; the two pieces arrive at
                                // splitTime 2 and will die rather than split.
                                splitTime++;
                                MonsterReference turtleShellTwo = GlobalConfig.GetMonsterReferenceByMonsterID(monsterReference.ID);

                                if (MonsterSystem.Monster_HP)
                                {
                                    turtleShellTwo.Hp = MonsterSystem.TurtleShellOneHp;
                                }
                                for (int i = 0; i < 2; i++)
                                {
                                    TurtleShellHp turtleShellHp = new TurtleShellHp();
                                    turtleShellHp.CurrentHp = turtleShellTwo.Hp;
                                    turtleShellHp.Hp = turtleShellTwo.Hp;

                                    MonsterSystem.TurtleShellHp.Add(turtleShellHp);

                                    Shadow shadow = ShadowFactory.Instance.CreateShadow(turtleShellTwo, turtleShellHp, splitTime, transform.position, i);
                                    shadow.transform.localEulerAngles = transform.localEulerAngles;
                                    MonsterSystem.Monsters.Add(shadow);
                                }
                                Restore = true;
                                break;
                            // Final level: plays the Death animation, and for a Shadow also the
                            // death sound.
                            case 2:
                                if (monsterState != Define.MonsterState.Death)
                                {
                                    SetAnimator(Define.MonsterState.Death);
                                }
                                //死亡播放
                                switch (monsterReference.MonsterType)
                                {
                                    case Define.MonsterType.SmallShadow:
                                        Invoke("Disappear", 1);
                                        Invoke("Transparent", 0.5f);
                                        break;
                                    case Define.MonsterType.Shadow:
                                        AudioManager.GetInstance().SoundPlay("TrutleShellDeath");
                                        break;
                                }
                                break;
                        }
                        break;
                }
            }
			// A dead monster does nothing else in this step.
			return;
		}
        
		//等待CD
		if (time >= skillReference.SkillTimeCycle)
		{
			isRandomSkill = false;
			time = 0;
		}

        if (isRotateToTargetDirection)
        {
            PlayRotateToTargetDirection();
        }

        //技能随机
        if (!isRandomSkill && currentHp > 0)
		{
			isRandomSkill = true;
            isCanCountdown = false;
            time = 0;

            //根据血量获取技能库
            monsterSkillList = GlobalConfig.GetMonsterSkillListByID(monsterReference.ID, ((float)currentHp / hp) * 100);
            // The integer Random.Range excludes its upper bound, so the index is 0 to Count - 1;
            // an empty list leaves no valid index.
            int percent = Random.Range(0, monsterSkillList.Count);
            monsterSkillReference = monsterSkillList[percent];
            skillReference = GlobalConfig.GetSkillReference(monsterSkillReference.SkillID);
            
            bool isCanExecuteSkill = true;
			
			targetPlayer = null;

            // Stomp is only allowed when the nearest player is within the skill radius plus the
            // scaled collider radius. With Radius 3, collider radius 1 and scale 2, the reach is
            // 5.
            if (skillReference.SkillType == Define.SkillType.Stomp)
            {
                targetPlayer = PlayerSystem.GetMinRangePlayer(transform.position);
                float distance = Vector3.Distance(targetPlayer.transform.position, transform.position);
                if (distance > skillReference.Radius + GetComponent<CapsuleCollider>().radius * transform.localScale.x)
                {
                    isCanExecuteSkill = false;
                }
            }

            if (!isCanExecuteSkill)
            {
                // When out of range, the choice is dropped but isRandomSkill stays true, so the
                // next attempt waits a full cooldown.
                return;
            }

            float x = 0;
            float y = 0;

            switch (skillReference.SkillType)
            {
                //扔石头
                case Define.SkillType.ThrowStone:
                    // ThrowStone turns toward a random player; PlayRotateToTargetDirection then
                    // sets isAttack, and AttackPlayer closes the distance.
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
                        // With no target, time is set to Define.MaxTime instead of 0, moving the
                        // cooldown forward.
                        time = Define.MaxTime;
                        SetAnimatorState(Define.MonsterState.Idle);
                    }
                    break;
                //召唤陨石
                case Define.SkillType.SummonMeteorites:
                    isCanCountdown = true;
                    SetAnimator(Define.MonsterState.SummonMeteorites);

                    // Both lists are cleared together because they are indexed in parallel by
                    // meteor number, and the meteor and circle events use that index.
                    meteoritesPosition.Clear();
                    meteoriteRedCircles.Clear();
                    for (int i = 0; i < skillReference.Count; i++)
                    {
                        if (i == 0)
                        {
                            // The first meteor always targets the local player's current position.
                            x = PlayerSystem.Player.transform.position.x;
                            y = PlayerSystem.Player.transform.position.z;
                        }
                        else
                        {
                            // The other meteors land at random inside a square with half-side
                            // Range around the monster.
                            x = Random.Range(transform.position.x - (float)skillReference.Range, transform.position.x + (float)skillReference.Range);
                            y = Random.Range(transform.position.z - (float)skillReference.Range, transform.position.z + (float)skillReference.Range);
                        }

                        Vector3 position = new Vector3(x, 0, y);

                        // The circle diameter is twice the skill radius, matching the damage
                        // radius used by AttackPlayers.
                        float size = (float)skillReference.Radius * 2;
                        MeteoriteRedCircle meteoriteRedCircle = MeteoriteRedCircleFactory.Instance.CreateMeteoriteRedCircle((float)skillReference.IntervalTime, position, size);
                        meteoriteRedCircles.Add(meteoriteRedCircle);

                        meteoritesPosition.Add(position);

                        // Raises the expand event for this circle; this instance's own handler
                        // then grows it over meteoritesRedCircleTime.
                        MonsterSystem.OnMeteoriteRedCircleExpand(this, i);
                    }
                    break;
                //践踏
                case Define.SkillType.Stomp:
                    isCanCountdown = true;
                    // The damage itself comes from the OnStomp animation event at 60% of the clip.
                    SetAnimator(Define.MonsterState.Stomp);
                    break;
                //攻击
                case Define.SkillType.Attack:
                    targetPlayer = PlayerSystem.GetWithinRangeRandomPlayer(transform.position, (float)skillReference.Range);
                    if (targetPlayer != null)
                    {
                        targetPosition = targetPlayer.transform.position;
                        isRotateToTargetDirection = true;

                        // Resets each player's strike marker before a new strike begins.
                        InitPlayerStriked();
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

		if (isWalk)
		{
			PlayWalk();
		}

        if (isPursueTarget)
        {
            PlayPursueTarget();
        }

		

        if (isStrike)
        {
            // On the first strike step, a preview strip and rectangle are placed ahead of the
            // monster, and then SetStrikeEffect ticks until the strike launches.
            if (!isPlayStrikeEffect)
            {
                isPlayStrikeEffect = true;
                isStrikeRestore = false;
                strikeIndex = 0;
                strike = null;

                //计算攻击区域
                int strikeTotal = (int)(skillReference.Range / 0.05f);

                Vector2 origin = new Vector2(transform.position.x, transform.position.z);
                // (strikeTotal + 1) / 2 is integer division: 101 / 2 = 50, so the preview centre
                // sits 2.5 units ahead.
                Vector2 start = new Vector2(0, (strikeTotal + 1) / 2 * 0.05f);//起始点坐标  
                // Rotating (0, d) by 360° minus the yaw gives (d·sin yaw, d·cos yaw), which is the
                // monster's forward direction on the ground.
                float rotateAngle = (360 - transform.localEulerAngles.y) * Mathf.Deg2Rad;

                float x = start.x * Mathf.Cos(rotateAngle) - start.y * Mathf.Sin(rotateAngle) + origin.x;
                float y = start.y * Mathf.Cos(rotateAngle) + start.x * Mathf.Sin(rotateAngle) + origin.y;
                float distance = Vector3.Distance(new Vector3(x, 0, y), transform.position );
                // For a distance of 2.5 this gives 7.5 / 2.5 = 3; shorter strikes get a larger
                // delay.
                float offsetDelayTime = 7.5f / distance;

                turtleShellStrike = TurtleShellStrikeFactory.Instance.CreateTurtleShellStrike(new Vector3(x, 0.04f, y), transform.localEulerAngles.y, offsetDelayTime);

                //创建特效
                strikeTotal = (int)(skillReference.Range / 0.05f);

                origin = new Vector2(transform.position.x, transform.position.z);
                start = new Vector2(0, (strikeTotal + 1) / 2 * 0.05f);//起始点坐标  
                rotateAngle = (360 - transform.localEulerAngles.y) * Mathf.Deg2Rad;

                x = start.x * Mathf.Cos(rotateAngle) - start.y * Mathf.Sin(rotateAngle) + origin.x;
                y = start.y * Mathf.Cos(rotateAngle) + start.x * Mathf.Sin(rotateAngle) + origin.y;
                distance = Vector3.Distance(new Vector3(x, 0, y), transform.position);
                offsetDelayTime = 7.5f / distance;

                rectangle = RectangleFactory.Instance.CreateRectangle(new Vector3(x, 0.04f, y), transform.localEulerAngles.y, offsetDelayTime);

                // Starts the tick counter immediately, repeating every
                // Define.StrikeEffectIntervalTime until SetStrikeEffect cancels it.
                InvokeRepeating("SetStrikeEffect", 0, Define.StrikeEffectIntervalTime);
            }

            if (isPlayStrike)
            {
                PlayStrike();
            }
        }

		//待机
		if (isAttack)
        {
			// Moves toward the ThrowStone target until it is in Range, then plays Attack.
			AttackPlayer();
		}
	}

    /// <summary>
    /// Marks a turn that only reorients the monster; when it finishes, the monster returns to Idle
    /// instead of starting a skill.
    /// </summary>
    private bool isRotationRotate;

    /// <summary>
    /// 播放位移
    /// </summary>
    private void PlayRotateToTargetDirection()
    {
        // Turns at up to 150° per second toward the target.
        Quaternion targetRotation = Quaternion.LookRotation(targetPosition - transform.position, Vector3.up);
        transform.rotation = Quaternion.RotateTowards(transform.rotation, targetRotation, Time.deltaTime * 150);
        // The turn ends only when the Euler angles match exactly.
        if (targetRotation.eulerAngles == transform.rotation.eulerAngles)
        {
            isRotateToTargetDirection = false;
            if (isRotationRotate)
            {
                isRotationRotate = false;
                SetAnimatorState(Define.MonsterState.Idle);
                return;
            }
            isCanCountdown = true;
            time = 0;
            // A finished turn starts the chosen skill's next phase. Skill types not listed here
            // start nothing.
            switch (skillReference.SkillType)
            {
                case Define.SkillType.PursueTarget:
                    //向玩家发射火球
                    isPursueTarget = true;
                    SetAnimator(Define.MonsterState.PursueTarget);
                    break;
                case Define.SkillType.Attack:
                    isStrike = true;
                    SetAnimator(Define.MonsterState.Idle);
                    break;
                case Define.SkillType.ThrowStone:
                    isAttack = true;
                    SetAnimator(Define.MonsterState.PursueTarget);
                    break;
            }
        }
    }

    /// <summary>
    /// 播放走动
    /// </summary>
    private void PlayWalk()
    {
        // Moves until the target is within the skill radius, then idles and ends the walk.
        if (Vector3.Distance(targetPosition, transform.position) > skillReference.Radius)
        {
            if (monsterState != Define.MonsterState.Walk)
            {
                SetAnimator(Define.MonsterState.Walk);
            }
            transform.LookAt(targetPosition);

            float angleX = Mathf.Min(1f, Vector3.Distance(transform.position, targetPosition) / 10f) * 45f;
            // Clamping to [0, 0] makes the pitch zero, so this multiplication leaves the rotation
            // unchanged.
            transform.rotation *= Quaternion.Euler(Mathf.Clamp(-angleX, 0f, 0f), 0f, 0f);

            float distance = Vector3.Distance(transform.position, targetPosition);
            // The step is capped at the remaining distance so it never overshoots: SpeedPercent
            // 500, Speed 4 and a 0.02 s step move 0.04 units.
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
    /// 播放追踪
    /// </summary>
    private void PlayPursueTarget()
    {
        // Same movement as PlayWalk, but with the PursueTarget animation state and flag.
        if (Vector3.Distance(targetPosition, transform.position) > skillReference.Radius)
        {
            if (monsterState != Define.MonsterState.PursueTarget)
            {
                SetAnimator(Define.MonsterState.PursueTarget);
            }
            transform.LookAt(targetPosition);

            float angleX = Mathf.Min(1f, Vector3.Distance(transform.position, targetPosition) / 10f) * 45f;
            transform.rotation *= Quaternion.Euler(Mathf.Clamp(-angleX, 0f, 0f), 0f, 0f);

            float distance = Vector3.Distance(transform.position, targetPosition);
            transform.Translate(Vector3.forward * Mathf.Min(skillReference.SpeedPercent / 1000f * monsterReference.Speed * Time.deltaTime, distance));
        }

        else
        {
            SetAnimator(Define.MonsterState.Idle);
            isPursueTarget = false;
            isCanCountdown = true;
        }
    }

    private void PlayStrike()
    {
        // Charges until within 0.05 units of the strike end point that SetStrikeEffect set.
        if (Vector3.Distance(targetPosition, transform.position) >= 0.05f)
        {
            if (monsterState != Define.MonsterState.Strike)
            {
                SetAnimator(Define.MonsterState.Strike);
            }
            transform.LookAt(targetPosition);

            float angleX = Mathf.Min(1f, Vector3.Distance(transform.position, targetPosition) / 10f) * 45f;
            transform.rotation *= Quaternion.Euler(Mathf.Clamp(-angleX, 0f, 0f), 0f, 0f);

            float distance = Vector3.Distance(transform.position, targetPosition);
            transform.Translate(Vector3.forward * Mathf.Min(skillReference.SpeedPercent / 1000f * monsterReference.Speed * Time.deltaTime, distance));
            // On the first moving step, the preview rectangle and strike effect are taken back
            // once.
            if (!isStrikeRestore)
            {
                isStrikeRestore = true;
                rectangle.CheckRestore();
                

                if (turtleShellStrike != null)
                {
                    turtleShellStrike.CheckRestore();
                }
                
            }
            //区域攻击
            CheckPlayersStriked();
        }

        else
        {
            SetAnimator(Define.MonsterState.Idle);
            // Sets targetPosition to the current position so a stale end point is not reused.
            targetPosition = transform.position;
            isStrike = false;
            isPlayStrikeEffect = false;
            isPlayStrike = false;
            isCanCountdown = true;
            time = 0;

            //重新旋转朝向
            ToIsRotateToTargetDirection();
        }
    }

    /// <summary>
    /// Also runs as an animation event at the end of SummonMeteorites. It sets isRotationRotate so
    /// the turn ends in Idle.
    /// </summary>
    private void ToIsRotateToTargetDirection()
    {
        SetAnimatorState(Define.MonsterState.Walk);
        targetPosition = Player.Instance.transform.position;
        isRotateToTargetDirection = true;
        isRotationRotate = true;
    }

    /// <summary>
    /// 攻击玩家
    /// </summary>
    private void AttackPlayer()
	{
        // Walks while the target point is at least Range away; the Attack animation starts only
        // once it is strictly closer.
        if (Vector3.Distance(targetPosition, transform.position) >= skillReference.Range)
        {
            if (monsterState != Define.MonsterState.Walk)
            {
                SetAnimator(Define.MonsterState.Walk);
            }
            transform.LookAt(targetPosition);

            float angleX = Mathf.Min(1f, Vector3.Distance(transform.position, targetPosition) / 10f) * 45f;
            transform.rotation *= Quaternion.Euler(Mathf.Clamp(-angleX, 0f, 0f), 0f, 0f);

            float distance = Vector3.Distance(transform.position, targetPosition);
            transform.Translate(Vector3.forward * Mathf.Min(skillReference.SpeedPercent / 1000f * monsterReference.Speed * Time.deltaTime, distance));
        }

        else
        {
            // Damage is dealt later by the OnAttack event at 40% of the clip. If the target is
            // dead or gone, isAttack stays set and the monster idles.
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
    /// 检测是否攻击到玩家
    /// </summary>
    private void CheckPlayersStriked()
    {
        for (int i = 0; i < PlayerSystem.Players.Count; i++)
        {
            var player = PlayerSystem.Players[i];
            if (Vector3.Distance(transform.position, player.transform.position) <= skillReference.Radius)
            {
                // Damage is Attack × AttackPercent / 1000, truncated: Attack 200 with 1500 gives
                // 300.
                int attack = (int)(monsterReference.Attack * (skillReference.AttackPercent / 1000f));
                PlayerSystem.OnPlayerStriked(PlayerSystem.Players[i], skillReference, attack);
            }
        }
    }

    private void OnSummonMeteorites()
    {
        // Runs at 80% of the SummonMeteorites clip, when the red circles have finished growing.
        CreateMeteorites();

    }

    /// <summary>
    /// 创建陨石
    /// </summary>
    private void CreateMeteorites()
    {
        for (int i = 0; i < meteoritesPosition.Count; i++)
        {
            Vector3 position = meteoritesPosition[i];

            // Each meteor starts 2 units to +X and 4 units up, falls to its circle, and carries
            // its index and owner so EventAttackPlayer reaches this instance.
            MeteoriteFactory.Instance.CreateMeteorite(new Vector3(position.x + 2, position.y + 4, position.z), position, i, this);
        }

    }

    /// <summary>
    /// 初始化玩家攻击标记
    /// </summary>
    private void InitPlayerStriked()
    {
        for (int i = 0; i < PlayerSystem.Players.Count; i++)
        {
            PlayerSystem.OnInitPlayerStriked(PlayerSystem.Players[i]);
        }
    }

    private void SetStrikeEffect()
    {
        // strikeTotal is recomputed each tick from the current skill. A Range under 0.05 gives 0,
        // so the first tick launches at once.
        int strikeTotal = (int)(skillReference.Range / 0.05f);

        strikeIndex++;
        // Fires after strikeTotal ticks; with 100 ticks the end point is (100 + 1) × 0.05 = 5.05
        // units straight ahead.
        if (strikeIndex >= strikeTotal)
        {
            isPlayStrike = true;
            Vector2 origin = new Vector2(transform.position.x, transform.position.z);
            Vector2 start = new Vector2(0, ((float)strikeIndex + 1) * 0.05f);//起始点坐标  
            float rotateAngle = (360 - transform.localEulerAngles.y) * Mathf.Deg2Rad;

            float x = start.x * Mathf.Cos(rotateAngle) - start.y * Mathf.Sin(rotateAngle) + origin.x;
            float y = start.y * Mathf.Cos(rotateAngle) + start.x * Mathf.Sin(rotateAngle) + origin.y;
            targetPosition = new Vector3(x, 0, y);

            // A SmallShadow uses its Attack animation for the charge, while a Shadow uses Strike.
            switch (monsterReference.MonsterType)
            {
                case Define.MonsterType.SmallShadow:
                    SetAnimator(Define.MonsterState.Attack);
                    break;
                case Define.MonsterType.Shadow:
                    SetAnimator(Define.MonsterState.Strike);
                    break;
            }
            
            // Stops the repeating tick so the launch happens only once.
            CancelInvoke("SetStrikeEffect");

            isRotateToTargetDirection = true;
        }
    }

    private void Disappear()
    {
        // Sinks the body to y = -2.5 over one second; Restore is set only when the tween
        // completes.
        transform.DOMove(new Vector3(transform.position.x, -2.5f, transform.position.z), 1f).OnComplete(() =>
        {
            Restore = true;
        });
    }



    private void Transparent()
    {
        // Renderer.materials returns per-renderer material instances, so the fade does not affect
        // other monsters. Init turns these back to Opaque for a reused SmallShadow.
        for (int i = 0; i < skinnedMeshRenderer.materials.Length; i++)
        {
            var material = skinnedMeshRenderer.materials[i];
            Global.SetMaterialRenderingMode(material, Define.RenderingMode.Fade);
            // Switches to Fade mode first so the alpha tween to 0 over 0.5 s is visible.
            material.DOColor(new Color(material.color.r, material.color.g, material.color.b, 0), 0.5f);
        }
    }

    /// <summary>
    /// Use this to record the state; SetAnimatorState alone leaves monsterState unchanged, and the
    /// state checks in the movement methods read monsterState.
    /// </summary>
    private void SetAnimator(Define.MonsterState monsterState)
    {

        this.monsterState = monsterState;
        SetAnimatorState(monsterState);
    }



    /// <summary>
    /// 设置Aniamtor状态
    /// </summary>
    /// <param name="monsterState">State.</param>
    private void SetAnimatorState(Define.MonsterState monsterState)
    {
        // Clears any pending triggers first so a stale one cannot fire after this one. IsDeath is
        // not among the cleared triggers.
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
            case Define.MonsterState.Stomp:
                animator.SetTrigger("IsStomp");
                break;
            // These three states set no trigger; through SetAnimator they only change
            // monsterState.
            case Define.MonsterState.PursueTarget:
                break;
            case Define.MonsterState.SummonMeteorites:
                break;
            case Define.MonsterState.ShootFireballs:
                break;
        }
    }

    /// <summary>
    /// 清空触发器
    /// </summary>
    private void ResetTrigger()
    {
        animator.ResetTrigger("IsWalk");
        animator.ResetTrigger("IsIdle");
        animator.ResetTrigger("IsAttack");
        animator.ResetTrigger("IsStrike");
        animator.ResetTrigger("IsStomp");
    }
 
    /// <summary>
    /// 播放践踏
    /// </summary>
    private void OnStomp()
    {
        // The effect is twice the radius across, matching the damage circle in AttackPlayers.
        StompFactory.Instance.CreateStomp(transform.position, (float)skillReference.Radius * 2);
        if (monsterReference.MonsterType == Define.MonsterType.Shadow)
        {
            // Only the full Shadow shakes the camera on a stomp.
            PlayerSystem.OnShakeCamera();
        }
        AttackPlayers(transform.position);

        isRotateToTargetDirection = true;

        // After the stomp, the monster turns back toward the local player and then idles.
        ToIsRotateToTargetDirection();
    }

    /// <summary>
    /// 攻击玩家
    /// </summary>
    /// <param name="position"></param>
    private void AttackPlayers(Vector3 position)
    {
        for (int i = 0; i < PlayerSystem.Players.Count; i++)
        {
            var player = PlayerSystem.Players[i];
            // Uses a strict less-than test, while CheckPlayersStriked uses less-than-or-equal; a
            // player exactly at Radius is missed here.
            if (Vector3.Distance(position, player.transform.position) < skillReference.Radius)
            {
                int attack = (int)(monsterReference.Attack * (skillReference.AttackPercent / 1000f));
                PlayerSystem.OnPlayerAttacked(player, skillReference, attack);
            }
        }
    }
    private void OnAttack()
    {
        if (targetPlayer != null)
        {
            // Range is measured to the point saved when the target was chosen, but the angle uses
            // the player's current position.
            float distance = Vector3.Distance(transform.position, targetPosition);
            Vector3 formTarget2Player = targetPlayer.transform.position - transform.position;
            float dot = Vector3.Dot(transform.forward, formTarget2Player);
            float angle = Vector3.Angle(transform.forward, formTarget2Player);
            // dot > 0 keeps only players in front, and the angle limit narrows that to a cone of
            // Define.MonsterAttackAngle.
            if (distance <= skillReference.Range && dot > 0 && angle <= Define.MonsterAttackAngle)
            {
                int attack = (int)(monsterReference.Attack * (skillReference.AttackPercent / 1000f));
                PlayerSystem.OnPlayerAttacked(targetPlayer, skillReference, attack);
            }
        }
    }
    /// <summary>
    /// Set true when a Shadow splits or after the death sink ends. Init clears it.
    /// </summary>
    public bool Restore { get; private set; }
}
