/*
 * A pooled strike marker. Init stretches the Strike child along Z, and SetFill sets the _Fill
 * shader value. It is restored only by CheckRestore.
 */
using Com.ObjectPool.Pool;
using UnityEngine;

public class Strike : MonoBehaviour, IAutoRestoreChecker {
	private Material material;
	private Transform strike;

	private void Awake() {
		// Renderer.material returns a per-renderer instance, so SetFill on one strike does not
		// affect others.
		material = transform.Find("Strike").GetComponent<MeshRenderer>().material;
		strike = transform.Find("Strike");
	}

	public void Init(float scale) {
		Restore = false;
		strike.transform.localScale = new Vector3(strike.transform.localScale.x, strike.transform.localScale.y, scale);
	}

	public void CheckRestore() {
		Restore = true;
	}

	public void SetFill(float value) {
		material.SetFloat("_Fill", value);
	}

	public bool Restore { get; private set; }
}
