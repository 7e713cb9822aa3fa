using UnityEngine;

/// <summary>
/// Player health from 0 to 100; reaching 0 hands over to LevelManager, which offers a revive.
/// </summary>
public class PlayerHealth : MonoBehaviour {
	public static PlayerHealth instance;

	private const float maxHealth = 100f;

	private float health = maxHealth;
	private bool isDead;

	public bool IsDead {
		get { return isDead; }
	}

	public float Health {
		get { return health; }
	}

	void Awake () {
		instance = this;
	}

	public void TakeDamage (float damage) {
		// The fight ends with the level: no damage after the win.
		if (isDead || LevelManager.instance.LevelComplete) {
			return;
		}

		health -= damage;
		if (health < 0) {
			health = 0;
		}

		GameUIManager.instance.HealthBarUpdate (health);

		if (health <= 0) {
			isDead = true;
			GameUIManager.instance.ShowBloodEffect ();
			LevelManager.instance.PlayerDied ();
		}
	}

	/// <summary>
	/// Only the value is restored; GameUIManager refills the health bar itself.
	/// </summary>
	public void RegenerateHealth () {
		health = maxHealth;
		isDead = false;
	}
}
