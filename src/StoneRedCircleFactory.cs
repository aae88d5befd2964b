/*
 * Hands out pooled StoneRedCircle markers. Awake publishes the static Instance and caches the
 * pool. Each call takes an object from the pool, adds the component on first use, activates it,
 * and then runs Init.
 */
using Com.ObjectPool.Pool;
using Com.ObjectPool.Pool.U3D;
using UnityEngine;

public class StoneRedCircleFactory : MonoBehaviour {
	private U3DAutoRestoreObjectPool pool;
	public static StoneRedCircleFactory Instance { get; private set; }

	void Awake() {
		Instance = this;
		pool = GetComponent<U3DAutoRestoreObjectPool>();
	}

	public StoneRedCircle CreateStoneRedCircle(float time, Vector3 position, float scale) {
		IAutoRestoreObject<GameObject> stoneRedCircleAutoRestoreObject = pool.Take();
		GameObject stoneRedCircle = stoneRedCircleAutoRestoreObject.Get();
		StoneRedCircle stoneRedCircleChecker = stoneRedCircle.GetComponent<StoneRedCircle>();
		if (stoneRedCircleChecker == null) stoneRedCircleChecker = stoneRedCircle.AddComponent<StoneRedCircle>();
		// The inner child is found in Awake, which for a new component runs only on activation, so
		// activation must come before Init.
		stoneRedCircle.SetActive(true);
		stoneRedCircleChecker.Init(time);
		stoneRedCircle.transform.position = position;
		// The circle is drawn 1.2 times larger than asked, so a scale of 2 gives 2.4.
		stoneRedCircle.transform.localScale = new Vector3(scale, scale, scale) * 1.2f;
		stoneRedCircleAutoRestoreObject.Restore = stoneRedCircleChecker;
		return stoneRedCircleChecker;
	}

	void OnDestroy() {
		pool.Clear();
		Instance = null;
	}
}
