/*
 * A pooled marker that raises Restore once its age passes the sustainTime given to Init, or
 * earlier when CheckRestore is called.
 */
using Com.ObjectPool.Pool;
using UnityEngine;

public class WhiteCircle : MonoBehaviour, IAutoRestoreChecker {
	public float sustainTime;

	private float time;

	public bool Restore { get; private set; }

	public void Init(float sustainTime) {
		this.sustainTime = sustainTime;
		time = 0;
		Restore = false;
	}

	private void Update() {
		time += Time.deltaTime;
		if (time > sustainTime) {
			Restore = true;
		}
	}

	public void CheckRestore() {
		Restore = true;
	}
}
