/*
 * Runs one pooled snowman enemy, in a small or a large variant, from spawn through death. Init
 * resets health, texture, materials, spawn point and first skill, and clears Restore. After that,
 * FixedUpdate steps a state machine each physics tick in a fixed order: knockback, death, skill
 * countdown, skill choice, wandering, walking and pursuit. Static MonsterSystem events carry hits
 * to every snowman, and each handler acts only when the event names this instance. A hit lowers
 * currentHp, and FixedUpdate reacts to it on its next step. Snowball throws start from an
 * animation event on the model, which SnowmanAnimator forwards back through MonsterSystem to the
 * SpitSnowball coroutine.
 */
using Com.ObjectPool.Pool;
using DG.Tweening;
using ServerBase.Config;
using UnityEngine;

/// <summary>
/// Restore comes from IAutoRestoreChecker, and SnowmanFactory registers the instance as the pool
/// entry's restore checker, so Restore turning true marks the object as reusable.
/// </summary>
public class Snowman : BaseMonster, IAutoRestoreChecker
{
	/// <summary>
	/// 被攻击时身体变白
	/// </summary>
	private System.Collections.Generic.List<SkinnedMeshRenderer> skinnedMeshRenderers = new System.Collections.Generic.List<SkinnedMeshRenderer>();

	/// <summary>
	/// 被攻击时身体变白
	/// </summary>
	private System.Collections.Generic.List<MeshRenderer> meshRenderers = new System.Collections.Generic.List<MeshRenderer>();

	/// <summary>
	/// 当前对象是否恢复【对象池就绪】
	/// </summary>
	public bool Restore { get; private set; }

	/// <summary>
	/// 被击退专用的敌人攻击中
	/// </summary>
	private bool isAttacked = false;
	/// <summary>
	/// Set from the attacker's forward on each qualifying hit, then doubled and consumed by the
	/// knockback step in FixedUpdate.
	/// </summary>
	[SerializeField]
	private Vector3 direction;

	/// <summary>
	/// Marks a rotation started by ToIsRotateToTargetDirection, which ends in Idle instead of
	/// starting the current skill.
	/// </summary>
	[SerializeField]
	private bool isRotationRotate;

	/// <summary>
	/// 初始化对象
	/// </summary>
	protected override void OnAwake()
	{
		base.OnAwake();

		// 动画组件索引;
		animator = transform.Find("Snowman").GetComponent<Animator>();

		// The animation events fire on the child that owns the Animator, so the forwarding
		// component must sit there; SetMonster lets it report this snowman as the source.
		transform.Find("Snowman").gameObject.AddComponent<SnowmanAnimator>().SetMonster(this);

		// skinnedMeshRenderer
		SkinnedMeshRenderer skinnedMeshRenderer;

		// The renderers are found by fixed hierarchy paths, so renaming a bone or mesh in the
		// model makes Find return null and the GetComponent call throw.
		skinnedMeshRenderer = transform.Find("Snowman/Point_core/Bone_body/Bone_cape1/snowman_cape").GetComponent<SkinnedMeshRenderer>();
		skinnedMeshRenderers.Add(skinnedMeshRenderer);

		// MeshRenderer
		MeshRenderer meshRenderer;

		meshRenderer = transform.Find("Snowman/Point_core/Bone_body/Bone_head/snowman_head").GetComponent<MeshRenderer>();
		meshRenderers.Add(meshRenderer);

		skinnedMeshRenderer = transform.Find("Snowman/Point_core/Bone_body/Bone_L_upperarm/Bone_L_lowerarm/snowman_L_hand").GetComponent<SkinnedMeshRenderer>();
		skinnedMeshRenderers.Add(skinnedMeshRenderer);

		meshRenderer = transform.Find("Snowman/Point_core/Bone_body/Point_body/snowman_body").GetComponent<MeshRenderer>();
		meshRenderers.Add(meshRenderer);

		meshRenderer = transform.Find("Snowman/Point_core/Point_L_foot/snowman_L_foot").GetComponent<MeshRenderer>();
		meshRenderers.Add(meshRenderer);

		meshRenderer = transform.Find("Snowman/Point_core/Point_R_foot/snowman_R_foot").GetComponent<MeshRenderer>();
		meshRenderers.Add(meshRenderer);
	}

	protected override void OnRegEvent()
	{
		// These events are static and shared by every monster, so a handler added here and never
		// removed would keep a pooled or destroyed snowman reacting.
		MonsterSystem.EventAttackPlayer += MonsterSystem_EventAttackPlayer;
		MonsterSystem.EventAttacked += MonsterSystem_EventAttacked;
		MonsterSystem.EventSkillAttacked += MonsterSystem_EventSkillAttacked;
	}

	protected override void OnUnregEvent()
	{
		MonsterSystem.EventAttackPlayer -= MonsterSystem_EventAttackPlayer;
		MonsterSystem.EventAttacked -= MonsterSystem_EventAttacked;
		MonsterSystem.EventSkillAttacked -= MonsterSystem_EventSkillAttacked;
	}

	/// <summary>
	/// 攻击玩家
	/// </summary>
	/// <param name="skillType">技能类型</param>
	/// <param name="index">怪物数据索引</param>
	private void MonsterSystem_EventAttackPlayer(BaseMonster monster, int skillType, int index)
	{
	}

	/// <summary>
	/// Handles a normal hit; the position argument is where the bleed effect spawns.
	/// </summary>
	private void MonsterSystem_EventAttacked(BaseMonster monster, BasePlayer player, int attack, Vector3 position, Define.BloodType bloodType)
	{
		if (monster == this)
		{
			this.player = player;
			// Knockback only applies to a living small snowman. The flag set here is read and
			// cleared in FixedUpdate, which also performs the move.
			if (monster.monsterReference.MonsterType == Define.MonsterType.SmallSnowman
				&& !isPlayedDead)
			{
				isAttacked = true;
				direction = player.transform.forward;
				SetAnimator(Define.MonsterState.Idle);
			}

			if (player.playerReference.PlayerType == Define.PlayerType.Player)
			{
				// bloodAttack is the number shown, and attack is what is taken from HP. With an artifact,
				// Monster_HP set, type 10 and attack 100, the display shows 600 but HP drops by
				// 200.
				int bloodAttack = attack;
				// The multipliers only apply when the attacker is the player and the artifact
				// timer is running. Without Monster_HP, attack 100 becomes 1000 for both display
				// and damage; with Monster_HP on a small snowman, both become 600.
				if (PlayerSystem.ArtifactTime > 0)
				{
					if (MonsterSystem.Monster_HP)
					{
						bloodAttack = attack * 6;
						if (monster.monsterReference.MonsterType == Define.MonsterType.SmallSnowman)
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
			// Damage is subtracted for any attacker type, and HP is floored at 0 so the boss bar
			// and the skill percentage never go negative.
			currentHp -= attack;
			if (currentHp <= 0)
			{
				currentHp = 0;
			}
			BleedFactory.Instance.CreateBleed(position);
			if (monster.monsterReference.MonsterType == Define.MonsterType.Snowman)
			{
				MonsterSystem.OnRefreshBossHp(monster.monsterReference, currentHp, hp);
			}
			// This counts toward daily mission 2 only when the player's hit leaves a small snowman
			// at 0 HP.
			if (monster.monsterReference.MonsterType == Define.MonsterType.SmallSnowman && player.playerReference.PlayerType == Define.PlayerType.Player && currentHp <= 0)
			{
				PlayerSystem.SetDailyMission(2);
			}

			// Each hit starts its own flash coroutine, which puts the texture back after
			// Define.MonsterAttcdedColorTime.
			StartCoroutine(ChangeMeshColor());
		}
	}

	/// <summary>
	/// Follows the same damage rules as a normal hit but without knockback. The bleed effect spawns
	/// 3 units above the snowman because a skill hit carries no hit position.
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
						if (monster.monsterReference.MonsterType == Define.MonsterType.SmallSnowman)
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
			BleedFactory.Instance.CreateBleed(new Vector3(transform.position.x, transform.position.y + 3, transform.position.z));

			if (monsterReference.MonsterType == Define.MonsterType.Snowman)
			{
				MonsterSystem.OnRefreshBossHp(monster.monsterReference, currentHp, hp);
			}
			if (monster.monsterReference.MonsterType == Define.MonsterType.SmallSnowman && player.playerReference.PlayerType == Define.PlayerType.Player && currentHp <= 0)
			{
				PlayerSystem.SetDailyMission(2);
			}

			StartCoroutine(ChangeMeshColor());
		}
	}

	/// <summary>
	/// Reached through SnowmanAnimator's animation event. Setting isCanCountdown lets the skill
	/// timer run while the throw coroutine fires.
	/// </summary>
	private void MonsterSystem_EventSpitSnowball(BaseMonster monster)
	{
		if (monster == this)
		{
			isCanCountdown = true;
			StartCoroutine(SpitSnowball());
		}
	}

	/// <summary>
	/// Only materials[0] of each renderer is touched here. Reading Renderer.materials gives this
	/// renderer its own material instances, so other snowmen sharing the asset are not affected.
	/// </summary>
	private System.Collections.IEnumerator ChangeMeshColor()
	{
		for (int i = 0; i < skinnedMeshRenderers.Count; i++)
		{
			// Clearing _MainTex removes the texture from the material, which gives the hit flash.
			skinnedMeshRenderers[i].materials[0].SetTexture("_MainTex", null);
		}

		for (int i = 0; i < meshRenderers.Count; i++)
		{
			meshRenderers[i].materials[0].SetTexture("_MainTex", null);
		}

		yield return new WaitForSeconds(Define.MonsterAttcdedColorTime);

		for (int i = 0; i < skinnedMeshRenderers.Count; i++)
		{
			// Restores the texture Init chose for this variant.
			skinnedMeshRenderers[i].materials[0].SetTexture("_MainTex", texture);
		}

		for (int i = 0; i < meshRenderers.Count; i++)
		{
			meshRenderers[i].materials[0].SetTexture("_MainTex", texture);
		}
	}

	/// <summary>
	/// 初始化数据
	/// </summary>
	/// <param name="reference"></param>
	public void Init(MonsterReference reference)
	{
		// This subscription is made on every Init rather than in OnRegEvent, and it is removed in
		// Disappear once the sink tween completes.
		MonsterSystem.EventSpitSnowball += MonsterSystem_EventSpitSnowball;

		monsterReference = reference;

		// A positive player-config HP overrides the table value, and it is used for both current
		// and maximum HP.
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
			// Boss小雪人
			case Define.MonsterType.SmallSnowman:
				// Resources.Load runs only while texture is still null, and the loaded texture
				// stays on this instance across pool reuse.
				if (texture == null)
				{
					texture = Resources.Load<Texture>("Models/Snowman/Textures/SmallSnowman");
				}
				break;

			// Boss雪人
			case Define.MonsterType.Snowman:
				if (texture == null)
				{
					texture = Resources.Load<Texture>("Models/Snowman/Textures/Snowman");
				}
				break;

			default:
				break;
		}

		for (int i = 0; i < skinnedMeshRenderers.Count; i++)
		{
			skinnedMeshRenderers[i].materials[0].SetTexture("_MainTex", texture);
		}

		for (int i = 0; i < meshRenderers.Count; i++)
		{
			meshRenderers[i].materials[0].SetTexture("_MainTex", texture);
		}

		// Transparent switches small-snowman materials to Fade at alpha 0 when one dies. A pooled
		// instance must be made opaque at full alpha again, or it would respawn invisible.
		if (monsterReference.MonsterType == Define.MonsterType.SmallSnowman)
		{
			for (int i = 0; i < skinnedMeshRenderers.Count; i++)
			{
				SkinnedMeshRenderer skinnedMeshRenderer = skinnedMeshRenderers[i];
				for (int j = 0; j < skinnedMeshRenderer.materials.Length; j++)
				{
					Material material = skinnedMeshRenderer.materials[j];
					Global.SetMaterialRenderingMode(material, Define.RenderingMode.Opaque);
					material.color = new Color(
						material.color.r,
						material.color.g,
						material.color.b,
						1.0f);
				}
			}

			for (int i = 0; i < meshRenderers.Count; i++)
			{
				MeshRenderer meshRenderer = meshRenderers[i];
				for (int j = 0; j < meshRenderer.materials.Length; j++)
				{
					Material material = meshRenderer.materials[j];
					Global.SetMaterialRenderingMode(material, Define.RenderingMode.Opaque);
					material.color = new Color(
						material.color.r,
						material.color.g,
						material.color.b,
						1.0f);
				}
			}
		}

		// The float cast keeps the percentage from rounding down. For example, currentHp 500 and
		// hp 1000 give 50, where integer division would give 0.
		monsterSkillList = GlobalConfig.GetMonsterSkillListByID(reference.ID, (float)currentHp / hp * 100);

		gameObject.name = reference.Model + reference.ID;

		// 让其具有随机出生地
		if (PlayerSystem.WaveControl != 5)
		{
			// Random.Range with int arguments excludes the upper bound, so every list index can be
			// picked. The Vector2's x and y become the world x and z.
			Vector2 randomRange = GameManager.Instance._waveControlRange[Random.Range(0, GameManager.Instance._waveControlRange.Count)];
			transform.position = new Vector3(randomRange.x, 0.0f, randomRange.y);
		}
		else
		{
			// Wave 5 places the snowman at the X and Z from its table row instead of a random
			// point.
			transform.position = new Vector3(reference.X, 0.0f, reference.Z);
		}

		// Plays the spawn effect at the final position, so it must come after the position is set.
		RefreshMonsterFactory.Instance.CreateRefreshMonster(transform.position);

		// 怪物技能
		skillReference = GlobalConfig.GetSkillReference(monsterSkillList[0].SkillID);

		// 怪物状态
		monsterState = Define.MonsterState.Idle;

		// 开始游戏？
		isStartGame = true;

		// 是否播放死亡？
		isPlayedDead = false;

		// With isWalk false, a large snowman picks a wander target on its first step.
		isWalk = false;

		// 回收数据
		Restore = false;
	}

	public void FixedUpdate()
	{
		if (!isStartGame)
		{
			return;
		}

		// Inside FixedUpdate, Time.deltaTime returns the fixed timestep, so time advances by that
		// amount on every step.
		time += Time.deltaTime;

		// Zeroes pitch and roll each step, leaving only the heading that LookAt and the rotation
		// code set.
		transform.localEulerAngles = new Vector3(0.0f, transform.localEulerAngles.y, 0.0f);

		//被玩家击退
		if (player != null
			&& player.playerReference.PlayerType == Define.PlayerType.Player
			&& monsterReference.MonsterType == Define.MonsterType.SmallSnowman
			&& isAttacked)
		{
			// The knockback is consumed once per hit. The return skips death, skills and movement
			// for this step.
			isAttacked = false;

			SetAnimatorState(Define.MonsterState.Idle);
			// The attacker's unit forward doubled moves the snowman 2 units. A forward of (0,0,1),
			// for example, moves it from z 5 to z 7 over Define.MonsterRepelTime, and y is kept.
			direction *= 2;
			// 最终停的位置
			Vector3 finalPos = new Vector3(transform.position.x + direction.x, transform.position.y, transform.position.z + direction.z);

			transform.DOMove(finalPos, Define.MonsterRepelTime);
			return;
		}

		// 死亡
		if (currentHp <= 0)
		{
			// isPlayedDead makes the death branch run once. The return after it still blocks all
			// later logic while HP is 0.
			if (!isPlayedDead)
			{
				isPlayedDead = true;

				if (monsterState != Define.MonsterState.Death)
				{
					SetAnimator(Define.MonsterState.Death);
				}

				// 记录死亡位置
				MonsterSystem.BossDeadPosition = this.transform.position;
				// 将自己从monsters中移除
				MonsterSystem.Monsters.Remove(this);

				switch (monsterReference.MonsterType)
				{
					// 小雪人
					case Define.MonsterType.SmallSnowman:
						{
							// For a small snowman, the fade starts at 0.5 s and the sink at 1.0 s.
							// The sink tween then takes 1 s more before Restore is set.
							Invoke("Disappear", 1.0f);
							Invoke("Transparent", 0.5f);
							break;
						}
					// 大雪人
					case Define.MonsterType.Snowman:
						{
							AudioManager.GetInstance().SoundPlay("SnowmanDeath", false);
							break;
						}
				}
			}
			return;
		}

		// 倒计时是否结束?
		if (isCanCountdown)
		{
			// The timer only counts once a skill's action has finished and set isCanCountdown.
			// Reaching SkillTimeCycle clears isRandomSkill, so the block below picks a new skill.
			if (time >= skillReference.SkillTimeCycle)
			{
				isRandomSkill = false;
				time = 0.0f;
			}
		}

		// 朝向目标
		if (isRotateToTargetDirection)
		{
			PlayRotateToTargetDirection();
		}

		// 随即到怪物技能
		if (!isRandomSkill && currentHp > 0)
		{
			// Choosing a skill stops the countdown until its walk, pursuit, rotation or throw sets
			// isCanCountdown again.
			isRandomSkill = true;
			isCanCountdown = false;
			time = 0.0f;

			// The candidate skills are looked up again with the current HP percentage, so the
			// available skills can change as health drops.
			monsterSkillList = GlobalConfig.GetMonsterSkillListByID(monsterReference.ID, (float)currentHp / hp * 100);

			// The upper bound is exclusive, so any index from 0 to Count-1 can be picked.
			int index = Random.Range(0, monsterSkillList.Count);

			monsterSkillReference = monsterSkillList[index];
			skillReference = GlobalConfig.GetSkillReference(monsterSkillReference.SkillID);

			//如果随到冲锋但玩家离的很近就把冲锋技能跳过
			if (skillReference.SkillType == Define.SkillType.PursueTarget && Vector3.Distance(targetPosition, this.transform.position) <= skillReference.Radius)
			{
				while (skillReference.SkillType == Define.SkillType.SpitSnowball)
				{
					index = Random.Range(0, monsterSkillList.Count);
					monsterSkillReference = monsterSkillList[index];
					skillReference = GlobalConfig.GetSkillReference(monsterSkillReference.SkillID);
				}
			}

			// 目标玩家
			targetPlayer = null;

			switch (skillReference.SkillType)
			{
				// 技能1:冲锋
				case Define.SkillType.PursueTarget:
					// 获取玩家
					targetPlayer = PlayerSystem.GetPlayer();
					// 向玩家移动
					targetPosition = targetPlayer.transform.position;
					// Pursuit first turns toward a snapshot of the player's position. When the
					// rotation finishes, PlayRotateToTargetDirection sets isPursueTarget.
					isRotateToTargetDirection = true;
					SetAnimatorState(Define.MonsterState.Walk);
					break;

				case Define.SkillType.SpitSnowball: // 技能4:投掷雪球
					targetPlayer = PlayerSystem.Player;
					//在范围内就定位
					if (Vector3.Distance(this.transform.position, PlayerSystem.Player.transform.position) < skillReference.Range)
					{
						targetPosition = targetPlayer.transform.position;
						isRotateToTargetDirection = true;
						// In range, the snowman turns and walks toward the player. The throw
						// animation starts once the rotation completes.
						isWalk = true;
						SetAnimatorState(Define.MonsterState.Walk);
					}
					else
					{
						isCanCountdown = true;
						// Out of range, nothing is thrown. The countdown resumes from
						// Define.MaxTime instead of 0, and the check above compares that against
						// SkillTimeCycle.
						time = Define.MaxTime;
						SetAnimatorState(Define.MonsterState.Idle);
					}
					break;

				case Define.SkillType.FlySnowballs: // 技能6:小雪人扔雪球

					monsterState = Define.MonsterState.FlySnowball;

					for (int i = 0; i < skillReference.Count; i++)
					{
						int temp1 = Random.Range(0, skillReference.Count);
						// With integer division and Count 4, the step is 90 and each ball gets a
						// random angle from 90, 180, 270 or 360. Angles can repeat, and with Count
						// 7 the step is 51.
						int temp2 = (360 / skillReference.Count) * (temp1 + 1);
						SnowballFactory.Instance.CreateSnowball(transform, monsterReference, skillReference, transform.position, skillReference.SpeedPercent / 1000f, skillReference.SustainTime, temp2);
					}

					isCanCountdown = true;
					break;
				default:
					break;
			}
		}

		// 随机移动到某个位置
		if (!isWalk)
		{
			// Only the large snowman wanders, and not while it is in its snowball-spitting state.
			switch (monsterReference.MonsterType)
			{
				// Boss雪人
				case Define.MonsterType.Snowman:
					{
						if (monsterState != Define.MonsterState.SpitSnowball)
						{
							isWalk = true;
							// With int arguments each coordinate is a whole number from -15 to 14.
							float randomX = Random.Range(-15, 15);
							float randomZ = Random.Range(-15, 15);
							targetPosition = new Vector3(randomX, 0.0f, randomZ);
							SetAnimator(Define.MonsterState.Walk);
						}
						break;
					}
			}
		}

		//开始移动
		if (isWalk)
		{
			PlayWalk();
		}

		//开始追逐
		if (isPursueTarget)
		{
			PlayPursueTarget();
		}
	}

	private void ToIsRotateToTargetDirection()
	{
		SetAnimatorState(Define.MonsterState.Walk);
		targetPosition = Player.Instance.transform.position;
		isRotateToTargetDirection = true;
		isRotationRotate = true;
	}

	/// <summary>
	/// 开始执行朝向目标的逻辑
	/// </summary>
	private void PlayRotateToTargetDirection()
	{
		// The snowman turns toward the target at 150 degrees per second. When it has reached the
		// target rotation, the skill's real action begins.
		Quaternion targetRotation = Quaternion.LookRotation(targetPosition - transform.position, Vector3.up);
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
			else
			{
				// The skill cycle is timed from the end of the rotation, not from when the skill
				// was chosen.
				isCanCountdown = true;
				time = 0.0f;

				switch (skillReference.SkillType)
				{
					// 技能1：冲锋  
					case Define.SkillType.PursueTarget:
						isPursueTarget = true;
						SetAnimator(Define.MonsterState.Walk);
						break;

					// 技能4：投掷雪球  
					case Define.SkillType.SpitSnowball:
						SetAnimator(Define.MonsterState.SpitSnowball);
						isWalk = false;
						break;

					// 技能20：冲锋（Boss小雪人专属）
					case Define.SkillType.Attack:
						isAttack = true;
						SetAnimator(Define.MonsterState.Walk);
						break;
				}
			}
		}
	}

	/// <summary>
	/// 开始行走的逻辑
	/// </summary>
	private void PlayWalk()
	{
		// 0.5 units counts as arrival. Arrival sets Idle, ends walking and lets the skill
		// countdown run.
		if (Vector3.Distance(targetPosition, transform.position) > 0.5f)
		{
			if (monsterState != Define.MonsterState.Walk)
			{
				SetAnimator(Define.MonsterState.Walk);
			}

			transform.LookAt(targetPosition);

			// 这种方式比用欧拉角移动要更快一点;
			float forwardAmount = Mathf.Min(1, Vector3.Distance(transform.position, targetPosition) / 10) * 45;
			transform.rotation *= Quaternion.Euler(Mathf.Clamp(-forwardAmount, 0, 0), 0, 0);

			float wayLength = Vector3.Distance(transform.position, targetPosition);

			// Moving by the smaller of speed times the timestep and the remaining distance keeps
			// the snowman from overshooting. With speed 4 and a 0.02 s step, it moves 0.08 units
			// each tick.
			transform.Translate(Vector3.forward * Mathf.Min(monsterReference.Speed * Time.deltaTime, wayLength));
		}
		else
		{
			SetAnimator(Define.MonsterState.Idle);

			isWalk = false;
			isCanCountdown = true;
		}
	}

	/// <summary>
	/// 追逐玩家
	/// </summary>
	private void PlayPursueTarget()
	{
		// Pursuit stops at the skill's Radius instead of 0.5 units. The target is the position
		// saved when the skill was chosen, not the player's live position.
		if (Vector3.Distance(targetPosition, transform.position) > skillReference.Radius)
		{
			if (monsterState != Define.MonsterState.Walk)
			{
				SetAnimator(Define.MonsterState.Walk);
			}

			transform.LookAt(targetPosition);

			// 这种方式比用欧拉角移动要更快一点;
			float forwardAmount = Mathf.Min(1, Vector3.Distance(transform.position, targetPosition) / 10) * 45;
			transform.rotation *= Quaternion.Euler(Mathf.Clamp(-forwardAmount, 0, 0), 0, 0);

			float wayLength = Vector3.Distance(transform.position, targetPosition);
			transform.Translate(Vector3.forward * Mathf.Min(monsterReference.Speed * Time.deltaTime, wayLength));
		}
		else
		{
			SetAnimator(Define.MonsterState.Idle);

			isPursueTarget = false;
			isCanCountdown = true;
		}
	}

	/// <summary>
	/// 吐雪球
	/// </summary>
	/// <returns></returns>
	private System.Collections.IEnumerator SpitSnowball()
	{
		// Throws skillReference.Count snowballs, IntervalTime seconds apart, each aimed in the XZ
		// plane at where the player is at that moment.
		int count = 0;
		// 间隔时间
		while (count < skillReference.Count)
		{
			Vector3 dir = new Vector3(PlayerSystem.Player.transform.position.x - transform.position.x, 0.0f,
				PlayerSystem.Player.transform.position.z - transform.position.z);
			// Each throw is rotated by (count-1)*5 degrees about the up axis, so throws 0, 1 and 2
			// go at -5, 0 and +5 degrees.
			dir = Quaternion.AngleAxis((count - 1) * 5f, Vector3.up) * dir;

			switch (monsterReference.MonsterType)
			{
				//小雪人
				case Define.MonsterType.SmallSnowman:
					// A small snowman throws balls at 0.6 scale from height 0.8; a large one uses
					// scale 1 from height 1.2. A SpeedPercent of 5000 becomes a speed of 5.
					SnowballFactory.Instance.CreateSnowball(monsterReference, skillReference, Vector3.one * 0.6f,
						new Vector3(transform.position.x, 0.8f, transform.position.z),
						skillReference.SpeedPercent / 1000f,
						skillReference.SustainTime, dir);
					break;

				//大雪人
				case Define.MonsterType.Snowman:
					SnowballFactory.Instance.CreateSnowball(monsterReference, skillReference, Vector3.one,
						new Vector3(transform.position.x, 1.2f, transform.position.z),
						skillReference.SpeedPercent / 1000f,
						skillReference.SustainTime, dir);
					break;
			}

			yield return new WaitForSeconds(skillReference.IntervalTime);

			count++;
		}
	}

	/// <summary>
	/// 隐藏
	/// </summary>
	private void Disappear()
	{
		// Sinks the body to y -2.5 over 1 s. Only after that does it drop the spit event and mark
		// itself ready for the pool.
		transform.DOMove(new Vector3(transform.position.x, -2.5f, transform.position.z), 1.0f)
			.OnComplete(() =>
			{
				MonsterSystem.EventSpitSnowball -= MonsterSystem_EventSpitSnowball;
				Restore = true;
			});
	}

	/// <summary>
	/// 透明
	/// </summary>
	private void Transparent()
	{
		// Unlike the hit flash, this covers every material on each renderer, first switching it to
		// Fade so the alpha tween to 0 over 0.5 s is visible.
		for (int i = 0; i < skinnedMeshRenderers.Count; i++)
		{
			SkinnedMeshRenderer skinnedMeshRenderer = skinnedMeshRenderers[i];
			for (int j = 0; j < skinnedMeshRenderer.materials.Length; j++)
			{
				Material material = skinnedMeshRenderer.materials[j];
				Global.SetMaterialRenderingMode(material, Define.RenderingMode.Fade);
				material.DOColor(new Color(material.color.r, material.color.g, material.color.b, 0.0f), 0.5f);
			}
		}

		for (int i = 0; i < meshRenderers.Count; i++)
		{
			MeshRenderer meshRenderer = meshRenderers[i];
			for (int j = 0; j < meshRenderer.materials.Length; j++)
			{
				Material material = meshRenderer.materials[j];
				Global.SetMaterialRenderingMode(material, Define.RenderingMode.Fade);
				material.DOColor(new Color(material.color.r, material.color.g, material.color.b, 0.0f), 0.5f);
			}
		}
	}

	/// <summary>
	/// 设置动画状态机
	/// </summary>
	/// <param name="monsterState"></param>
	private void SetAnimator(Define.MonsterState monsterState)
	{
		// Stores the logical state and fires its trigger. Callers that only want the animation,
		// such as knockback or starting a walk, use SetAnimatorState so monsterState stays as it
		// was.
		this.monsterState = monsterState;

		SetAnimatorState(monsterState);
	}

	/// <summary>
	/// 设置动画状态
	/// </summary>
	/// <param name="monsterState"></param>
	private void SetAnimatorState(Define.MonsterState monsterState)
	{
		// Pending triggers are cleared first so only the newly requested one fires.
		ResetTrigger();

		switch (monsterState)
		{
			// 待机
			case Define.MonsterState.Idle:
				animator.SetTrigger("IsIdle");
				break;

			// 行走
			case Define.MonsterState.Walk:
				animator.SetTrigger("IsWalk");
				break;

			// 雪球
			case Define.MonsterState.SpitSnowball:
				animator.SetTrigger("IsSpitSnowball");
				break;

			// 死亡
			case Define.MonsterState.Death:
				animator.SetTrigger("IsDeath");
				break;
		}
	}

	private void ResetTrigger()
	{
		animator.ResetTrigger("IsIdle");
		animator.ResetTrigger("IsWalk");
		animator.ResetTrigger("IsSpitSnowball");
	}
}
