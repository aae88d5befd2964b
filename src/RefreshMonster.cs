/*
 * A pooled effect that plays its own particle system and each direct child's particle system on
 * Init, then raises Restore once more than 2 seconds have passed.
 */
using Com.ObjectPool.Pool;
using UnityEngine;

public class RefreshMonster : MonoBehaviour, IAutoRestoreChecker {
	public float time;

	public bool Restore { get; private set; }

	public void Init() {
		time = 0;
		Restore = false;
		transform.GetComponent<ParticleSystem>().Play();
		foreach (Transform child in transform) {
			child.GetComponent<ParticleSystem>().Play();
		}
	}

	void Update() {
		time += Time.deltaTime;
		if (time > 2) {
			Restore = true;
		}
	}
}
