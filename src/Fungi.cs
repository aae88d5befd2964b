/*
 * Runs one mushroom-type monster: a small variant that is knocked back and fades away, and a large
 * variant that splits when it dies. The attack events broadcast by MonsterSystem are filtered to
 * this instance. They apply damage, scaled in artifact mode, write hp into a shell record shared
 * through MonsterSystem.TurtleShellHp, refresh the boss bar and flash the texture. Init must run
 * before the first step: it sets scale, texture, hp, skill list and spawn point. FixedUpdate then
 * handles the start gate, knockback, death or splitting, random skill choice every SkillTimeCycle,
 * and the movement and attack steps. Animation events added once in OnAwake call OnStomp, OnAttack
 * and SkillEndToIdel by name.
 */
using DG.Tweening;
using ServerBase.Config;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Fungi怪物类
/// </summary>
public class Fungi : BaseMonster, Com.ObjectPool.Pool.IAutoRestoreChecker
{
    /// <summary>
    /// Flag read by the object pool through IAutoRestoreChecker. It becomes true when a SmallFungi
    /// finishes sinking or a Fungi splits into children, and Init clears it when the instance is
    /// reused.
    /// </summary>
    public bool Restore
    {
        get;
        private set;
    }

    /// <summary>
    /// Set by the hit handler for a living SmallFungi and consumed in the next FixedUpdate step,
    /// which applies one knockback per flag.
    /// </summary>
    private bool isAttacked = false;
    /// <summary>
    /// The attacker's forward vector at hit time; FixedUpdate doubles it before using it as the
    /// knockback offset.
    /// </summary>
    private Vector3 direction;
    private SkinnedMeshRenderer skinnedMeshRenderer;    //怪物网格渲染器
    private Color[] colors;
    /// <summary>
    /// Split generation: 0 for a spawned Fungi, 1 and 2 for its children. Init sets scale to 3 -
    /// splitTime (3, 2, 1), and on death values 0 and 1 split again while 2 dies for good.
    /// </summary>
    private int splitTime = 0;
    /// <summary>
    /// Per-body record held in MonsterSystem.TurtleShellHp. This instance writes its currentHp into
    /// it so the combined boss bar can be rebuilt from every record.
    /// </summary>
    private TurtleShellHp turtleShellHp;

    /// <summary>
    /// 攻击动画结束后回到待机
    /// </summary>
    private void SkillEndToIdel()
    {
        // Called by name from the animation event placed at the end of the Attack clip. It uses
        // SetAnimatorState, so monsterState keeps its previous value.
        SetAnimatorState(Define.MonsterState.Idle);
    }

    /// <summary>
    /// 设置被攻击的动画效果
    /// </summary>
    /// <param name="monster"></param>
    /// <param name="player"></param>
    /// <param name="attack"></param>
    /// <param name="position"></param>
    private void MonsterSystem_EventAttacked(BaseMonster monster, BasePlayer player, int attack, Vector3 position, Define.BloodType bloodType)
    {
        // Every subscribed monster receives each broadcast, so this reference check keeps the
        // damage on the monster actually hit.
        if (monster == this)
        {
            // Stored so the knockback in FixedUpdate can check whether the attacker is the local
            // player.
            this.player = player;
            switch (monsterReference.MonsterType)
            {
                case Define.MonsterType.SmallFungi:
                    // A SmallFungi already playing its death gets no knockback or Idle trigger.
                    if (isPlayedDead == false)
                    {
                        isAttacked = true;
                        direction = player.transform.forward;
                        SetAnimator(Define.MonsterState.Idle);
                    }
                    break;
                case Define.MonsterType.Fungi:
                    turtleShellHp.CurrentHp = currentHp;
                    break;
            }
            // Other player types skip the floating number and camera pull and deal their attack
            // unscaled.
            if (player.playerReference.PlayerType == Define.PlayerType.Player)
            {
                int bloodAttack = attack;
                // The artifact multipliers apply only to hits from the local player. In boss-bar
                // mode the floating number is 6x, but a non-SmallFungi takes only 2x; for example,
                // attack 50 shows 300 and removes 100. Otherwise both the number and the damage
                // are 10x.
                if (PlayerSystem.ArtifactTime > 0)
                {
                    if(MonsterSystem.Monster_HP == true)
                    {
                        bloodAttack = attack * 6;
                        if (monster.monsterReference.MonsterType == Define.MonsterType.SmallFungi)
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
                //显示飘取的血量
                BloodFactory.Instance.CreateBlood(blood, bloodAttack, bloodType);
                PlayerSystem.OnPullCamera();
            }

            //怪物的当前血量等于减去攻击后的血量
            currentHp -= attack;
            //当前血量如果小于0，则等于0
            if (currentHp <= 0)
            {
                currentHp = 0;
            }
            //创建受到攻击后的烟雾预设件
            BleedFactory.Instance.CreateBleed(position);
            // Only the splitting Fungi feeds the boss bar; a SmallFungi has no shell record to
            // update.
            if (monsterReference.MonsterType == Define.MonsterType.Fungi)
            {
                turtleShellHp.CurrentHp = currentHp;
                // Rebuilds the remaining total by starting from the full total, then removing each
                // record's max and adding back its current hp. With total 300 and records
                // (100,100) and (100,40): 300 - 100 + 100 - 100 + 40 = 240.
                int totalCurrentHp = MonsterSystem.TurtleShellTotalHp;
                for (int i = 0; i < MonsterSystem.TurtleShellHp.Count; i++)
                {
                    TurtleShellHp info = MonsterSystem.TurtleShellHp[i];
                    totalCurrentHp = totalCurrentHp - info.Hp + info.CurrentHp;
                }
                //刷新首领的血条
                if (MonsterSystem.Monster_HP == true)
                {
                    // In Monster_HP mode the bar uses a running remaining-hp counter instead of
                    // the record sum, so the already-scaled attack is subtracted from it directly.
                    MonsterSystem.TurtleShellTotalResHp -= attack;
                    MonsterSystem.OnRefreshBossHp(monster.monsterReference, MonsterSystem.TurtleShellTotalResHp, MonsterSystem.TurtleShellTotalHp);
                }
                else
                {
                    MonsterSystem.OnRefreshBossHp(monster.monsterReference, totalCurrentHp, MonsterSystem.TurtleShellTotalHp);
                }
            }
            // Checked after clamping, so a hit that brings hp to exactly 0 still advances daily
            // mission 2.
            if(monster.monsterReference.MonsterType == Define.MonsterType.SmallFungi && player.playerReference.PlayerType == Define.PlayerType.Player && currentHp <= 0)
            {
                PlayerSystem.SetDailyMission(2);
            }
            // Each hit starts its own flash coroutine.
            StartCoroutine(ChangeMeshColor());
        }
    }

    /// <summary>
    /// 设置技能攻击后的动画效果
    /// </summary>
    /// <param name="monster"></param>
    /// <param name="player"></param>
    /// <param name="attack"></param>
    private void MonsterSystem_EventSkillAttacked(BaseMonster monster, BasePlayer player, int attack, Define.BloodType bloodType)
    {
        // Same flow as the normal hit handler, but without knockback or the pre-damage shell
        // write, and with the smoke placed 3 units above the monster instead of at a hit point.
        if (monster == this)
        {
            this.player = player;
            if (player.playerReference.PlayerType == Define.PlayerType.Player)
            {
                int bloodAttack = attack;
                if (PlayerSystem.ArtifactTime > 0)
                {
                    if(MonsterSystem.Monster_HP == true)
                    {
                        bloodAttack = attack * 6;
                        if (monster.monsterReference.MonsterType == Define.MonsterType.SmallFungi)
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
                //显示飘取的血量
                BloodFactory.Instance.CreateBlood(blood, bloodAttack, bloodType);
                PlayerSystem.OnPullCamera();
            }

            //怪物的当前血量等于减去攻击后的血量
            currentHp -= attack;
            //当前血量如果小于0，则等于0
            if (currentHp <= 0)
            {
                currentHp = 0;
            }
            //创建受到攻击后的火焰预设件
            BleedFactory.Instance.CreateBleed(new Vector3(transform.position.x, transform.position.y + 3, transform.position.z));
            if (monsterReference.MonsterType == Define.MonsterType.Fungi)
            {
                turtleShellHp.CurrentHp = currentHp;
                // Same record sum as in the normal hit handler: full total, minus each record's
                // max, plus its current hp.
                int totalCurrentHp = MonsterSystem.TurtleShellTotalHp;
                for (int i = 0; i < MonsterSystem.TurtleShellHp.Count; i++)
                {
                    TurtleShellHp info = MonsterSystem.TurtleShellHp[i];
                    totalCurrentHp = totalCurrentHp - info.Hp + info.CurrentHp;
                }
                //刷新首领的血条
                if (MonsterSystem.Monster_HP == true)
                {
                    MonsterSystem.TurtleShellTotalResHp -= attack;
                    MonsterSystem.OnRefreshBossHp(monster.monsterReference, MonsterSystem.TurtleShellTotalResHp, MonsterSystem.TurtleShellTotalHp);
                }
                else
                {
                    MonsterSystem.OnRefreshBossHp(monster.monsterReference, totalCurrentHp, MonsterSystem.TurtleShellTotalHp);
                }
            }
            if (monster.monsterReference.MonsterType == Define.MonsterType.SmallFungi && player.playerReference.PlayerType == Define.PlayerType.Player && currentHp <= 0)
            {
                PlayerSystem.SetDailyMission(2);
            }
            StartCoroutine(ChangeMeshColor());
        }
    }

    /// <summary>
    /// 改变怪物的颜色
    /// </summary>
    /// <returns></returns>
    IEnumerator ChangeMeshColor()
    {
        // Clearing _MainTex shows the bare material for MonsterAttcdedColorTime seconds, and the
        // texture cached in Init is then put back. With overlapping hits, the earliest coroutine
        // to finish restores the texture first.
        skinnedMeshRenderer.materials[0].SetTexture("_MainTex", null);
        yield return new WaitForSeconds(Define.MonsterAttcdedColorTime);
        skinnedMeshRenderer.materials[0].SetTexture("_MainTex", texture);
    }

    protected override void OnAwake()
    {
        // Base setup runs before the Animator and clip events are read.
        base.OnAwake();
        
        //获得Animator控制器
        animator = GetComponent<Animator>();
        //第一次生成怪物，则初始化预设件的动画组件
        if (MonsterSystem.FungiAnimationClips == null || MonsterSystem.FungiAnimationClips.Length == 0)
        {
            // The clip array is kept on MonsterSystem so that only the first Fungi to wake adds
            // events. The clips are shared assets, and adding again would stack duplicate events
            // on them.
            MonsterSystem.FungiAnimationClips = animator.runtimeAnimatorController.animationClips; //获取所有动画组件
            //遍历所有动画组件
            foreach (AnimationClip clip in MonsterSystem.FungiAnimationClips)
            {
                //根据动画剪辑的名称Name找到对应动画，并添加事件
                switch (clip.name)
                {
                    //添加Stomp剪辑的StompAttru事件
                    case "Stomp":
                        // OnStomp fires at 60% of the Stomp clip; for a 2 s clip that is 1.2 s.
                        AddAnimationEvent(clip.name, "OnStomp", clip.length * 0.6f);
                        break;
                    case "Attack":
                        // OnAttack fires at 40% of the Attack clip (0.8 s of a 2 s clip) and
                        // applies damage; SkillEndToIdel fires at its last frame and returns to
                        // Idle.
                        AddAnimationEvent(clip.name, "OnAttack", clip.length * 0.4f);
                        AddAnimationEvent(clip.name, "SkillEndToIdel", clip.length);
                        break;
                };
            }
        }
        //获取怪物的网格渲染器
        skinnedMeshRenderer = transform.Find("Fungi").GetComponent<SkinnedMeshRenderer>();
    }

    /// <summary>
    /// 添加动画事件
    /// </summary>
    /// <param name="clipName">动画事件添加到的动画片段名称</param>
    /// <param name="eventFunctionName">动画事件附加到的方法名称</param>
    /// <param name="time">动画事件在动画所在时间点</param>
    private void AddAnimationEvent(string clipName, string eventFunctionName, float time)
    {
        // Linear search by name; only the first clip with a matching name receives the event.
        for (int i = 0; i < MonsterSystem.FungiAnimationClips.Length; i++)
        {
            if (MonsterSystem.FungiAnimationClips[i].name == clipName)
            {
                AnimationEvent animationEvent = new AnimationEvent();
                animationEvent.functionName = eventFunctionName;
                animationEvent.time = time;
                MonsterSystem.FungiAnimationClips[i].AddEvent(animationEvent);
                break;
            }
        }
        // Rebinds the animator after each added event so it uses the changed clips; the first
        // Fungi calls this once per event it adds.
        animator.Rebind();
    }

    protected override void OnRegEvent()
    {
        // Both broadcasts are subscribed here and removed in OnUnregEvent, so the handlers are
        // kept as named methods that can be unsubscribed.
        MonsterSystem.EventAttacked += MonsterSystem_EventAttacked;
        MonsterSystem.EventSkillAttacked += MonsterSystem_EventSkillAttacked;
    }

    protected override void OnUnregEvent()
    {
        MonsterSystem.EventAttacked -= MonsterSystem_EventAttacked;
        MonsterSystem.EventSkillAttacked -= MonsterSystem_EventSkillAttacked;
    }

    /// <summary>
    /// 怪物初始化
    /// </summary>
    /// <param name="reference">怪物参考数据</param>
    /// <param name="monsterReference">怪物配置表中的几个怪物数据</param>
    /// <param name="position">位置</param>
    public void Init(MonsterReference reference, TurtleShellHp turtleShellHp, int splitTime, Vector3 position, int index = 0)
    {
        //怪物参考数据
        monsterReference = reference;
        // Called both for fresh spawns (splitTime 0) and for split children, which pass the
        // parent's position and a child index.
        this.turtleShellHp = turtleShellHp;
        this.splitTime = splitTime;
        switch (monsterReference.MonsterType)
        {
            case Define.MonsterType.SmallFungi:
                // The texture is loaded from Resources only when this instance has none yet.
                if (texture == null)
                {
                    texture = Resources.Load<Texture>("Models/Fungi/Textures/SmallFungi");
                }
                for (int i = 0; i < skinnedMeshRenderer.materials.Length; i++)
                {
                    Material mat = skinnedMeshRenderer.materials[i];
                    Global.SetMaterialRenderingMode(mat, Define.RenderingMode.Opaque);
                    // Transparent leaves a SmallFungi faded in Fade mode. This resets it to opaque
                    // with full alpha before it is reused.
                    mat.color = new Color(mat.color.r, mat.color.g, mat.color.b, 1);
                }
                break;
            case Define.MonsterType.Fungi:
                // Scale shrinks per generation: 3, 2 and 1 for splitTime 0, 1 and 2.
                transform.localScale = Vector3.one * (3 - splitTime);
                if (texture == null)
                {
                    texture = Resources.Load<Texture>("Models/Fungi/Textures/Fungi");
                }
                break;
        }
        // Only the first material gets the texture, and it is the same material ChangeMeshColor
        // toggles.
        skinnedMeshRenderer.materials[0].SetTexture("_MainTex", texture);
        // The player config can override max hp for all normal monsters. The skill list is chosen
        // by hp percent, which is always 100 at spawn.
        if (PlayerSystem.IsPlayerConfig && PlayerSystem.IsNormalMonsterHpConfig && PlayerSystem.NormalMonsterHpConfig > 0)
        {
            currentHp = PlayerSystem.NormalMonsterHpConfig;
            hp = PlayerSystem.NormalMonsterHpConfig;
            monsterSkillList = GlobalConfig.GetMonsterSkillListByID(reference.ID, (float)currentHp / hp * 100);
        }
        else
        {
            currentHp = reference.Hp;
            hp = reference.Hp;
            monsterSkillList = GlobalConfig.GetMonsterSkillListByID(reference.ID, (float)currentHp / hp * 100);
        }
        //默认怪物ID + 模型的名称
        gameObject.name = reference.Model + reference.ID;
        // The first skill in the list seeds skillReference, so the list must not be empty.
        skillReference = GlobalConfig.GetSkillReference(monsterSkillList[0].SkillID);
        //初始化怪物状态为原地未移动
        monsterState = Define.MonsterState.Idle;

        //拆分的标志，小龟壳为子弹打中的位置为父怪物的位置，大龟壳为直接赋予传过来的位置即可（刷新到指定位置）
        if (splitTime > 0)
        {
            // A child starts on the parent's spot and is tweened 2 units sideways.
            transform.position = position;
            switch (index)
            {
                // Rotating (0,2) by 90° gives an offset of (-2,0) in x,z, and by 270° (case 1) an
                // offset of (+2,0). The two children therefore slide apart along world x with y
                // set to 0. Index values other than 0 and 1 leave the child where it is.
                case 0:
                    Vector2 p0 = new Vector2(position.x, position.z);
                    Vector2 d0 = new Vector2(0, 2);
                    float t0 = 90 * Mathf.Deg2Rad;
                    float disX0 = d0.x * Mathf.Cos(t0) - d0.y * Mathf.Sin(t0) + p0.x;
                    float disZ0 = d0.y * Mathf.Cos(t0) + d0.x * Mathf.Sin(t0) + p0.y;
                    transform.DOMove(new Vector3(disX0, 0, disZ0), Define.TurtleShellSplitTime);
                    break;
                case 1:
                    Vector2 p1 = new Vector2(position.x, position.z);
                    Vector2 d1 = new Vector2(0, 2);
                    float t1 = 270 * Mathf.Deg2Rad;
                    float disX1 = d1.x * Mathf.Cos(t1) - d1.y * Mathf.Sin(t1) + p1.x;
                    float disZ1 = d1.y * Mathf.Cos(t1) + d1.x * Mathf.Sin(t1) + p1.y;
                    transform.DOMove(new Vector3(disX1, 0, disZ1), Define.TurtleShellSplitTime);
                    break;
            }
            // Children stay inert until StartGame runs, 1.5 times the split tween duration later,
            // because FixedUpdate returns while isStartGame is false.
            Invoke("StartGame", Define.TurtleShellSplitTime * 1.5f);
        }
        else
        {
            //genre为5的时候，则使用表格配置的刷怪点
            if (PlayerSystem.WaveControl != 5)
            {
                //即使genre不为5，怪物没有被策划配置在表格中，因此使用刷新点
                Vector2 temp = GameManager.Instance._waveControlRange[Random.Range(0, GameManager.Instance._waveControlRange.Count)];
                // A random entry from the shared spawn-point list is used; its Vector2 y becomes
                // world z and the height is fixed at 0.
                transform.position = new Vector3(temp.x, 0, temp.y);
            }
            else
            {
                //genre为5，则表示波数控制器配好了怪物，怪物需要使用配置的位置
                transform.position = new Vector3(reference.X, 0, reference.Z);
            }
            // Fresh spawns act from the next step, with no delay.
            isStartGame = true;
        }

        // 创建刷怪点预设件
        RefreshMonsterFactory.Instance.CreateRefreshMonster(transform.position);

        // Reset so that a pooled instance reused by Init can die, and be restored, again.
        isPlayedDead = false;
        Restore = false;
    }

    /// <summary>
    /// 是否开始游戏
    /// </summary>
    private void StartGame()
    {
        // Invoked by name from Init so that split children start after their separation tween.
        isStartGame = true;
    }

    /// <summary>
    /// Marks a turn made only to face the player after a strike or stomp. When that turn finishes
    /// the monster goes Idle instead of starting a skill.
    /// </summary>
    private bool isRotationRotate = false;



    /// <summary>
    /// Inside FixedUpdate, Time.deltaTime returns the fixed step. The order matters: start gate,
    /// knockback, death, skill choice, then movement and attack; knockback and death both return
    /// early.
    /// </summary>
    public void FixedUpdate()
    {
        //如果没有开始游戏，则不执行
        if (!isStartGame)
        {
            return;
        }

        //游戏时间+帧间隔
        time += Time.deltaTime;

        //固定X、Z轴，使得旋转不会改变
        transform.localEulerAngles = new Vector3(0, transform.localEulerAngles.y, 0);

        // A hit from the local player on a SmallFungi knocks it back twice the attacker's forward
        // vector in x and z. The return skips skills and movement for this step.
        if (player != null && player.playerReference.PlayerType == Define.PlayerType.Player && monsterReference.MonsterType == Define.MonsterType.SmallFungi && isAttacked == true)
        {
            // Example: attacker forward (0,0,1) becomes (0,0,2), so the monster tweens 2 units
            // along z over MonsterRepelTime. The y of the direction is ignored.
            isAttacked = false;
            SetAnimatorState(Define.MonsterState.Idle);
            direction = direction * 2;

            Vector3 desPostion = new Vector3(transform.position.x + direction.x, transform.position.y, transform.position.z + direction.z);
            transform.DOMove(desPostion, Define.MonsterRepelTime);
            return;
        }

        // While hp is 0 this branch runs every step. The isPlayedDead guard makes its body run
        // once, and the return stops all skill logic for a dead monster.
        if (currentHp <= 0)              //Monster's Death
        {
            if (!isPlayedDead)
            {
                isPlayedDead = true;
                // Stops a pending strike charge and returns the shell telegraph, if one exists, so
                // neither outlives the monster.
                CancelInvoke("SetStrikeEffect");
                if(turtleShellStrike != null)
                {
                    turtleShellStrike.CheckRestore();
                }
                // When this is the last monster in the list, its position is saved as
                // BossDeadPosition before removal.
                if (MonsterSystem.Monsters.Count == 1)
                {
                    MonsterSystem.BossDeadPosition = transform.position;
                }

                // Removed from the live list before any children are added to it.
                MonsterSystem.Monsters.Remove(this);

                switch (monsterReference.MonsterType)
                {

                    case Define.MonsterType.SmallFungi:
                        if (monsterState != Define.MonsterState.Death)
                            SetAnimator(Define.MonsterState.Death);
                        // After death the fade starts at 0.5 s and the sinking move at 1 s, both
                        // scheduled by name.
                        Invoke("Disappear", 1f);
                        Invoke("Transparent", 0.5f);
                        break;
                    case Define.MonsterType.Fungi:
                        // Generations 0 and 1 each split into two, so one Fungi becomes 2 and then
                        // 4 bodies; only generation 2 plays a death animation.
                        switch (splitTime)
                        {
                            case 0:
                                // The counter is raised on this instance before it is passed on,
                                // so the children receive the next generation number.
                                splitTime++;
                                // The reference is fetched again from config by ID. In Monster_HP
                                // mode its Hp is replaced with TurtleShellOneHp.
                                MonsterReference reference = GlobalConfig.GetMonsterReferenceByMonsterID(monsterReference.ID);
                                if(MonsterSystem.Monster_HP == true)
                                {
                                    reference.Hp = MonsterSystem.TurtleShellOneHp;
                                }
                                for (int i = 0; i < 2; i++)
                                {
                                    // Each child gets a new record appended to the shared list.
                                    // The parent's record stays in the list at full max and 0
                                    // current, so the boss-bar sum still counts it as fully
                                    // damaged.
                                    TurtleShellHp info = new TurtleShellHp();
                                    info.CurrentHp = reference.Hp;
                                    info.Hp = reference.Hp;
                                    MonsterSystem.TurtleShellHp.Add(info);
                                    Fungi monster = FungiFactory.Instance.CreateFungi(reference, info, splitTime, transform.position, i);
                                    // Children copy the parent's yaw, so they keep its facing.
                                    monster.transform.localEulerAngles = transform.localEulerAngles;
                                    MonsterSystem.Monsters.Add(monster);
                                }
                                // The parent goes straight back to the pool with no death
                                // animation; the children replace it.
                                Restore = true;
                                break;
                            case 1:
                                splitTime++;
                                MonsterReference reference1 = GlobalConfig.GetMonsterReferenceByMonsterID(monsterReference.ID);
                                if(MonsterSystem.Monster_HP == true)
                                {
                                    reference1.Hp = MonsterSystem.TurtleShellOneHp;
                                }
                                for (int i = 0; i < 2; i++)
                                {
                                    TurtleShellHp info = new TurtleShellHp();
                                    info.CurrentHp = reference1.Hp;
                                    info.Hp = reference1.Hp;
                                    MonsterSystem.TurtleShellHp.Add(info);
                                    Fungi monster = FungiFactory.Instance.CreateFungi(reference1, info, splitTime, transform.position, i);
                                    monster.transform.localEulerAngles = transform.localEulerAngles;
                                    MonsterSystem.Monsters.Add(monster);
                                }
                                Restore = true;
                                break;
                            case 2:
                                if (monsterState != Define.MonsterState.Death)
                                    SetAnimator(Define.MonsterState.Death);
                                switch (monsterReference.MonsterType)
                                {
                                    case Define.MonsterType.SmallFungi:
                                        Invoke("Disappear", 1f);
                                        Invoke("Transparent", 0.5f);
                                        break;
                                    case Define.MonsterType.Fungi:
                                        AudioManager.GetInstance().SoundPlay("TrutleShellDeath");
                                        break;
                                }
                                
                                break;
                        }
                        break;
                }
            }
            return;
        }

        //技能
        /*---------------------- - Monster Skill---------------------------*/
        if (time >= skillReference.SkillTimeCycle)
        {
            // Once the timer reaches the skill's cycle, clearing isRandomSkill allows a new pick
            // in this same step.
            isRandomSkill = false;
            time = 0;
        }
        if (isRotateToTargetDirection)
        {
            PlayRotateToTargetDirection();
        }

        //到达间隔时间后，随机释放技能
        if (isRandomSkill == false && currentHp > 0)
        {
            // The skill list is queried again by current hp percent, for example 40 of 100 hp
            // gives 40, and one skill is picked uniformly at random.
            isRandomSkill = true;
            isCanCountdown = false;
            time = 0;
            monsterSkillList = GlobalConfig.GetMonsterSkillListByID(monsterReference.ID, ((float)currentHp / hp) * 100);
            int index = Random.Range(0, monsterSkillList.Count);
            monsterSkillReference = monsterSkillList[index];
            skillReference = GlobalConfig.GetSkillReference(monsterSkillReference.SkillID);
            bool isCastSkill = true;
            // Stomp is cast only when the nearest player is within the skill radius plus the
            // capsule radius scaled by x. With radius 3, capsule 0.5 and scale 2, that limit is 4.
            targetPlayer = null;
            if (skillReference.SkillType == Define.SkillType.Stomp)
            {
                targetPlayer = PlayerSystem.GetMinRangePlayer(transform.position);
                //如果根据角色的直径判断角色距离怪物攻击技能的半径很近，则停止怪物技能的释放
                if (Vector3.Distance(targetPlayer.transform.position, transform.position) > skillReference.Radius + GetComponent<CapsuleCollider>().radius * transform.localScale.x)
                {
                    isCastSkill = false;
                }
            }
            if (!isCastSkill)
            {
                // A skipped stomp leaves isRandomSkill set, so no new pick is made until the timer
                // reaches the cycle again, and movement is skipped for this step.
                return;
            }
            switch (skillReference.SkillType)
            {
                // Attack turns toward a random living player; when the turn ends,
                // PlayRotateToTargetDirection sets isAttack and AttackPlayer closes the distance.
                case Define.SkillType.Attack:
                    //从全部角色中获取目标角色（随机获取存活的角色）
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
                case Define.SkillType.Stomp:
                    // Stomp needs no turn. The Stomp clip's event at 60% calls OnStomp, which
                    // deals the damage.
                    isCanCountdown = true;
                    //显示范围红色圈
                    StompRedCircleFactory.Instance.CreateStompRedCircle(transform.position, skillReference.Radius * 2);
                    AudioManager.GetInstance().SoundPlay("DinosaurRoar");
                    SetAnimator(Define.MonsterState.Stomp);
                    break;
                case Define.SkillType.Strike:
                    //技能类型为Strike的时候，从范围内随机的角色中选择一个角色
                    targetPlayer = PlayerSystem.GetWithinRangeRandomPlayer(transform.position, (float)skillReference.Range);
                    if (targetPlayer != null)
                    {
                        targetPosition = targetPlayer.transform.position;
                        isRotateToTargetDirection = true;
                        //释放技能前清空角色的被攻击数据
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

        //怪物是否移动
        if (isWalk)
        {
            PlayWalk();
        }

        //怪物是否移动(推撞)
        if (isPursueTarget)
        {
            PlayPursueTarget();
        }

        //怪物是否攻击
        if (isStrike)
        {
            //表示只执行一次
            if (!isPlayStrikeEffect)   
            {
                // One-time telegraph setup. count is Range / 0.05; with Range 3 that is 60, and
                // (60+1)/2 uses integer division, giving 30 × 0.05 = 1.5. Rotating (0,1.5) by 360
                // - yaw puts the centre 1.5 units along the monster's facing. The distance is
                // therefore 1.5 and scaleY is 7.5 / 1.5 = 5.
                isPlayStrikeEffect = true;
                isStrikeRestore = false;
                strikeIndex = 0;
                strike = null;
                int count = (int)(skillReference.Range / 0.05f);
                Vector2 p = new Vector2(transform.position.x, transform.position.z);
                Vector2 d = new Vector2(0, (count + 1) / 2 * 0.05f);
                float t = (360 - transform.localEulerAngles.y) * Mathf.Deg2Rad;
                float disX = d.x * Mathf.Cos(t) - d.y * Mathf.Sin(t) + p.x;
                float disZ = d.y * Mathf.Cos(t) + d.x * Mathf.Sin(t) + p.y;
                float distance = Vector3.Distance(new Vector3(disX, 0, disZ), transform.position);
                float scaleY = 7.5f / distance;
                turtleShellStrike = TurtleShellStrikeFactory.Instance.CreateTurtleShellStrike(new Vector3(
                    disX, 0.04f, disZ), transform.localEulerAngles.y, scaleY);

                count = (int)(skillReference.Range / 0.05f);
                p = new Vector2(transform.position.x, transform.position.z);
                d = new Vector2(0, (count + 1) / 2 * 0.05f);
                t = (360 - transform.localEulerAngles.y) * Mathf.Deg2Rad;
                disX = d.x * Mathf.Cos(t) - d.y * Mathf.Sin(t) + p.x;
                disZ = d.y * Mathf.Cos(t) + d.x * Mathf.Sin(t) + p.y;
                distance = Vector3.Distance(new Vector3(disX, 0, disZ), transform.position);
                scaleY = 7.5f / distance;
                // The rectangle gets the same centre, yaw and scale as the shell telegraph.
                rectangle = RectangleFactory.Instance.CreateRectangle(new Vector3(
                    disX, 0.04f, disZ), transform.localEulerAngles.y, scaleY);
                // SetStrikeEffect then repeats every StrikeEffectIntervalTime, starting now. After
                // count calls it sets the dash destination and isPlayStrike.
                InvokeRepeating("SetStrikeEffect", 0, Define.StrikeEffectIntervalTime);
            }
            if (isPlayStrike)
            {
                PlayStrike();
            }
        }

        //怪物是否攻击玩家（近战）
        if (isAttack)
        {
            AttackPlayer();
        }
    }

    private void PlayRotateToTargetDirection()
    {
        // Turns at 150 degrees per second, so a 90° turn takes about 0.6 s.
        Quaternion targetRotation = Quaternion.LookRotation(targetPosition - transform.position, Vector3.up);
        transform.rotation = Quaternion.RotateTowards(transform.rotation, targetRotation, Time.deltaTime * 150);
        //怪物的旋转值和目标需要的旋转值相等，则确定它为正前方
        if (targetRotation.eulerAngles == transform.rotation.eulerAngles)
        {
            isRotateToTargetDirection = false;
            if (isRotationRotate)
            {
                isRotationRotate = false;
                SetAnimatorState(Define.MonsterState.Idle);
            }
            else
            {
                // The skill proper begins here, so the timer restarts and countdown is enabled.
                isCanCountdown = true;
                time = 0;
                //切换不同的执行动画
                switch (skillReference.SkillType)
                {
                    case Define.SkillType.PursueTarget:
                        isPursueTarget = true;
                        SetAnimator(Define.MonsterState.PursueTarget);
                        break;
                    case Define.SkillType.Stomp:
                    case Define.SkillType.SummonMeteorites:
                        break;
                    case Define.SkillType.Strike://特殊的蘑菇，idle下面的蘑菇都属于这个技能，闪动型
                        // Setting isStrike makes the next FixedUpdate build the telegraphs and
                        // start the charge.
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

    private void PlayWalk()
    {
        // Walks until within the skill's Radius of the target, then idles and enables countdown.
        if (Vector3.Distance(targetPosition, transform.position) > skillReference.Radius)
        {
            if (monsterState != Define.MonsterState.Walk)
            {
                SetAnimator(Define.MonsterState.Walk);
            }
            transform.LookAt(targetPosition);
            //计算目标和怪物之间的距离，设置怪物的上下也角度
            float xRotation = Mathf.Min(1, Vector3.Distance(transform.position, targetPosition) / 10) * 45;
            //怪物调整旋转一定角度
            transform.rotation = transform.rotation * Quaternion.Euler(Mathf.Clamp(-xRotation, 0, 0), 0, 0);
            float distance = Vector3.Distance(transform.position, targetPosition);
            // The step is SpeedPercent / 1000 × Speed × deltaTime, capped at the remaining
            // distance so the monster never passes the target. With 1000, 5 and 0.02 that is 0.1
            // units.
            transform.Translate(Vector3.forward * Mathf.Min(skillReference.SpeedPercent / 1000 * monsterReference.Speed * Time.deltaTime, distance));
        }
        else
        {
            SetAnimator(Define.MonsterState.Idle);
            isWalk = false;
            isCanCountdown = true;
        }
    }

    private void PlayPursueTarget()
    {
        // Same approach as PlayWalk but for the PursueTarget state; SetAnimatorState fires no
        // trigger for that state, so only monsterState changes.
        if (Vector3.Distance(targetPosition, transform.position) > skillReference.Radius)
        {
            if (monsterState != Define.MonsterState.PursueTarget)
            {
                SetAnimator(Define.MonsterState.PursueTarget);
            }
            transform.LookAt(targetPosition);
            //计算目标和怪物之间的距离，设置怪物的上下也角度
            float xRotation = Mathf.Min(1, Vector3.Distance(transform.position, targetPosition) / 10) * 45;
            //怪物调整旋转一定角度
            transform.rotation = transform.rotation * Quaternion.Euler(Mathf.Clamp(-xRotation, 0, 0), 0, 0);

            //计算目标和怪物之间的距离，如果怪物走向目标的距离大于自身速度的距离，传的是怪物行走的距离，说明要走到目标位置一定要修正
            float distance = Vector3.Distance(transform.position, targetPosition);
            transform.Translate(Vector3.forward * Mathf.Min(skillReference.SpeedPercent / 1000 * monsterReference.Speed * Time.deltaTime, distance));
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
        // The dash runs until the monster is within 0.05 of the destination set by
        // SetStrikeEffect.
        if (Vector3.Distance(targetPosition, transform.position) >= 0.05f)
        {
            if (monsterState != Define.MonsterState.Strike)
            {
                SetAnimator(Define.MonsterState.Strike);
            }
            transform.LookAt(targetPosition);
            //计算目标和怪物之间的距离，设置怪物的上下也角度
            float xRotation = Mathf.Min(1, Vector3.Distance(transform.position, targetPosition) / 10) * 45;
            //怪物调整旋转一定角度
            transform.rotation = transform.rotation * Quaternion.Euler(Mathf.Clamp(-xRotation, 0, 0), 0, 0);
            //计算目标和怪物之间的距离，如果怪物走向目标的距离大于自身速度的距离，传的是怪物行走的距离，说明要走到目标位置一定要修正
            float distance = Vector3.Distance(transform.position, targetPosition);
            transform.Translate(Vector3.forward * Mathf.Min(skillReference.SpeedPercent / 1000 * monsterReference.Speed * Time.deltaTime, distance));
            // On the first dash step, both telegraphs are handed back to their pools once.
            if (!isStrikeRestore)
            {
                isStrikeRestore = true;
                rectangle.CheckRestore();
                if(turtleShellStrike != null)
                {
                    turtleShellStrike.CheckRestore();
                }
            }

            // Players within Radius are checked on every dash step.
            CheckPlayersStriked();
        }
        else
        {
            // At the end of the dash all strike flags are cleared, the skill timer restarts, and
            // the monster turns back toward the player.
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
    private void ToIsRotateToTargetDirection()
    {
        // Faces the local Player.Instance. isRotationRotate makes the finished turn end in Idle;
        // this runs after strikes and stomps.
        SetAnimatorState(Define.MonsterState.Walk);
        targetPosition = Player.Instance.transform.position;
        isRotateToTargetDirection = true;
        isRotationRotate = true;
    }

    private void AttackPlayer()
    {
        // Melee closes to the skill's Range, not its Radius, before attacking.
        if (Vector3.Distance(targetPosition, transform.position) >= skillReference.Range)
        {
            if (monsterState != Define.MonsterState.Walk)
            {
                SetAnimator(Define.MonsterState.Walk);
            }
            transform.LookAt(targetPosition);
            //计算目标和怪物之间的距离，设置怪物的上下也角度
            float xRotation = Mathf.Min(1, Vector3.Distance(transform.position, targetPosition) / 10) * 45;
            //怪物调整旋转一定角度
            transform.rotation = transform.rotation * Quaternion.Euler(Mathf.Clamp(-xRotation, 0, 0), 0, 0);
            //计算目标和怪物之间的距离，如果怪物走向目标的距离大于自身速度的距离，传的是怪物行走的距离，说明要走到目标位置一定要修正
            float distance = Vector3.Distance(transform.position, targetPosition);
            transform.Translate(Vector3.forward * Mathf.Min(skillReference.SpeedPercent / 1000 * monsterReference.Speed * Time.deltaTime, distance));
        }
        else
        {
            // If the target is dead or gone, isAttack stays set and the monster keeps idling here
            // until a new skill is picked.
            if (targetPlayer != null && targetPlayer.currentHp > 0)
            {
                // The Attack clip's events then deal damage at 40% and return to Idle at the end.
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
    /// 检查谁收到怪物的攻击
    /// </summary>
    private void CheckPlayersStriked()
    {
        for (int i = 0; i < PlayerSystem.Players.Count; i++)
        {
            BasePlayer player = PlayerSystem.Players[i];
            //如果玩家和目标位置的距离小于技能半径，则应该检测到该玩家，只检测范围内的玩家
            if (Vector3.Distance(transform.position, player.transform.position) <= skillReference.Radius)
            {
                // Damage is Attack × AttackPercent / 1000, truncated; for example 200 × 1500 /
                // 1000 = 300.
                int attack = (int)(monsterReference.Attack * (skillReference.AttackPercent / 1000f));
                PlayerSystem.OnPlayerStriked(PlayerSystem.Players[i], skillReference, attack);
            }
        }
    }

    private void InitPlayerStriked()
    {
        for (int i = 0; i < PlayerSystem.Players.Count; i++)
        {
            // Resets each player's strike record before a new strike.
            PlayerSystem.OnInitPlayerStriked(PlayerSystem.Players[i]);
        }
    }

    /// <summary>
    /// 设置突刺技能的起止点
    /// </summary>
    private void SetStrikeEffect()
    {
        // The counter is reset to 0 in FixedUpdate. With Range 3 there are 60 ticks, so the dash
        // starts on the 60th call, about 60 intervals after the telegraph appears.
        int count = (int)(skillReference.Range / 0.05f);
        strikeIndex++;
        if (strikeIndex >= count)
        {
            isPlayStrike = true;
            Vector2 p = new Vector2(transform.position.x, transform.position.z);
            // The destination is (strikeIndex + 1) × 0.05 ahead along the facing; with 60 ticks
            // that is 3.05 units.
            Vector2 d = new Vector2(0, (strikeIndex + 1) * 0.05f);
            float t = (360 - transform.localEulerAngles.y) * Mathf.Deg2Rad;
            float disX = d.x * Mathf.Cos(t) - d.y * Mathf.Sin(t) + p.x;
            float disZ = d.y * Mathf.Cos(t) + d.x * Mathf.Sin(t) + p.y;
            targetPosition = new Vector3(disX, 0, disZ);
            // A SmallFungi uses the Attack trigger for its dash and a Fungi the Strike trigger.
            switch (monsterReference.MonsterType)
            {
                case Define.MonsterType.SmallFungi:
                    SetAnimator(Define.MonsterState.Attack);
                    break;
                case Define.MonsterType.Fungi:
                    SetAnimator(Define.MonsterState.Strike);
                    break;
            }
           
            CancelInvoke("SetStrikeEffect");

            // Turns toward the new destination while PlayStrike moves the monster.
            isRotateToTargetDirection = true;
        }
    }

    /// <summary>
    /// 怪物SmallFungi消失的方法
    /// </summary>
    private void Disappear()
    {
        // The SmallFungi sinks below ground over 1 s and is marked for restore only when the move
        // completes. The fade starts at 0.5 s, so both end together.
        transform.DOMove(new Vector3(transform.position.x, -2.5f, transform.position.z), 1f).OnComplete(()=>
        {
            // The pool may take the object only after the sink tween has finished.
            Restore = true;
        });
    }

    /// <summary>
    /// 怪物SmallFungi则是透明度动画
    /// </summary>
    private void Transparent()
    {
        for (int i = 0; i < skinnedMeshRenderer.materials.Length; i++)
        {
            Material mat = skinnedMeshRenderer.materials[i];
            // Switching to Fade lets the alpha change show; Init puts the materials back to
            // Opaque.
            Global.SetMaterialRenderingMode(mat, Define.RenderingMode.Fade);
            // Alpha tweens to 0 over 0.5 s while the RGB values are kept.
            mat.DOColor(new Color(mat.color.r, mat.color.g, mat.color.b, 0), 0.5f);
        }
    }
    /// <summary>
    /// 修改动画的参数名，以触发下面的具体动画
    /// </summary>
    /// <param name="monsterState"></param>
    private void SetAnimator(Define.MonsterState monsterState)
    {
        // Only this path records monsterState. Checks such as monsterState != Walk rely on it, so
        // states set through SetAnimatorState alone are not tracked.
        this.monsterState = monsterState;
        SetAnimatorState(monsterState);
    }

    /// <summary>
    /// 根据怪物状态触发对应的动画
    /// </summary>
    /// <param name="monsterState"></param>
    private void SetAnimatorState(Define.MonsterState monsterState)
    {
        // Clearing the other triggers first stops a stale one from firing after the new state;
        // IsDeath is not among those cleared.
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
            case Define.MonsterState.PursueTarget:
            // These states fire no trigger, so the animator stays in its current state.
            case Define.MonsterState.SummonMeteorites:
            case Define.MonsterState.ShootFireballs:
                break;
        }
    }

    private void ResetTrigger()
    {
        animator.ResetTrigger("IsWalk");
        animator.ResetTrigger("IsIdle");
        animator.ResetTrigger("IsAttack");
        animator.ResetTrigger("IsStrike");
        animator.ResetTrigger("IsStomp");
    }


    private void OnStomp()
    {
        // The effect is twice the radius in size; only the large Fungi shakes the camera.
        StompFactory.Instance.CreateStomp(transform.position, skillReference.Radius * 2);
        if (monsterReference.MonsterType == Define.MonsterType.Fungi)
        {
            PlayerSystem.OnShakeCamera();
        }
        // Hits players strictly inside the radius, at the monster's position when the event fires.
        AttackPlayers(transform.position);
        // After the stomp the monster turns back toward the local player, then idles.
        ToIsRotateToTargetDirection();
    }

    /// <summary>
    /// 众怪物一起攻击玩家的接口（Player角色）
    /// </summary>
    /// <param name="position"></param>
    private void AttackPlayers(Vector3 position)
    {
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
    /// 怪物攻击当前玩家方法
    /// </summary>
    private void OnAttack()
    {
        if (targetPlayer != null)
        {
            // The range is measured to the position saved when the skill was picked, while the
            // facing test uses the player's current position. Damage lands only if the player is
            // in front and within MonsterAttackAngle of the forward vector.
            float dis = Vector3.Distance(transform.position, targetPosition);
            Vector3 direction = targetPlayer.transform.position - transform.position;
            float score = Vector3.Dot(transform.forward, direction);
            float angle = Vector3.Angle(transform.forward, direction);
            if (dis <= skillReference.Range && score > 0 && angle <= Define.MonsterAttackAngle)
            {
                int attack = (int)(monsterReference.Attack * (skillReference.AttackPercent / 1000f));
                PlayerSystem.OnPlayerAttacked(targetPlayer, skillReference, attack);
            }
        }
    }
}
