/*
 * A pooled effect that plays every particle system beneath it on Init and raises Restore once more
 * than 2 seconds have passed.
 */
using Com.ObjectPool.Pool;
using UnityEngine;

public class Stomp : MonoBehaviour, IAutoRestoreChecker {
	public float time;

	public bool Restore { get; private set; }

	public void Init() {
		time = 0;
		Restore = false;
		// 播放粒子
		foreach (var particleSystem in transform.GetComponentsInChildren<ParticleSystem>()) {
			particleSystem.Play();
		}
	}

	void Update() {
		time += Time.deltaTime;
		if (time > 2) {
			Restore = true;
		}
	}
}
