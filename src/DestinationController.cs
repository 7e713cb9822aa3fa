using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Moves the player holder from one destination to the next; arriving at a destination starts the
/// wave with the same index.
/// </summary>
public class DestinationController : MonoBehaviour {
	public static DestinationController instance;

	[SerializeField]
	private Transform[] destinations;

	private const float arrivalDistance = 0.5f;

	private NavMeshAgent navAgent;

	private int currentDestination = -1;
	private bool moving;

	void Awake () {
		instance = this;

		navAgent = GetComponent<NavMeshAgent> ();
	}

	void Update () {
		if (!moving) {
			return;
		}

		if (Vector3.Distance (transform.position, destinations [currentDestination].position) < arrivalDistance) {
			// Cleared first so the arrival is handled once per destination.
			moving = false;
			WeaponController.instance.PlayerRunning (false);
			SpawnManager.instance.StartWave (currentDestination);
		}
	}

	/// <summary>
	/// Does nothing once the last destination has been sent.
	/// </summary>
	public void UpdateDestination () {
		if (currentDestination + 1 >= destinations.Length) {
			return;
		}

		currentDestination++;
		moving = true;

		navAgent.SetDestination (destinations [currentDestination].position);
		WeaponController.instance.PlayerRunning (true);
	}
}
