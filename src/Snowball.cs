/*
 * A pooled projectile that moves each frame until its lifetime runs out or it hits a player. The
 * first Init aims by a Y angle and holds the snowball on its caster for a random delay. The second
 * Init flies along a given direction at once. Damage uses the caster's attack and the skill's
 * percent.
 */
using Com.ObjectPool.Pool;
using ServerBase.Config;
using UnityEngine;

public class Snowball : MonoBehaviour, IAutoRestoreChecker {
	private Rigidbody rigid;
	private Vector3 direction;
	private Transform monster;
	private MonsterReference monsterReference;
	private SkillReference skillReference;

	private bool isMove;

	private float bulletSpeed;
	private float time;
	private float sustainTime;
	private bool isAttack;
	private float randomTime;

	public bool Restore { get; private set; }

	void Awake() {
		rigid = GetComponent<Rigidbody>();
	}

	public void Init(Transform monster, MonsterReference monsterReference, SkillReference skillReference, Vector3 startPosition, float bulletSpeed, float sustainTime, float angle) {
		gameObject.layer = Define.Layer.MonsterBullet2;
		// Init yields a delay between 0 and 1 second, during which Update keeps the snowball on
		// the monster's position.
		randomTime = Random.Range(0, 1f);
		// The transform and rigidbody are reset because pooled objects keep their physics state
		// from their last use.
		transform.position = Vector3.zero;
		transform.localEulerAngles = Vector3.zero;
		rigid.velocity = Vector3.zero;
		rigid.angularVelocity = Vector3.zero;

		transform.position = startPosition;
		this.monster = monster;
		this.monsterReference = monsterReference;
		this.skillReference = skillReference;
		this.bulletSpeed = bulletSpeed;
		this.sustainTime = sustainTime;

		direction = Vector3.forward;
		transform.localEulerAngles = new Vector3(0, angle, 0);

		time = 0;
		isMove = true;
		Restore = false;
	}

	public void Init(MonsterReference monsterReference, SkillReference skillReference, Vector3 startPosition, float bulletSpeed, float sustainTime, Vector3 direction) {
		gameObject.layer = Define.Layer.MonsterBullet1;
		// A delay of 0 means the follow branch in Update never runs, because time is always at
		// least 0.
		randomTime = 0;
		transform.position = Vector3.zero;
		transform.localEulerAngles = Vector3.zero;
		rigid.velocity = Vector3.zero;
		rigid.angularVelocity = Vector3.zero;

		transform.position = startPosition;
		this.monsterReference = monsterReference;
		this.skillReference = skillReference;
		this.bulletSpeed = bulletSpeed;
		this.sustainTime = sustainTime;

		// Rotation has been zeroed, so moving along this direction in local space keeps its
		// heading.
		this.direction = Vector3.Normalize(direction);

		time = 0;
		isMove = true;
		Restore = false;
	}

	void Update() {
		time += Time.deltaTime;
		if (time > sustainTime) {
			Restore = true;
		}

		if (time >= randomTime) {
			transform.Translate(direction * Mathf.Min(bulletSpeed * Time.deltaTime));
		} else {
			if (monster != null) {
				transform.position = monster.position;
			}
		}
	}

	void OnCollisionEnter(Collision other) {
		if (isAttack) return;

		if (other.gameObject.layer == Define.Layer.Player) {
			var player = other.gameObject.GetComponent<BasePlayer>();
			if (player.playerReference.PlayerType == Define.PlayerType.Player) {
				transform.position = Vector3.zero;
				transform.localEulerAngles = Vector3.zero;
				rigid.velocity = Vector3.zero;
				rigid.angularVelocity = Vector3.zero;
				// This divides by 1000, so for example Attack 200 and AttackPercent 1500 give 300,
				// with any fraction cut off.
				int damageValue = (int)((float)monsterReference.Attack * skillReference.AttackPercent / 1000f);
				PlayerSystem.OnPlayerAttacked(player, skillReference, damageValue);
				Restore = true;
			}
		}
	}
}
