/*
 * Hands out pooled StompRedCircle markers. Awake publishes the static Instance and caches the
 * pool. Each call takes an object from the pool, adds the component on first use, resets its
 * timer, places it at the exact position given with a uniform scale, and registers it as the
 * wrapper's restore checker.
 */
using Com.ObjectPool.Pool;
using Com.ObjectPool.Pool.U3D;
using UnityEngine;

public class StompRedCircleFactory : MonoBehaviour {
	private U3DAutoRestoreObjectPool pool;
	public static StompRedCircleFactory Instance { get; private set; }

	void Awake() {
		Instance = this;
		pool = GetComponent<U3DAutoRestoreObjectPool>();
	}

	public StompRedCircle CreateStompRedCircle(Vector3 position, float scale) {
		IAutoRestoreObject<GameObject> stompRedCircleAutoRestoreObject = pool.Take();
		GameObject stompRedCircle = stompRedCircleAutoRestoreObject.Get();
		StompRedCircle stompRedCircleChecker = stompRedCircle.GetComponent<StompRedCircle>();
		if (stompRedCircleChecker == null) stompRedCircleChecker = stompRedCircle.AddComponent<StompRedCircle>();
		stompRedCircle.SetActive(true);
		stompRedCircleChecker.Init();
		stompRedCircle.transform.position = position;
		stompRedCircle.transform.localScale = new Vector3(scale, scale, scale);
		stompRedCircleAutoRestoreObject.Restore = stompRedCircleChecker;
		return stompRedCircleChecker;
	}

	void OnDestroy() {
		pool.Clear();
		Instance = null;
	}
}
