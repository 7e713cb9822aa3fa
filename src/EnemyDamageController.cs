using UnityEngine;

/// <summary>
/// Enemy health; every EnemyBone below the root forwards its hits here.
/// </summary>
public class EnemyDamageController : MonoBehaviour {

	[SerializeField]
	private float maxHealth = 100f;

	[HideInInspector]
	public float health;

	[HideInInspector]
	public bool isDead;

	private const float deactivateDelay = 3f;

	// Pooled enemies are reactivated by SpawnManager, so each enable starts at full health.
	void OnEnable () {
		health = maxHealth;
		isDead = false;
	}

	void Start () {
		foreach (EnemyBone bone in GetComponentsInChildren<EnemyBone> (true)) {
			bone.SetParent (this);
		}
	}

	public void TakeDamage (float damage) {
		if (isDead) {
			return;
		}

		health -= damage;

		if (health > 0) {
			GetComponent<EnemyAnimatorController> ().SetHit ();
			return;
		}

		isDead = true;
		GetComponent<EnemyController> ().EnemyDead ();
		GetComponent<EnemyAnimatorController> ().SetDieState (Random.Range (1, 5));
		LevelManager.instance.EnemyKilled ();
		GameUIManager.instance.CreateFloatingText (Random.Range (0, 3), transform.position);

		// Left lying for a few seconds, then disabled so SpawnManager can reuse it.
		Invoke ("Deactivate", deactivateDelay);
	}

	private void Deactivate () {
		gameObject.SetActive (false);
	}
}
