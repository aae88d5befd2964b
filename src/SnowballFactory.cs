/*
 * Hands out pooled Snowball projectiles through two overloads that match Snowball's two Init
 * methods. The first fixes the scale at 1.2. The second takes the scale from the caller. Both take
 * an object from the pool, add the component on first use, activate it before Init, and register
 * the component as the wrapper's restore checker.
 */
using Com.ObjectPool.Pool;
using Com.ObjectPool.Pool.U3D;
using ServerBase.Config;
using UnityEngine;

public class SnowballFactory : MonoBehaviour {
	private U3DAutoRestoreObjectPool pool;
	public static SnowballFactory Instance { get; private set; }

	void Awake() {
		Instance = this;
		pool = GetComponent<U3DAutoRestoreObjectPool>();
	}

	public Snowball CreateSnowball(Transform monster, MonsterReference monsterReference, SkillReference skillReference, Vector3 startPosition, float bulletSpeed, float sustainTime, float angle) {
		IAutoRestoreObject<GameObject> snowballAutoRestoreObject = pool.Take();
		GameObject snowball = snowballAutoRestoreObject.Get();
		Snowball snowballChecker = snowball.GetComponent<Snowball>();
		if (snowballChecker == null) snowballChecker = snowball.AddComponent<Snowball>();
		// Awake of a newly added component runs only once the object is active, so activating
		// first makes sure the Rigidbody that Init resets is cached.
		snowball.SetActive(true);
		snowball.transform.localScale = Vector3.one * 1.2f;
		snowballChecker.Init(monster, monsterReference, skillReference, startPosition, bulletSpeed, sustainTime, angle);
		snowballAutoRestoreObject.Restore = snowballChecker;
		return snowballChecker;
	}

	public Snowball CreateSnowball(MonsterReference monsterReference, SkillReference skillReference, Vector3 localScale, Vector3 startPosition, float bulletSpeed, float sustainTime, Vector3 direction) {
		IAutoRestoreObject<GameObject> snowballAutoRestoreObject = pool.Take();
		GameObject snowball = snowballAutoRestoreObject.Get();
		Snowball snowballChecker = snowball.GetComponent<Snowball>();
		if (snowballChecker == null) snowballChecker = snowball.AddComponent<Snowball>();
		snowball.SetActive(true);
		snowball.transform.localScale = localScale;
		snowballChecker.Init(monsterReference, skillReference, startPosition, bulletSpeed, sustainTime, direction);
		snowballAutoRestoreObject.Restore = snowballChecker;
		return snowballChecker;
	}

	void OnDestroy() {
		pool.Clear();
		Instance = null;
	}
}
