/*
 * Base Unity component for monsters: it holds health, skill and attack-state fields for
 * subclasses, and exposes both health values through getters. On Awake it runs two overridable
 * hooks in order, OnAwake and then OnRegEvent. On destroy it runs OnUnregEvent, so subclasses set
 * up in the first two hooks and tear down in the third.
 */
using System.Collections.Generic;
using ServerBase.Config;
using UnityEngine;

public class BaseMonster : MonoBehaviour
{
    protected Material[] materials;
    protected List<Color> ee = new List<Color>();
    /// <summary>
    /// Starts at Define.MaxTime instead of zero.
    /// </summary>
    protected float time = Define.MaxTime;
    public int currentHp;
    public int hp;
    public Transform blood;
    public MonsterReference monsterReference;
    protected Animator animator;
    protected Texture texture;
    protected float deathTime;
    protected Define.MonsterState monsterState;
    protected List<MonsterSkillReference> monsterSkillList = new List<MonsterSkillReference>();
    protected MonsterSkillReference monsterSkillReference;
    protected SkillReference skillReference;
    protected bool isRandomSkill;
    protected bool isCanCountdown = false;
    protected bool isStartGame = false;
    protected bool isPursueTarget = false;
    protected bool isStrike = false;
    protected bool isAttack = false;
    protected bool isShootFireballs = false;
    protected bool isThrowStone = false;

    protected bool isPlayStrikeEffect = false;
    protected bool isPlayStrike = false;

    protected int strikeIndex;
    protected Strike strike;
    protected TurtleShellStrike turtleShellStrike;
    protected bool isRotateToTargetDirection = false;
    protected bool isWalk = false;
    protected Vector3 targetPosition;
    protected List<Vector3> meteoritesPosition = new List<Vector3>();
    protected List<MeteoriteRedCircle> meteoriteRedCircles = new List<MeteoriteRedCircle>();
    protected List<Vector3> fireballsPosition = new List<Vector3>();
    protected List<FireballRedCircle> fireballRedCircles = new List<FireballRedCircle>();
    protected List<Vector3> stonesPosition = new List<Vector3>();
    protected List<StoneRedCircle> stoneRedCircles = new List<StoneRedCircle>();
    protected float meteoritesRedCircleTime;
    protected float fireballsRedCircleTime;
    protected float stonesRedCircleTime;
    protected BasePlayer targetPlayer;
    protected bool isStrikeRestore;
    protected Rectangle rectangle;
    protected bool isPlayedDead;
    protected BasePlayer player;
    
    /// <summary>
    /// Transform.Find searches only direct children and returns null when no child is named
    /// "Blood". An override that skips the base call leaves blood as whatever the Inspector
    /// assigned.
    /// </summary>
    protected virtual void OnAwake()
    {
        blood = transform.Find("Blood");
    }

    /// <summary>
    /// Empty by default. Awake calls it after OnAwake, so an override can use references that
    /// OnAwake has already found.
    /// </summary>
    protected virtual void OnRegEvent()
    {
    
    }

    /// <summary>
    /// Empty by default and called only from OnDestroy.
    /// </summary>
    protected virtual void OnUnregEvent()
    {
       
    }

    public int GetCurrentHp()
    {
        return currentHp;
    }

    public int GetHp()
    {
        return hp;
    }
    /// <summary>
    /// Unity calls this once per instance, before any Start. Keep OnAwake ahead of OnRegEvent.
    /// </summary>
    private void Awake()
    {
        OnAwake();
        OnRegEvent();
    }

    private void OnDestroy()
    {
        OnUnregEvent();
    }
}
