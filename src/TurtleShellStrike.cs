/*
 * A pooled strike marker whose Init stretches the Strike child along Z. It has no timer, so it is
 * restored only by CheckRestore.
 */
using Com.ObjectPool.Pool;
using UnityEngine;

public class TurtleShellStrike : MonoBehaviour, IAutoRestoreChecker {
	private Transform strike;

	private void Awake() {
		strike = transform.Find("Strike");
	}

	public void Init(float scale) {
		Restore = false;
		strike.transform.localScale = new Vector3(strike.transform.localScale.x, strike.transform.localScale.y, scale);
	}

	public void CheckRestore() {
		Restore = true;
	}

	public bool Restore { get; private set; }
}
