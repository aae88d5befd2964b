/*
 * Hands out pooled RefreshMonster effects. Awake publishes the static Instance and caches the pool
 * on the same object. Each call takes an object from the pool, adds the component on first use,
 * activates and starts it, and registers it as the wrapper's restore checker.
 */
using Com.ObjectPool.Pool;
using Com.ObjectPool.Pool.U3D;
using UnityEngine;

public class RefreshMonsterFactory : MonoBehaviour {
	private U3DAutoRestoreObjectPool pool;
	public static RefreshMonsterFactory Instance { get; private set; }

	void Awake() {
		Instance = this;
		pool = GetComponent<U3DAutoRestoreObjectPool>();
	}

	public RefreshMonster CreateRefreshMonster(Vector3 position) {
		IAutoRestoreObject<GameObject> refreshMonsterAutoRestoreObject = pool.Take();
		GameObject refreshMonster = refreshMonsterAutoRestoreObject.Get();
		RefreshMonster refreshMonsterChecker = refreshMonster.GetComponent<RefreshMonster>();
		if (refreshMonsterChecker == null) refreshMonsterChecker = refreshMonster.AddComponent<RefreshMonster>();
		refreshMonster.SetActive(true);
		refreshMonsterChecker.Init();
		// Height is fixed at 0.88, and only x and z come from the caller.
		refreshMonster.transform.position = new Vector3(position.x, 0.88f, position.z);
		refreshMonsterAutoRestoreObject.Restore = refreshMonsterChecker;
		return refreshMonsterChecker;
	}

	void OnDestroy() {
		pool.Clear();
		Instance = null;
	}
}
