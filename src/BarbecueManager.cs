/*
 * Sets up the barbecue scene. Awake attaches a BarbecuePlayer to each player model, Start builds
 * the gold pool with its GoldFactory and opens the BarbecuePanel, and ShowGolds then spawns gold
 * through that factory.
 */
using UnityEngine;

public class BarbecueManager : MonoBehaviour {
	private void Awake() {
		for (var i = 0; i < 6; i++) {
			// This looks up Player1/Player through Player6/Player, and every one of them must
			// exist because AddComponent is called directly on the result.
			var player = GameObject.Find("Player" + (i + 1) + "/Player");
			player.AddComponent<BarbecuePlayer>();
		}
	}

	private void Start() {
		var prefab = Resources.Load<GameObject>("Prefabs/ObjectPools/GoldObjectPool");
		var go = Instantiate(prefab);
		go.name = "GoldObjectPool";
		go.AddComponent<GoldFactory>();

		GameObject.Find("Canvas").AddComponent<UIManager>();
		UIManager.ShowPanel<BarbecuePanel>(this);
	}

	public void ShowGolds() {
		// Six pieces of gold are placed at fixed ground positions with y = 0, and this relies on
		// the GoldFactory that Start attaches.
		GoldFactory.Instance.CreateGold(new Vector3(5.9f, 0, -3.6f));
		GoldFactory.Instance.CreateGold(new Vector3(9.75f, 0, -2.56f));
		GoldFactory.Instance.CreateGold(new Vector3(7.71f, 0, 2.95f));
		GoldFactory.Instance.CreateGold(new Vector3(0f, 0, 11.28f));
		GoldFactory.Instance.CreateGold(new Vector3(-10.24f, 0, 3.7f));
		GoldFactory.Instance.CreateGold(new Vector3(-9.73f, 0, 6.76f));
	}
}
