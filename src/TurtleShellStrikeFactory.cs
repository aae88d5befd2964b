/*
 * Hands out pooled TurtleShellStrike markers. Awake publishes the static Instance and caches the
 * pool. Each call takes an object from the pool, adds the component on first use, activates it,
 * sets the length through Init, and applies the local position and Y angle.
 */
using Com.ObjectPool.Pool;
using Com.ObjectPool.Pool.U3D;
using UnityEngine;

public class TurtleShellStrikeFactory : MonoBehaviour {
	private U3DAutoRestoreObjectPool pool;
	public static TurtleShellStrikeFactory Instance { get; private set; }

	void Awake() {
		Instance = this;
		pool = GetComponent<U3DAutoRestoreObjectPool>();
	}

	public TurtleShellStrike CreateTurtleShellStrike(Vector3 position, float angle, float scale) {
		IAutoRestoreObject<GameObject> turtleShellStrikeAutoRestoreObject = pool.Take();
		GameObject turtleShellStrike = turtleShellStrikeAutoRestoreObject.Get();
		TurtleShellStrike turtleShellStrikeChecker = turtleShellStrike.GetComponent<TurtleShellStrike>();
		if (turtleShellStrikeChecker == null) turtleShellStrikeChecker = turtleShellStrike.AddComponent<TurtleShellStrike>();
		// A component added on first use runs Awake only once active, so Init must come after
		// this.
		turtleShellStrike.SetActive(true);
		turtleShellStrikeChecker.Init(scale);
		turtleShellStrike.transform.localPosition = position;
		turtleShellStrike.transform.localEulerAngles = new Vector3(0, angle, 0);
		turtleShellStrikeAutoRestoreObject.Restore = turtleShellStrikeChecker;
		return turtleShellStrikeChecker;
	}

	void OnDestroy() {
		pool.Clear();
		Instance = null;
	}
}
