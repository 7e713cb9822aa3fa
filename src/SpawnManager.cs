using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Spawns each wave's enemies, reusing dead ones, and hands out waypoints so that no two enemies
/// hold the same one.
/// </summary>
public class SpawnManager : MonoBehaviour {
	public static SpawnManager instance;

	[SerializeField]
	private Transform[] waypoints;

	[SerializeField]
	private int[] enemyIds;

	[SerializeField]
	private int[] enemiesPerWave;

	// Same order as waypoints.
	private bool[] waypointTaken;

	// Parallel lists: each spawned enemy with the prefab it was made from.
	private List<GameObject> spawnedPrefabs = new List<GameObject> ();
	private List<GameObject> spawnedEnemies = new List<GameObject> ();

	private int currentWave;

	void Awake () {
		instance = this;

		waypointTaken = new bool [waypoints.Length];
	}

	public void StartWave (int wave) {
		currentWave = wave;

		for (int i = 0; i < enemiesPerWave [wave]; i++) {
			Spawn (enemyIds [i % enemyIds.Length]);
		}
	}

	/// <summary>
	/// A dead gun enemy's replacement: another gun enemy, so a level never runs out of enemies.
	/// </summary>
	public void SpawnEnemy () {
		int id;
		do {
			id = enemyIds [Random.Range (0, enemyIds.Length)];
		} while (Enemies.Instant.getEnemy (id).enemyPrefab.GetComponent<EnemyController> ().hasBat);
		Spawn (id);
	}

	/// <summary>
	/// An inactive enemy made from the same prefab is moved to the spawn point and reactivated;
	/// otherwise a new one is instantiated there.
	/// </summary>
	void Spawn (int id) {
		Enemy enemy = Enemies.Instant.getEnemy (id);
		Transform spawnPoint = SpwaningManager.Instance.getTransform (currentWave);

		for (int i = 0; i < spawnedEnemies.Count; i++) {
			if (spawnedPrefabs [i] == enemy.enemyPrefab && !spawnedEnemies [i].activeSelf) {
				spawnedEnemies [i].transform.position = spawnPoint.position;
				spawnedEnemies [i].transform.rotation = spawnPoint.rotation;
				spawnedEnemies [i].SetActive (true);
				return;
			}
		}

		GameObject spawned = Instantiate (enemy.enemyPrefab, spawnPoint.position, spawnPoint.rotation);
		spawnedPrefabs.Add (enemy.enemyPrefab);
		spawnedEnemies.Add (spawned);
	}

	/// <summary>
	/// Frees the waypoint at current and claims a random free one; current comes back unchanged
	/// when every waypoint is taken.
	/// </summary>
	public Vector3 GetWayPoint (Vector3 current) {
		SpotFree (current);

		List<int> freeWaypoints = new List<int> ();
		for (int i = 0; i < waypoints.Length; i++) {
			if (!waypointTaken [i]) {
				freeWaypoints.Add (i);
			}
		}

		if (freeWaypoints.Count == 0) {
			return current;
		}

		int index = freeWaypoints [Random.Range (0, freeWaypoints.Count)];
		waypointTaken [index] = true;
		return waypoints [index].position;
	}

	public void SpotFree (Vector3 position) {
		for (int i = 0; i < waypoints.Length; i++) {
			if (waypointTaken [i] && Vector3.Distance (waypoints [i].position, position) < 0.01f) {
				waypointTaken [i] = false;
				return;
			}
		}
	}
}
