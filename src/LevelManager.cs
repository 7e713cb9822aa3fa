using UnityEngine;

/// <summary>
/// Counts kills against the level objective and handles the player's death.
/// </summary>
public class LevelManager : MonoBehaviour {
	public static LevelManager instance;

	private int kills;
	private bool levelComplete;

	public bool LevelComplete {
		get { return levelComplete; }
	}

	void Awake () {
		instance = this;
	}

	public void EnemyKilled () {
		kills++;

		if (!levelComplete && kills >= DataManager.instance.GetLevelObjective ().zombieCount) {
			levelComplete = true;
			GameUIManager.instance.ShowLevelCompletePanel (PlayerHealth.instance.Health, kills);
		}
	}

	/// <summary>
	/// Time stops while the free-health offer is shown; GameUIManager restarts it on either answer.
	/// </summary>
	public void PlayerDied () {
		Time.timeScale = 0;
		GameUIManager.instance.ShowFreeHealth ();
	}

	public void ConfirmDead () {
		GameManager.instance.PlayerDead ();
		GameUIManager.instance.ShowLevelFailedPanel ();
	}
}
