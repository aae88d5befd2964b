/*
 * A static hub for monster combat: monster code raises events through the On methods, and
 * subscribers such as UI or effects react without a direct reference. The shared Monsters list
 * backs the nearest-monster and random-monster queries. The static animation clip arrays and
 * turtle-shell HP counters hold state shared across all instances.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using ServerBase.Config;
using UnityEngine;
using UnityEngine.Events;

public class MonsterSystem : MonoBehaviour
{
    public static bool Monster_HP = true;
    public static Vector3 BossDeadPosition;
    public static List<BaseMonster> Monsters = new List<BaseMonster>();
    public static List<TurtleShellHp> TurtleShellHp = new List<TurtleShellHp>();
    public static event UnityAction<MonsterReference, float, int> EventRefreshBossHp;
    public static event UnityAction<BaseMonster, int, int> EventAttackPlayer;
    public static event UnityAction<BaseMonster, int> EventMeteoriteRedCircleExpand;
    public static event UnityAction<BaseMonster, int> EventFireballRedCircleExpand;
    public static event UnityAction<BaseMonster, int> EventStoneRedCircleExpand;
    public static event Action<BaseMonster, BasePlayer, int, Vector3, Define.BloodType> EventAttacked;
    public static event UnityAction<BaseMonster, BasePlayer, int, Define.BloodType> EventSkillAttacked;
    public static event UnityAction<BaseMonster> EventSpitSnowball;
    public static event UnityAction<BaseMonster> EventSnowmanAttack;

    public static void OnRefreshBossHp(MonsterReference reference, float currentHp, int hp)
    {
        // The null-conditional invoke makes each On method a no-op when nothing is subscribed.
        EventRefreshBossHp?.Invoke(reference, currentHp, hp);
    }

    public static void OnAttackPlayer(BaseMonster monster, int skillType, int index)
    {
        EventAttackPlayer?.Invoke(monster, skillType, index);
    }

    public static void OnMeteoriteRedCircleExpand(BaseMonster monster, int index)
    {
        EventMeteoriteRedCircleExpand?.Invoke(monster, index);
    }

    public static void OnFireballRedCircleExpand(BaseMonster monster, int index)
    {
        EventFireballRedCircleExpand?.Invoke(monster, index);
    }

    public static void OnStoneRedCircleExpand(BaseMonster monster, int index)
    {
        EventStoneRedCircleExpand?.Invoke(monster, index);
    }

    public static void OnAttacked(BaseMonster monster, BasePlayer player, int attack, Vector3 position,
        Define.BloodType bloodType)
    {
        EventAttacked?.Invoke(monster, player, attack, position, bloodType);
    }

    public static void OnSkillAttacked(BaseMonster monster, BasePlayer player, int attack, Define.BloodType bloodType)
    {
        EventSkillAttacked?.Invoke(monster, player, attack, bloodType);
    }

    public static void OnSpitSnowball(BaseMonster monster)
    {
        EventSpitSnowball?.Invoke(monster);
    }

    public static void OnSnowmanAttack(BaseMonster monster)
    {
        EventSnowmanAttack?.Invoke(monster);
    }

    /// <summary>
    /// Returns null when Monsters is empty. Otherwise the first monster is the starting guess, and
    /// the loop replaces it only when another is strictly closer, so on a tie the earlier monster
    /// wins.
    /// </summary>
    public static BaseMonster GetMinRangeMonster(Vector3 position)
    {
        BaseMonster retval = null;
        float distance = 0;
        if (Monsters.Count > 0)
        {
            distance = Vector3.Distance(position, Monsters[0].transform.position);
            retval = Monsters[0];
        }

        for (int i = 0; i < Monsters.Count; i++)
        {
            BaseMonster temp = Monsters[i];
            float r = Vector3.Distance(position, temp.transform.position);
            if (r < distance)
            {
                distance = r;
                retval = temp;
            }
        }

        return retval;
    }

    public static BaseMonster GetRandomMonster()
    {
        // Range's max is exclusive, so any index is valid, but an empty list makes Range return 0
        // and the index then throws. Call this only when a monster exists.
        int rand = UnityEngine.Random.Range(0, Monsters.Count);
        return Monsters[rand];
    }

    public static AnimationClip[] DinosaurAnimationClips;

    public static AnimationClip[] DragonAnimationClips;

    public static AnimationClip[] GolemAnimationClips;

    public static AnimationClip[] TurtleShellAnimationClips;

    public static AnimationClip[] SnowballAnimationClips;

    public static AnimationClip[] OrcSkAnimationClips;

    public static AnimationClip[] ChestMonsterAnimationClips;

    public static AnimationClip[] FungiAnimationClips;

    public static AnimationClip[] EvilMageAnimationClips;

    public static AnimationClip[] ShadowAnimationClips;

    public static int TurtleShellTotalHp;

    public static int TurtleShellTotalResHp;

    public static int TurtleShellOneHp;
}
