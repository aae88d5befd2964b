/*
 * Runs one evil mage monster, in a small and a boss variant, from spawn to death. OnAwake attaches
 * animation events once to clips kept in MonsterSystem. Init sets HP, texture, spawn point and
 * first skill, and FixedUpdate, gated by isStartGame, picks a random skill each cycle from a list
 * chosen by HP percent. Ranged skills turn the mage first; then the clip's events spawn fireballs
 * or meteors at positions stored when the warning circles were laid, and impacts report back
 * through MonsterSystem events by slot index. Damage also arrives through MonsterSystem events
 * filtered by monster == this. Death removes the mage from MonsterSystem.Monsters and, for the
 * small variant, fades and sinks it before setting Restore.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ServerBase.Config;
using DG.Tweening;
using UnityEngine.Events;
using Com.ObjectPool.Pool;
using Newtonsoft.Json;

/// <summary>
/// 邪恶法师
/// </summary>
public class EvilMage : BaseMonster, IAutoRestoreChecker
{
    /// <summary>
    /// 蒙皮网格渲染器
    /// </summary>
    private List<SkinnedMeshRenderer> skinnedMeshRenderers = new List<SkinnedMeshRenderer>();

    /// <summary>
    /// 网格渲染器
    /// </summary>
    private List<MeshRenderer> meshRenderers = new List<MeshRenderer>();

    /// <summary>
    /// 自动还原
    /// </summary>
    public bool Restore { get; private set; }

    /// <summary>
    /// 是否被攻击
    /// </summary>
    private bool isAttacked;

    /// <summary>
    /// 方向
    /// </summary>
    private Vector3 direction;

    /// <summary>
    /// 动画
    /// </summary>
    /// <param name="clipName"></param>
    private void AddAnimationEvent(string clipName, string eventFunctionName, float time)
    {
        // Searches the clip array kept in MonsterSystem and adds the event only to the first clip
        // whose name matches; when no name matches nothing is added, but the animator is still
        // rebound.
        for (int i = 0; i < MonsterSystem.EvilMageAnimationClips.Length; i++)
        {
            if (MonsterSystem.EvilMageAnimationClips[i].name == clipName)
            {
                AnimationEvent animationEvent = new AnimationEvent();
                animationEvent.functionName = eventFunctionName;
                animationEvent.time = time;
                MonsterSystem.EvilMageAnimationClips[i].AddEvent(animationEvent);
                break;
            }
        }
        animator.Rebind();
    }

    /// <summary>
    /// 技能结束回到待机
    /// </summary>
    private void SkillEndToIdel()
    {
        // Called by the event at the end of the Attack clip; it fires the idle trigger through
        // SetAnimatorState, so the recorded monsterState keeps its earlier value.
        SetAnimatorState(Define.MonsterState.Idle);
    }

    protected override void OnAwake()
    {
        base.OnAwake();
        animator = GetComponent<Animator>();
        // The clip array lives in MonsterSystem, so only the first mage to wake finds it empty and
        // adds events; later instances skip the block, which keeps the clips from collecting a
        // second copy of each event that would call its method twice.
        if (MonsterSystem.EvilMageAnimationClips == null ||
            MonsterSystem.EvilMageAnimationClips.Length == 0)
        {
            MonsterSystem.EvilMageAnimationClips = animator.runtimeAnimatorController.animationClips;
            for (int i = 0; i < MonsterSystem.EvilMageAnimationClips.Length; i++)
            {
                AnimationClip animationClip = MonsterSystem.EvilMageAnimationClips[i];
                switch (animationClip.name)
                {
                    /// <summary>
                    /// 朝玩家方向发射火球
                    /// </summary>
                    case "ShootFireballs":
                        // The fireball event fires at half the clip length, e.g. at 1 s for a 2 s
                        // clip, and ToIsRotateToTargetDirection follows at the clip's end.
                        fireballsRedCircleTime = animationClip.length * 0.5f;
                        AddAnimationEvent(animationClip.name, "OnShootFireballs", fireballsRedCircleTime);
                        AddAnimationEvent(animationClip.name, "ToIsRotateToTargetDirection", animationClip.length);
                        break;
                    /// <summary>
                    /// 范围内随机生成陨石
                    /// </summary>
                    case "SummonMeteorites":
                        // Same half-length split; this value is also the growth time given to each
                        // meteor circle in MonsterSystem_EventMeteoriteRedCircleExpand, so with a
                        // 3 s clip the circles take 1.5 s to grow and meteors drop at 1.5 s.
                        meteoritesRedCircleTime = animationClip.length * 0.5f;
                        AddAnimationEvent(animationClip.name, "OnSummonMeteorites", meteoritesRedCircleTime);
                        AddAnimationEvent(animationClip.name, "ToIsRotateToTargetDirection", animationClip.length);
                        break;
                    /// <summary>
                    /// 物理攻击
                    /// </summary>
                    case "Attack":
                        /// 伤害输出
                        AddAnimationEvent(animationClip.name, "OnAttack", animationClip.length * 0.6f);
                        // At the clip's end SkillEndToIdel returns the animator to idle; the
                        // damage event above sits at 60 percent, e.g. 1.2 s into a 2 s clip.
                        AddAnimationEvent(animationClip.name, "SkillEndToIdel", animationClip.length);
                        break;
                }
            }
        }
        // Only the skinned renderer of the child named EvilMage is collected; ChangeMeshColor,
        // Init and Transparent change materials only through these lists.
        SkinnedMeshRenderer skinnedMeshRenderer = transform.Find("EvilMage").GetComponent<SkinnedMeshRenderer>();
        skinnedMeshRenderers.Add(skinnedMeshRenderer);
    }

    /// <summary>
    /// These events are raised for every monster, so each handler compares its monster argument
    /// with this before acting.
    /// </summary>
    protected override void OnRegEvent()
    {
        MonsterSystem.EventMeteoriteRedCircleExpand += MonsterSystem_EventMeteoriteRedCircleExpand;
        MonsterSystem.EventAttackPlayer += MonsterSystem_EventAttackPlayer;
        MonsterSystem.EventAttacked += MonsterSystem_EventAttacked;
        MonsterSystem.EventSkillAttacked += MonsterSystem_EventSkillAttacked;
    }

    /// <summary>
    /// Mirrors OnRegEvent; the snowball event is handled apart, added in Init and removed in
    /// Disappear.
    /// </summary>
    protected override void OnUnregEvent()
    {
        MonsterSystem.EventMeteoriteRedCircleExpand -= MonsterSystem_EventMeteoriteRedCircleExpand;
        MonsterSystem.EventAttackPlayer -= MonsterSystem_EventAttackPlayer;
        MonsterSystem.EventAttacked -= MonsterSystem_EventAttacked;
        MonsterSystem.EventSkillAttacked -= MonsterSystem_EventSkillAttacked;
    }

    /// <summary>
    /// 攻击玩家
    /// </summary>
    /// <param name="position"></param>
    private void AttackPlayers(Vector3 position)
    {
        for (int i = 0; i < PlayerSystem.Players.Count; i++)
        {
            BasePlayer player = PlayerSystem.Players[i];
            // Distance is measured in 3D and must be strictly less than the skill radius, so a
            // player exactly on the edge takes no damage.
            if (Vector3.Distance(position, player.transform.position) < skillReference.Radius)
            {
                // AttackPercent is in thousandths: Attack 200 with AttackPercent 1500 gives
                // (int)(200 × 1.5) = 300, and the cast drops any fraction.
                int attack = (int)(monsterReference.Attack * (skillReference.AttackPercent / 1000f));
                PlayerSystem.OnPlayerAttacked(player, skillReference, attack);
            }
        }
    }

    /// <summary>
    /// 攻击玩家
    /// </summary>
    /// <param name="skillType"></param>
    /// <param name="index"></param>
    private void MonsterSystem_EventAttackPlayer(BaseMonster monster, int skillType, int index)
    {
        // Case 205 is the meteor impact and 209 the fireball impact, per their comments; index is
        // the slot the projectile was created with, matching the circle and position lists filled
        // together in FixedUpdate's meteor branch and in ShootFireballs.
        switch (skillType)
        {
            /// <summary>
            /// 陨石
            /// </summary>
            case 205:
                // The bound is checked against the circle list only; both lists are cleared and
                // filled in step, so the same index is valid in the position list, and an index
                // past the current count is ignored.
                if (monster == this && meteoriteRedCircles != null &&
                    index < meteoriteRedCircles.Count)
                {
                    meteoriteRedCircles[index].CheckRestore();
                    // Radius and attack percent come from skillReference as it stands when the
                    // impact arrives, which is the skill picked last.
                    AttackPlayers(meteoritesPosition[index]);
                }
                break;
            /// <summary>
            /// 火球
            /// </summary>
            case 209:
                if (monster == this && fireballRedCircles != null &&
                    index < fireballRedCircles.Count)
                {
                    fireballRedCircles[index].CheckRestore();
                    AttackPlayers(fireballsPosition[index]);
                }
                break;
        }
    }

    /// <summary>
    /// 射火球
    /// </summary>
    private void ShootFireballs()
    {
        // Called from FixedUpdate after the turn toward the player ends; clearing the flag makes
        // it run once per cast, and clearing both lists drops the slots of the previous cast.
        isShootFireballs = false;
        isCanCountdown = true;

        fireballsPosition.Clear();
        fireballRedCircles.Clear();

        float x = 0.0f;
        float z = 0.0f;

        for (int i = 0; i < skillReference.Count; i++)
        {
            // Only slots 0 to 2 set a position; with a Count above 3, x and z keep slot 2's
            // values, so later circles repeat that spot.
            switch (i)
            {
                case 0:
                    // Slot 0 is placed on the player's own ground position.
                    x = PlayerSystem.Player.transform.position.x;
                    z = PlayerSystem.Player.transform.position.z;
                    break;
                case 1:
                    // Slot 1 starts from an offset of 10 percent of the player's ground position
                    // pointing back toward the world origin, then rotates it by 360° minus the
                    // arcsine of (mage to a point at the mage's x and the player's z) over (mage
                    // to player).
                    Vector2 begin = new Vector2(PlayerSystem.Player.transform.position.x, PlayerSystem.Player.transform.position.z);
                    Vector2 beginInterval = -begin * 0.1f;
                    Vector3 virtualPosition = new Vector3(transform.position.x, 0, PlayerSystem.Player.transform.position.z);
                    float angle = (360.0f - Mathf.Asin(Vector3.Distance(transform.position, virtualPosition) / Vector3.Distance(transform.position, PlayerSystem.Player.transform.position)) * Mathf.Rad2Deg) * Mathf.Deg2Rad;
                    // A 2D rotation of the offset added back to the player. Example: mage at the
                    // origin, player at (10, 0, 0): the ratio is 0, the angle is 360° so cos is 1
                    // and sin about 0, and the offset (-1, 0) gives (9, 0).
                    x = beginInterval.x * Mathf.Cos(angle) - beginInterval.y * Mathf.Sin(angle) + begin.x;
                    z = beginInterval.y * Mathf.Cos(angle) + beginInterval.x * Mathf.Sin(angle) + begin.y;
                    break;
                case 2:
                    // Slot 2 uses the same rotation with a 20 percent offset; in the example above
                    // it lands at (8, 0).
                    Vector2 begin1 = new Vector2(PlayerSystem.Player.transform.position.x, PlayerSystem.Player.transform.position.z);
                    Vector2 beginInterval1 = -begin1 * 0.2f;
                    Vector3 virtualPosition1 = new Vector3(transform.position.x, 0, PlayerSystem.Player.transform.position.z);
                    float angle1 = (360.0f - Mathf.Asin(Vector3.Distance(transform.position, virtualPosition1) / Vector3.Distance(transform.position, PlayerSystem.Player.transform.position)) * Mathf.Rad2Deg) * Mathf.Deg2Rad;
                    x = beginInterval1.x * Mathf.Cos(angle1) - beginInterval1.y * Mathf.Sin(angle1) + begin1.x;
                    z = beginInterval1.y * Mathf.Cos(angle1) + beginInterval1.x * Mathf.Sin(angle1) + begin1.y;
                    break;
            }
            /// 火球位置
            Vector3 fireballPosition = new Vector3(x, 0, z);
            /// 范围
            float radius = skillReference.Radius * 2;
            /// 创建火球红圈
            FireballRedCircle fireballRedCircle = FireballRedCircleFactory.Instance.CreateFireballRedCircle(skillReference.IntervalTime, fireballPosition, radius);
            // Circle and position are added at the same index i that the impact event later looks
            // up; the circle is built with twice skillReference.Radius while AttackPlayers hits
            // within Radius itself.
            fireballRedCircles.Add(fireballRedCircle);
            fireballsPosition.Add(fireballPosition);
            // Raised once per circle right away, with its slot index.
            MonsterSystem.OnFireballRedCircleExpand(this, i);
        }
    }

    /// <summary>
    /// 受到伤害
    /// </summary>
    /// <param name="monster"></param>
    /// <param name="player"></param>
    /// <param name="attack"></param>
    /// <param name="position"></param>
    /// <param name="bloodType"></param>
    private void MonsterSystem_EventAttacked(BaseMonster monster, BasePlayer player, int attack, Vector3 position, Define.BloodType bloodType)
    {
        if (monster == this)
        {
            // Stores the attacker; FixedUpdate checks its PlayerType before applying knockback.
            this.player = player;
            // Only a small mage that is not yet dead is knocked back: the flags are read in the
            // next FixedUpdate, which pushes it along the attacker's facing.
            if (monster.monsterReference.MonsterType == Define.MonsterType.SmallEvilMage && !isPlayedDead)
            {
                isAttacked = true;
                direction = player.transform.forward;
                SetAnimator(Define.MonsterState.Idle);
            }
            // Damage from anything other than PlayerType.Player hits at face value, with no damage
            // number or camera pull.
            if (player.playerReference.PlayerType == Define.PlayerType.Player)
            {
                int bloodAttack = attack;
                // While ArtifactTime is positive the hit is boosted: with Monster_HP on, the shown
                // number is 6 times and the real damage 6 times on the small mage but 2 times on
                // the boss (attack 50 shows 300 and takes 100 from the boss); with it off both are
                // 10 times.
                if (PlayerSystem.ArtifactTime > 0)
                {
                    if (MonsterSystem.Monster_HP)
                    {
                        bloodAttack = attack * 6;
                        if (monster.monsterReference.MonsterType == Define.MonsterType.SmallEvilMage)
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
            // HP is clamped at 0; FixedUpdate sees the zero and runs the death sequence.
            currentHp -= attack;
            if (currentHp <= 0)
            {
                currentHp = 0;
            }
            BleedFactory.Instance.CreateBleed(position);
            // Only the boss variant updates the boss HP display.
            if (monster.monsterReference.MonsterType == Define.MonsterType.EvilMage)
            {
                MonsterSystem.OnRefreshBossHp(monster.monsterReference, currentHp, hp);
            }
            // Daily mission 2 is reported when a player's hit leaves a small mage at zero HP.
            if (monster.monsterReference.MonsterType == Define.MonsterType.SmallEvilMage && player.playerReference.PlayerType == Define.PlayerType.Player && currentHp <= 0)
            {
                PlayerSystem.SetDailyMission(2);
            }
            // Each hit starts its own flash coroutine; overlapping flashes all restore the same
            // texture.
            StartCoroutine(ChangeMeshColor());
        }
    }

    /// <summary>
    /// 受到技能伤害
    /// </summary>
    /// <param name="monster"></param>
    /// <param name="player"></param>
    /// <param name="attack"></param>
    /// <param name="bloodType"></param>
    private void MonsterSystem_EventSkillAttacked(BaseMonster monster, BasePlayer player, int attack, Define.BloodType bloodType)
    {
        // Same flow as MonsterSystem_EventAttacked but without knockback, so skill hits never move
        // the small mage.
        if (monster == this)
        {
            this.player = player;
            if (player.playerReference.PlayerType == Define.PlayerType.Player)
            {
                // The artifact multipliers match the plain hit: 6 or 2 with Monster_HP on, 10 with
                // it off.
                int bloodAttack = attack;
                if (PlayerSystem.ArtifactTime > 0)
                {
                    if (MonsterSystem.Monster_HP)
                    {
                        bloodAttack = attack * 6;
                        if (monster.monsterReference.MonsterType == Define.MonsterType.SmallEvilMage)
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
            // Skill hits carry no hit point, so the bleed effect is placed 3 units above the
            // mage's pivot.
            BleedFactory.Instance.CreateBleed(new Vector3(transform.position.x, transform.position.y + 3, transform.position.z));
            // monster equals this here, so checking this instance's own reference gives the same
            // result as the plain-hit handler.
            if (monsterReference.MonsterType == Define.MonsterType.EvilMage)
            {
                MonsterSystem.OnRefreshBossHp(monster.monsterReference, currentHp, hp);
            }
            if (monster.monsterReference.MonsterType == Define.MonsterType.SmallEvilMage && player.playerReference.PlayerType == Define.PlayerType.Player && currentHp <= 0)
            {
                PlayerSystem.SetDailyMission(2);
            }
            StartCoroutine(ChangeMeshColor());
        }
    }

    /// <summary>
    /// 射雪球
    /// </summary>
    /// <param name="monster"></param>
    private void MonsterSystem_EventSpitSnowball(BaseMonster monster)
    {
        // Raised for every monster, so only the matching mage starts the volley; the handler is
        // subscribed in Init rather than in OnRegEvent.
        if (monster == this)
        {
            isCanCountdown = true;
            StartCoroutine(SpitSnowball());
        }
    }

    /// <summary>
    /// 改变模型颜色
    /// </summary>
    /// <returns></returns>
    private IEnumerator ChangeMeshColor()
    {
        // Removes the main texture of each renderer's first material for MonsterAttcdedColorTime
        // seconds, then puts back the texture loaded in Init; Renderer.materials returns
        // per-renderer material instances, so other mages keep their look.
        for (int i = 0; i < skinnedMeshRenderers.Count; i++)
        {
            skinnedMeshRenderers[i].materials[0].SetTexture("_MainTex", null);
        }
        for (int i = 0; i < meshRenderers.Count; i++)
        {
            meshRenderers[i].materials[0].SetTexture("_MainTex", null);
        }
        yield return new WaitForSeconds(Define.MonsterAttcdedColorTime);
        for (int i = 0; i < skinnedMeshRenderers.Count; i++)
        {
            skinnedMeshRenderers[i].materials[0].SetTexture("_MainTex", texture);
        }
        for (int i = 0; i < meshRenderers.Count; i++)
        {
            meshRenderers[i].materials[0].SetTexture("_MainTex", texture);
        }
    }

    public void Init(MonsterReference reference)
    {
        // The snowball handler is added on every Init and removed only in Disappear, once the sink
        // tween ends.
        MonsterSystem.EventSpitSnowball += MonsterSystem_EventSpitSnowball;
        monsterReference = reference;
        // A positive NormalMonsterHpConfig, when both player config flags are set, replaces the
        // reference HP for both variants; current and max start equal, so the first skill list is
        // looked up at 100 percent.
        if (PlayerSystem.IsPlayerConfig &&
            PlayerSystem.IsNormalMonsterHpConfig &&
            PlayerSystem.NormalMonsterHpConfig > 0)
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
            case Define.MonsterType.SmallEvilMage:
                // The texture is loaded only while the field is empty, so a reused instance keeps
                // the one it already has; both variants use the same resource path.
                if (texture == null)
                {
                    texture = Resources.Load<Texture>("Models/OrcSk/Textures/SmallOrcSk");
                }
                break;
            case Define.MonsterType.EvilMage:
                if (texture == null)
                {
                    texture = Resources.Load<Texture>("Models/OrcSk/Textures/SmallOrcSk");
                }
                break;
        }
        // Applies the texture to the first material of each renderer, the same slot that
        // ChangeMeshColor clears and restores.
        for (int i = 0; i < skinnedMeshRenderers.Count; i++)
        {
            skinnedMeshRenderers[i].materials[0].SetTexture("_MainTex", texture);
        }
        for (int i = 0; i < meshRenderers.Count; i++)
        {
            meshRenderers[i].materials[0].SetTexture("_MainTex", texture);
        }
        // The small mage sets each material back to Opaque with alpha 1, undoing the Fade mode and
        // zero alpha that Transparent leaves at its death.
        switch (monsterReference.MonsterType)
        {
            case Define.MonsterType.SmallEvilMage:
                for (int i = 0; i < skinnedMeshRenderers.Count; i++)
                {
                    SkinnedMeshRenderer skinnedMeshRenderer = skinnedMeshRenderers[i];
                    for (int j = 0; j < skinnedMeshRenderer.materials.Length; j++)
                    {
                        Material material = skinnedMeshRenderer.materials[j];
                        Global.SetMaterialRenderingMode(material, Define.RenderingMode.Opaque);
                        material.color = new Color(material.color.r, material.color.g, material.color.b, 1);
                    }
                }
                for (int i = 0; i < meshRenderers.Count; i++)
                {
                    MeshRenderer meshRenderer = meshRenderers[i];
                    for (int j = 0; j < meshRenderer.materials.Length; j++)
                    {
                        Material material = meshRenderer.materials[j];
                        Global.SetMaterialRenderingMode(material, Define.RenderingMode.Opaque);
                        material.color = new Color(material.color.r, material.color.g, material.color.b, 1);
                    }
                }
                break;
        }
        // The skill list depends on HP percent: 800 of 1000 gives 80.
        monsterSkillList = GlobalConfig.GetMonsterSkillListByID(reference.ID, (currentHp / (float)hp) * 100);
        gameObject.name = reference.Model + reference.ID;
        // Outside wave 5 the mage spawns at a random point from GameManager's range list; in wave
        // 5 it uses its reference's X and Z. Both branches put it at height 0.
        if (PlayerSystem.WaveControl != 5)
        {
            Vector2 vector2 = GameManager.Instance._waveControlRange[Random.Range(0, GameManager.Instance._waveControlRange.Count)];
            transform.position = new Vector3(vector2.x, 0, vector2.y);
        }
        else
        {
            transform.position = new Vector3(reference.X, 0, reference.Z);
        }
        RefreshMonsterFactory.Instance.CreateRefreshMonster(transform.position);
        // skillReference must be set before FixedUpdate runs, because the cycle check reads its
        // SkillTimeCycle; the list needs at least one entry here.
        skillReference = GlobalConfig.GetSkillReference(monsterSkillList[0].SkillID);
        monsterState = Define.MonsterState.Idle;
        // Setting isStartGame opens FixedUpdate, and Restore stays false until the next Disappear
        // completes.
        isStartGame = true;
        isPlayedDead = false;
        isWalk = false;
        Restore = false;
    }

    public void FixedUpdate()
    {
        if (!isStartGame)
        {
            return;
        }
        // Time.deltaTime inside FixedUpdate reports the fixed step, so time grows by the physics
        // interval on each call.
        time += Time.deltaTime;
        // Zeroing the x and z angles each step keeps the mage upright after LookAt or LookRotation
        // aims it at a point of another height.
        transform.localEulerAngles = new Vector3(0, transform.localEulerAngles.y, 0);

        // A knockback pending from a player's plain hit takes over this step; death and skill
        // logic resume on the next step.
        if (player != null &&
            player.playerReference.PlayerType == Define.PlayerType.Player &&
            monsterReference.MonsterType == Define.MonsterType.SmallEvilMage && isAttacked)
        {
            isAttacked = false;
            SetAnimatorState(Define.MonsterState.Idle);
            // The attacker's forward is doubled and applied on x and z only, so a unit forward
            // vector pushes the mage 2 units over MonsterRepelTime; the field keeps the doubled
            // value until the next hit overwrites it.
            direction = direction * 2;
            Vector3 endValue = new Vector3(transform.position.x + direction.x, transform.position.y, transform.position.z + direction.z);
            transform.DOMove(endValue, Define.MonsterRepelTime);
        }
        else
        {
            if (currentHp <= 0)
            {
                // isPlayedDead makes the death sequence run once; later steps with zero HP do
                // nothing.
                if (!isPlayedDead)
                {
                    isPlayedDead = true;
                    if (monsterState != Define.MonsterState.Death)
                    {
                        SetAnimator(Define.MonsterState.Death);
                    }
                    // BossDeadPosition is recorded for either variant.
                    MonsterSystem.BossDeadPosition = transform.position;
                    MonsterSystem.Monsters.Remove(this);
                    // All of this monster's meteor warning circles are cleared.
                    for (int i = 0; i < meteoriteRedCircles.Count; i++)
                    {
                        meteoriteRedCircles[i].CheckRestore();
                    }
                    // The small mage starts fading at 0.5 s over 0.5 s, then sinks from 1.0 s for
                    // 1 s, and Restore turns true at about 2 s; the boss only plays the death
                    // sound, and only Disappear sets Restore.
                    switch (monsterReference.MonsterType)
                    {
                        case Define.MonsterType.SmallEvilMage:
                            Invoke("Disappear", 1.0f);
                            Invoke("Transparent", 0.5f);
                            break;
                        case Define.MonsterType.EvilMage:
                            AudioManager.GetInstance().SoundPlay("SnowmanDeath", false);
                            break;
                    }
                }
            }
            else
            {
                /// 技能cd结束
                if (time >= skillReference.SkillTimeCycle)
                {
                    // Once time reaches SkillTimeCycle, the next skill may be picked in this same
                    // step; a 4 s cycle rolls a new skill 4 s after time was last zeroed, which
                    // happens at each pick and when a skill's turn completes.
                    isRandomSkill = false;
                    time = 0;
                }
                /// 转向
                if (isRotateToTargetDirection)
                {
                    // The turn continues every step until the facing is reached;
                    // PlayRotateToTargetDirection then starts the chosen skill or, after a ranged
                    // clip, goes idle.
                    PlayRotateToTargetDirection();
                }
                if (!isRandomSkill && currentHp > 0)
                {
                    isRandomSkill = true;
                    isCanCountdown = false;
                    time = 0;
                    // The list is looked up again with the current HP percent, so a hurt mage may
                    // draw from a different list.
                    monsterSkillList = GlobalConfig.GetMonsterSkillListByID(monsterReference.ID, (currentHp / (float)hp) * 100);
                    /// 随机技能
                    int index = Random.Range(0, monsterSkillList.Count);
                    monsterSkillReference = monsterSkillList[index];
                    skillReference = GlobalConfig.GetSkillReference(monsterSkillReference.SkillID);
                    targetPlayer = null;
                    float x = 0.0f;
                    float z = 0.0f;
                    switch (skillReference.SkillType)
                    {
                        /// <summary>
                        /// 追击玩家
                        /// </summary>
                        case Define.SkillType.PursueTarget:
                            // Pursuit turns first; movement starts only when
                            // PlayRotateToTargetDirection reaches the facing and sets
                            // isPursueTarget. targetPosition is fixed here, and PlayPursueTarget
                            // stops within Radius of it.
                            targetPlayer = PlayerSystem.GetPlayer();
                            targetPosition = targetPlayer.transform.position;
                            isRotateToTargetDirection = true;
                            SetAnimatorState(Define.MonsterState.Walk);
                            break;
                        /// <summary>
                        /// 射雪球
                        /// </summary>
                        case Define.SkillType.SpitSnowball:
                            targetPlayer = PlayerSystem.Player;
                            // In range, the mage turns, the small mage also walks toward the
                            // player, and the volley starts now; out of range the mage idles, and
                            // time is set to MaxTime so the cycle check rerolls on the next step
                            // when MaxTime is at least the cycle.
                            if (Vector3.Distance(transform.position, PlayerSystem.Player.transform.position) < skillReference.Range)
                            {
                                targetPosition = targetPlayer.transform.position;
                                isRotateToTargetDirection = true;
                                isWalk = true;
                                SetAnimatorState(Define.MonsterState.Walk);
                                MonsterSystem.OnSpitSnowball(this);
                            }
                            else
                            {
                                isCanCountdown = true;
                                time = Define.MaxTime;
                                SetAnimatorState(Define.MonsterState.Idle);
                            }
                            break;
                        /// <summary>
                        /// 射火球
                        /// </summary>
                        case Define.SkillType.ShootFireballs:
                            targetPlayer = PlayerSystem.Player;
                            // In range, the mage only turns; the end of the turn sets
                            // isShootFireballs, and ShootFireballs lays the circles on the
                            // following step.
                            if (Vector3.Distance(transform.position, PlayerSystem.Player.transform.position) < skillReference.Range)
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
                        /// <summary>
                        /// 落下陨石
                        /// </summary>
                        case Define.SkillType.SummonMeteorites:
                            // Meteors need no turn: the circles are laid in this step, and the
                            // OnSummonMeteorites event halfway through the clip drops meteors on
                            // the stored positions.
                            isCanCountdown = true;
                            SetAnimator(Define.MonsterState.SummonMeteorites);
                            meteoritesPosition.Clear();
                            meteoriteRedCircles.Clear();

                            for (int i = 0; i < skillReference.Count; i++)
                            {
                                // The first meteor targets the player's ground position; the rest
                                // fall at random inside a square of side 2 × Range around the
                                // mage, e.g. with Range 6 and the mage at the origin, x and z fall
                                // between -6 and 6.
                                if (i == 0)
                                {
                                    x = PlayerSystem.Player.transform.position.x;
                                    z = PlayerSystem.Player.transform.position.z;
                                }
                                else
                                {
                                    x = Random.Range(transform.position.x - skillReference.Range, transform.position.x + skillReference.Range);
                                    z = Random.Range(transform.position.z - skillReference.Range, transform.position.z + skillReference.Range);
                                }

                                /// 陨石位置
                                Vector3 meteoritePosition = new Vector3(x, 0, z);
                                /// 范围
                                float radius = skillReference.Radius * 2;
                                /// 创建陨石红圈
                                MeteoriteRedCircle meteoriteRedCircle = MeteoriteRedCircleFactory.Instance.CreateMeteoriteRedCircle(skillReference.IntervalTime, meteoritePosition, radius);
                                // Circle and position share index i, which the impact and expand
                                // events use to find them.
                                meteoriteRedCircles.Add(meteoriteRedCircle);
                                meteoritesPosition.Add(meteoritePosition);
                                MonsterSystem.OnMeteoriteRedCircleExpand(this, i);
                            }
                            break;
                    }
                }
                // Only the small mage walks; for the boss the snowball branch just turns.
                if (isWalk && monsterReference.MonsterType == Define.MonsterType.SmallEvilMage)
                {
                    PlayWalk();
                }
                if (isPursueTarget)
                {
                    PlayPursueTarget();
                }
                if (isShootFireballs)
                {
                    ShootFireballs();
                }
            }
        }
    }

    /// <summary>
    /// 射火球
    /// </summary>
    private void OnShootFireballs()
    {
        // Runs from the animation event halfway through the ShootFireballs clip and uses the
        // positions stored by ShootFireballs.
        CreateFireballs();
    }

    /// <summary>
    /// 生成流星
    /// </summary>
    private void OnSummonMeteorites()
    {
        // Runs from the animation event halfway through the SummonMeteorites clip.
        CreateMeteorites();
    }

    /// <summary>
    /// 陨石红圈
    /// </summary>
    /// <param name="index"></param>
    private void MonsterSystem_EventMeteoriteRedCircleExpand(BaseMonster monster, int index)
    {
        // The bound is checked because the index may belong to a cast whose lists were since
        // cleared; the circle grows over meteoritesRedCircleTime, half the summon clip.
        if (monster == this && meteoriteRedCircles != null &&
            index < meteoriteRedCircles.Count)
        {
            meteoriteRedCircles[index].RedCircleExpand(meteoritesRedCircleTime);
        }
    }

    /// <summary>
    /// 生成火球
    /// </summary>
    private void CreateFireballs()
    {
        for (int i = 0; i < fireballsPosition.Count; i++)
        {
            Vector3 position = fireballsPosition[i];
            // Each fireball starts at the blood transform's position and flies to its stored
            // target; SpeedPercent is in thousandths, so 1500 gives 1.5, and i is the fireball's
            // slot in fireballsPosition and fireballRedCircles.
            FireballFactory.Instance.CreateFireball(blood.position, position, skillReference.SpeedPercent / 1000f, i, this);
        }
    }

    /// <summary>
    /// 生成流星
    /// </summary>
    private void CreateMeteorites()
    {
        for (int i = 0; i < meteoritesPosition.Count; i++)
        {
            Vector3 position = meteoritesPosition[i];
            // Each meteor starts 2 units along x and 4 units above its target, so a target at (5,
            // 0, 3) gives a start of (7, 4, 3).
            MeteoriteFactory.Instance.CreateMeteorite(new Vector3(position.x + 2, position.y + 4, position.z), position, i, this);
        }
    }

    /// <summary>
    /// 技能结束转向
    /// </summary>
    private void ToIsRotateToTargetDirection()
    {
        // Called by the event at the end of both ranged clips: it aims at Player.Instance and sets
        // isRotationRotate, so reaching that facing idles the mage instead of starting another
        // skill.
        SetAnimatorState(Define.MonsterState.Walk);
        targetPosition = Player.Instance.transform.position;
        isRotateToTargetDirection = true;
        isRotationRotate = true;
    }

    /// <summary>
    /// 是否转向
    /// </summary>
    private bool isRotationRotate;

    /// <summary>
    /// 转向
    /// </summary>
    private void PlayRotateToTargetDirection()
    {
        // The turn speed is 150 degrees per second; with a 0.02 s step that is 3 degrees, so a 90
        // degree turn takes 30 steps.
        Quaternion _rotation = Quaternion.LookRotation(targetPosition - transform.position, Vector3.up);
        transform.rotation = Quaternion.RotateTowards(transform.rotation, _rotation, Time.deltaTime * 150);
        // RotateTowards lands exactly on the target once the remaining angle is within one step,
        // so this equality, which for Vector3 allows a tiny tolerance, ends the turn.
        if (_rotation.eulerAngles == transform.rotation.eulerAngles)
        {
            isRotateToTargetDirection = false;
            if (isRotationRotate)
            {
                isRotationRotate = false;
                SetAnimatorState(Define.MonsterState.Idle);
            }
            else
            {
                // Starting the skill zeroes time, so the cycle counts from now.
                isCanCountdown = true;
                time = 0;
                switch (skillReference.SkillType)
                {
                    /// 追击
                    case Define.SkillType.PursueTarget:
                        isPursueTarget = true;
                        SetAnimator(Define.MonsterState.Walk);
                        break;
                    /// 攻击
                    case Define.SkillType.Attack:
                        isAttack = true;
                        SetAnimator(Define.MonsterState.Walk);
                        break;
                    /// <summary>
                    /// 射雪球
                    /// </summary>
                    case Define.SkillType.SpitSnowball:
                        // The snowball animation plays, and walking stops once the turn is done.
                        SetAnimator(Define.MonsterState.SpitSnowball);
                        isWalk = false;
                        break;
                    /// <summary>
                    /// 射火球
                    /// </summary>
                    case Define.SkillType.ShootFireballs:
                        // Because of this flag, FixedUpdate calls ShootFireballs on the next step.
                        isShootFireballs = true;
                        SetAnimator(Define.MonsterState.ShootFireballs);
                        break;
                }
            }
        }
    }

    /// <summary>
    /// 行走
    /// </summary>
    private void PlayWalk()
    {
        /// 行走
        if (Vector3.Distance(targetPosition, transform.position) > 0.5f)
        {
            // The trigger changes only on entering Walk, comparing against the state recorded by
            // SetAnimator.
            if (monsterState != Define.MonsterState.Walk)
	        {
                SetAnimator(Define.MonsterState.Walk);
	        }
            ///行走;
            transform.LookAt(targetPosition);
	        /// 如果距离目标越近 怪物的倾斜程度越小 以保证靠近时角色向上抬起 和目标位置同高度 看起来比较顺畅
	        float pAngle = Mathf.Min(1f, Vector3.Distance(transform.position, targetPosition) / 10f) * 45;
	        // Mathf.Clamp with both bounds at 0 always gives 0, so this multiplies by the identity
	        // and the heading from LookAt stands; pAngle, e.g. 22.5 at 5 units, does not change
	        // the result.
	        transform.rotation = transform.rotation * Quaternion.Euler(Mathf.Clamp(-pAngle, 0, 0), 0f, 0f);
	        float distance = Vector3.Distance(transform.position, targetPosition);
	        // The step is the smaller of speed × delta and the remaining distance, so the mage
	        // never passes the target; speed 3 with a 0.02 s step moves 0.06 units.
	        transform.Translate(Vector3.forward * Mathf.Min(monsterReference.Speed * Time.deltaTime, distance));
        }
        /// 到达
        else
        {
            // Within 0.5 units the walk ends, the mage idles, and isWalk is cleared so FixedUpdate
            // stops calling this.
            SetAnimator(Define.MonsterState.Idle);
            isWalk = false;
            isCanCountdown = true;
        }
    }

    /// <summary>
    /// 追击目标
    /// </summary>
    private void PlayPursueTarget()
    {
        /// 行走
        if (Vector3.Distance(targetPosition, transform.position) > skillReference.Radius)
        {
            // Pursuit stops at skillReference.Radius from targetPosition instead of PlayWalk's 0.5
            // units; the position was fixed when the skill was picked.
            if (monsterState != Define.MonsterState.Walk)
            {
                SetAnimator(Define.MonsterState.Walk);
            }
            ///行走;
            transform.LookAt(targetPosition);
	        /// 如果距离目标越近 怪物的倾斜程度越小 以保证靠近时角色向上抬起 和目标位置同高度 看起来比较顺畅
	        float pAngle = Mathf.Min(1f, Vector3.Distance(transform.position, targetPosition) / 10f) * 45;
	        transform.rotation = transform.rotation * Quaternion.Euler(Mathf.Clamp(-pAngle, 0, 0), 0f, 0f);
	        float distance = Vector3.Distance(transform.position, targetPosition);
	        transform.Translate(Vector3.forward * Mathf.Min(monsterReference.Speed * Time.deltaTime, distance));
        }
        /// 到达
        else
        {
            // Arrival idles the mage and clears isPursueTarget, so FixedUpdate stops calling this.
            SetAnimator(Define.MonsterState.Idle);
            isPursueTarget = false;
            isCanCountdown = true;
        }
    }

    /// <summary>
    /// 射雪球
    /// </summary>
    /// <returns></returns>
    private IEnumerator SpitSnowball()
    {
        for (int i = 0; i < skillReference.Count; i++)
        {
            // Each shot aims at the player's current ground offset, measured again after every
            // wait.
            float x = PlayerSystem.Player.transform.position.x - transform.position.x;
            float z = PlayerSystem.Player.transform.position.z - transform.position.z;
            Vector3 forward = new Vector3(x, 0, z);
            // Shot i turns (i - 1) × 5 degrees about the up axis: shots 0, 1 and 2 go at -5, 0 and
            // +5 degrees, and a fourth at +10.
            forward = (Quaternion.AngleAxis((i - 1) * 5, Vector3.up)) * forward;
            switch (monsterReference.MonsterType)
            {
                case Define.MonsterType.SmallEvilMage:
                    // The small mage fires at 0.6 scale from height 0.8; the boss fires at full
                    // scale from height 1.2.
                    SnowballFactory.Instance.CreateSnowball(monsterReference, skillReference, Vector3.one * 0.6f, new Vector3(transform.position.x, 0.8f, transform.position.z), skillReference.SpeedPercent / 1000f, skillReference.SustainTime, forward);
                    break;
                case Define.MonsterType.EvilMage:
                    SnowballFactory.Instance.CreateSnowball(monsterReference, skillReference, Vector3.one, new Vector3(transform.position.x, 1.2f, transform.position.z), skillReference.SpeedPercent / 1000f, skillReference.SustainTime, forward);
                    break;
            }
            // The wait also follows the last shot, so the coroutine ends IntervalTime after it.
            yield return new WaitForSeconds(skillReference.IntervalTime);
        }
    }

    /// <summary>
    /// 消失
    /// </summary>
    private void Disappear()
    {
        /// <summary>
        /// 下降到-2.5米
        /// </summary>
        transform.DOMove(new Vector3(transform.position.x, -2.5f, transform.position.z), 1.0f).OnComplete(delegate
        {
            // Only when the 1 s sink to -2.5 ends does the mage drop its snowball handler and
            // report Restore.
            MonsterSystem.EventSpitSnowball -= MonsterSystem_EventSpitSnowball;
            Restore = true;
        });
    }

    /// <summary>
    /// 透明
    /// </summary>
    private void Transparent()
    {
        for (int i = 0; i < skinnedMeshRenderers.Count; i++)
        {
            SkinnedMeshRenderer skinnedMeshRenderer = skinnedMeshRenderers[i];
            for (int j = 0; j < skinnedMeshRenderer.materials.Length; j++)
            {
                Material material = skinnedMeshRenderer.materials[j];
                // Fade mode is set first so the alpha tween to 0 over 0.5 s shows; Init sets the
                // small mage back to Opaque.
                Global.SetMaterialRenderingMode(material, Define.RenderingMode.Fade);
                material.DOColor(new Color(material.color.r, material.color.g, material.color.b, 0), 0.5f);
            }
        }
        for (int i = 0; i < meshRenderers.Count; i++)
        {
            MeshRenderer meshRenderer = meshRenderers[i];
            for (int j = 0; j < meshRenderer.materials.Length; j++)
            {
                Material material = meshRenderer.materials[j];
                Global.SetMaterialRenderingMode(material, Define.RenderingMode.Fade);
                material.DOColor(new Color(material.color.r, material.color.g, material.color.b, 0), 0.5f);
            }
        }
    }

    /// <summary>
    /// 设置动画器状态
    /// </summary>
    /// <param name="monsterState"></param>
    private void SetAnimator(Define.MonsterState monsterState)
    {
        // Unlike SetAnimatorState, this records the state that PlayWalk, PlayPursueTarget and the
        // death check compare against.
        this.monsterState = monsterState;
        SetAnimatorState(monsterState);
    }

    /// <summary>
    /// 设置动画器状态
    /// </summary>
    /// <param name="monsterState"></param>
    private void SetAnimatorState(Define.MonsterState monsterState)
    {
        // Clears pending triggers so only the new one drives the next transition; IsDeath is left
        // out of ResetTrigger, so a death trigger already set survives later calls.
        ResetTrigger();
        switch (monsterState)
        {
            case Define.MonsterState.Idle:
                animator.SetTrigger("IsIdle");
                break;
            case Define.MonsterState.Walk:
                animator.SetTrigger("IsWalk");
                break;
            case Define.MonsterState.SpitSnowball:
                animator.SetTrigger("IsSpitSnowball");
                break;
            case Define.MonsterState.Death:
                animator.SetTrigger("IsDeath");
                break;
            case Define.MonsterState.SummonMeteorites:
                animator.SetTrigger("IsSummonMeteorites");
                break;
            case Define.MonsterState.ShootFireballs:
                animator.SetTrigger("IsShootFireballs");
                break;
        }
    }

    /// <summary>
    /// 重置Trigger
    /// </summary>
    private void ResetTrigger()
    {
        animator.ResetTrigger("IsIdle");
        animator.ResetTrigger("IsWalk");
        animator.ResetTrigger("IsSpitSnowball");
        animator.ResetTrigger("IsSummonMeteorites");
        animator.ResetTrigger("IsShootFireballs");
    }
}
