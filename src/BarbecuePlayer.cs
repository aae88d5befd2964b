/*
 * Drives one player model's Animator from two static PlayerSystem events. Collecting gold starts a
 * cheer, and a state refresh picks a random dance or sad animation. Each change goes through
 * SetAnimatorState, which clears every trigger before setting one. The cheer clip's end calls
 * OnCheerComplete through an animation event, and after enough cheers the model goes back to idle.
 */
using UnityEngine;

public class BarbecuePlayer : MonoBehaviour {
	private Animator animator;
	private int cheerTime;

	private void Awake() {
		animator = GetComponent<Animator>();
		// The clip array is static and shared by all players, so only the first instance to wake
		// fills it and adds the cheer event. Clip assets are shared between instances, so adding
		// the event again would make it fire once for each player that woke.
		if (PlayerSystem.BarbecuePlayerAnimationClips == null || PlayerSystem.BarbecuePlayerAnimationClips.Length == 0) {
			PlayerSystem.BarbecuePlayerAnimationClips = animator.runtimeAnimatorController.animationClips;
			for (var index = 0; index < PlayerSystem.BarbecuePlayerAnimationClips.Length; index++) {
				var clip = PlayerSystem.BarbecuePlayerAnimationClips[index];
				var clipName = clip.name;
				if (clipName == "PlayerCheer") {
					// Placing the event at clip.length makes OnCheerComplete fire as each
					// PlayerCheer playback ends.
					AddAnimationEvent(clip.name, "OnCheerComplete", clip.length);
				}
			}
		}

		// These handlers are static subscriptions, so OnDestroy must remove them.
		PlayerSystem.EventCollectGold += PlayerSystem_EventCollectGold;
		PlayerSystem.EventRefreshBarbecuePlayerState += PlayerSystem_EventRefreshBarbecuePlayerState;
	}

	private void AddAnimationEvent(string clipName, string eventFunctionName, float time) {
		for (var index = 0; index < PlayerSystem.BarbecuePlayerAnimationClips.Length; index++) {
			if (PlayerSystem.BarbecuePlayerAnimationClips[index].name == clipName) {
				AnimationEvent animationEvent = new AnimationEvent();
				animationEvent.functionName = eventFunctionName;
				animationEvent.time = time;
				PlayerSystem.BarbecuePlayerAnimationClips[index].AddEvent(animationEvent);
				break;
			}
		}

		// The animator is rebound after a clip changes so that it picks up the new event.
		animator.Rebind();
	}

	private void PlayerSystem_EventCollectGold() {
		SetAnimator(Define.PlayerState.Cheer);
	}

	private void PlayerSystem_EventRefreshBarbecuePlayerState(Define.PlayerState playerState) {
		switch (playerState) {
			case Define.PlayerState.Idle:
				// Idle sets no trigger, so the current animation keeps playing.
				break;
			case Define.PlayerState.Dance:
				// The integer overload excludes its upper bound, so this yields 1 to 5, one value
				// for each dance trigger.
				int danceRandom = Random.Range(1, 6);
				switch (danceRandom) {
					case 1:
						SetAnimator(Define.PlayerState.Dance1);
						break;
					case 2:
						SetAnimator(Define.PlayerState.Dance2);
						break;
					case 3:
						SetAnimator(Define.PlayerState.Dance3);
						break;
					case 4:
						SetAnimator(Define.PlayerState.Dance4);
						break;
					case 5:
						SetAnimator(Define.PlayerState.Dance5);
						break;
				}
				break;
			case Define.PlayerState.Sad:
				// This yields 1 to 3 in the same way, one value for each sad trigger.
				int sadRandom = Random.Range(1, 4);
				switch (sadRandom) {
					case 1:
						SetAnimator(Define.PlayerState.Sad1);
						break;
					case 2:
						SetAnimator(Define.PlayerState.Sad2);
						break;
					case 3:
						SetAnimator(Define.PlayerState.Sad3);
						break;
				}
				break;
		}
	}

	private void Start() {
	}

	private void SetAnimator(Define.PlayerState state) {
		SetAnimatorState(state);
	}

	private void SetAnimatorState(Define.PlayerState playerState) {
		// Clearing every trigger first stops a trigger that was left unconsumed from firing after
		// the new one.
		ResetTrigger();
		switch (playerState) {
			case Define.PlayerState.Idle:
				animator.SetTrigger("IsIdle");
				break;
			case Define.PlayerState.Dance1:
				animator.SetTrigger("IsDance1");
				break;
			case Define.PlayerState.Dance2:
				animator.SetTrigger("IsDance2");
				break;
			case Define.PlayerState.Dance3:
				animator.SetTrigger("IsDance3");
				break;
			case Define.PlayerState.Dance4:
				animator.SetTrigger("IsDance4");
				break;
			case Define.PlayerState.Dance5:
				animator.SetTrigger("IsDance5");
				break;
			case Define.PlayerState.Sad1:
				animator.SetTrigger("IsSad1");
				break;
			case Define.PlayerState.Sad2:
				animator.SetTrigger("IsSad2");
				break;
			case Define.PlayerState.Sad3:
				animator.SetTrigger("IsSad3");
				break;
			case Define.PlayerState.Cheer:
				animator.SetTrigger("IsCheer");
				break;
		}
	}

	private void ResetTrigger() {
		animator.ResetTrigger("IsIdle");
		animator.ResetTrigger("IsDance1");
		animator.ResetTrigger("IsDance2");
		animator.ResetTrigger("IsDance3");
		animator.ResetTrigger("IsDance4");
		animator.ResetTrigger("IsDance5");
		animator.ResetTrigger("IsSad1");
		animator.ResetTrigger("IsSad2");
		animator.ResetTrigger("IsSad3");
		animator.ResetTrigger("IsCheer");
	}

	private void OnIdle() {
	}

	/// <summary>
	/// The counter runs 1, 2, 3, 4. On the fourth completion it goes back to 0 and the Idle trigger
	/// is set.
	/// </summary>
	private void OnCheerComplete() {
		cheerTime++;
		if (cheerTime > 3) {
			cheerTime = 0;
			SetAnimator(Define.PlayerState.Idle);
		}
	}

	private void OnDestroy() {
		PlayerSystem.EventCollectGold -= PlayerSystem_EventCollectGold;
		PlayerSystem.EventRefreshBarbecuePlayerState -= PlayerSystem_EventRefreshBarbecuePlayerState;
	}
}
