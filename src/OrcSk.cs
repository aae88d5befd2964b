/*
 * Runs one orc monster, either a small orc or the boss (chosen by MonsterType), as a state machine
 * driven from FixedUpdate. Init must run first: it sets HP, texture, spawn position and the first
 * skill, and turns on isStartGame, which FixedUpdate checks before doing anything. On each skill
 * cycle FixedUpdate picks a skill from a list that depends on the HP percentage, then sets flags
 * that PlayRotateToTargetDirection, PlayPursueTarget, PlayStrike and AttackPlayer read on later
 * steps. Animation events added once to shared clips call OnStomp, OnSummonMeteorites, OnAttack,
 * SkillEndToIdel and ToIsRotateToTargetDirection partway through or at the end of a clip, so
 * damage lands mid-animation. Incoming damage arrives through MonsterSystem events; death is
 * detected later in FixedUpdate from currentHp.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Com.ObjectPool.Pool;
using ServerBase.Config;
using DG.Tweening;
using UnityEngine.Events;

/// <summary>
/// currentHp, hp, time, targetPosition, player, texture and the skill flags used here are inherited
/// from BaseMonster. The class itself adds the Restore flag, the knockback state and the animation
/// wiring.
/// </summary>
public class OrcSk : BaseMonster, IAutoRestoreChecker
{
    /// <summary>
    /// Restore is false from Init until Disappear's sink tween completes. Only the small-orc death
    /// path calls Disappear, so the boss never sets it back to true.
    /// </summary>
    public bool Restore { get; private set; }

    //是否受到男孩受击
    private bool isAttacked;

    //受击方向
    private Vector3 direction;

    // 用于控制Orc的皮肤网格
    private SkinnedMeshRenderer skinnedMeshRenderer;

    private Material tongue;

    /// <summary>
    /// Makes sure the novice guide panel is shown at most once per instance, whichever skill
    /// triggers it first. Init does not reset it.
    /// </summary>
    private bool isShowNoviceGuideRedZonesTip;

    // 旋转结束后是否回到待机状态
    private bool isRotationRotate;

    /// <summary>
    /// Called by the event at the end of the Attack clip, so the orc returns to Idle without
    /// changing monsterState.
    /// </summary>
    private void SkillEndToIdel()
    {
        SetAnimatorState(Define.MonsterState.Idle);
    }

    /// <summary>
    /// Builds the shared animation events once, then caches the mesh renderer for this instance.
    /// </summary>
    protected override void OnAwake()
    {
        base.OnAwake();

        animator = GetComponent<Animator>();

        // The clip array is stored statically in MonsterSystem, so only the first instance to wake
        // adds events. The clips belong to the controller, so later instances use the same events;
        // adding them again would make each event fire more than once.
        if (MonsterSystem.OrcSkAnimationClips == null || MonsterSystem.OrcSkAnimationClips.Length == 0)
        {
            //初始化
            MonsterSystem.OrcSkAnimationClips = animator.runtimeAnimatorController.animationClips;

            for (int i = 0; i < MonsterSystem.OrcSkAnimationClips.Length; i++)
            {
                AnimationClip item = MonsterSystem.OrcSkAnimationClips[i];

                switch (item.name)
                {
                    case "Stomp":

                        //大地震生效
                        AddAnimationEvent($"{item.name}", "OnStomp", item.length * 0.6f);

                        break;

                    case "SummonMeteorites":

                        //陨石召唤的时间
                        meteoritesRedCircleTime = item.length * 0.8f;

                        //陨石出现
                        AddAnimationEvent($"{item.name}", "OnSummonMeteorites", meteoritesRedCircleTime);

                        //结束动画
                        AddAnimationEvent($"{item.name}", "ToIsRotateToTargetDirection", item.length);

                        break;

                    case "Attack":

                        //攻击生效
                        AddAnimationEvent($"{item.name}", "OnAttack", item.length * 0.4f);

                        //结束动画
                        AddAnimationEvent($"{item.name}", "SkillEndToIdel", item.length);

                        break;
                }

            }
        }

        // Each instance keeps its own renderer reference; the materials it uses are changed per
        // hit and per death.
        skinnedMeshRenderer = transform.Find("Orc_SK 1").GetComponent<SkinnedMeshRenderer>();
    }


    /// <summary>
    /// Searches the static clip array by name and adds the event to the first match only.
    /// animator.Rebind runs after every call, even when no clip matched.
    /// </summary>
    private void AddAnimationEvent(string clipName, string eventFunctionName, float time)
    {
        for (int i = 0; i < MonsterSystem.OrcSkAnimationClips.Length; i++)
        {
            if (MonsterSystem.OrcSkAnimationClips[i].name == clipName)
            {
                // 创建动画事件
                AnimationEvent eventNew = new AnimationEvent();
                eventNew.functionName = eventFunctionName;
                eventNew.time = time;

                MonsterSystem.OrcSkAnimationClips[i].AddEvent(eventNew);
                break;
            }
        }

        animator.Rebind();
    }


    /// <summary>
    /// These MonsterSystem events are raised for every monster, so each handler first checks
    /// monster == this and ignores events meant for others.
    /// </summary>
    protected override void OnRegEvent()
    {
        MonsterSystem.EventAttackPlayer += MonsterSystem_EventAttackPlayer;
        MonsterSystem.EventMeteoriteRedCircleExpand += MonsterSystem_EventMeteoriteRedCircleExpand;

        //男主对怪物的伤害处理
        MonsterSystem.EventAttacked += MonsterSystem_EventAttacked;

        //技能对怪物的伤害处理
        MonsterSystem.EventSkillAttacked += MonsterSystem_EventSkillAttacked;
    }

    protected override void OnUnregEvent()
    {
        MonsterSystem.EventAttackPlayer -= MonsterSystem_EventAttackPlayer;
        MonsterSystem.EventMeteoriteRedCircleExpand -= MonsterSystem_EventMeteoriteRedCircleExpand;

        MonsterSystem.EventAttacked -= MonsterSystem_EventAttacked;

        //技能对怪物的伤害处理
        MonsterSystem.EventSkillAttacked -= MonsterSystem_EventSkillAttacked;
    }

    /// <summary>
    /// index is the position in the two meteorite lists, which are filled in the same order, so
    /// checking it against meteoriteRedCircles.Count also bounds meteoritesPosition. The handler
    /// recycles that red circle, then damages players near that landing point.
    /// </summary>
    private void MonsterSystem_EventAttackPlayer(BaseMonster monster, int skillType, int index)
    {
        if (monster == this && meteoriteRedCircles != null && index < meteoriteRedCircles.Count)
        {
            meteoriteRedCircles[index].CheckRestore();

            //陨石落点伤害玩家
            AttackPlayers(meteoritesPosition[index]);
        }
    }

    /// <summary>
    /// 放大陨石红圈大小
    /// </summary>
    private void MonsterSystem_EventMeteoriteRedCircleExpand(BaseMonster monster, int index)
    {
        // Raised from FixedUpdate once per circle right after the circle is created. The circle
        // grows over meteoritesRedCircleTime.
        if (monster == this && meteoriteRedCircles != null && index < meteoriteRedCircles.Count)
        {
            meteoriteRedCircles[index].RedCircleExpand(meteoritesRedCircleTime);
        }
    }

    //男主对怪物的伤害处理
    private void MonsterSystem_EventAttacked(BaseMonster monster, BasePlayer player, int attack, Vector3 position, Define.BloodType bloodType)
    {
        if (monster == this)
        {
            //记录攻击怪物的玩家
            this.player = player;

            //被男主击退
            if (monster.monsterReference.MonsterType == Define.MonsterType.SmallOrcSk)
            {
                if (isPlayedDead == false)
                {
                    //处理后续的攻击逻辑
                    isAttacked = true;
                    // Copies the attacker's facing so the knockback in FixedUpdate pushes the orc
                    // away along the direction the attacker is looking.
                    direction = player.transform.forward;

                    // Interrupts the current animation right away; the knockback movement itself
                    // happens on the next FixedUpdate.
                    SetAnimator(Define.MonsterState.Idle);
                }
            }

            //男主伤害
            if (player.playerReference.PlayerType == Define.PlayerType.Player)
            {
                int bloodAttack = attack;

                // 神器时间内提升伤害
                if (PlayerSystem.ArtifactTime > 0)
                {
                    if (MonsterSystem.Monster_HP)
                    {
                        bloodAttack = attack * 6;
                        attack *= monster.monsterReference.MonsterType == Define.MonsterType.SmallOrcSk ? 6 : 2;
                    }
                    else
                    {
                        attack *= 10;
                        bloodAttack = attack;
                    }
                }

                //飘血
                BloodFactory.Instance.CreateBlood(blood, bloodAttack, bloodType);

                //拉动镜头
                PlayerSystem.OnPullCamera();
            }

            //扣除血量
            currentHp -= attack;
            // HP is clamped at zero so the boss bar never shows a negative value. Death itself is
            // handled in FixedUpdate, which checks currentHp <= 0.
            if (currentHp <= 0)
            {
                currentHp = 0;
            }

            //创建击中效果
            BleedFactory.Instance.CreateBleed(position);

            //刷新boss血条
            if (monster.monsterReference.MonsterType == Define.MonsterType.OrcSk)
            {
                // Only the boss has an HP bar to refresh. It receives the clamped current HP and
                // the maximum HP.
                MonsterSystem.OnRefreshBossHp(monster.monsterReference, currentHp, hp);
            }

            // The daily kill mission counts only when a Player-type attacker brings a small orc to
            // zero.
            if (monster.monsterReference.MonsterType == Define.MonsterType.SmallOrcSk &&
                player.playerReference.PlayerType == Define.PlayerType.Player && currentHp <= 0)
            {
                //完成击杀任务
                PlayerSystem.SetDailyMission(2);
            }

            //改变皮肤颜色
            StartCoroutine(ChangeMeshColor());
        }
    }

    //技能对怪物的伤害处理
    private void MonsterSystem_EventSkillAttacked(BaseMonster monster, BasePlayer player, int attack, Define.BloodType bloodType)
    {
        if (monster == this)
        {
            //记录攻击怪物的玩家
            this.player = player;

            //男主伤害
            if (player.playerReference.PlayerType == Define.PlayerType.Player)
            {
                int bloodAttack = attack;

                // 神器时间内提升伤害
                if (PlayerSystem.ArtifactTime > 0)
                {
                    if (MonsterSystem.Monster_HP)
                    {
                        bloodAttack = attack * 6;
                        attack *= monster.monsterReference.MonsterType == Define.MonsterType.SmallOrcSk ? 6 : 2;
                    }
                    else
                    {
                        attack *= 10;
                        bloodAttack = attack;
                    }
                }

                //飘血
                BloodFactory.Instance.CreateBlood(blood, bloodAttack, bloodType);

                //拉动镜头
                PlayerSystem.OnPullCamera();
            }

            //扣除血量
            currentHp -= attack;
            if (currentHp <= 0)
            {
                currentHp = 0;
            }

            //创建击中效果
            BleedFactory.Instance.CreateBleed(new Vector3(transform.position.x, transform.position.y + 3, transform.position.z));

            //刷新boss血条
            if (monsterReference.MonsterType == Define.MonsterType.OrcSk)
            {
                MonsterSystem.OnRefreshBossHp(monster.monsterReference, currentHp, hp);
            }

            if (monster.monsterReference.MonsterType == Define.MonsterType.SmallOrcSk &&
                player.playerReference.PlayerType == Define.PlayerType.Player && currentHp <= 0)
            {
                //完成击杀任务
                PlayerSystem.SetDailyMission(2);
            }

            //改变皮肤颜色
            StartCoroutine(ChangeMeshColor());
        }
    }

    /// <summary>
    /// 怪物被击中变色（暂时去掉原本的贴图）
    /// </summary>
    private IEnumerator ChangeMeshColor()
    {
        // Renderer.materials returns this renderer's own material instances. Clearing the main
        // texture makes the mesh flash in its base colour for MonsterAttcdedColorTime seconds,
        // then the texture loaded in Init is put back.
        skinnedMeshRenderer.materials[0].SetTexture("_MainTex", null);

        yield return new WaitForSeconds(Define.MonsterAttcdedColorTime);

        skinnedMeshRenderer.materials[0].SetTexture("_MainTex", texture);
    }

    /// <summary>
    /// 对怪物进行初始化
    /// </summary>
    public void Init(MonsterReference reference)
    {
        monsterReference = reference;

        //使用的是小怪和BOSS的统一血量,玩家中心的加载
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

        // 皮肤初始化
        switch (monsterReference.MonsterType)
        {
            // 小怪
            case Define.MonsterType.SmallOrcSk:

                if (texture == null)
                {
                    texture = Resources.Load<Texture>("Models/OrcSk/Textures/SmallOrcSk");
                }


                // 遍历所有材质
                for (int i = 0; i < skinnedMeshRenderer.materials.Length; i++)
                {
                    Material materials = skinnedMeshRenderer.materials[i];

                    Global.SetMaterialRenderingMode(materials, Define.RenderingMode.Opaque);

                    materials.color = new Color(materials.color.r, materials.color.g, materials.color.b, 1);
                }

                break;

            // BOSS
            case Define.MonsterType.OrcSk:
                // The boss texture is loaded once per instance. The boss never fades, so its
                // materials need no reset.
                if (texture == null)
                {
                    texture = Resources.Load<Texture>("Models/OrcSk/Textures/OrcSk");
                }

                break;
        }

        skinnedMeshRenderer.materials[0].SetTexture("_MainTex", texture);

        //平衡配置
        monsterSkillList = GlobalConfig.GetMonsterSkillListByID(reference.ID, (float)currentHp / hp * 100);



        #region 对象池对象上场的初始化

        //名称
        name = $"{reference.Model}{reference.ID}";

        //位置
        //第一关时怪物出现在玩家前方
        if (PlayerSystem.Stage == 0)
        {
            // These are the int overloads of Random.Range, so the upper bound is excluded: offsetX
            // is a whole number from -3 to 2, and offsetZ is 4 or 5.
            float offsetX = UnityEngine.Random.Range(-3, 3);
            float offsetZ = UnityEngine.Random.Range(4, 6);

            transform.position = new Vector3(
                PlayerSystem.Player.transform.position.x + offsetX,
                0,
                PlayerSystem.Player.transform.position.z + offsetZ);
        }

        else if (PlayerSystem.WaveControl != 5)
        {
            //随机选取一个刷新点
            Vector2 v = GameManager.Instance._waveControlRange[UnityEngine.Random.Range(0, GameManager.Instance._waveControlRange.Count)];
            transform.position = new Vector3(v.x, 0, v.y);
        }
        else
        {
            transform.position = new Vector3(reference.X, 0, reference.Z);
        }

        //怪物刷新图标
        RefreshMonsterFactory.Instance.CreateRefreshMonster(transform.position);

        //怪物初始化技能索引
        skillReference = GlobalConfig.GetSkillReference(monsterSkillList[0].SkillID);

        //状态
        monsterState = Define.MonsterState.Idle;

        //设置角色为开始游戏
        isStartGame = true;

        // Lets the death branch in FixedUpdate run again for a reused instance.
        isPlayedDead = false;

        //是否允许放入对象池
        Restore = false;

        #endregion
    }

    //在每一帧固定更新物理模拟
    public void FixedUpdate()
    {
        if (isStartGame == false)
        {
            return;
        }

        //是否完成新手引导关卡
        if (PlayerSystem.IsCompleteNoviceGuideStage == false)
        {
            switch (monsterReference.MonsterType)
            {
                //小怪
                case Define.MonsterType.SmallOrcSk:
                    if (PlayerSystem.IsCompleteTouchScreenMovePlayer == false)
                    {
                        return;
                    }

                    if (PlayerSystem.IsCompleteReleaseScreenAttackMonsters == false)
                    {
                        return;
                    }

                    break;

                //BOSS
                case Define.MonsterType.OrcSk:

                    if (PlayerSystem.IsCanNoviceGuideBossAction == false)
                    {
                        return;
                    }

                    break;
            }
        }


        // Drives the skill cycle. It is reset when a new skill is picked and after strikes and
        // completed turns.
        time += Time.deltaTime;

        //只保留Y轴的旋转
        transform.localEulerAngles = new Vector3(
            0,
            transform.localEulerAngles.y,
            0
        );

        //控制小怪的后退
        if (player != null && player.playerReference.PlayerType == Define.PlayerType.Player &&
            monsterReference.MonsterType == Define.MonsterType.SmallOrcSk && isAttacked)
        {
            isAttacked = false;

            SetAnimatorState(Define.MonsterState.Idle);     //设置为静止的动画

            direction *= 2;

            Vector3 newPlayerPosition = new Vector3(
                transform.position.x + direction.x,
                transform.position.y,
                transform.position.z + direction.z
            );

            //当怪物移动另外的坐标实现击飞
            transform.DOMove(
                newPlayerPosition,
                Define.MonsterRepelTime
            );

            return;
        }

        //假如怪物的血条被扣完
        if (currentHp <= 0)
        {
            //假如怪物没有播放死亡动画时会执行以下内容
            if (isPlayedDead == false)
            {
                isPlayedDead = true;

                //取消突进效果
                CancelInvoke("SetStrikeEffect");

                //播放怪物死亡动画
                if (monsterState != Define.MonsterState.Death)
                {
                    SetAnimator(Define.MonsterState.Death);
                }

                //回收突进箭头
                if (strike != null)
                {
                    strike.CheckRestore();
                }

                //陨石位置消失
                for (int i = 0; i < meteoriteRedCircles.Count; i++)
                {
                    meteoriteRedCircles[i].CheckRestore();
                }

                //记录怪物的死亡位置
                MonsterSystem.BossDeadPosition = this.transform.position;

                //从怪物列表中移除
                MonsterSystem.Monsters.Remove(this);

                switch (monsterReference.MonsterType)
                {
                    //小怪
                    case Define.MonsterType.SmallOrcSk:

                        #region 小怪死亡

                        //怪物死亡仪式打开
                        Invoke("Disappear", 1);
                        Invoke("Transparent", 0.5f);

                        #endregion

                        break;

                    //BOSS
                    case Define.MonsterType.OrcSk:

                        #region BOSS死亡

                        //怪兽死亡音效
                        AudioManager.GetInstance().SoundPlay("DinosaurDeath");

                        #endregion

                        break;
                }
            }

            return;
        }

        //技能施放的cd计数器
        if (time >= skillReference.SkillTimeCycle)
        {
            isRandomSkill = false;
            time = 0;
        }

        //怪物是否为旋转向目标方向
        if (isRotateToTargetDirection)
        {
            PlayRotateToTargetDirection();
        }

        //怪物的技能抽选
        if (isRandomSkill == false && currentHp > 0)
        {
            #region 随机怪物的技能

            isRandomSkill = true;
            isCanCountdown = false;
            time = 0;

            //根据当前血量百分比获取怪物的技能
            monsterSkillList = GlobalConfig.GetMonsterSkillListByID(monsterReference.ID, (float)currentHp / hp * 100);

            //怪物技能的随机数
            int monsterSkillNum = UnityEngine.Random.Range(0, monsterSkillList.Count);

            //怪物技能的轮换
            monsterSkillReference = monsterSkillList[monsterSkillNum];

            //获取对应技能索引
            skillReference = GlobalConfig.GetSkillReference(monsterSkillReference.SkillID);

            //是否允许释放技能
            bool isReleaseSkill = true;

            targetPlayer = null;
            // Stomp needs the nearest player within Radius plus the collider radius scaled by
            // localScale.x. For example, Radius 5, collider radius 1 and scale 2 allow up to 7
            // units.
            if (skillReference.SkillType == Define.SkillType.Stomp)
            {
                //根据玩家的距离选择最近的玩家发动攻击
                targetPlayer = PlayerSystem.GetMinRangePlayer(transform.position);

                //没有在技能发动范围内不会触发技能效果
                if (Vector3.Distance(targetPlayer.transform.position, this.transform.position) > skillReference.Radius + GetComponent<CapsuleCollider>().radius * transform.localScale.x)
                {
                    isReleaseSkill = false;
                }
            }

            //不在技能范围内
            if (isReleaseSkill == false)
            {
                //大地震没有释放技能
                return;
            }

            // Used only by the meteorite case for the landing point of each meteorite.
            float x = 0;
            float z = 0;

            switch (skillReference.SkillType)
            {
                //冲刺
                case Define.SkillType.PursueTarget:

                    //目标对象的初始化
                    targetPlayer = PlayerSystem.GetPlayer();

                    //冲刺的目标位置
                    targetPosition = targetPlayer.transform.position;

                    //旋转到目标方向
                    isRotateToTargetDirection = true;

                    SetAnimatorState(Define.MonsterState.Walk);

                    break;

                //大地震（成功技能）
                case Define.SkillType.Stomp:

                    isCanCountdown = true;

                    //生成魔法阵
                    StompRedCircleFactory.Instance.CreateStompRedCircle(transform.position, (float)skillReference.Radius * 2);

                    //怪物咆哮
                    AudioManager.GetInstance().SoundPlay("DinosaurRoar");

                    //播放大地震动画
                    SetAnimator(Define.MonsterState.Stomp);

                    //新手引导
                    //判断技能效果的差异
                    //只有是新手引导的时候才会触发效果
                    if (PlayerSystem.IsCompleteNoviceGuideStage == false && isShowNoviceGuideRedZonesTip == false)
                    {
                        isShowNoviceGuideRedZonesTip = true;
                        //显示新手引导的技能效果
                        UIManager.ShowPanel<NoviceGuidePanel>();
                    }

                    break;

                //陨石(成功技能)
                case Define.SkillType.SummonMeteorites:

                    isCanCountdown = true;

                    //陨石动画
                    SetAnimator(Define.MonsterState.SummonMeteorites);

                    meteoritesPosition.Clear();
                    meteoriteRedCircles.Clear();

                    for (int i = 0; i < skillReference.Count; i++)
                    {
                        // The first meteorite lands on the player. The others land at uniform
                        // random points in a square extending ±Range around the orc.
                        if (i == 0)
                        {
                            x = PlayerSystem.Player.transform.position.x;         //设置第一个陨石在玩家身边
                            z = PlayerSystem.Player.transform.position.z;
                        }
                        else
                        {
                            x = UnityEngine.Random.Range(transform.position.x - (float)skillReference.Range,
                                                            transform.position.x + (float)skillReference.Range);

                            z = UnityEngine.Random.Range(transform.position.z - (float)skillReference.Range,
                                                            transform.position.z + (float)skillReference.Range);
                        }

                        Vector3 position = new Vector3(x, 0, z);

                        float scale = (float)skillReference.Radius * 2;

                        MeteoriteRedCircle meteoriteRedCircleNew = MeteoriteRedCircleFactory.Instance.CreateMeteoriteRedCircle((float)skillReference.IntervalTime, position, scale);

                        //记录红圈
                        meteoriteRedCircles.Add(meteoriteRedCircleNew);

                        //添加技能记录
                        meteoritesPosition.Add(position);

                        //通知播放魔法阵扩大的动画
                        MonsterSystem.OnMeteoriteRedCircleExpand(this, i);
                    }

                    //新手引导
                    //判断技能效果的差异
                    //只有是新手引导的时候才会触发效果
                    if (PlayerSystem.IsCompleteNoviceGuideStage == false && isShowNoviceGuideRedZonesTip == false)
                    {
                        isShowNoviceGuideRedZonesTip = true;
                        //显示新手引导的技能效果
                        UIManager.ShowPanel<NoviceGuidePanel>();
                    }

                    break;

                //突进
                case Define.SkillType.Strike:

                    //选取范围内的随机玩家
                    targetPlayer = PlayerSystem.GetWithinRangeRandomPlayer(transform.position, (float)skillReference.Range);
                    if (targetPlayer != null)
                    {
                        // 看向目标方向
                        targetPosition = targetPlayer.transform.position;
                        isRotateToTargetDirection = true;

                        InitPlayerStriked();
                        SetAnimatorState(Define.MonsterState.Walk);
                    }
                    else
                    {
                        //技能施放的cd计数器
                        isCanCountdown = true;
                        // Sets time to Define.MaxTime; the skill check redraws once time is at
                        // least SkillTimeCycle.
                        time = Define.MaxTime;
                        SetAnimatorState(Define.MonsterState.Idle);
                    }



                    //新手引导
                    //判断技能效果的差异
                    //只有是新手引导的时候才会触发效果
                    if (PlayerSystem.IsCompleteNoviceGuideStage == false && isShowNoviceGuideRedZonesTip == false)
                    {
                        isShowNoviceGuideRedZonesTip = true;
                        //显示新手引导的技能效果
                        UIManager.ShowPanel<NoviceGuidePanel>();
                    }

                    break;

                //普通攻击
                case Define.SkillType.Attack:

                    //随机玩家
                    targetPlayer = PlayerSystem.GetRandomPlayer();
                    if (targetPlayer != null)
                    {
                        targetPosition = targetPlayer.transform.position;
                        isRotateToTargetDirection = true;

                        SetAnimatorState(Define.MonsterState.Walk);
                    }
                    else
                    {
                        //技能施放的cd计数器
                        isCanCountdown = true;
                        time = Define.MaxTime;
                        SetAnimatorState(Define.MonsterState.Idle);
                    }


                    break;
            }
            #endregion

        }

        //怪物行走
        if (isWalk)
        {
            PlayWalk();
        }

        //怪物追逐目标
        if (isPursueTarget)
        {
            PlayPursueTarget();
        }

        //怪物进行突进
        if (isStrike)
        {
            if (isPlayStrikeEffect == false)
            {
                isPlayStrikeEffect = true;

                isStrikeRestore = false;
                strikeIndex = 0;
                strike = null;

                //释放突进的效果
                int length = (int)(skillReference.Range / 0.05f);
                Vector2 center1 = new Vector2(transform.position.x, transform.position.z);
                Vector2 offset1 = new Vector2(0, (length + 1) / 2 * 0.05f);

                // Rotating (0, d) by 360 minus yaw gives x = d·sin(yaw) and z = d·cos(yaw), which
                // is the orc's forward direction. The 0.04 height keeps the marker just above the
                // ground.
                float angle1 = (360 - transform.localEulerAngles.y) * Mathf.Deg2Rad;
                float x1 = offset1.x * Mathf.Cos(angle1) - offset1.y * Mathf.Sin(angle1) + center1.x;
                float z1 = offset1.y * Mathf.Cos(angle1) + offset1.x * Mathf.Sin(angle1) + center1.y;

                Vector3 position = new Vector3(x1, 0.04f, z1);

                float distance = Vector3.Distance(new Vector3(x1, 0, z1), this.transform.position);

                // The scale is inversely proportional to the midpoint distance; for example, a
                // distance of 1.25 gives 7.5 / 1.25 = 6.
                float scale = 7.5f / distance;

                strike = StrikeFactory.Instance.CreateStrike(
                    position,
                    transform.localEulerAngles.y,
                    scale);

                // The rectangle gets the same centre, yaw and scale as the arrow, so the two
                // markers overlap.
                length = (int)(skillReference.Range / 0.05f);
                center1 = new Vector2(transform.position.x, transform.position.z);
                offset1 = new Vector2(0, (length + 1) / 2 * 0.05f);

                angle1 = (360 - transform.localEulerAngles.y) * Mathf.Deg2Rad;
                x1 = offset1.x * Mathf.Cos(angle1) - offset1.y * Mathf.Sin(angle1) + center1.x;
                z1 = offset1.y * Mathf.Cos(angle1) + offset1.x * Mathf.Sin(angle1) + center1.y;

                position = new Vector3(x1, 0.04f, z1);

                distance = Vector3.Distance(new Vector3(x1, 0, z1), this.transform.position);

                scale = 7.5f / distance;

                rectangle = RectangleFactory.Instance.CreateRectangle(
                    position,
                    transform.localEulerAngles.y,
                    scale);

                //逐步填充突进箭头
                InvokeRepeating("SetStrikeEffect",
                    0,
                    Define.StrikeEffectIntervalTime);

            }

            // Set by SetStrikeEffect once the arrow is full. Until then the orc stands still while
            // the arrow fills.
            if (isPlayStrike)
            {
                PlayStrike();
            }
        }

        //怪物进行技攻击
        if (isAttack)
        {
            AttackPlayer();
        }
    }

    /// <summary>
    /// 控制怪物的旋转
    /// </summary>
    private void PlayRotateToTargetDirection()
    {

        //获取当前位置
        Vector3 position = targetPosition - transform.position;

        //朝目标方向旋转
        Quaternion targetRotation = Quaternion.LookRotation(position, Vector3.up);

        //当怪物产生视觉上的旋转,是效果并非是位移操作
        transform.rotation = Quaternion.RotateTowards(transform.rotation,
                                                        targetRotation,
                                                        Time.deltaTime * 150);


        //当旋转向量相同的角度时会执行以下内容作为旋转向量成立
        if (targetRotation.eulerAngles == transform.rotation.eulerAngles)
        {
            isRotateToTargetDirection = false;



            //假如朝目标方向旋转完毕，则表现为站立的动画
            if (isRotationRotate)
            {
                isRotationRotate = false;

                SetAnimatorState(Define.MonsterState.Idle);
                return;
            }

            isCanCountdown = true;
            time = 0;

            switch (skillReference.SkillType)
            {
                //冲刺
                case Define.SkillType.PursueTarget:

                    //转向玩家的时候要进行移动
                    isPursueTarget = true;
                    SetAnimator(Define.MonsterState.PursueTarget);

                    break;

                //大地震
                case Define.SkillType.Stomp:
                //多陨石攻击
                case Define.SkillType.SummonMeteorites:

                    break;

                //突进
                case Define.SkillType.Strike:

                    //突进玩家
                    isStrike = true;
                    SetAnimator(Define.MonsterState.Idle);

                    break;

                //普通攻击
                case Define.SkillType.Attack:

                    isAttack = true;
                    SetAnimator(Define.MonsterState.PursueTarget);

                    break;
            }
        }
    }

    /// <summary>
    /// 怪物行走的移动向量
    /// </summary>
    private void PlayWalk()
    {
        //距离大于技能范围,需要向目标进行靠近操作
        if (Vector3.Distance(targetPosition, transform.position) > skillReference.Radius)
        {
            if (monsterState != Define.MonsterState.Walk)
            {
                SetAnimator(Define.MonsterState.Walk);
            }

            //以下代码的意义在于怪物会朝着target的方向进行移动
            transform.LookAt(targetPosition);

            // Clamping to [0, 0] makes the extra pitch zero, so the orc stays upright whatever
            // deltaY is.
            float deltaY = Mathf.Min(1, Vector3.Distance(transform.position, targetPosition) / 10) * 45;
            transform.rotation *= Quaternion.Euler(Mathf.Clamp(-deltaY, 0, 0f), 0, 0);

            //以下代码的意义在于怪物会朝着target的方向进行移动
            float distance = Vector3.Distance(transform.position, targetPosition);
            // The step is SpeedPercent / 1000 × Speed × dt, capped at the remaining distance so
            // the orc never overshoots. For example, 1500 × 4 × 0.02 / 1000 gives 0.12 units.
            transform.Translate(Vector3.forward * Mathf.Min(skillReference.SpeedPercent / 1000f * monsterReference.Speed * Time.deltaTime,
                                                            distance));
        }
        else
        {
            SetAnimator(Define.MonsterState.Idle);

            isWalk = false;

            //可以开始技能计时
            isCanCountdown = true;
        }
    }

    /// <summary>
    /// 怪物追逐玩家
    /// 与walk同理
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

            float deltaY = Mathf.Min(1, Vector3.Distance(transform.position, targetPosition) / 10) * 45;
            transform.rotation *= Quaternion.Euler(Mathf.Clamp(-deltaY, 0, 0f), 0, 0);

            float distance = Vector3.Distance(transform.position, targetPosition);
            transform.Translate(Vector3.forward * Mathf.Min(skillReference.SpeedPercent / 1000f * monsterReference.Speed * Time.deltaTime,
                                                            distance));
        }
        else
        {
            SetAnimator(Define.MonsterState.Idle);

            isPursueTarget = false;

            //可以开始技能计时
            isCanCountdown = true;
        }
    }

    /// <summary>
    /// 怪物使用突进技能
    /// </summary>
    private void PlayStrike()
    {
        if (Vector3.Distance(targetPosition, transform.position) >= 0.05f)
        {
            if (monsterState != Define.MonsterState.Strike)
            {
                SetAnimator(Define.MonsterState.Strike);
            }

            //朝着目标位置移动
            transform.LookAt(targetPosition);

            float deltaY = Mathf.Min(1, Vector3.Distance(transform.position, targetPosition) / 10) * 45;
            transform.rotation *= Quaternion.Euler(Mathf.Clamp(-deltaY, 0, 0f), 0, 0);

            float distance = Vector3.Distance(transform.position, targetPosition);
            transform.Translate(Vector3.forward * Mathf.Min(skillReference.SpeedPercent / 1000f * monsterReference.Speed * Time.deltaTime,
                                                            distance));

            // On the first moving step, the arrow and rectangle markers are recycled so they
            // disappear as the dash begins.
            if (isStrikeRestore == false)
            {
                //释放技能
                //停止箭头闪烁
                isStrikeRestore = true;
                rectangle.CheckRestore();

                if (strike != null)
                {
                    strike.CheckRestore();
                }
            }

            //怪物释放技能碰撞伤害玩家
            CheckPlayersStriked();

        }
        else
        {
            //使用突进技能完毕
            SetAnimator(Define.MonsterState.Idle);

            //停下位置的复刻
            targetPosition = transform.position;

            isStrike = false;

            isPlayStrikeEffect = false;
            isPlayStrike = false;
            isCanCountdown = true;
            time = 0;

            //转向玩家
            ToIsRotateToTargetDirection();


        }
    }

    /// <summary>
    /// 怪物转向玩家的方向
    /// </summary>
    private void ToIsRotateToTargetDirection()
    {
        //播放动画
        SetAnimatorState(Define.MonsterState.Walk);

        targetPosition = Player.Instance.transform.position;
        isRotateToTargetDirection = true;

        //旋转完毕后回到待机
        isRotationRotate = true;
    }

    /// <summary>
    /// 怪物朝着玩家的位置进行攻击
    /// </summary>
    private void AttackPlayer()
    {
        if (Vector3.Distance(targetPosition, transform.position) >= skillReference.Range)
        {
            if (monsterState != Define.MonsterState.Walk)
            {
                SetAnimator(Define.MonsterState.Walk);
            }

            //以下代码的意义在于怪物会朝着target的方向进行移动
            transform.LookAt(targetPosition);

            float deltaY = Mathf.Min(1, Vector3.Distance(transform.position, targetPosition) / 10) * 45;
            transform.rotation *= Quaternion.Euler(Mathf.Clamp(-deltaY, 0, 0f), 0, 0);

            //以下代码的意义在于怪物会朝着target的方向进行移动
            float distance = Vector3.Distance(transform.position, targetPosition);
            transform.Translate(Vector3.forward * Mathf.Min(skillReference.SpeedPercent / 1000f * monsterReference.Speed * Time.deltaTime,
                                                            distance));
        }
        else
        {
            //距离小于技能范围就可以执行动画
            if (targetPlayer != null && targetPlayer.currentHp > 0)
            {
                SetAnimator(Define.MonsterState.Attack);

                //停止追击
                isAttack = false;

                //技能执行完毕之后可以对其进行计时器的使用
                isCanCountdown = true;
            }
            else
            {
                //目标玩家已经死亡则播放Idle动画
                SetAnimator(Define.MonsterState.Idle);
            }
        }
    }

    /// <summary>
    /// 检查玩家是否进入怪物突进的范围
    /// </summary>
    private void CheckPlayersStriked()
    {
        for (int i = 0; i < PlayerSystem.Players.Count; i++)
        {
            BasePlayer player = PlayerSystem.Players[i];

            //技能区域判断
            if (Vector3.Distance(transform.position, player.transform.position) <= skillReference.Radius)
            {
                //获取技能伤害怪的攻击
                int attack = (int)(monsterReference.Attack * (skillReference.AttackPercent / 1000f));

                //假如进入了怪物的技能范围
                PlayerSystem.OnPlayerStriked(PlayerSystem.Players[i], skillReference, attack);
            }
        }
    }

    /// <summary>
    /// 初始化玩家的突进受击状态
    /// </summary>
    private void InitPlayerStriked()
    {
        for (int i = 0; i < PlayerSystem.Players.Count; i++)
        {
            PlayerSystem.OnInitPlayerStriked(PlayerSystem.Players[i]);
        }
    }

    /// <summary>
    /// Each call advances the arrow fill by one step. For example, with length 50, the 25th call
    /// fills half. At full length it sets the dash end point and arms the dash.
    /// </summary>
    private void SetStrikeEffect()
    {
        int length = (int)(skillReference.Range / 0.05f);

        strikeIndex++;

        if (strike != null)
        {
            strike.SetFill((float)strikeIndex / length);
        }

        if (strikeIndex >= length)
        {
            isPlayStrike = true;

            Vector2 center1 = new Vector2(transform.position.x, transform.position.z);
            // The end point lies (strikeIndex + 1) × 0.05 ahead along the orc's current forward,
            // using the same rotation as the marker setup; for example, length 50 gives 2.55
            // units.
            Vector2 offset1 = new Vector2(0, (strikeIndex + 1) * 0.05f);

            float angle1 = (360 - transform.localEulerAngles.y) * Mathf.Deg2Rad;
            float x1 = offset1.x * Mathf.Cos(angle1) - offset1.y * Mathf.Sin(angle1) + center1.x;
            float z1 = offset1.y * Mathf.Cos(angle1) + offset1.x * Mathf.Sin(angle1) + center1.y;

            targetPosition = new Vector3(x1, 0, z1);

            //动画在坐标位置上
            SetAnimator(Define.MonsterState.Strike);

            CancelInvoke("SetStrikeEffect"); //停止填充突进箭头
            isRotateToTargetDirection = true;
        }
    }

    //怪物死亡之后增加仪式感
    private void Disappear()
    {
        transform.DOMove(new Vector3(transform.position.x, -2.5f, transform.position.z), 1).OnComplete(() =>
        {
            Restore = true;
        });
    }

    //渐隐怪物的模型
    private void Transparent()
    {
        // 遍历所有材质
        for (int i = 0; i < skinnedMeshRenderer.materials.Length; i++)
        {
            Material materials = skinnedMeshRenderer.materials[i];

            // 根据指定的渲染模式设置材质属性
            Global.SetMaterialRenderingMode(materials, Define.RenderingMode.Fade);

            //透明度渐变
            materials.DOColor(new Color(materials.color.r, materials.color.g, materials.color.b, 0), 0.5f);
        }
    }

    /// <summary>
    /// 从空中落下真实的陨石对象
    /// </summary>
    private void CreateMeteorites()
    {
        for (int i = 0; i < meteoritesPosition.Count; i++)
        {
            Vector3 v = meteoritesPosition[i];

            Vector3 createPosition = new Vector3(v.x + 2, v.y + 4, v.z);

            //陨石创建中心地点
            MeteoriteFactory.Instance.CreateMeteorite(createPosition, v, i, this);
        }
    }

    /// <summary>
    /// 设置怪物状态并播放动画
    /// </summary>
    /// <param name="monsterState"></param>
    private void SetAnimator(Define.MonsterState monsterState)
    {
        this.monsterState = monsterState;

        SetAnimatorState(monsterState);
    }

    /// <summary>
    /// 根据怪物的状态启用动画
    /// </summary>
    /// <param name="monsterState"></param>
    private void SetAnimatorState(Define.MonsterState monsterState)
    {
        // Clears all triggers first so a trigger queued earlier cannot fire after the new one and
        // switch the animation again.
        ResetTrigger();

        switch (monsterState)
        {
            //播放待机动画
            case Define.MonsterState.Idle:

                animator.SetTrigger("IsIdle");

                break;

            //播放怪物行走的动画
            case Define.MonsterState.Walk:

                animator.SetTrigger("IsWalk");

                break;

            //怪物追逐玩家的设计逻辑
            case Define.MonsterState.PursueTarget:

                animator.SetTrigger("IsPursueTarget");

                break;

            //怪物使用大地震技能的动画
            case Define.MonsterState.Stomp:

                animator.SetTrigger("IsStomp");

                break;

            //怪物使用释放陨石技能的动画
            case Define.MonsterState.SummonMeteorites:

                animator.SetTrigger("IsSummonMeteorites");

                break;

            //怪物使突进技能的动画
            case Define.MonsterState.Strike:

                animator.SetTrigger("IsStrike");

                break;

            //怪物播放死亡的动画
            case Define.MonsterState.Death:

                animator.SetTrigger("IsDeath");

                break;

            //怪物攻击玩家的效果
            case Define.MonsterState.Attack:
                animator.SetTrigger("IsAttack");
                break;
            //怪物后退
            //用于击飞怪物
            case Define.MonsterState.Backward:

                animator.SetTrigger("IsBackward");

                break;

            // These states set no trigger, so the animator keeps its current animation.
            case Define.MonsterState.ShootFireballs:

            case Define.MonsterState.ThrowStone:

                break;
        }
    }

    /// <summary>
    /// 清除执行缓冲的方法
    /// </summary>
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
    /// Animation event at 60% of Stomp. It spawns the effect with diameter Radius × 2, shakes the
    /// camera only for the boss, damages players around the orc, then turns back toward the player.
    /// </summary>
    private void OnStomp()
    {
        StompFactory.Instance.CreateStomp(transform.position, (float)skillReference.Radius * 2);

        //怪兽大招
        if (monsterReference.MonsterType == Define.MonsterType.OrcSk)
        {
            //震动摄像机
            PlayerSystem.OnShakeCamera();
        }

        AttackPlayers(transform.position);

        //在攻击结束之后就可以直接朝向目标对象的位置进行移动
        ToIsRotateToTargetDirection();
    }

    /// <summary>
    /// 该方法用于大地震攻击　陨石攻击
    /// </summary>
    private void AttackPlayers(Vector3 position)
    {
        for (int i = 0; i < PlayerSystem.Players.Count; i++)
        {
            BasePlayer player = PlayerSystem.Players[i];

            //在技能半径内的玩家受到伤害
            if (Vector3.Distance(position, player.transform.position) < skillReference.Radius)
            {
                //获取技能伤害怪的攻击
                int attack = (int)(monsterReference.Attack * (skillReference.AttackPercent / 1000f));

                //技能伤害
                PlayerSystem.OnPlayerAttacked(player, skillReference, attack);
            }
        }
    }

    /// <summary>
    /// 技能陨石开始召唤
    /// </summary>
    private void OnSummonMeteorites()
    {
        CreateMeteorites();
    }

    /// <summary>
    /// Animation event at 40% of the Attack clip. The distance is measured to targetPosition, the
    /// point saved when the attack began, while the facing tests use the player's current position.
    /// For example, a player at 45° ahead passes whenever MonsterAttackAngle is at least 45.
    /// </summary>
    private void OnAttack()
    {
        if (targetPlayer != null)
        {
            float distance = Vector3.Distance(transform.position, targetPosition);

            Vector3 tempPosition = targetPlayer.transform.position - transform.position;
            float dot = Vector3.Dot(transform.forward, tempPosition);

            float angle = Vector3.Angle(transform.forward, tempPosition);

            if (distance <= skillReference.Range && dot > 0 && angle <= Define.MonsterAttackAngle)
            {
                //获取技能伤害怪的攻击
                int attack = (int)(monsterReference.Attack * (skillReference.AttackPercent / 1000f));

                PlayerSystem.OnPlayerAttacked(targetPlayer, skillReference, attack);
            }
        }
    }
}
