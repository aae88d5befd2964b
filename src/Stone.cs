/*
 * A pooled projectile that turns toward its target each frame and steps forward. Within 0.5 units
 * of the target it spawns a fire explosion, reports the hit for its monster and index, and raises
 * Restore.
 */
using Com.ObjectPool.Pool;
using UnityEngine;

public class Stone : MonoBehaviour, IAutoRestoreChecker {
	private bool isMove;
	private Vector3 startPosition;
	private Vector3 endPosition;
	private float bulletSpeed;
	private int index;
	private BaseMonster monster;

	public bool Restore { get; private set; }

	public void Init(Vector3 startPosition, Vector3 endPosition, float bulletSpeed, int index, BaseMonster monster) {
		this.startPosition = startPosition;
		this.endPosition = endPosition;
		this.bulletSpeed = bulletSpeed;
		this.index = index;
		this.monster = monster;
		transform.position = startPosition;
		isMove = true;
		Restore = false;
	}

	void Update() {
		if (isMove) {
			transform.LookAt(endPosition);
			// The pitch grows with the start-to-end distance and is clamped to 10 degrees upward.
			// A distance of 2 gives d = 9, a pitch of -9, while 4 or more gives d of 18 or more,
			// clamped to -10. LookAt resets the rotation every frame, so the tilt does not build
			// up.
			float d = Mathf.Min(1, Vector3.Distance(startPosition, endPosition) / 10) * 45;
			transform.rotation = transform.rotation * Quaternion.Euler(Mathf.Clamp(-d, -10, 10), 0, 0);
			var distance = Vector3.Distance(transform.position, endPosition);
			// Each step is capped at the remaining distance.
			transform.Translate(Vector3.forward * Mathf.Min(bulletSpeed * Time.deltaTime, distance));

			if (distance < 0.5f) {
				FireExplosionFactory.Instance.CreateFireExplosion(endPosition);
				MonsterSystem.OnAttackPlayer(monster, 208, index);
				isMove = false;
				Restore = true;
			}
		}
	}
}
