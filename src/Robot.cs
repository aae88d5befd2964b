/*
 * Runs a self-driven combatant. FixedUpdate walks it toward a chosen monster, picks attack
 * animations per weapon, charges power and casts a skill after a random delay, regenerates HP, and
 * handles knockdown, death and revival. Damage arrives through static PlayerSystem events, and
 * each handler filters these to this instance. Attack callbacks such as OnBowAttack,
 * OnSwordAttackHit and OnAxeSkillEnd spawn projectiles, deal melee and skill damage, and release
 * the skill lock. The shared flags isDead, isDown, isPlayDown and isReleaseSkillComplete gate
 * movement, attacks and damage, while SetAnimator keeps playerState and the animator trigger in
 * step. Init must run before Start, which loads the level, weapon and skill references, builds the
 * name label and mounts the weapon model.
 */
using DG.Tweening;
using ServerBase.Config;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using XftWeapon;

public class Robot : BasePlayer
{
    /// <summary>
    /// Points at the Robot whose OnAwake ran most recently; OnBeginDestroy of any Robot sets it
    /// back to null.
    /// </summary>
    public static Robot Instance { get; private set; }
    /// <summary>
    /// True while the Whirlwind skill runs: FixedUpdate spins the robot instead of choosing
    /// attacks, and both damage handlers ignore hits. ReleaseSkill sets it and ReleaseSkillComplete
    /// clears it.
    /// </summary>
    bool isRotate;

    /// <summary>
    /// The lookups use fixed child paths of the character model. If the hierarchy changes, Find
    /// returns null and the GetComponent on the skin path throws, while the hand pivots stay null
    /// until Start tries to parent weapons to them.
    /// </summary>
    protected override void OnAwake()
    {
        base.OnAwake();
        Instance = this;
        // skillTrans is the skill spawn point. Start moves it forward along local z by the skill
        // Range, and ReleaseSkill and the skill-end handlers spawn effects at its position.
        skillTrans = transform.Find("Skill");
        skinnedMeshRenderer = transform.Find("HumanCharacterBase/Skin").GetComponent<SkinnedMeshRenderer>();
        characterController = GetComponent<CharacterController>();
        leftHand = transform.Find("HumanCharacterBase/Armature/Pelvis/Abdomen/Thorax/Shoulder_L/UpperArm_L/ForeArm_L/Hand_L/LeftHandPivot");
        rightHand = transform.Find("HumanCharacterBase/Armature/Pelvis/Abdomen/Thorax/Shoulder_R/UpperArm_R/ForeArm_R/Hand_R/RightHandPivot");
    }

    /// <summary>
    /// PlayerSystem's events are static and shared by every player, so each handler below compares
    /// its player argument with this and reacts only to events aimed at this robot.
    /// </summary>
    protected override void OnRegEvent()
    {
        PlayerSystem.EventPlayerAttacked += PlayerSystem_EventPlayerAttacked;
        PlayerSystem.EventPlayerStriked += PlayerSystem_EventPlayerStriked;
        PlayerSystem.EventInitPlayerStriked += PlayerSystem_EventInitPlayerStriked;
        PlayerSystem.EventRefreshAddPower += PlayerSystem_EventRefreshAddPower;
    }

    /// <summary>
    /// Mirrors OnRegEvent one for one; a handler added there without its removal here keeps this
    /// robot subscribed to the static events after it is gone.
    /// </summary>
    protected override void OnUnregEvent()
    {
        PlayerSystem.EventPlayerAttacked -= PlayerSystem_EventPlayerAttacked;
        PlayerSystem.EventPlayerStriked -= PlayerSystem_EventPlayerStriked;
        PlayerSystem.EventInitPlayerStriked -= PlayerSystem_EventInitPlayerStriked;
        PlayerSystem.EventRefreshAddPower -= PlayerSystem_EventRefreshAddPower;
    }

    public void AddPower(float addPower)
    {

    }

    /// <summary>
    /// Ends a skill lock. isReleaseSkillComplete lets FixedUpdate, RobotRun and JudgePlayerState
    /// act again. State None is written without a trigger, so every "playerState !=" guard fires a
    /// fresh trigger on the next tick. OnAxeSkillEnd and OnSpearSkillEnd call this, and whiteCircle
    /// is only set by the ArrowRain branch of ReleaseSkill.
    /// </summary>
    void OnRefreshReleaseBowSkillComplete()
    {
        isReleaseSkillComplete = true;
        playerState = Define.PlayerState.None;
        if (whiteCircle != null)
            whiteCircle.CheckRestore();
    }

    void OnRefreshReleaseSwordSkillComplete()
    {

    }

    /// <summary>
    /// Chooses an animation from the current target without moving: the locked targetMonster if
    /// there is one, else MonsterSystem's nearest monster. A living monster beyond range gives Idle
    /// and one inside range gives the weapon's attack. A dead monster changes nothing, and no
    /// monster at all forces Idle. Weapons other than Bow and Sword return with no change.
    /// </summary>
    public void JudgePlayerState()
    {
        if (isDead || isDown)
            return;

        if (isReleaseSkillComplete == false)
            return;

        BaseMonster monster;
        if (targetMonster != null)
            monster = targetMonster.GetComponent<BaseMonster>();
        else
            monster = MonsterSystem.GetMinRangeMonster(transform.position);

        if (monster != null)
        {
            float distance = Vector3.Distance(transform.position, monster.transform.position);

            if (monster.currentHp > 0)
            {
                // Distance is measured in 3D, so a monster raised above the ground counts as
                // farther away than its horizontal gap.
                if (distance > range)
                {
                    if (playerState != Define.PlayerState.Idle)
                    {
                        SetAnimator(Define.PlayerState.Idle);
                    }
                }
                else
                {
                    switch (weaponReference.WeaponType)
                    {
                        case Define.WeaponType.Bow:
                            if (playerState != Define.PlayerState.BowAttack)
                            {
                                SetAnimator(Define.PlayerState.BowAttack);
                            }
                            break;
                        case Define.WeaponType.Sword:
                            // A sword swing already in progress is left alone. Otherwise
                            // swordAttackIndex, which OnSwordAttackHit advances 0, 1, 2, 0 after
                            // each hit, picks which of the three swings plays next.
                            if (playerState == Define.PlayerState.SwordAttack1 || playerState == Define.PlayerState.SwordAttack2 || playerState == Define.PlayerState.SwordAttack3)
                            {

                            }
                            else
                            {
                                switch (swordAttackIndex)
                                {
                                    case 0:
                                        SetAnimator(Define.PlayerState.SwordAttack1);
                                        return;
                                    case 1:
                                        SetAnimator(Define.PlayerState.SwordAttack2);
                                        return;
                                    case 2:
                                        SetAnimator(Define.PlayerState.SwordAttack3);
                                        return;
                                    default:
                                        return;
                                }
                            }
                            break;
                        default:
                            return;
                    }
                }
            }
        }
        else
        {
            SetAnimator(Define.PlayerState.Idle);
        }
    }

    /// <summary>
    /// Damage is skipped while invincible, spinning in the sword skill, dead, or playing the
    /// knockdown. HP is clamped at 0, and only PlayerType Player pushes the new HP to the UI.
    /// </summary>
    void PlayerSystem_EventPlayerAttacked(BasePlayer player, SkillReference monsterSkillReference, int attack)
    {
        // Checked before the player filter, so while invincible the robot takes no damage and the
        // hit flash at the end is skipped as well.
        if (isInvincible)
            return;

        if (player == this)
        {
            if (isRotate == false) 
            {
                if (isDead == false)
                {
                    if(isPlayDown == false)
                    {
                        if (currentHp >= 0)
                        {
                            // Only the BowSkill and SwordSkill states block damage here; a robot
                            // casting the Dart, Staff, Axe or Spear skill still takes hits.
                            if (playerState != Define.PlayerState.BowSkill && playerState != Define.PlayerState.SwordSkill)
                            {
                                currentHp -= attack;
                                // Example: 30 HP hit for 50 gives -20, clamped to 0. FixedUpdate
                                // then sees HP at or below 0 on its next tick and starts the death
                                // sequence.
                                if (currentHp <= 0)
                                    currentHp = 0;

                                if (playerReference.PlayerType == Define.PlayerType.Player)
                                {
                                    // HP is refreshed only for PlayerType Player, against the
                                    // level's Energy as the maximum.
                                    PlayerSystem.OnRefreshHp(currentHp, levelReference.Energy);
                                }
                                // Every hit that gets this far overwrites isDown. A knockdown hit
                                // followed by a hit with IsKnockDown 0, before FixedUpdate sets
                                // isPlayDown, leaves isDown false; once isPlayDown is set, the
                                // guard above keeps further hits out.
                                isDown = monsterSkillReference.IsKnockDown == 1 ? true : false;
                            }
                        }
                    }
                }
            }
            // The flash runs for every hit aimed at this robot that passed the invincibility
            // check, including hits ignored while spinning, dead or knocked down.
            StartCoroutine(ChangeMeshColor());
        }
    }
    

    /// <summary>
    /// Shows the first child of the first child of rightHand, the point OnDartAttack and
    /// OnDartSkill launch from; with any other weapon nothing changes.
    /// </summary>
    void DartAttackShow()
    {
        if (weaponReference.WeaponType == Define.WeaponType.Dart)
        {
            rightHand.GetChild(0).GetChild(0).gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Unlike DartAttackShow, this has no weapon check, so it hides that grandchild of rightHand
    /// whatever weapon is held.
    /// </summary>
    void DartAttackHide()
    {
        rightHand.GetChild(0).GetChild(0).gameObject.SetActive(false);
    }

    /// <summary>
    /// Single-hit damage path. isStriked latches on the first accepted hit, and every later hit is
    /// ignored until EventInitPlayerStriked clears the latch for this robot. Unlike the attacked
    /// handler, there is no invincibility check, and isDown rather than isPlayDown blocks the hit.
    /// </summary>
    void PlayerSystem_EventPlayerStriked(BasePlayer player, SkillReference monsterSkillReference, int attack)
    {
        if (player == this)
        {
            if (!isStriked)
            {
                if (isRotate == false && isDead == false && isDown == false)
                {
                    // The latch is set before the HP and skill-state checks, so a hit absorbed
                    // during BowSkill or SwordSkill still uses up the single hit.
                    isStriked = true;
                    if (currentHp >= 0)
                    {
                        if (playerState != Define.PlayerState.BowSkill && playerState != Define.PlayerState.SwordSkill)
                        {
                            currentHp -= attack;
                            if (currentHp <= 0)
                                currentHp = 0;

                            if (playerReference.PlayerType == Define.PlayerType.Player)
                            {
                                PlayerSystem.OnRefreshHp(currentHp, levelReference.Energy);
                            }
                            isDown = monsterSkillReference.IsKnockDown == 1 ? true : false;
                        }
                    }
                }
            }
            // The flash also plays when the latch rejects the hit.
            StartCoroutine(ChangeMeshColor());
        }
    }

    /// <summary>
    /// Tints the skin for Define.PlayerAttackedColorTime seconds, then restores the defaultColor
    /// set in Start. Each hit starts its own coroutine, so with overlapping hits the first one to
    /// finish restores the colour while a later tint is still timing.
    /// </summary>
    IEnumerator ChangeMeshColor()
    {
        skinnedMeshRenderer.material.color = Define.PlayerAttackedColor;
        yield return new WaitForSeconds(Define.PlayerAttackedColorTime);
        skinnedMeshRenderer.material.color = defaultColor;
    }

    /// <summary>
    /// Re-arms the single-hit latch used by PlayerSystem_EventPlayerStriked.
    /// </summary>
    void PlayerSystem_EventInitPlayerStriked(BasePlayer player)
    {
        if (player == this)
        {
            isStriked = false;
        }
    }

    void PlayerSystem_EventRefreshAddPower(BasePlayer player, float addPower)
    {
        if (player == this)
        {
            AddPower(addPower);
        }
    }

    /// <summary>
    /// Start reads playerReference for the weapon, colour, nickname and IDs, so Init must run
    /// before Unity calls Start on this component.
    /// </summary>
    public void Init(PlayerReference playerReference)
    {
        this.playerReference = playerReference;
    }

    void Start()
    {
        // Spawn has no case in SetAnimatorState, so it is only recorded. Because it differs from
        // every checked state, the later "!=" guards fire their first trigger.
        playerState = Define.PlayerState.Spawn;
        // HP starts full at the Energy of the level chosen by PlayerSystem.EnergyLevel. The same
        // Energy is the cap for regeneration, revival and the HP shown in the UI.
        levelReference = GlobalConfig.GetLevelReference(PlayerSystem.EnergyLevel);
        weaponReference = GlobalConfig.GetWeaponReference(playerReference.DefaultWeaponID);

        currentHp = levelReference.Energy;

        int damageLevel = PlayerSystem.GetDamageLevel();
        weaponLevelReference = GlobalConfig.GetWeaponLevelReference(weaponReference.ID, damageLevel);

        // Grades become reference and prefab indexes by subtracting 1 when above 0, so grades 0
        // and 1 both use index 0 and grade 3 uses index 2.
        int grade = PlayerSystem.GetWeaponGrade(weaponReference.ID);
        if (grade > 0)
            grade -= 1;
        weaponGradeReference = GlobalConfig.GetWeaponGradeReference(weaponReference.ID, grade);
        // range decides when FixedUpdate, SearchMonster and JudgePlayerState switch from walking
        // to attacking; the melee hit handlers read weaponGradeReference.Range directly instead.
        range = weaponGradeReference.Range;
        bulletSpeed = weaponGradeReference.BulletSpeed;

        skillReference = GlobalConfig.GetSkillReference(weaponGradeReference.SkillID);
        // Places the skill spawn point Range units ahead on local z, so it turns with the robot.
        skillTrans.localPosition = new Vector3(0, 0, skillReference.Range);

        // defaultColor, parsed from the HTML-style Color string, is what ChangeMeshColor restores
        // after each hit flash.
        ColorUtility.TryParseHtmlString(playerReference.Color, out defaultColor);
        skinnedMeshRenderer.material.color = defaultColor;

        currentPower = 0;

        // The local GameObject called name is reused for every prefab below and is separate from
        // the field this.name, which holds the Name component of the floating label. A scene
        // object called NameCanvas must exist; otherwise Find returns null and the parenting
        // throws.
        GameObject name = Resources.Load<GameObject>("Prefabs/UI/Name");
        name = GameObject.Instantiate(name);
        name.name = "Name";
        name.transform.SetParent(GameObject.Find("NameCanvas").transform);
        this.name = name.AddComponent<Name>();
        NickNameReference nickNameReference = GlobalConfig.GetNickNameReference(PlayerSystem.GetNickName(playerReference.ID));
        // Both Chinese system languages show ChineseNickName; every other language falls back to
        // EnglishNickName.
        switch (PlayerSystem.Language)
        {
            case SystemLanguage.ChineseSimplified:
            case SystemLanguage.ChineseTraditional:
                this.name.Init(nameTrans, nickNameReference.ChineseNickName);
                break;
            default:
                this.name.Init(nameTrans, nickNameReference.EnglishNickName);
                break;
        }

        // Recomputes the same grade index as above, now to pick the Bow or Sword model prefab, so
        // the model matches the grade reference.
        grade = PlayerSystem.GetWeaponGrade(weaponReference.ID);
        if (grade > 0)
            grade -= 1;
        // The switch is keyed on weaponReference.ID compared with WeaponType values. The Sword,
        // Spear and Axe branches store weaponTrail and endPoint, which the melee hit and skill-end
        // handlers read; the Bow, Dart and Staff branches don't assign them.
        switch (weaponReference.ID)
        {
            case Define.WeaponType.Bow:
                name = Resources.Load<GameObject>("Prefabs/Models/Bow" + grade);
                name = GameObject.Instantiate(name);
                name.name = "Bow" + grade;
                name.transform.SetParent(leftHand);
                name.transform.localPosition = Vector3.zero;
                name.transform.localEulerAngles = Vector3.zero;
                name.transform.localScale = Vector3.one * 0.03f;

                name = Resources.Load<GameObject>("Prefabs/Models/Arrow");
                name = GameObject.Instantiate(name);
                name.name = "Arrow";
                name.transform.SetParent(rightHand);
                name.transform.localPosition = new Vector3(0.00161f, -0.01068f, 0);
                name.transform.localEulerAngles = new Vector3(0, 0, -70);
                name.transform.localScale = Vector3.one * 5;
                break;
            case Define.WeaponType.Sword:
                name = Resources.Load<GameObject>("Prefabs/Models/Sword" + grade);
                name = GameObject.Instantiate(name);
                name.name = "Sword" + grade;
                name.transform.SetParent(rightHand);
                name.transform.localEulerAngles = Vector3.zero;
                if (grade == 0)
                {
                    name.transform.localScale = Vector3.one * 2;
                }
                else
                {
                    name.transform.localScale = Vector3.one * 0.03f;
                }
                // RobotSword receives this robot and the grade index. The trail under the sword
                // model stays off until OnSwordAttackStart activates it.
                RobotSword robotSword = name.AddComponent<RobotSword>();
                robotSword.SetWeaponReference(this, grade);
                weaponTrail = robotSword.transform.Find("WeaponTrail").GetComponent<XWeaponTrail>();
                weaponTrail.Deactivate();
                endPoint = weaponTrail.transform.Find("EndPoint");
                break;

            case Define.WeaponType.Dart:
                name = Resources.Load<GameObject>("Prefabs/Models/WeaponDarts");
                name = GameObject.Instantiate(name);
                name.name = "WeaponDarts";
                name.transform.SetParent(rightHand);
                name.transform.localEulerAngles = Vector3.zero;
                name.transform.localPosition = Vector3.zero;
                name.transform.localScale = Vector3.one * 0.125f;
                // The darts model's own trail is switched off while it is held in the hand.
                name.GetComponent<TrailRenderer>().enabled = false;
                break;

            case Define.WeaponType.Staff:
                name = Resources.Load<GameObject>("Prefabs/Models/WeaponStaff");
                name = GameObject.Instantiate(name);
                name.name = "WeaponStaff";
                name.transform.SetParent(rightHand);
                name.transform.localEulerAngles = Vector3.zero;
                name.transform.localPosition = Vector3.zero;
                name.transform.localScale = Vector3.one * 0.0321f;
                break;

            case Define.WeaponType.Spear:
                name = Resources.Load<GameObject>("Prefabs/Models/WeaponSpear");
                name = GameObject.Instantiate(name);
                name.name = "WeaponSpear";
                name.transform.SetParent(rightHand);
                // The spear's trail object is deactivated and its XWeaponTrail is also stopped;
                // unlike the other branches, this one keeps the prefab's own rotation.
                name.transform.Find("WeaponTrail").gameObject.SetActive(false);
                name.transform.localPosition = Vector3.zero;
                name.transform.localScale = Vector3.one * 0.0258f;

                weaponTrail = name.transform.Find("WeaponTrail").GetComponent<XWeaponTrail>();
                weaponTrail.Deactivate();
                endPoint = weaponTrail.transform.Find("EndPoint");
                break;

            case Define.WeaponType.Axe:
                name = Resources.Load<GameObject>("Prefabs/Models/WeaponAxe");
                name = GameObject.Instantiate(name);
                name.name = "WeaponAxe";
                name.transform.SetParent(rightHand);
                name.transform.localEulerAngles = Vector3.zero;
                name.transform.localPosition = Vector3.zero;
                name.transform.localScale = Vector3.one * 0.0258f;

                weaponTrail = name.transform.Find("WeaponTrail").GetComponent<XWeaponTrail>();
                weaponTrail.Deactivate();
                endPoint = weaponTrail.transform.Find("EndPoint");
                break;
        }
        // Only the root object gets the Player layer; setting a layer doesn't propagate, so the
        // weapon objects parented above keep their prefab layers.
        gameObject.layer = Define.Layer.Player;
    }

    /// <summary>
    /// Every change that should play an animation goes through here, so playerState and the trigger
    /// stay in step. Code that writes playerState directly (OnIdle, OnUpComplete and the skill
    /// completions) changes the state without firing a trigger.
    /// </summary>
    public override void SetAnimator(Define.PlayerState state)
    {
        playerState = state;
        SetAnimatorState(state);
    }

    /// <summary>
    /// Moves and faces along the input direction at MoveSpeed units per second. Inside FixedUpdate,
    /// Time.deltaTime returns the fixed step: for example v = (1, 0), MoveSpeed 5 and a 0.02 s step
    /// move the robot 0.1 units along world x.
    /// </summary>
    void RobotRun(Vector2 v)
    {
        if (PlayerSystem.IsStartBattle == false)
            return;

        if (isDead || isDown)
            return;

        if (isReleaseSkillComplete == false)
            return;

        // A zero vector is skipped, which also keeps LookRotation from receiving a zero direction;
        // it doesn't switch the state away from Run.
        if (v.magnitude != 0)
        {
            Vector3 direction = new Vector3(v.x, 0, v.y);

            characterController.Move(direction * playerReference.MoveSpeed * Time.deltaTime);
            transform.rotation = Quaternion.LookRotation(new Vector3(v.x, 0, v.y));
            if (playerState != Define.PlayerState.Run)
            {
                SetAnimator(Define.PlayerState.Run);
            }
        }
    }

    /// <summary>
    /// Starts the configured skill. Each listed SkillType locks further actions by clearing
    /// isReleaseSkillComplete and plays its cast state; the lock lasts until ReleaseSkillComplete
    /// or a skill-end handler resets it. An unlisted SkillType leaves the lock open.
    /// </summary>
    void ReleaseSkill()
    {
        GameObject obj = null;
        switch (skillReference.SkillType)
        {
            case Define.SkillType.ArrowRain:
                isReleaseSkillComplete = false;
                if (playerState != Define.PlayerState.BowSkill)
                {
                    SetAnimator(Define.PlayerState.BowSkill);
                }
                // ArrowRain also draws a white circle at the skill spawn point, with the skill
                // Radius doubled as its size and SustainTime as its duration;
                // OnRefreshReleaseBowSkillComplete later calls CheckRestore on it.
                whiteCircle = WhiteCircleFactory.Instance.CreateWhiteCircle(skillTrans.position, skillReference.Radius * 2, skillReference.SustainTime);
                break;
            case Define.SkillType.Whirlwind:
                isReleaseSkillComplete = false;
                // isRotate makes FixedUpdate turn the robot by rotateTime degrees each tick and
                // makes both damage handlers ignore hits until ReleaseSkillComplete runs.
                isRotate = true;
                if (playerState != Define.PlayerState.SwordSkill)
                {
                    SetAnimator(Define.PlayerState.SwordSkill);
                }
                break;
            case Define.SkillType.Dart:
                isReleaseSkillComplete = false;
                if (playerState != Define.PlayerState.DartSkillAttack)
                {
                    SetAnimator(Define.PlayerState.DartSkillAttack);
                }
                break;

            case Define.SkillType.Staff:
                isReleaseSkillComplete = false;
                if (playerState != Define.PlayerState.StaffSkill)
                {
                    SetAnimator(Define.PlayerState.StaffSkill);
                }
                break;
            case Define.SkillType.Axe:
                isReleaseSkillComplete = false;
                if (playerState != Define.PlayerState.AxeAttackSkill)
                {
                    SetAnimator(Define.PlayerState.AxeAttackSkill);
                }
                break;

            case Define.SkillType.Spear:
                isReleaseSkillComplete = false;
                if (playerState != Define.PlayerState.SpearSkill)
                {
                    SetAnimator(Define.PlayerState.SpearSkill);
                }
                break;
        }
        // The effect is spawned whatever the SkillType. IsFollow 1 parents it to the robot; 0
        // leaves it at the spawn point's position at this moment.
        obj = Resources.Load<GameObject>("Prefabs/Effects/" + skillReference.Effect);
        obj = GameObject.Instantiate(obj);
        obj.name = skillReference.Effect;
        obj.transform.position = skillTrans.position;
        obj.AddComponent<RobotSkill>().SetWeaponReference(this, weaponReference, weaponGradeReference, skillReference);
        switch (skillReference.IsFollow)
        {
            case 0:
                obj.transform.position = skillTrans.position;
                break;
            case 1:
                obj.transform.parent = gameObject.transform;
                break;
        }
    }

    /// <summary>
    /// Public end of the skill lock, which also stops the Whirlwind spin. State None is set without
    /// a trigger, so the next FixedUpdate's "!=" checks fire a new attack or Idle trigger.
    /// </summary>
    public void ReleaseSkillComplete()
    {
        isReleaseSkillComplete = true;
        playerState = Define.PlayerState.None;
        if (isRotate)
            isRotate = false;
    }

    /// <summary>
    /// Moves by v only while some other player stands within 2 units. The first such player found
    /// is enough, and RobotRun still applies its battle, death and skill-lock guards.
    /// </summary>
    void RandomRun(Vector2 v)
    {
        for (int i = 0; i < PlayerSystem.Players.Count; i++)
        {
            BasePlayer player = PlayerSystem.Players[i];
            if (player != this)
            {
                if (Vector3.Distance(transform.position, player.transform.position) <= 2)
                {
                    RobotRun(v);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Returns the nearest other player strictly closer than Define.MaxDistance, or null when none
    /// qualifies.
    /// </summary>
    BasePlayer RobotMinDistance()
    {
        float distance = Define.MaxDistance;
        BasePlayer player = null;
        for (int i = 0; i < PlayerSystem.Players.Count; i++)
        {
            BasePlayer playerTemp = PlayerSystem.Players[i];
            if (playerTemp != this)
            {
                float dis = Vector3.Distance(transform.position, playerTemp.transform.position);
                if (dis < distance)
                {
                    distance = dis;
                    player = playerTemp;
                }
            }
        }
        return player;
    }

    /// <summary>
    /// The local monster is the locked target's BaseMonster, distinct from the field this.monster.
    /// A dead target is dropped. With no target and monsters present, a random monster is stored in
    /// this.monster, and FixedUpdate turns it into targetMonster once no skill is running. While
    /// this.monster is out of range, the robot walks toward it.
    /// </summary>
    void SearchMonster()
    {
        BaseMonster monster = null;
        if (targetMonster != null)
            monster = targetMonster.GetComponent<BaseMonster>();
        if (monster != null)
        {
            if (monster.currentHp <= 0)
            {
                targetMonster = null;
            }
        }
        if (targetMonster == null)
        {
            if (MonsterSystem.Monsters.Count > 0)
            {
                this.monster = MonsterSystem.GetRandomMonster();
            }
        }
        if (this.monster != null)
        {
            if (Vector3.Distance(this.monster.transform.position, transform.position) > range)
            {
                // The direction ignores height and is normalised. Example: robot at (0, 0, 0),
                // monster at (3, 0, 4) and range 2 give distance 5, so the robot runs along (0.6,
                // 0.8).
                Vector3 v = new Vector3(this.monster.transform.position.x - transform.position.x, 0, this.monster.transform.position.z - transform.position.z);
                v = Vector3.Normalize(v);
                Vector2 v2 = new Vector2(v.x, v.z);
                RobotRun(v2);
            }
        }
    }

    /// <summary>
    /// One tick of behaviour, in order: flatten position and tilt; deal with crowding or search for
    /// a monster; stop if the game is over; update invincibility, the get-up timer, death and
    /// knockdown; regenerate power and HP; then either spin or pick an animation and skill.
    /// </summary>
    private void FixedUpdate()
    {
        if (PlayerSystem.IsStartBattle == false)
            return;

        // Keeps the robot on the y = 0 plane and removes pitch and roll, including the tilt left
        // by a LookAt toward a raised monster on the previous tick.
        transform.position = new Vector3(transform.position.x, 0, transform.position.z);
        transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);

        float distance = 0;
        if (MonsterSystem.Monsters.Count > 0)
        {
            BasePlayer player = RobotMinDistance();
            // player is the nearest other player from RobotMinDistance; this block only runs while
            // monsters exist.
            distance = Vector3.Distance(player.transform.position, transform.position);
            // RunX and RunZ are captured once, when another player first comes within 2 units, as
            // that player's localPosition minus this robot's position. They are kept until the gap
            // opens again.
            if (distance <= 2 && isRandomWalk)
            {
                isRandomWalk = false;
                RunX = player.transform.localPosition.x - transform.position.x;
                RunZ = player.transform.localPosition.z - transform.position.z;
            }
            // Of two robots within 2 units, only the one with the lower PlayerReference ID walks
            // along the captured direction and skips the rest of this tick. The higher-ID robot
            // resets its capture and carries on. Example: with IDs 3 and 5 standing 1.5 apart,
            // robot 3 moves and robot 5 searches for a monster.
            if (distance <= 2 && playerReference.ID < player.playerReference.ID)
            {
                Vector3 v = new Vector3(RunX, 0, RunZ);
                v = Vector3.Normalize(v);
                RandomRun(new Vector2(v.x, v.z));
                return;
            }
            else
            {
                isRandomWalk = true;
                RunX = 0;
                RunZ = 0;
            }
            SearchMonster();
        }

        // Once the game is over nothing below runs, but the movement above still does.
        if (PlayerSystem.IsGameOver)
            return;

        // Invincibility ends Define.InvincibleTime seconds after invincibleTime was last reset,
        // which happens while getting up below.
        invincibleTime += Time.deltaTime;
        if (invincibleTime > Define.InvincibleTime)
        {
            isInvincible = false;
        }

        // time is set to 0 when death or knockdown starts, so Up begins 1.5 s later. It isn't
        // reset here, so Up fires and invincibility restarts on every tick until OnUpComplete
        // clears isDead and isPlayDown.
        time += Time.deltaTime;
        if (time > 1.5f)
        {
            if (isPlayDown || isDead)
            {
                SetAnimator(Define.PlayerState.Up);
                isInvincible = true;
                invincibleTime = 0;
            }
        }

        // Death: HP at or below 0 sets isDead once, plays Down, restarts the get-up timer, and
        // empties power, reporting the empty bar through PlayerSystem. Revival happens in
        // OnUpComplete, which restores full HP.
        if (currentHp <= 0)
        {
            if (isDead == false)
            {
                isDead = true;
                SetAnimator(Define.PlayerState.Down);
                time = 0;

                currentPower = 0;
                PlayerSystem.OnRefreshPower(currentPower, playerReference.Power);
            }
        }

        // A knockdown set by either damage handler starts here once. isPlayDown stays set until
        // OnUpComplete, which keeps the Down trigger from repeating.
        if (isDown)
        {
            if (isPlayDown == false)
            {
                isPlayDown = true;
                SetAnimator(Define.PlayerState.Down);
                time = 0;
            }
        }

        if (isDead == false)
        {
            if (isDown == false)
            {
                // Power grows by PowerReplySpeed per fixed tick and can overshoot for one tick
                // before the cap applies. Example: Power 100 and speed 30 give 0, 30, 60, 90, 120,
                // then 100 on the next tick.
                if (currentPower < playerReference.Power)
                {
                    currentPower += playerReference.PowerReplySpeed;
                }
                else
                {
                    currentPower = playerReference.Power;
                }
            }
        }

        // HP regenerates by HpReplySpeed per fixed tick and is clamped at once: 95 of 100 with
        // speed 10 becomes 105 and then 100 in the same tick.
        if (currentHp < levelReference.Energy)
        {
            if (isDead == false && isDown == false)
            {
                currentHp += (float)playerReference.HpReplySpeed;
                if (currentHp >= levelReference.Energy)
                {
                    currentHp = levelReference.Energy;
                }
            }
        }

        // While spinning, none of the animation, power-spending or attack logic below runs.
        if (isRotate)
        {
            transform.localEulerAngles = new Vector3(0, transform.localEulerAngles.y + rotateTime, 0);
        }
        else
        {
            // With no monsters left, Idle is set on every tick without a guard, firing its trigger
            // again each time, except during SwordSkill.
            if (MonsterSystem.Monsters.Count == 0 && playerState != Define.PlayerState.SwordSkill)
            {
                SetAnimator(Define.PlayerState.Idle);
            }
            else
            {
                // Bow and Sword skill casts hold the robot still: no facing, skill timing or
                // attack logic runs until they end.
                if (playerState == Define.PlayerState.BowSkill || playerState == Define.PlayerState.SwordSkill)
                {
                    return;
                }

                transform.localEulerAngles = new Vector3(0, transform.localEulerAngles.y, 0);
                if (isDown || isDead)
                {
                    return;
                }
                // Once power is full, a delay of 1 to 9 whole seconds is rolled (the int overload
                // of Random.Range excludes 10) and timed while power stays full. When the delay
                // passes, power is spent and ReleaseSkill runs; it clears isReleaseSkillComplete
                // for the listed skill types, so the attack block below skips this tick.
                if (currentPower >= playerReference.Power)
                {
                    if (isRandomSkillTime == false)
                    {
                        isRandomSkillTime = true;
                        randomSkillTime = UnityEngine.Random.Range(1, 10);
                        skillTime = 0;
                    }
                    skillTime += Time.deltaTime;

                    if (skillTime > randomSkillTime)
                    {
                        currentPower = 0;
                        ReleaseSkill();
                    }
                }

                if (isReleaseSkillComplete)
                {
                    if (monster != null)
                    {
                        // The monster chosen by SearchMonster becomes the locked target here;
                        // OnBowAttack, OnDartAttack, OnStaffAttack and OnCheckTarget act on it.
                        targetMonster = monster.transform;
                        distance = Vector3.Distance(transform.position, targetMonster.position);
                        if (monster.currentHp > 0)
                        {
                            if (distance <= range)
                            {
                                switch (weaponReference.WeaponType)
                                {
                                    case Define.WeaponType.Bow:
                                        if (playerState != Define.PlayerState.BowAttack)
                                        {
                                            SetAnimator(Define.PlayerState.BowAttack);
                                        }
                                        break;
                                    case Define.WeaponType.Dart:
                                        // BuffAttackSpeedTime steps once per tick through 1, 2, 0,
                                        // 1, and so on. 0 selects the first attack state, 1 the
                                        // second, and 2 leaves the state unchanged. The Dart, Axe,
                                        // Spear and Staff branches share this one counter.
                                        BuffAttackSpeedTime++;
                                        if (BuffAttackSpeedTime > 2)
                                        {
                                            BuffAttackSpeedTime = 0;
                                        }

                                        switch (BuffAttackSpeedTime)
                                        {
                                            case 0:
                                                if (playerState != Define.PlayerState.DartAttack)
                                                {
                                                    SetAnimator(Define.PlayerState.DartAttack);
                                                }
                                                break;
                                            case 1:
                                                if (playerState != Define.PlayerState.DartAttack1)
                                                {
                                                    SetAnimator(Define.PlayerState.DartAttack1);
                                                }
                                                break;
                                        }
                                        break;

                                    case Define.WeaponType.Axe:
                                        BuffAttackSpeedTime++;
                                        if (BuffAttackSpeedTime > 2)
                                        {
                                            BuffAttackSpeedTime = 0;
                                        }

                                        switch (BuffAttackSpeedTime)
                                        {
                                            case 0:
                                                if (playerState != Define.PlayerState.AxeAttack1)
                                                {
                                                    SetAnimator(Define.PlayerState.AxeAttack1);
                                                }
                                                break;
                                            case 1:
                                                if (playerState != Define.PlayerState.AxeAttack2)
                                                {
                                                    SetAnimator(Define.PlayerState.AxeAttack2);
                                                }
                                                break;
                                        }
                                        break;

                                    case Define.WeaponType.Spear:
                                        BuffAttackSpeedTime++;
                                        if (BuffAttackSpeedTime > 2)
                                        {
                                            BuffAttackSpeedTime = 0;
                                        }

                                        switch (BuffAttackSpeedTime)
                                        {
                                            case 0:
                                                if (playerState != Define.PlayerState.SpearAttack1)
                                                {
                                                    SetAnimator(Define.PlayerState.SpearAttack1);
                                                }
                                                break;
                                            case 1:
                                                if (playerState != Define.PlayerState.SpearAttack2)
                                                {
                                                    SetAnimator(Define.PlayerState.SpearAttack2);
                                                }
                                                break;
                                        }
                                        break;

                                    case Define.WeaponType.Staff:
                                        BuffAttackSpeedTime++;
                                        if (BuffAttackSpeedTime > 2)
                                        {
                                            BuffAttackSpeedTime = 0;
                                        }

                                        switch (BuffAttackSpeedTime)
                                        {
                                            case 0:
                                                if (playerState != Define.PlayerState.StaffAttack1)
                                                {
                                                    SetAnimator(Define.PlayerState.StaffAttack1);
                                                }
                                                break;
                                            case 1:
                                                if (playerState != Define.PlayerState.StaffAttack2)
                                                {
                                                    SetAnimator(Define.PlayerState.StaffAttack2);
                                                }
                                                break;
                                        }
                                        break;

                                    // Same combo rule as in JudgePlayerState: a running swing is
                                    // not interrupted.
                                    case Define.WeaponType.Sword:
                                        if (playerState == Define.PlayerState.SwordAttack1 || playerState == Define.PlayerState.SwordAttack2 || playerState == Define.PlayerState.SwordAttack3)
                                        {

                                        }
                                        else
                                        {
                                            switch (swordAttackIndex)
                                            {
                                                case 0:
                                                    SetAnimator(Define.PlayerState.SwordAttack1);
                                                    break;
                                                case 1:
                                                    SetAnimator(Define.PlayerState.SwordAttack2);
                                                    break;
                                                case 2:
                                                    SetAnimator(Define.PlayerState.SwordAttack3);
                                                    break;
                                            }
                                        }
                                        break;
                                }

                                // Faces the target after choosing the attack; any tilt this adds
                                // is flattened at the start of the next tick.
                                transform.LookAt(monster.transform.position);
                            }
                            else
                            {
                                // Out of range, Run is kept so the walk started by SearchMonster
                                // isn't replaced by Idle; other states fall back to Idle.
                                if (playerState != Define.PlayerState.Idle && playerState != Define.PlayerState.Run)
                                {
                                    SetAnimator(Define.PlayerState.Idle);
                                }
                            }
                        }
                        else
                        {
                            if (playerState != Define.PlayerState.Idle && playerState != Define.PlayerState.Run)
                            {
                                SetAnimator(Define.PlayerState.Idle);
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Clears every pending trigger first so only the new one is queued. Idle and Run also hide the
    /// weapon trail and clear isUseSwordAttack; Down, Up and the dart states hide the trail.
    /// BowAttack1 through Sad3, and any state without a case, such as Spawn and None, fire no
    /// trigger.
    /// </summary>
    void SetAnimatorState(Define.PlayerState playerState)
    {
        ResetTrigger();
        switch (playerState)
        {
            case Define.PlayerState.Idle:
                animator.SetTrigger("IsIdle");
                if (weaponTrail != null)
                    weaponTrail.Deactivate();
                isUseSwordAttack = false;
                break;
            case Define.PlayerState.Run:
                animator.SetTrigger("IsRun");
                if (weaponTrail != null)
                    weaponTrail.Deactivate();
                isUseSwordAttack = false;
                break;
            case Define.PlayerState.BowAttack:
                animator.SetTrigger("IsBowAttack");
                break;
            case Define.PlayerState.SwordAttack1:
                animator.SetTrigger("IsSwordAttack1");
                break;
            case Define.PlayerState.SwordAttack2:
                animator.SetTrigger("IsSwordAttack2");
                break;
            case Define.PlayerState.SwordAttack3:
                animator.SetTrigger("IsSwordAttack3");
                break;
            case Define.PlayerState.BowSkill:
                animator.SetTrigger("IsBowSkill");
                break;
            case Define.PlayerState.SwordSkill:
                animator.SetTrigger("IsSwordSkill");
                break;
            case Define.PlayerState.Down:
                animator.SetTrigger("IsDown");
                if (weaponTrail != null)
                    weaponTrail.Deactivate();
                break;
            case Define.PlayerState.Up:
                animator.SetTrigger("IsUp");
                if (weaponTrail != null)
                    weaponTrail.Deactivate();
                break;

            case Define.PlayerState.DartAttack:
                if (weaponTrail != null)
                    weaponTrail.Deactivate();
                animator.SetTrigger("IsDartAttack");
                break;
            case Define.PlayerState.DartAttack1:
                if (weaponTrail != null)
                    weaponTrail.Deactivate();
                animator.SetTrigger("IsDartAttack1");
                break;
            case Define.PlayerState.DartSkillAttack:
                if (weaponTrail != null)
                    weaponTrail.Deactivate();
                animator.SetTrigger("IsDartSkillAttack");
                break;

            case Define.PlayerState.AxeAttack1:
                animator.SetTrigger("IsAxeAttack1");
                break;
            case Define.PlayerState.AxeAttack2:
                animator.SetTrigger("IsAxeAttack2");
                break;
            case Define.PlayerState.AxeAttackSkill:
                animator.SetTrigger("IsAxeSkill");
                break;

            case Define.PlayerState.SpearAttack1:
                animator.SetTrigger("IsSpearAttack1");
                break;
            case Define.PlayerState.SpearAttack2:
                animator.SetTrigger("IsSpearAttack2");
                break;
            case Define.PlayerState.SpearSkill:
                animator.SetTrigger("IsSpearSkill");
                break;

            case Define.PlayerState.StaffAttack1:
                animator.SetTrigger("IsStaffAttack1");
                break;
            case Define.PlayerState.StaffAttack2:
                animator.SetTrigger("IsStaffAttack2");
                break;
            case Define.PlayerState.StaffSkill:
                animator.SetTrigger("IsStaffSkill");
                break;

            // Win is not among the triggers that ResetTrigger clears.
            case Define.PlayerState.Win:
                animator.SetTrigger("Win");
                break;
            case Define.PlayerState.BowAttack1:
            case Define.PlayerState.BowAttack2:
            case Define.PlayerState.BowAttack3:
            case Define.PlayerState.Stay:
            case Define.PlayerState.Cheer:
            case Define.PlayerState.Dance:
            case Define.PlayerState.Dance1:
            case Define.PlayerState.Dance2:
            case Define.PlayerState.Dance3:
            case Define.PlayerState.Dance4:
            case Define.PlayerState.Dance5:
            case Define.PlayerState.Sad:
            case Define.PlayerState.Sad1:
            case Define.PlayerState.Sad2:
            case Define.PlayerState.Sad3:
                break;
        }
    }

    /// <summary>
    /// Resets every trigger this class fires except Win.
    /// </summary>
    void ResetTrigger()
    {
        animator.ResetTrigger("IsIdle");
        animator.ResetTrigger("IsRun");
        animator.ResetTrigger("IsBowAttack");
        animator.ResetTrigger("IsSwordAttack1");
        animator.ResetTrigger("IsSwordAttack2");
        animator.ResetTrigger("IsSwordAttack3");
        animator.ResetTrigger("IsBowSkill");
        animator.ResetTrigger("IsSwordSkill");
        animator.ResetTrigger("IsDown");
        animator.ResetTrigger("IsUp");

        animator.ResetTrigger("IsDartAttack");
        animator.ResetTrigger("IsDartAttack1");
        animator.ResetTrigger("IsDartSkillAttack");

        animator.ResetTrigger("IsAxeAttack1");
        animator.ResetTrigger("IsAxeAttack2");
        animator.ResetTrigger("IsAxeSkill");

        animator.ResetTrigger("IsSpearAttack1");
        animator.ResetTrigger("IsSpearAttack2");
        animator.ResetTrigger("IsSpearSkill");

        animator.ResetTrigger("IsStaffAttack1");
        animator.ResetTrigger("IsStaffAttack2");
        animator.ResetTrigger("IsStaffSkill");
    }

    /// <summary>
    /// PlayerSystem.IsStartBattle is static, so this starts the battle for every Robot at once, not
    /// only for this one; FixedUpdate and RobotRun wait for it.
    /// </summary>
    void OnStartBattle()
    {
        PlayerSystem.IsStartBattle = true;
    }

    /// <summary>
    /// Records Idle without firing a trigger, unless the robot is dead or down.
    /// </summary>
    void OnIdle()
    {
        if (isDead || isDown)
            return;

        playerState = Define.PlayerState.Idle;
    }

    /// <summary>
    /// Finishes getting up. A dead robot revives with full Energy HP, a knocked-down one clears
    /// both knockdown flags, and state None lets the next tick fire a new trigger. Clearing these
    /// flags stops FixedUpdate from repeating the Up trigger.
    /// </summary>
    void OnUpComplete()
    {
        if (isDead)
        {
            isDead = false;
            currentHp = levelReference.Energy;
        }
        if (isPlayDown)
        {
            isDown = false;
            isPlayDown = false;
        }

        playerState = Define.PlayerState.None;
    }

    void OnRun()
    {

    }

    /// <summary>
    /// When the locked target has died, Idle plays while monsters remain, and Win plays once none
    /// are left.
    /// </summary>
    void OnCheckTarget()
    {
        if (targetMonster != null)
        {
            if (targetMonster.GetComponent<BaseMonster>().currentHp <= 0)
            {
                if (MonsterSystem.Monsters.Count > 0)
                {
                    SetAnimator(Define.PlayerState.Idle);
                }
                else
                {
                    SetAnimator(Define.PlayerState.Win);
                }
            }
        }
    }

    /// <summary>
    /// Launches one arrow from the left hand toward the locked target, only while that target is
    /// alive.
    /// </summary>
    void OnBowAttack()
    {
        if (targetMonster != null)
        {
            if (targetMonster.GetComponent<BaseMonster>().currentHp > 0)
            {
                BowArrowFactroy.Instance.CreateBowArrow(this, targetMonster, leftHand.position, playerReference, weaponReference);
            }
        }
    }

    /// <summary>
    /// Freezes the animator and spawns Special arrows, each aimed at a point Define.BowSkillLength
    /// from the robot. Shooting then releases them together and restores animator speed; it is
    /// deferred through Invoke rather than called directly.
    /// </summary>
    void OnBowSkill()
    {
        animator.speed = 0;
        bowArrows.Clear();
        for (int i = 0; i < weaponGradeReference.Special; i++)
        {
            Vector2 point = new Vector2(transform.position.x, transform.position.z); //旋转中心点
            Vector2 p = new Vector2(0, Define.BowSkillLength); //p是装备上的一点，当前时刻转过rotate角度后，装备上的点位置发生了改变
            // Arrow i is offset by (i - Special - 1) * 5 degrees from the yaw. Example: yaw 0 and
            // Special 3 give offsets -20, -15 and -10, that is angles 380, 375 and 370, so the
            // whole fan lies on one side of the facing direction.
            float currentAngle = 360 - (transform.localEulerAngles.y + (i - (int)weaponGradeReference.Special - 1) * 5);
            var rotate = currentAngle * Mathf.Deg2Rad;
            // A 2D rotation of p = (0, BowSkillLength) by rotate, shifted to the robot, so each
            // target lies BowSkillLength from the robot in the x/z plane, at height 0.7.
            float px = p.x * Mathf.Cos(rotate) - p.y * Mathf.Sin(rotate) + point.x;
            float py = p.y * Mathf.Cos(rotate) + p.x * Mathf.Sin(rotate) + point.y;
            // currentAngle2 is the same for every arrow, 40 degrees past the yaw, and is passed
            // negated along with the negated per-arrow angle.
            float currentAngle2 = 360 - (transform.localEulerAngles.y + 40);
            // Speed is BulletSpeed scaled by SpeedPercent in thousandths, for example 20 * 1500 /
            // 1000 = 30.
            BowArrow bowArrow = BowArrowFactroy.Instance.CreateBowArrow(this, leftHand.position, new Vector3(px, 0.7f, py), weaponGradeReference.BulletSpeed * (float)skillReference.SpeedPercent / 1000, -currentAngle, -currentAngle2, playerReference, weaponReference, skillReference);
            bowArrows.Add(bowArrow);
        }
        Invoke("Shooting", 0f);
    }

    /// <summary>
    /// Releases every projectile collected by OnBowSkill or OnDartSkill, dispatching on its runtime
    /// type, and restarts the animator frozen there.
    /// </summary>
    void Shooting()
    {
        animator.speed = 1;
        for (int i = 0; i < bowArrows.Count; i++)
        {
            if (bowArrows[i] is BowArrow)
            {
                (bowArrows[i] as BowArrow).SetShooting();
            }
            else if (bowArrows[i] is WeaponDarts)
            {
                (bowArrows[i] as WeaponDarts).SetShooting();
            }
        }
    }

    void OnSwordAttack()
    {

    }

    /// <summary>
    /// Shows the trail for the swing; OnSwordAttackComplete and the Idle, Run, Down and Up states
    /// hide it again.
    /// </summary>
    void OnSwordAttackStart()
    {
        if (weaponTrail != null)
            weaponTrail.Activate();
    }

    /// <summary>
    /// Throws one dart from the rightHand grandchild that DartAttackShow reveals, only at a living
    /// locked target.
    /// </summary>
    void OnDartAttack()
    {
        if (targetMonster != null)
        {
            if (targetMonster.GetComponent<BaseMonster>().currentHp > 0)
            {
                WeaponDartsFactory.Instance.CreateWeaponDarts(this, targetMonster, rightHand.GetChild(0).GetChild(0).position, playerReference, weaponReference);
            }
        }
    }

    void OnDartSkill()
    {
        animator.speed = 0;
        bowArrows.Clear();
        for (int i = 0; i < weaponGradeReference.Special; i++)
        {
            Vector2 point = new Vector2(transform.position.x, transform.position.z); //旋转中心点
            Vector2 p = new Vector2(0, Define.BowSkillLength); //p是装备上的一点，当前时刻转过rotate角度后，装备上的点位置发生了改变
            // This fan is centred on the yaw by integer division: Special 5 gives offsets -30,
            // -15, 0, 15 and 30 degrees, while Special 4 gives -15, 0, 15 and 30.
            float currentAngle = 360 - (transform.localEulerAngles.y + (i - ((int)weaponGradeReference.Special - 1) / 2) * 15);
            var rotate = currentAngle * Mathf.Deg2Rad;
            float px = p.x * Mathf.Cos(rotate) - p.y * Mathf.Sin(rotate) + point.x;
            float py = p.y * Mathf.Cos(rotate) + p.x * Mathf.Sin(rotate) + point.y;
            // The shared second angle is (Special / 2 + 1) * 5 degrees past the yaw, which is 15
            // for Special 5.
            float currentAngle2 = 360 - (transform.localEulerAngles.y + ((int)weaponGradeReference.Special / 2 + 1) * 5);
            WeaponDarts bowArrow = WeaponDartsFactory.Instance.CreateWeaponDarts(this, rightHand.GetChild(0).GetChild(0).position, new Vector3(px, 0.7f, py), weaponGradeReference.BulletSpeed * (float)skillReference.SpeedPercent / 1000, -currentAngle, -currentAngle2, playerReference, weaponReference, skillReference);
            bowArrows.Add(bowArrow);
        }
        Invoke("Shooting", 0f);
    }

    /// <summary>
    /// Raises the shared PlayerSystem.IsUseSwordAttack flag; OnSwordAttackComplete lowers it again.
    /// </summary>
    void OnSwordAttackUse()
    {
        PlayerSystem.IsUseSwordAttack = true;
    }

    void OnAxeAttack()
    {

    }

    /// <summary>
    /// Advances the combo first, so the next swing chosen by FixedUpdate or JudgePlayerState is the
    /// following one in 0, 1, 2, 0. Then every monster within weaponGradeReference.Range and at
    /// most 45 degrees either side of the facing direction is hit; dot &gt; 0 keeps only monsters
    /// in front.
    /// </summary>
    void OnSwordAttackHit()
    {
        swordAttackIndex++;
        if (swordAttackIndex >= 3)
        {
            swordAttackIndex = 0;
        }

        for (int i = 0; i < MonsterSystem.Monsters.Count; i++)
        {
            BaseMonster monster = MonsterSystem.Monsters[i];
            float dis = Vector3.Distance(transform.position, monster.transform.position);
            Vector3 v = monster.transform.position - transform.position;
            float dot = Vector3.Dot(transform.forward, v);
            float angle = Vector3.Angle(transform.forward, v);
            if (dis <= weaponGradeReference.Range && dot > 0 && angle <= 45)
            {
                // ran takes 101 values, 0 to 100. The summed crit rates are divided by 10, so a
                // combined rate of 150 crits when ran is below 15, that is 15 of 101 draws, and a
                // crit doubles the damage. This path adds no buff damage and no BuffCritical.
                int ran = UnityEngine.Random.Range(0, 101);
                Define.BloodType bloodType;
                int attack = 0;

                if (ran < (weaponLevelReference.CritRate + weaponGradeReference.CritRate) / 10)
                {
                    bloodType = Define.BloodType.Crit;
                    attack = (weaponLevelReference.Attack + weaponGradeReference.Attack) * 2;
                }
                else
                {
                    bloodType = Define.BloodType.Normal;
                    attack = weaponLevelReference.Attack + weaponGradeReference.Attack;
                }
                // Damage is reported at the trail's EndPoint, which only the Sword, Spear and Axe
                // branches of Start assign.
                Vector3 v3 = endPoint.position;
                MonsterSystem.OnAttacked(monster, this, attack, v3, bloodType);
                // The power gain is a tenth of the grade's AddPower for each monster hit.
                AddPower((float)weaponGradeReference.AddPower * 0.1f);
            }
        }
    }

    /// <summary>
    /// Finishes the axe skill. It spawns the effect as ReleaseSkill does, but without a RobotSkill
    /// component, then damages every monster within 1.1 times the grade Range in any direction.
    /// Last, it ends the skill lock and plays Idle.
    /// </summary>
    void OnAxeSkillEnd()
    {
        GameObject skill = Resources.Load<GameObject>("Prefabs/Effects/" + skillReference.Effect);
        skill = GameObject.Instantiate(skill);
        skill.name = skillReference.Effect;
        skill.transform.position = skillTrans.position;
        switch (skillReference.IsFollow)
        {
            case 0:
                skill.transform.position = skillTrans.position;
                break;
            case 1:
                skill.transform.parent = gameObject.transform;
                break;
        }

        for (int i = 0; i < MonsterSystem.Monsters.Count; i++)
        {
            BaseMonster monster = MonsterSystem.Monsters[i];
            float distance = Vector3.Distance(transform.position, monster.transform.position);
            if (distance <= weaponGradeReference.Range * 1.1f)
            {
                int ran = UnityEngine.Random.Range(0, 101);
                Define.BloodType bloodType;
                int attack = weaponLevelReference.Attack + weaponGradeReference.Attack;

                //计算buff1属性的攻击伤害
                float buffvalue = 0;
                // Each selected buff of BuffType 1 adds BuffValue thousandths of the base attack.
                // Example: base 100 with two such buffs of 200 adds 20 + 20, giving 140.
                for (int j = 0; j < PlayerSystem.SelectBuffItems.Count; j++)
                {
                    var t_item = (BuffItem)PlayerSystem.SelectBuffItems[j];
                    if (t_item.Reference.BuffType == 1)
                    {
                        buffvalue += attack * (float)t_item.Reference.BuffValue / 1000;
                    }
                }

                // Convert.ToInt32 rounds to the nearest integer with ties to even, so 12.5 becomes
                // 12, unlike the truncating cast used for skill scaling.
                attack += Convert.ToInt32(buffvalue);

                // BuffCritical joins the crit rate before the division by 10.
                if (ran < (weaponLevelReference.CritRate + weaponGradeReference.CritRate + BuffCritical) / 10)
                {
                    bloodType = Define.BloodType.Crit;
                    attack *= 2;
                }
                else
                {
                    bloodType = Define.BloodType.Normal;
                }
                Vector3 v3 = endPoint.position;
                // Skill scaling comes after the crit doubling and truncates. Example: 140 doubled
                // to 280 with AttackPercent 1500 gives 420.
                attack = (int)(attack * (float)skillReference.AttackPercent / 1000);
                MonsterSystem.OnAttacked(monster, this, attack, v3, bloodType);
                // PlayerSystem.OnRefreshAddPower is called once per monster hit, with the grade's
                // full AddPower.
                PlayerSystem.OnRefreshAddPower(this, weaponGradeReference.AddPower);
            }
        }
        // Reuses the bow completion routine to end the lock; whiteCircle is only non-null after an
        // ArrowRain cast.
        OnRefreshReleaseBowSkillComplete();
        SetAnimator(Define.PlayerState.Idle);
    }

    /// <summary>
    /// Axe swing hit: the cone test of OnSwordAttackHit at 1.1 times the grade Range, plus the buff
    /// bonus and BuffCritical of the axe skill, without skill scaling.
    /// </summary>
    void OnAxeAttackHit()
    {
        for (int i = 0; i < MonsterSystem.Monsters.Count; i++)
        {
            BaseMonster monster = MonsterSystem.Monsters[i];
            float dis = Vector3.Distance(transform.position, monster.transform.position);
            Vector3 v = monster.transform.position - transform.position;
            float dot = Vector3.Dot(transform.forward, v);
            float angle = Vector3.Angle(transform.forward, v);
            if (dis <= weaponGradeReference.Range * 1.1f && dot > 0 && angle <= 45)
            {
                int ran = UnityEngine.Random.Range(0, 101);
                Define.BloodType bloodType;
                int attack = weaponLevelReference.Attack + weaponGradeReference.Attack;

                //计算buff1属性的攻击伤害
                float buffvalue = 0;
                for (int j = 0; j < PlayerSystem.SelectBuffItems.Count; j++)
                {
                    var t_item = (BuffItem)PlayerSystem.SelectBuffItems[j];
                    if (t_item.Reference.BuffType == 1)
                    {
                        buffvalue += attack * (float)t_item.Reference.BuffValue / 1000;
                    }
                }

                attack += Convert.ToInt32(buffvalue);

                if (ran < (weaponLevelReference.CritRate + weaponGradeReference.CritRate + BuffCritical) / 10)
                {
                    bloodType = Define.BloodType.Crit;
                    attack *= 2;
                }
                else
                {
                    bloodType = Define.BloodType.Normal;
                }
                Vector3 v3 = endPoint.position;
                MonsterSystem.OnAttacked(monster, this, attack, v3, bloodType);
                PlayerSystem.OnRefreshAddPower(this, weaponGradeReference.AddPower);
            }
        }
    }

    /// <summary>
    /// Same as OnAxeSkillEnd, except that damage is limited to the 45-degree cone in front, as in
    /// the swing hits.
    /// </summary>
    void OnSpearSkillEnd()
    {
        GameObject skill = Resources.Load<GameObject>("Prefabs/Effects/" + skillReference.Effect);
        skill = GameObject.Instantiate(skill);
        skill.name = skillReference.Effect;
        skill.transform.position = skillTrans.position;
        switch (skillReference.IsFollow)
        {
            case 0:
                skill.transform.position = skillTrans.position;
                break;
            case 1:
                skill.transform.parent = gameObject.transform;
                break;
        }

        for (int i = 0; i < MonsterSystem.Monsters.Count; i++)
        {
            BaseMonster monster = MonsterSystem.Monsters[i];
            float dis = Vector3.Distance(transform.position, monster.transform.position);
            Vector3 v = monster.transform.position - transform.position;
            float dot = Vector3.Dot(transform.forward, v);
            float angle = Vector3.Angle(transform.forward, v);
            if (dis <= weaponGradeReference.Range * 1.1f && dot > 0 && angle <= 45)
            {
                int ran = UnityEngine.Random.Range(0, 101);
                Define.BloodType bloodType;
                int attack = weaponLevelReference.Attack + weaponGradeReference.Attack;

                //计算buff1属性的攻击伤害
                float buffvalue = 0;
                for (int j = 0; j < PlayerSystem.SelectBuffItems.Count; j++)
                {
                    var t_item = (BuffItem)PlayerSystem.SelectBuffItems[j];
                    if (t_item.Reference.BuffType == 1)
                    {
                        buffvalue += attack * (float)t_item.Reference.BuffValue / 1000;
                    }
                }

                attack += Convert.ToInt32(buffvalue);

                if (ran < (weaponLevelReference.CritRate + weaponGradeReference.CritRate + BuffCritical) / 10)
                {
                    bloodType = Define.BloodType.Crit;
                    attack *= 2;
                }
                else
                {
                    bloodType = Define.BloodType.Normal;
                }
                Vector3 v3 = endPoint.position;
                attack = (int)(attack * (float)skillReference.AttackPercent / 1000);
                MonsterSystem.OnAttacked(monster, this, attack, v3, bloodType);
                PlayerSystem.OnRefreshAddPower(this, weaponGradeReference.AddPower);
            }
        }
        OnRefreshReleaseBowSkillComplete();
        SetAnimator(Define.PlayerState.Idle);
    }

    void OnSpearAttack()
    {

    }

    /// <summary>
    /// Same calculation as OnAxeAttackHit, used for spear swings.
    /// </summary>
    void OnSpearAttackHit()
    {
        for (int i = 0; i < MonsterSystem.Monsters.Count; i++)
        {
            BaseMonster monster = MonsterSystem.Monsters[i];
            float dis = Vector3.Distance(transform.position, monster.transform.position);
            Vector3 v = monster.transform.position - transform.position;
            float dot = Vector3.Dot(transform.forward, v);
            float angle = Vector3.Angle(transform.forward, v);
            if (dis <= weaponGradeReference.Range * 1.1f && dot > 0 && angle <= 45)
            {
                int ran = UnityEngine.Random.Range(0, 101);
                Define.BloodType bloodType;
                int attack = weaponLevelReference.Attack + weaponGradeReference.Attack;

                //计算buff1属性的攻击伤害
                float buffvalue = 0;
                for (int j = 0; j < PlayerSystem.SelectBuffItems.Count; j++)
                {
                    var t_item = (BuffItem)PlayerSystem.SelectBuffItems[j];
                    if (t_item.Reference.BuffType == 1)
                    {
                        buffvalue += attack * (float)t_item.Reference.BuffValue / 1000;
                    }
                }

                attack += Convert.ToInt32(buffvalue);

                if (ran < (weaponLevelReference.CritRate + weaponGradeReference.CritRate + BuffCritical) / 10)
                {
                    bloodType = Define.BloodType.Crit;
                    attack *= 2;
                }
                else
                {
                    bloodType = Define.BloodType.Normal;
                }
                Vector3 v3 = endPoint.position;
                MonsterSystem.OnAttacked(monster, this, attack, v3, bloodType);
                PlayerSystem.OnRefreshAddPower(this, weaponGradeReference.AddPower);
            }
        }
    }

    /// <summary>
    /// Fires one staff projectile from the rightHand grandchild at a living locked target and plays
    /// the staff attack sound.
    /// </summary>
    void OnStaffAttack()
    {
        if (targetMonster != null)
        {
            if (targetMonster.GetComponent<BaseMonster>().currentHp > 0)
            {
                StaffAttackFactory.Instance.CreateStaffAttack(this, targetMonster, rightHand.GetChild(0).GetChild(0).position, playerReference, weaponReference);
                AudioManager.GetInstance().SoundPlay("PlayerStaffAttack", false);
            }
        }
    }

    void RefEnergy()
    {
        
    }

    /// <summary>
    /// Ends a sword swing: lowers the shared IsUseSwordAttack flag and hides the trail.
    /// </summary>
    void OnSwordAttackComplete()
    {
        PlayerSystem.IsUseSwordAttack = false;
        if (weaponTrail != null)
            weaponTrail.Deactivate();
    }

    /// <summary>
    /// Clears Instance without checking it, even when another Robot has replaced it since this one
    /// woke.
    /// </summary>
    protected override void OnBeginDestroy()
    {
        Instance = null;
    }
}
