/*
 * Empty BaseSkill subclass with no behaviour of its own.
 */
using UnityEngine;

public class MonsterSkill : BaseSkill
{

}
