/*
 * Hands out pooled Strike markers in the same way as the other factories. Each one is placed by
 * local position, turned by the given Y angle, and has its child's length set through Init.
 */
using Com.ObjectPool.Pool;
using Com.ObjectPool.Pool.U3D;
using UnityEngine;

public class StrikeFactory : MonoBehaviour {
	private U3DAutoRestoreObjectPool pool;
	public static StrikeFactory Instance { get; private set; }

	void Awake() {
		Instance = this;
		pool = GetComponent<U3DAutoRestoreObjectPool>();
	}

	public Strike CreateStrike(Vector3 position, float angle, float scale) {
		IAutoRestoreObject<GameObject> strikeAutoRestoreObject = pool.Take();
		GameObject strike = strikeAutoRestoreObject.Get();
		Strike strikeChecker = strike.GetComponent<Strike>();
		if (strikeChecker == null) strikeChecker = strike.AddComponent<Strike>();
		// Activating first lets a newly added component's Awake find the Strike child before Init
		// uses it.
		strike.SetActive(true);
		strikeChecker.Init(scale);
		strike.transform.localPosition = position;
		strike.transform.localEulerAngles = new Vector3(0, angle, 0);
		strikeAutoRestoreObject.Restore = strikeChecker;
		return strikeChecker;
	}

	void OnDestroy() {
		pool.Clear();
		Instance = null;
	}
}
