/*
 * Hands out pooled WhiteCircle markers. Awake publishes the static Instance and caches the pool.
 * Each call takes an object from the pool, adds the component on first use, starts its lifetime,
 * places and scales it uniformly, and registers it as the wrapper's restore checker.
 */
using Com.ObjectPool.Pool;
using Com.ObjectPool.Pool.U3D;
using UnityEngine;

public class WhiteCircleFactory : MonoBehaviour {
	private U3DAutoRestoreObjectPool pool;
	public static WhiteCircleFactory Instance { get; private set; }

	void Awake() {
		Instance = this;
		pool = GetComponent<U3DAutoRestoreObjectPool>();
	}

	public WhiteCircle CreateWhiteCircle(Vector3 position, float scale, float sustainTime) {
		IAutoRestoreObject<GameObject> whiteCircleAutoRestoreObject = pool.Take();
		GameObject whiteCircle = whiteCircleAutoRestoreObject.Get();
		WhiteCircle whiteCircleChecker = whiteCircle.GetComponent<WhiteCircle>();
		if (whiteCircleChecker == null) whiteCircleChecker = whiteCircle.AddComponent<WhiteCircle>();
		whiteCircle.SetActive(true);
		whiteCircleChecker.Init(sustainTime);
		whiteCircle.transform.position = position;
		whiteCircle.transform.localScale = new Vector3(scale, scale, scale);
		whiteCircleAutoRestoreObject.Restore = whiteCircleChecker;
		return whiteCircleChecker;
	}

	void OnDestroy() {
		// Clearing the pool and the static Instance on destroy stops later calls from reaching a
		// destroyed factory through Instance.
		pool.Clear();
		Instance = null;
	}
}
