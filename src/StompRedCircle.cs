/*
 * A pooled marker that raises Restore after 2 seconds, or earlier when CheckRestore is called.
 */
using Com.ObjectPool.Pool;
using UnityEngine;

public class StompRedCircle : MonoBehaviour, IAutoRestoreChecker {
	public float time;

	public bool Restore { get; private set; }

	public void Init() {
		time = 0;
		Restore = false;
	}

	private void Update() {
		time += Time.deltaTime;
		if (time > 2) {
			Restore = true;
		}
	}

	public void CheckRestore() {
		Restore = true;
	}
}
