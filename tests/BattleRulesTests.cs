/*
 * Tests MonsterSystem's nearest-monster and random-monster lookups against a hand-built list of
 * bare monsters. The test swaps the static MonsterSystem.Monsters for its own list and puts the
 * saved one back in finally, so later tests still see the game's list.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>The battle rules reachable without a stage scene.</summary>
public class BattleRulesTests
{
    /// <summary>
    /// Builds a bare monster at (x, 0, z), since the lookups only use its position.
    /// </summary>
    private static BaseMonster Monster(float x, float z)
    {
        GameObject monster = new GameObject("Monster");
        monster.transform.position = new Vector3(x, 0f, z);
        return monster.AddComponent<BaseMonster>();
    }

    [Fact]
    public void NearestAndRandomMonsterComeFromTheLiveList()
    {
        Play.Start();
        List<BaseMonster> saved = MonsterSystem.Monsters;
        try
        {
            // On an empty list the nearest lookup gives null while the random draw throws.
            MonsterSystem.Monsters = new List<BaseMonster>();
            Assert.Null(MonsterSystem.GetMinRangeMonster(Vector3.zero));
            Assert.Throws<System.ArgumentOutOfRangeException>(() => MonsterSystem.GetRandomMonster());

            BaseMonster far = Monster(0f, 9f);
            BaseMonster tieFirst = Monster(3f, 0f);
            BaseMonster tieSecond = Monster(-3f, 0f);
            MonsterSystem.Monsters.AddRange(new[] { far, tieFirst, tieSecond });
            // The nearest wins; on a tie the earlier in the list.
            Assert.Same(tieFirst, MonsterSystem.GetMinRangeMonster(Vector3.zero));
            // From (0, 0, 7) the far monster is 2 away and the tied pair about 7.6 away, so the
            // far monster wins.
            Assert.Same(far, MonsterSystem.GetMinRangeMonster(new Vector3(0f, 0f, 7f)));
            // From (-2, 0, 0) the second of the tie is 1 away and the first 5 away, so the second
            // wins.
            Assert.Same(tieSecond, MonsterSystem.GetMinRangeMonster(new Vector3(-2f, 0f, 0f)));

            // Every monster of the list can be drawn, and none other.
            HashSet<BaseMonster> drawn = new HashSet<BaseMonster>();
            // With three monsters, the chance that 300 draws miss one of them is about 3 x
            // (2/3)^300, which is negligible.
            for (int i = 0; i < 300; i++)
            {
                drawn.Add(MonsterSystem.GetRandomMonster());
            }
            Assert.Equal(new HashSet<BaseMonster>(MonsterSystem.Monsters), drawn);
            Play.NoErrors();
        }
        finally
        {
            MonsterSystem.Monsters = saved;
        }
    }
}
