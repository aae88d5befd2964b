/*
 * Sits on the snowman model's Animator object and turns a point in the spit animation into a game
 * event. On the first Awake only, it stores the controller's clips in static
 * MonsterSystem.SnowballAnimationClips and adds an OnSpitSnowball event to the SpitSnowball clip.
 * When that event fires, it forwards the monster given to SetMonster to
 * MonsterSystem.OnSpitSnowball.
 */
using UnityEngine;

public class SnowmanAnimator : MonoBehaviour
{
	private Animator animator;

	/// <summary>
	/// 怪物脚本
	/// </summary>
	private BaseMonster monster;

	private void Awake()
	{
		animator = GetComponent<Animator>();

		// The static cache makes the event be added only once, not once per snowman instance.
		if (MonsterSystem.SnowballAnimationClips == null || MonsterSystem.SnowballAnimationClips.Length == 0)
		{
			MonsterSystem.SnowballAnimationClips = animator.runtimeAnimatorController.animationClips;

			AnimationClip animationClip;

			for (int i = 0; i < MonsterSystem.SnowballAnimationClips.Length; i++)
			{
				animationClip = MonsterSystem.SnowballAnimationClips[i];
				switch (animationClip.name)
				{
					case "SpitSnowball":
						// The event is placed at 40% of the clip, so a 2 s clip fires it at 0.8 s.
						AddAnimationEvent(animationClip.name, "OnSpitSnowball", animationClip.length * 0.4f);
						break;
				}
			}
		}
	}

	/// <summary>
	/// 添加动画事件
	/// </summary>
	/// <param name="clipName"></param>
	/// <param name="eventFunctionName"></param>
	/// <param name="time"></param>
	private void AddAnimationEvent(string clipName, string eventFunctionName, float time)
	{
		for (int i = 0; i < MonsterSystem.SnowballAnimationClips.Length; i++)
		{
			if (MonsterSystem.SnowballAnimationClips[i].name == clipName)
			{
				AnimationEvent attackEvent = new AnimationEvent();
				attackEvent.functionName = eventFunctionName;
				attackEvent.time = time;
				MonsterSystem.SnowballAnimationClips[i].AddEvent(attackEvent);
				break;
			}
		}
		// Rebind makes the Animator pick up the clip that now has the new event.
		animator.Rebind();
	}

	/// <summary>
	/// 设置怪物
	/// </summary>
	/// <param name="monster"></param>
	public void SetMonster(BaseMonster monster)
	{
		this.monster = monster;
	}

	private void OnSpitSnowball()
	{
		MonsterSystem.OnSpitSnowball(monster);
	}
}
