/*
 * Runs one dragon-type monster, either a boss Dragon or a SmallDragon. It picks timed skills,
 * moves and turns toward players, places warning circles for meteorites and fireballs, takes
 * damage, and plays its death. FixedUpdate is the driver: it picks a random skill for the current
 * HP percentage, sets flags such as isRotateToTargetDirection, isPursueTarget, isAttack or
 * isShootFireballs, and then services those flags each frame. Animation events added once to the
 * shared clips call back into the class at set points in the ShootFireballs, SummonMeteorites and
 * Attack clips. Broadcasts from MonsterSystem carry hits and circle timings back to the dragon
 * they name.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;
using System.Collections;
using ServerBase.Config;
using Com.ObjectPool.Pool;
using System;

public class Dragon : BaseMonster, IAutoRestoreChecker {
  /// <summary>
  /// Init sets this to false, and it becomes true only when the SmallDragon death sink in Disappear
  /// has finished.
  /// </summary>
  public bool Restore { get; private set; }
  /// <summary>
  /// Called by the animation event at the end of the Attack clip. It changes only the animator
  /// trigger and leaves monsterState unchanged.
  /// </summary>
  private void SkillEndToIdel() {
    SetAnimatorState(Define.MonsterState.Idle);
  }

  /// <summary>
  /// Set by a hit on a living SmallDragon and cleared by the next FixedUpdate, which performs the
  /// knockback along direction.
  /// </summary>
  private bool isAttacked;
  private Vector3 direction;
  protected override void OnAwake() {
    base.OnAwake();
    // The head bone is the launch point for fireballs in CreateFireballs, so this path must match
    // the model's rig.
    head = transform.Find("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Neck/Bip001 Head/Bip001 HeadNub");
    animator = GetComponent<Animator>();
    // The clips and their events are stored once in MonsterSystem for every dragon. Only the first
    // dragon to wake adds the events, so later instances do not stack duplicate events on the same
    // clips.
    if (MonsterSystem.DragonAnimationClips == null || MonsterSystem.DragonAnimationClips.Length == 0) {
      MonsterSystem.DragonAnimationClips = animator.runtimeAnimatorController.animationClips;
      for (int i = 0; i < MonsterSystem.DragonAnimationClips.Length; i++) {
        AnimationClip animationClip = MonsterSystem.DragonAnimationClips[i];
        switch (animationClip.name) {
          case "ShootFireballs":
            // Each warning circle expands over half the clip, and the cast event fires at that
            // same moment, so the circle is full when the projectiles are created.
            fireballsRedCircleTime = animationClip.length * 0.5f;
            AddAnimationEvent(animationClip.name, "OnShootFireballs", fireballsRedCircleTime);
            // At the end of the clip the dragon turns back toward the player through
            // ToIsRotateToTargetDirection.
            AddAnimationEvent(animationClip.name, "ToIsRotateToTargetDirection", animationClip.length);
            break;
          case "SummonMeteorites":
            meteoritesRedCircleTime = animationClip.length * 0.5f;
            AddAnimationEvent(animationClip.name, "OnSummonMeteorites", meteoritesRedCircleTime);
            AddAnimationEvent(animationClip.name, "ToIsRotateToTargetDirection", animationClip.length);
            break;
          case "Attack":
            // Damage is checked 60% of the way through the swing, and the clip's end returns the
            // animator to Idle.
            AddAnimationEvent(animationClip.name, "OnAttack", animationClip.length * 0.6f);
            AddAnimationEvent(animationClip.name, "SkillEndToIdel", animationClip.length);
            break;
        }
      }
    }
    // This runs for every instance, because only the first instance takes the branch above.
    // Without it, a later dragon would keep zero circle times.
    for (int i = 0; i < MonsterSystem.DragonAnimationClips.Length; i++) {
      AnimationClip animationClip = MonsterSystem.DragonAnimationClips[i];
      switch (animationClip.name) {
        case "SummonMeteorites":
          meteoritesRedCircleTime = animationClip.length * 0.5f;
          break;
        case "ShootFireballs":
          fireballsRedCircleTime = animationClip.length * 0.5f;
          break;
      }
    }
    skinnedMeshRenderer = transform.Find("long").GetComponent<SkinnedMeshRenderer>();
    // Renderer.materials gives this renderer its own material copies, so the white hit flash and
    // the fades change only this dragon. The original _Color of each slot is saved for
    // ChangeMeshColor to restore.
    colors = new Color[skinnedMeshRenderer.materials.Length];
    for (int i = 0; i < skinnedMeshRenderer.materials.Length; i++) {
      Material material = skinnedMeshRenderer.materials[i];
      colors[i] = material.GetColor("_Color");
    }
  }
  /// <summary>
  /// Adds the event to the first clip with a matching name and does nothing if none matches. Rebind
  /// is called after each addition, so the animator takes up the changed clips.
  /// </summary>
  private void AddAnimationEvent(string clipName, string eventFunctionName, float time) {
    for (int i = 0; i < MonsterSystem.DragonAnimationClips.Length; i++) {
      if (MonsterSystem.DragonAnimationClips[i].name == clipName) {
        AnimationEvent animationEvent = new AnimationEvent();
        animationEvent.functionName = eventFunctionName;
        animationEvent.time = time;
        MonsterSystem.DragonAnimationClips[i].AddEvent(animationEvent);
        break;
      }
    }
    animator.Rebind();
  }
  protected override void OnRegEvent() {
    // Every dragon subscribes to the same static events, so each handler must filter on the
    // monster argument. Each subscription here has to be undone in OnUnregEvent.
    MonsterSystem.EventAttackPlayer += MonsterSystem_EventAttackPlayer;
    MonsterSystem.EventMeteoriteRedCircleExpand += MonsterSystem_EventMeteoriteRedCircleExpand;
    MonsterSystem.EventFireballRedCircleExpand += MonsterSystem_EventFireballRedCircleExpand;
    MonsterSystem.EventAttacked += MonsterSystem_EventAttacked;
    MonsterSystem.EventSkillAttacked += MonsterSystem_EventSkillAttacked;
  }
  protected override void OnUnregEvent() {
    MonsterSystem.EventAttackPlayer -= MonsterSystem_EventAttackPlayer;
    MonsterSystem.EventMeteoriteRedCircleExpand -= MonsterSystem_EventMeteoriteRedCircleExpand;
    MonsterSystem.EventFireballRedCircleExpand -= MonsterSystem_EventFireballRedCircleExpand;
    MonsterSystem.EventAttacked -= MonsterSystem_EventAttacked;
    MonsterSystem.EventSkillAttacked -= MonsterSystem_EventSkillAttacked;
  }

  /// <summary>
  /// Every dragon receives these broadcasts, and only the caster handles them. The index is the
  /// position in this dragon's own lists, and it is ignored when it is past their end.
  /// </summary>
  private void MonsterSystem_EventAttackPlayer(BaseMonster monster, int skillType, int index) {
    switch (skillType) {
      case Define.SkillType.SummonMeteorites:
        if (monster == this && meteoriteRedCircles != null && index < meteoriteRedCircles.Count) {
          meteoriteRedCircles[index].CheckRestore();
          AttackPlayers(meteoritesPosition[index]);
        }
        break;
      case Define.SkillType.ShootFireballs:
        if (monster == this && fireballRedCircles != null && index < fireballRedCircles.Count) {
          fireballRedCircles[index].CheckRestore();
          AttackPlayers(fireballsPosition[index]);
        }
        break;
    }
  }
  /// <summary>
  /// The expand time is half the SummonMeteorites clip, which matches the moment CreateMeteorites
  /// fires.
  /// </summary>
  private void MonsterSystem_EventMeteoriteRedCircleExpand(BaseMonster monster, int index) {
    if (monster == this && meteoriteRedCircles != null && index < meteoriteRedCircles.Count) {
      meteoriteRedCircles[index].RedCircleExpand(meteoritesRedCircleTime);
    }
  }

  private void MonsterSystem_EventFireballRedCircleExpand(BaseMonster monster, int index) {
    if (monster == this && fireballRedCircles != null && index < fireballRedCircles.Count) {
      fireballRedCircles[index].RedCircleExpand(fireballsRedCircleTime);
    }
  }

  /// <summary>
  /// Handles a direct hit, carrying the hit position. Hits from a player show a damage number and
  /// pull the camera, while other attackers only remove HP.
  /// </summary>
  private void MonsterSystem_EventAttacked(BaseMonster monster, BasePlayer player, int attack, Vector3 position, Define.BloodType bloodType) {
    if (monster == this) {
      this.player = player;
      // A living SmallDragon is knocked back along the attacker's facing. The move itself happens
      // in the next FixedUpdate.
      if (monster.monsterReference.MonsterType == Define.MonsterType.SmallDragon && !isPlayedDead) {
        isAttacked = true;
        direction = player.transform.forward;
        SetAnimator(Define.MonsterState.Idle);
      }
      if (player.playerReference.PlayerType == Define.PlayerType.Player) {
        int bloodAttack = attack;
        // The artifact multiplies damage. With Monster_HP the shown number is ×6, but only a
        // SmallDragon takes ×6 and others take ×2. Without it, both the shown and the taken damage
        // are ×10. For example, 100 against a Dragon with Monster_HP shows 600 and removes 200.
        if (PlayerSystem.ArtifactTime > 0) {
          if (MonsterSystem.Monster_HP) {
            bloodAttack = attack * 6;
            attack = monster.monsterReference.MonsterType == Define.MonsterType.SmallDragon ? attack * 6 : attack * 2;
          }
          else {
            attack = attack * 10;
            bloodAttack = attack;
          }
        }
        BloodFactory.Instance.CreateBlood(blood, bloodAttack, bloodType);
        PlayerSystem.OnPullCamera();
      }
      // HP is clamped at zero. FixedUpdate treats zero as dead on its next run and starts the
      // death sequence there.
      currentHp -= attack;
      if (currentHp <= 0) {
        currentHp = 0;
      }

      BleedFactory.Instance.CreateBleed(position);
      if (monster.monsterReference.MonsterType == Define.MonsterType.Dragon) {
        // Only the boss type reports to the boss HP bar, with current and maximum HP.
        MonsterSystem.OnRefreshBossHp(monster.monsterReference, currentHp, hp);
      }

      // When a player's hit leaves a SmallDragon at zero HP, it counts toward the daily mission.
      if (monster.monsterReference.MonsterType == Define.MonsterType.SmallDragon && player.playerReference.PlayerType == Define.PlayerType.Player && currentHp <= 0) {
        PlayerSystem.SetDailyMission((int)Define.DailyMissionType.Kill5Monsters);
      }

      // Starts a separate white flash for every hit.
      StartCoroutine(ChangeMeshColor());
    }
  }
  /// <summary>
  /// Handles skill damage. It matches the hit handler except that there is no knockback, and the
  /// bleed effect appears 3 units above the dragon's pivot instead of at a given position.
  /// </summary>
  private void MonsterSystem_EventSkillAttacked(BaseMonster monster, BasePlayer player, int attack, Define.BloodType bloodType) {
    if (monster == this) {
      this.player = player;
      if (player.playerReference.PlayerType == Define.PlayerType.Player) {
        int bloodAttack = attack;
        if (PlayerSystem.ArtifactTime > 0) {
          if (MonsterSystem.Monster_HP) {
            bloodAttack = attack * 6;
            attack = monster.monsterReference.MonsterType == Define.MonsterType.SmallDragon ? attack * 6 : attack * 2;
          }
          else {
            attack = attack * 10;
            bloodAttack = attack;
          }
        }
        BloodFactory.Instance.CreateBlood(blood, bloodAttack, bloodType);
        PlayerSystem.OnPullCamera();
      }
      currentHp -= attack;
      if (currentHp <= 0) {
        currentHp = 0;
      }
      BleedFactory.Instance.CreateBleed(new Vector3(transform.position.x, transform.position.y + 3, transform.position.z));
      if (monsterReference.MonsterType == Define.MonsterType.Dragon) {
        MonsterSystem.OnRefreshBossHp(monster.monsterReference, currentHp, hp);
      }

      if (monster.monsterReference.MonsterType == Define.MonsterType.SmallDragon && player.playerReference.PlayerType == Define.PlayerType.Player && currentHp <= 0) {
        PlayerSystem.SetDailyMission((int)Define.DailyMissionType.Kill5Monsters);
      }

      StartCoroutine(ChangeMeshColor());
    }
  }

  private SkinnedMeshRenderer skinnedMeshRenderer;
  private Color[] colors;
  private Transform head;
  /// <summary>
  /// Sets every material to white, waits Define.MonsterAttcdedColorTime, and then restores the
  /// colors cached in OnAwake by slot index.
  /// </summary>
  private IEnumerator ChangeMeshColor() {
    for (int i = 0; i < skinnedMeshRenderer.materials.Length; i++) {
      skinnedMeshRenderer.materials[i].SetColor("_Color", Color.white);
    }
    yield return new WaitForSeconds(Define.MonsterAttcdedColorTime);
    for (int i = 0; i < skinnedMeshRenderer.materials.Length; i++) {
      skinnedMeshRenderer.materials[i].SetColor("_Color", colors[i]);
    }
  }

  /// <summary>
  /// Prepares a pooled dragon for a new life. Maximum HP comes from the player config when that is
  /// enabled and positive, and otherwise from the reference.
  /// </summary>
  public void Init(MonsterReference reference) {
    monsterReference = reference;

    if (PlayerSystem.IsPlayerConfig && PlayerSystem.IsNormalMonsterHpConfig && PlayerSystem.NormalMonsterHpConfig > 0) {
      currentHp = PlayerSystem.NormalMonsterHpConfig;
      hp = PlayerSystem.NormalMonsterHpConfig;
    }
    else {
      currentHp = reference.Hp;
      hp = reference.Hp;
    }

    int monsterType = monsterReference.MonsterType;
    switch (monsterType) {
      // A SmallDragon fades to zero alpha in Fade mode when it dies. This makes it opaque and fully
      // visible again when it is reused.
      case Define.MonsterType.SmallDragon:
        for (int i = 0; i < skinnedMeshRenderer.materials.Length; i++) {
          Material material = skinnedMeshRenderer.materials[i];
          Global.SetMaterialRenderingMode(material, Define.RenderingMode.Opaque);
          material.color = new Color(material.color.r, material.color.g, material.color.b, 1f);
        }
        break;
    }

    // The skill list depends on the HP percentage, which is 100 here because currentHp equals hp.
    // monsterSkillList[0] below assumes the list is not empty.
    monsterSkillList = GlobalConfig.GetMonsterSkillListByID(reference.ID, ((float)currentHp / hp) * 100);
    gameObject.name = (string)reference.Model + reference.ID;
    // Unless WaveControl is 5, the spawn point is a random entry from the game manager's wave
    // ranges, with its x and y used as world x and z. With WaveControl 5 the configured X and Z
    // are used.
    if (PlayerSystem.WaveControl != 5) {
      Vector2 waveIndex = GameManager.Instance._waveControlRange[UnityEngine.Random.Range(0, GameManager.Instance._waveControlRange.Count)];
      transform.position = new Vector3(waveIndex.x, 0, waveIndex.y);
    }
    else {
      transform.position = new Vector3(reference.X, 0, reference.Z);
    }

    RefreshMonsterFactory.Instance.CreateRefreshMonster(transform.position);
    skillReference = GlobalConfig.GetSkillReference(monsterSkillList[0].SkillID);
    monsterState = Define.MonsterState.Idle;

    // These flags turn FixedUpdate back on and allow the death sequence to run again. Restore
    // stays false until the next death ends.
    isStartGame = true;
    isPlayedDead = false; 
    Restore = false;
  }

  public void FixedUpdate() {
    if (!isStartGame) {
      return;
    }

    // time is the skill cycle timer. It counts up every frame and is compared with the current
    // skill's SkillTimeCycle.
    time += Time.deltaTime;
    // Keeps the dragon upright by zeroing pitch and roll and keeping only its yaw.
    transform.localEulerAngles = new Vector3(0, transform.localEulerAngles.y, 0);
    
    // Knockback takes the whole frame and returns early. The attacker's forward vector is doubled,
    // so a unit-length facing pushes the dragon 2 units across the ground over
    // Define.MonsterRepelTime.
    if (player != null && player.playerReference.PlayerType == Define.PlayerType.Player && monsterReference.MonsterType == Define.MonsterType.SmallDragon && isAttacked) {
      isAttacked = false;
      SetAnimatorState(Define.MonsterState.Idle);
      direction *= 2f;
      Vector3 targetPosition = new Vector3(transform.position.x + direction.x, transform.position.y, transform.position.z + direction.z);
      transform.DOMove(targetPosition, Define.MonsterRepelTime);
      return;
    }

    // isPlayedDead makes this run once. It withdraws every warning circle, leaves
    // MonsterSystem.Monsters, and for a SmallDragon fades at 0.5 s and sinks at 1 s.
    if (currentHp <= 0) {
      if (!isPlayedDead) {
        isPlayedDead = true;
        if (monsterState != Define.MonsterState.Death) {
          SetAnimator(Define.MonsterState.Death);
        }
        // Every warning circle from the last meteorite and fireball casts is withdrawn, so none of
        // them outlive the dragon.
        for (int i = 0; i < meteoriteRedCircles.Count; i++) {
          meteoriteRedCircles[i].CheckRestore();
        }
        for (int i = 0; i < fireballRedCircles.Count; i++) {
          fireballRedCircles[i].CheckRestore();
        }
        MonsterSystem.BossDeadPosition = transform.position;
        MonsterSystem.Monsters.Remove(this);
        int monsterType = monsterReference.MonsterType;
        switch (monsterType) {
          case Define.MonsterType.SmallDragon:
            Invoke("Disappear", 1f);
            Invoke("Transparent", 0.5f);
            break;
          case Define.MonsterType.Dragon:
            AudioManager.GetInstance().SoundPlay("DinosaurDeath", false);
            break;
        }
      }
      return;
    }

    // When countdown is enabled and the cycle has passed, clearing isRandomSkill makes the block
    // below choose a new skill in the same frame.
    if (isCanCountdown && time >= skillReference.SkillTimeCycle) {
      isRandomSkill = false;
      time = 0;
    }

    if (isRotateToTargetDirection) {
      PlayRotateToTargetDirection();
    }

    // Skill selection. The list is fetched again for the current HP percentage, so 300 of 1000 HP
    // asks for the 30% list, and one entry is chosen uniformly at random.
    if (!isRandomSkill && currentHp > 0) {
      isRandomSkill = true;
      isCanCountdown = false;
      time = 0;

      monsterSkillList = GlobalConfig.GetMonsterSkillListByID(monsterReference.ID, ((float)currentHp / hp) * 100);
      int random = UnityEngine.Random.Range(0, monsterSkillList.Count);
      monsterSkillReference = monsterSkillList[random];
      skillReference = GlobalConfig.GetSkillReference(monsterSkillReference.SkillID);
      float posX = 0, posZ = 0;
      switch (skillReference.SkillType) {
        // Pursuit first turns toward the player's position at this moment.
        // PlayRotateToTargetDirection then starts the chase, and the target is not followed
        // afterwards.
        case Define.SkillType.PursueTarget:
          targetPlayer = PlayerSystem.GetPlayer();
          targetPosition = targetPlayer.transform.position;
          isRotateToTargetDirection = true;
          switch (monsterReference.MonsterType) {
            case Define.MonsterType.SmallDragon:
              SetAnimatorState(Define.MonsterState.Fly);
              break;
            case Define.MonsterType.Dragon:
              SetAnimatorState(Define.MonsterState.Walk);
              break;
          }
          break;
        case Define.SkillType.SummonMeteorites:
          // Countdown starts at once for meteorites, so the next skill cycle runs while the
          // animation plays.
          isCanCountdown = true;
          SetAnimator(Define.MonsterState.SummonMeteorites);
          meteoritesPosition.Clear();
          meteoriteRedCircles.Clear();
          // The first meteorite targets the player. The others land at random points in a square
          // that reaches Range from the dragon on each axis. The list index i is the index that
          // the expand and damage broadcasts later use.
          for (int i = 0; i < skillReference.Count; i++) {
            if (i == 0) {
              posX = PlayerSystem.Player.transform.position.x;
              posZ = PlayerSystem.Player.transform.position.z;
            }
            else {
              posX = UnityEngine.Random.Range(transform.position.x - skillReference.Range, transform.position.x + skillReference.Range);
              posZ = UnityEngine.Random.Range(transform.position.z - skillReference.Range, transform.position.z + skillReference.Range);
            }

            Vector3 position = new Vector3(posX, 0, posZ);
            // The circle's size is the diameter, and damage in AttackPlayers uses the same Radius.
            float size = skillReference.Radius * 2;
            MeteoriteRedCircle meteoriteRedCircle = MeteoriteRedCircleFactory.Instance.CreateMeteoriteRedCircle(skillReference.IntervalTime, position, size);
            meteoriteRedCircles.Add(meteoriteRedCircle);
            meteoritesPosition.Add(position);
            MonsterSystem.OnMeteoriteRedCircleExpand(this, i);
          }
          break;
        case Define.SkillType.Strike:
          // If no player is returned, the dragon idles and time is set to Define.MaxTime for the
          // next cycle check.
          targetPlayer = PlayerSystem.GetRandomPlayer();

          if (targetPlayer != null) {
            targetPosition = targetPlayer.transform.position;
            isRotateToTargetDirection = true;
            switch (monsterReference.MonsterType) {
              case Define.MonsterType.SmallDragon:
                SetAnimatorState(Define.MonsterState.Fly);
                break;
              case Define.MonsterType.Dragon:
                SetAnimatorState(Define.MonsterState.Walk);
                break;
            }
          }
          else {
            isCanCountdown = true;
            time = Define.MaxTime;
            SetAnimatorState(Define.MonsterState.Idle);
          }
          break;
        case Define.SkillType.ShootFireballs:
          targetPlayer = PlayerSystem.Player;
          // Fireballs are cast only when the player is within Range. Otherwise the dragon idles
          // and waits for the cycle check, as above.
          if (Vector3.Distance(transform.position, PlayerSystem.Player.transform.position) < skillReference.Range) {
            targetPosition = targetPlayer.transform.position;
            isRotateToTargetDirection = true;
            SetAnimatorState(Define.MonsterState.Walk);
          }
          else {
            isCanCountdown = true;
            time = Define.MaxTime;
            SetAnimatorState(Define.MonsterState.Idle);
          }
          break;
      }
    }

    // These flags are set by the rotation step or by other callers. Each one runs its behavior
    // every frame until that behavior clears it.
    if (isWalk) {
      PlayWalk();
    }

    if (isPursueTarget) {
      PlayPursueTarget();
    }

    if (isAttack) {
      AttackPlayer();
    }

    if (isShootFireballs) {
      ShootFireballs();
    }
  }

  /// <summary>
  /// Marks a turn that the animation event requested after a cast. That turn ends in Idle and does
  /// not start a skill phase.
  /// </summary>
  private bool isRotationRotate;
  /// <summary>
  /// Called at the end of the fireball and meteorite clips. It faces the player again but leaves
  /// the skill timer alone.
  /// </summary>
  private void ToIsRotateToTargetDirection() {
    SetAnimatorState(Define.MonsterState.Walk);
    targetPosition = Player.Instance.transform.position;
    isRotateToTargetDirection = true;
    isRotationRotate = true;
  }
  /// <summary>
  /// 朝向目标方向
  /// </summary>
  private void PlayRotateToTargetDirection() {
    // Turns at most 150 degrees per second. RotateTowards lands exactly on the target once the
    // remaining angle fits within one step, and that is when the Euler angles compare equal.
    Quaternion rotation = Quaternion.LookRotation(targetPosition - transform.position, Vector3.up);
    transform.rotation = Quaternion.RotateTowards(transform.rotation, rotation, Time.deltaTime * 150);
    if (rotation.eulerAngles == transform.rotation.eulerAngles) {
      isRotateToTargetDirection = false;
      if (isRotationRotate) {
        isRotationRotate = false;
        SetAnimatorState(Define.MonsterState.Idle);
        return;
      }
      // A finished turn restarts the cycle timer and starts the phase of the chosen skill.
      isCanCountdown = true;
      time = 0;
      switch (skillReference.SkillType) {
        case Define.SkillType.PursueTarget:
          isPursueTarget = true;
          SetAnimator(Define.MonsterState.Walk);
          break;
        case Define.SkillType.Strike:
          isAttack = true;
          SetAnimator(Define.MonsterState.Walk);
          break;
        case Define.SkillType.ShootFireballs:
          isShootFireballs = true;
          SetAnimator(Define.MonsterState.ShootFireballs);
          break;

      }
    }
  }

  private void PlayWalk() {
    // Moves until the dragon is within Radius of the target. Each step is SpeedPercent / 1000
    // times the monster's Speed, scaled by frame time and capped at the remaining distance so the
    // dragon does not pass the target.
    if (Vector3.Distance(targetPosition, transform.position) > skillReference.Radius) {
      if (monsterState != Define.MonsterState.Walk) {
        SetAnimator(Define.MonsterState.Walk);
      }
      transform.LookAt(targetPosition);
      // The tilt angle grows with distance and reaches 45 degrees at 10 or more units. It goes
      // through Mathf.Clamp before it is applied as pitch.
      float rotationEuler = Mathf.Min(1, Vector3.Distance(transform.position, targetPosition) / 10) * 45f;
      transform.rotation = transform.rotation * Quaternion.Euler(Mathf.Clamp(-rotationEuler, 0, 0), 0, 0);
      float distance = Vector3.Distance(transform.position, targetPosition);
      transform.Translate(Vector3.forward * Mathf.Min((skillReference.SpeedPercent / 1000) * monsterReference.Speed * Time.deltaTime, distance));
    }
    else {
      SetAnimator(Define.MonsterState.Idle);
      isWalk = false;
      isCanCountdown = true;
    }
  }

  /// <summary>
  /// Same movement as PlayWalk, but it plays the PursueTarget state. On arrival it idles and allows
  /// the cycle to continue.
  /// </summary>
  private void PlayPursueTarget() {
    if (Vector3.Distance(targetPosition, transform.position) > skillReference.Radius) {
      if (monsterState != Define.MonsterState.PursueTarget) {
        SetAnimator(Define.MonsterState.PursueTarget);
      }
      transform.LookAt(targetPosition);
      float rotationEuler = Mathf.Min(1, Vector3.Distance(transform.position, targetPosition) / 10) * 45f;
      transform.rotation = transform.rotation * Quaternion.Euler(Mathf.Clamp(-rotationEuler, 0, 0), 0, 0);
      float distance = Vector3.Distance(transform.position, targetPosition);
      transform.Translate(Vector3.forward * Mathf.Min((skillReference.SpeedPercent / 1000) * monsterReference.Speed * Time.deltaTime, distance));
    }
    else {
      SetAnimator(Define.MonsterState.Idle);
      isPursueTarget = false;
      isCanCountdown = true;
    }
  }
  private void AttackPlayer() {
    // Within Range of a living target, the dragon starts the Attack clip, and its OnAttack event
    // deals the damage. If the target is dead, isAttack stays set, so the dragon idles and checks
    // again every frame.
    if (Vector3.Distance(targetPosition, transform.position) < skillReference.Range) {
      if (targetPlayer.currentHp > 0) {
        SetAnimator(Define.MonsterState.Attack);
        isAttack = false;
        isCanCountdown = true;
      }
      else {
        SetAnimator(Define.MonsterState.Idle);
      }
    }
    else {
      // If it is out of range, the dragon closes in on the position saved when the skill was
      // chosen, flying for a SmallDragon and walking for the boss.
      switch (monsterReference.MonsterType) {
        case Define.MonsterType.SmallDragon:
          if (monsterState != Define.MonsterState.Fly) {
            SetAnimator(Define.MonsterState.Fly);
          }
          break;
        case Define.MonsterType.Dragon:
          if (monsterState != Define.MonsterState.Walk) {
            SetAnimator(Define.MonsterState.Walk);
          }
          break;
      }

      transform.LookAt(targetPosition);
      float rotationEuler = Mathf.Min(1, Vector3.Distance(transform.position, targetPosition) / 10) * 45f;
      transform.rotation = transform.rotation * Quaternion.Euler(Mathf.Clamp(-rotationEuler, 0, 0), 0, 0);
      float distance = Vector3.Distance(transform.position, targetPosition);
      transform.Translate(Vector3.forward * Mathf.Min((skillReference.SpeedPercent / 1000) * monsterReference.Speed * Time.deltaTime, distance));
    }
  }
  /// <summary>
  /// Runs once after the turn toward the player. It builds the landing spots and circles, and
  /// CreateFireballs launches the fireballs later when the clip event fires.
  /// </summary>
  private void ShootFireballs() {
    isShootFireballs = false;
    isCanCountdown = true;
    fireballsPosition.Clear();
    fireballRedCircles.Clear();
    float posX = 0, posZ = 0;
    for (int i = 0; i < skillReference.Count; i++) {
      // Spot 0 is the player. Spots 1 and 2 take the player's ground position, scale it by -0.1
      // and -0.2, rotate that offset by 360 degrees minus the arcsine of the x-distance over the
      // full distance, and add it back to the player's position. For indices above 2, posX and
      // posZ keep their previous values.
      switch(i) {
        case 0:
          posX = PlayerSystem.Player.transform.position.x;
          posZ = PlayerSystem.Player.transform.position.z;
          break;
        case 1:
          Vector2 targetPosition2 = new Vector2(PlayerSystem.Player.transform.position.x, PlayerSystem.Player.transform.position.z);
          Vector2 v1 = -targetPosition2 * 0.10f;
          Vector3 a1 = new Vector3(transform.position.x, 0, PlayerSystem.Player.transform.position.z);
          float a1ToTargetPositionAngle = (((360f - Mathf.Asin(Vector3.Distance(transform.position, a1) / Vector3.Distance(transform.position, PlayerSystem.Player.transform.position)) * Mathf.Rad2Deg))) * Mathf.PI / 180;
          posX = (v1.x * Mathf.Cos(a1ToTargetPositionAngle) - v1.y * Mathf.Sin(a1ToTargetPositionAngle)) + targetPosition2.x;
          posZ = (v1.y * Mathf.Cos(a1ToTargetPositionAngle) + v1.x * Mathf.Sin(a1ToTargetPositionAngle)) + targetPosition2.y;
          break;
        case 2:
          Vector2 targetPosition3 = new Vector2(PlayerSystem.Player.transform.position.x, PlayerSystem.Player.transform.position.z);
          Vector2 v2 = -targetPosition3 * 0.20f;
          Vector3 a2 = new Vector3(transform.position.x, 0, PlayerSystem.Player.transform.position.z);
          float a2ToTargetPositionAngle = (((360f - Mathf.Asin(Vector3.Distance(transform.position, a2) / Vector3.Distance(transform.position, PlayerSystem.Player.transform.position)) * Mathf.Rad2Deg))) * Mathf.PI / 180;
          posX = (v2.x * Mathf.Cos(a2ToTargetPositionAngle) - v2.y * Mathf.Sin(a2ToTargetPositionAngle)) + targetPosition3.x;
          posZ = (v2.y * Mathf.Cos(a2ToTargetPositionAngle) + v2.x * Mathf.Sin(a2ToTargetPositionAngle)) + targetPosition3.y;
          break;
      }
      Vector3 position = new Vector3(posX, 0, posZ);
      float size = skillReference.Radius * 2;
      FireballRedCircle fireballRedCircle = FireballRedCircleFactory.Instance.CreateFireballRedCircle(skillReference.IntervalTime, position, size);
      fireballRedCircles.Add(fireballRedCircle);
      fireballsPosition.Add(position);
      // Index i ties this circle, its position and the fireball created later, so the event
      // handlers can find the matching entries.
      MonsterSystem.OnFireballRedCircleExpand(this, i);
    }
  }

  /// <summary>
  /// Sinks the dragon to y = -2.5 over one second. Restore turns true only when the tween
  /// completes.
  /// </summary>
  private void Disappear() {
    transform.DOMove(new Vector3(transform.position.x, -2.5f, transform.position.z), 1f).OnComplete(() => {
      Restore = true;
    });
  }
  /// <summary>
  /// Switches each material to Fade mode and tweens its alpha to 0 over 0.5 s. Init switches the
  /// materials back to Opaque with full alpha.
  /// </summary>
  private void Transparent() {
    for (int i = 0; i < skinnedMeshRenderer.materials.Length; i++) {
      Material material = skinnedMeshRenderer.materials[i];
      Global.SetMaterialRenderingMode(material, Define.RenderingMode.Fade);
      material.DOColor(new Color(material.color.r, material.color.g, material.color.b, 0f), 0.5f);
    }
  }
  /// <summary>
  /// Fires one fireball per saved spot from the head bone, passing its index and this dragon. The
  /// speed uses the same SpeedPercent / 1000 scale as movement.
  /// </summary>
  private void CreateFireballs() {
    for (int i = 0; i < fireballsPosition.Count; i++) {
      Vector3 position = fireballsPosition[i];
      FireballFactory.Instance.CreateFireball(head.position, position, skillReference.SpeedPercent / 1000, i, this);
    }
  }

  private void CreateMeteorites() {
    for (int i = 0; i < meteoritesPosition.Count; i++) {
      Vector3 position = meteoritesPosition[i];
      // Each meteorite starts 2 units along x and 4 units above its spot, so it falls at an angle
      // onto the circle.
      MeteoriteFactory.Instance.CreateMeteorite(new Vector3(position.x + 2, position.y + 4f, position.z), position, i, this);
    }
  }

  /// <summary>
  /// Records the state as well as firing the trigger. The movement and attack methods compare
  /// monsterState before triggering again, so calls made only through SetAnimatorState do not
  /// update it.
  /// </summary>
  private void SetAnimator(Define.MonsterState monsterState) {
    this.monsterState = monsterState;
    SetAnimatorState(monsterState);
  }

  private void SetAnimatorState(Define.MonsterState monsterState) {
    // Pending triggers are cleared first, so only the newest requested state's trigger is left to
    // fire.
    ResetTrigger();
    switch (monsterState) {
      case Define.MonsterState.Idle:
        animator.SetTrigger("IsIdle");
        break;
      case Define.MonsterState.Walk:
        animator.SetTrigger("IsWalk");
        break;
      case Define.MonsterState.Attack:
        animator.SetTrigger("IsAttack");
        break;
      case Define.MonsterState.ShootFireballs:
        animator.SetTrigger("IsShootFireballs");

        break;
      case Define.MonsterState.SummonMeteorites:
        animator.SetTrigger("IsSummonMeteorites");

        break;
      case Define.MonsterState.Fly:
        animator.SetTrigger("IsFly");
        break;
      case Define.MonsterState.Death:
        animator.SetTrigger("IsDeath");
        break;
    }
  }

  private void ResetTrigger() {
    animator.ResetTrigger("IsIdle");
    animator.ResetTrigger("IsWalk");
    animator.ResetTrigger("IsAttack");
    animator.ResetTrigger("IsShootFireballs");
    animator.ResetTrigger("IsSummonMeteorites");
    animator.ResetTrigger("IsFly");
  }

  /// <summary>
  /// Area damage hits every player strictly within Radius of the spot. Damage is Attack times
  /// AttackPercent / 1000, truncated to an int.
  /// </summary>
  private void AttackPlayers(Vector3 position) {
    for (int i = 0; i < PlayerSystem.Players.Count; i++) {
      BasePlayer player = PlayerSystem.Players[i];
      if (Vector3.Distance(position, player.transform.position) < skillReference.Radius) {
        int attack = (int)(monsterReference.Attack * (skillReference.AttackPercent / 1000));
        PlayerSystem.OnPlayerAttacked(player, skillReference, attack);
      }
    }
  }
  /// <summary>
  /// 射火球
  /// </summary>
  private void OnShootFireballs() {
    CreateFireballs();
  }
  /// <summary>
  /// 召唤陨石
  /// </summary>
  private void OnSummonMeteorites() {
    CreateMeteorites();
  }

  /// <summary>
  /// Distance is measured to the saved targetPosition, but the direction uses the player's current
  /// position. Damage lands only if that point is in front of the dragon, where the dot product is
  /// positive, and within Define.MonsterAttackAngle of its facing.
  /// </summary>
  private void OnAttack() {
    if (targetPlayer != null) {
      float distance = Vector3.Distance(transform.position, targetPosition);
      Vector3 dir = targetPlayer.transform.position - transform.position;
      float dot = Vector3.Dot(transform.forward, dir);
      float angle = Vector3.Angle(transform.forward, dir);
      if (distance <= skillReference.Range && dot > 0 && angle <= Define.MonsterAttackAngle) {
        int attack = (int)(monsterReference.Attack * (skillReference.AttackPercent / 1000));
        PlayerSystem.OnPlayerAttacked(targetPlayer, skillReference, attack);
      }
    }
  }
}
