/*
 * Hands out pooled Stone projectiles. Awake publishes the static Instance and caches the pool.
 * Each call takes an object from the pool, adds the component on first use, activates it, lets
 * Init place it at the start point, and registers it as the wrapper's restore checker.
 */
using Com.ObjectPool.Pool;
using Com.ObjectPool.Pool.U3D;
using UnityEngine;

public class StoneFactory : MonoBehaviour {
	private U3DAutoRestoreObjectPool pool;
	public static StoneFactory Instance { get; private set; }

	void Awake() {
		Instance = this;
		pool = GetComponent<U3DAutoRestoreObjectPool>();
	}

	/// <summary>
	/// Index and caster are handed through to the hit report.
	/// </summary>
	public Stone CreateStone(Vector3 startPosition, Vector3 endPosition, float bulletSpeed, int index, BaseMonster monster) {
		IAutoRestoreObject<GameObject> stoneAutoRestoreObject = pool.Take();
		GameObject stone = stoneAutoRestoreObject.Get();
		Stone stoneChecker = stone.GetComponent<Stone>();
		if (stoneChecker == null) stoneChecker = stone.AddComponent<Stone>();
		stone.SetActive(true);
		stoneChecker.Init(startPosition, endPosition, bulletSpeed, index, monster);
		stoneAutoRestoreObject.Restore = stoneChecker;
		return stoneChecker;
	}

	void OnDestroy() {
		pool.Clear();
		Instance = null;
	}
}
