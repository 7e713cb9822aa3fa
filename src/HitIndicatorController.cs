using UnityEngine;

public class HitIndicatorController : MonoBehaviour {
	public static HitIndicatorController instance;

	void Awake () {
		instance = this;
	}

	/// <summary>
	/// Direction 1 is the right-hand hurt panel in GameUIManager and 2 the left-hand one.
	/// </summary>
	public void ShowHitIndicator (Transform enemy) {
		if (Camera.main.transform.InverseTransformPoint (enemy.position).x >= 0) {
			GameUIManager.instance.OnPlayerDamage (1);
		}
		else {
			GameUIManager.instance.OnPlayerDamage (2);
		}
	}
}
