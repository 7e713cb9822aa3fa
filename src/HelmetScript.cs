using UnityEngine;

public class HelmetScript : MonoBehaviour {

	/// <summary>
	/// The helmet comes off so the head collider behind it can be hit.
	/// </summary>
	public void RemoveHelmet () {
		gameObject.SetActive (false);
	}
}
