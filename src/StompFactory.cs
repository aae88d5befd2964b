/*
 * Hands out pooled Stomp effects in the same way as the other pooled-effect factories, placing
 * each one just above the ground.
 */
using Com.ObjectPool.Pool;
using Com.ObjectPool.Pool.U3D;
using UnityEngine;

public class StompFactory : MonoBehaviour {
	private U3DAutoRestoreObjectPool pool;
	public static StompFactory Instance { get; private set; }

	void Awake() {
		Instance = this;
		pool = GetComponent<U3DAutoRestoreObjectPool>();
	}

	public Stomp CreateStomp(Vector3 position, float scale) {
		IAutoRestoreObject<GameObject> stompAutoRestoreObject = pool.Take();
		GameObject stomp = stompAutoRestoreObject.Get();
		Stomp stompChecker = stomp.GetComponent<Stomp>();
		if (stompChecker == null) stompChecker = stomp.AddComponent<Stomp>();
		stomp.SetActive(true);
		stompChecker.Init();
		stomp.transform.position = new Vector3(position.x, 0.1f, position.z);
		// The requested scale is reduced to a fifth, so a scale of 5 gives a uniform scale of 1.
		stomp.transform.localScale = new Vector3(scale, scale, scale) * 0.2f;
		stompAutoRestoreObject.Restore = stompChecker;
		return stompChecker;
	}

	void OnDestroy() {
		pool.Clear();
		Instance = null;
	}
}
