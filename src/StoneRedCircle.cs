/*
 * A pooled warning circle whose inner ChangeRedCircle child starts at zero scale on Init.
 * RedCircleExpand tweens that child to full size. There is no timer, so the caller must call
 * CheckRestore.
 */
using Com.ObjectPool.Pool;
using DG.Tweening;
using UnityEngine;

public class StoneRedCircle : MonoBehaviour, IAutoRestoreChecker {
	private Transform changeRedCircle;

	private float time;

	public bool Restore { get; private set; }

	private void Awake() {
		changeRedCircle = transform.Find("ChangeRedCircle");
	}

	public void Init(float time) {
		this.time = time;
		changeRedCircle.localScale = Vector3.zero;
		Restore = false;
	}

	public void RedCircleExpand(float stonesTime) {
		// The tween runs for stonesTime plus the time given to Init, so 1.5 and 0.5 give 2
		// seconds.
		changeRedCircle.DOScale(Vector3.one, stonesTime + time);
	}

	public void CheckRestore() {
		Restore = true;
	}
}
