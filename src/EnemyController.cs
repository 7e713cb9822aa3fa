/*
 * Drives one enemy's navigation, aiming, shooting and melee against the player. Enemies with
 * hasBat chase the player and swing when close; the others walk to a waypoint from SpawnManager,
 * fire when a forward ray reaches the player, then wait a few seconds and move on. Update pushes
 * the current flags to EnemyAnimatorController before running one of the two movement routines,
 * while Shoot and HitPlayer apply damage to PlayerHealth. OnDisable clears the flags so the enemy
 * can be enabled again.
 */
using System;
using UnityEngine;
using UnityEngine.AI;
using Random = UnityEngine.Random;

public class EnemyController : MonoBehaviour {

	public bool hasBat;
	public bool rollAtStart;

	[SerializeField]
	private Transform raycastTarget;

	[SerializeField]
	private ParticleSystem muzzelFlash;

	[Range (0, 100)]

	[SerializeField]
	private float shootDistance;

	[Range (0, 1)]
	[SerializeField]
	private float attackProbability = .05f;

	/// <summary>
	/// Written by EnemyAnimatorController during reloads; while true, Shoot returns without firing.
	/// </summary>
	[HideInInspector]
	public bool reloading;

	[Range (0, 1)]
	[SerializeField]
	private float hitAccuracy = .5f;

	[SerializeField]
	private float damage = 1;

	public int maxAmmo = 20;

	private Transform[] waypoints;

	private NavMeshAgent navAgent;
	private Animator anim;

	private DataManager dataManager;
	private GameManager gameManager;
	private GameUIManager gameUIManager;
	private LevelManager levelManager;

	private DestinationController destinationController;
	private Vector3 destination = Vector3.zero;

	private PlayerHealth playerHealth;
	private CivilianHealth civilianHealth;
	private SpawnManager spawnManager;
	private HitIndicatorController hitIndicatorController;

	private EnemyDamageController targetScript;
	private EnemyAnimatorController enemyAnimatorController;
	private EnemyAudioController enemyAudioController;

	private GameObject player;

	private Transform lookAtTarget;

	private RaycastHit hit;

	private const string barrelTag = "ExplosiveBarrel";
	private const string concreteWallTag = "ConcreteWall";
	private const string metalTag = "Metal";
	private const string dirtTag = "Dirt";
	private const string woodTag = "Wood";

	private int playerLayerMask;
	private int enviromentLayerMask;
	private int currentDestination;
	private int currentAmmo = 20;

	private float delayInMovement;
	private float dist;
	private float movementRate;
	private float enemyMovementRate;
	private float agentMovementSpeed;
	private float range = 100f;
	private float maxNavAgentSpeed = 5;

	private bool crouch;
	private bool hitPlayer;
	private bool shoot;
	private bool follow;
	private bool canAttack;
	private bool isRunning;
	private bool isReached;
	private bool isDead;
	private bool isHit;
	private bool playerApproached;
	private bool changePosition;
	private float random;

	System.Random rnd = new System.Random();
	public float attackDistance = 9;

	private float sinkSpeed = 1.5f;

	/// <summary>
	/// On the first activation OnEnable runs before Start, so navAgent is still null and only the
	/// masks and delay are set; later enables restart the agent and take a fresh waypoint.
	/// </summary>
	void OnEnable () {

		if (navAgent != null) {
			navAgent.enabled = true;
			enemyAnimatorController.SetRun (hasBat);
			if (!hasBat) {
				destination = SpawnManager.instance.GetWayPoint (destination);
			}
		}
		playerLayerMask = LayerMask.GetMask ("Player");
		enviromentLayerMask = LayerMask.GetMask ("Enviroment");
		RandomMovementDelay ();
	}

	void Start () {

		dataManager = DataManager.instance;

		gameManager = GameManager.instance;

		levelManager = LevelManager.instance;

		gameUIManager = GameUIManager.instance;

		spawnManager = SpawnManager.instance;

		hitIndicatorController = HitIndicatorController.instance;

		navAgent = GetComponent<NavMeshAgent> ();

		targetScript = GetComponent<EnemyDamageController> ();

		enemyAnimatorController = GetComponent<EnemyAnimatorController> ();

		enemyAudioController = GetComponent<EnemyAudioController> ();

		lookAtTarget = Camera.main.transform;

		player = GameObject.FindGameObjectWithTag ("Player");

		playerHealth = player.GetComponent<PlayerHealth> ();
		if (!hasBat) {
			destination = SpawnManager.instance.GetWayPoint (destination);
		}

		// Damage by level: levels 0 to 2 deal 2, 3 to 6 deal 5, 7 to 9 deal 8; other levels keep
		// the serialized value.
		if (dataManager.CurrentLevel >= 0 && dataManager.CurrentLevel <= 2) {
			damage = 2;
		}
		else if (dataManager.CurrentLevel >= 3 && dataManager.CurrentLevel <= 6) {
			damage = 5;
		}
		else if (dataManager.CurrentLevel >= 7 && dataManager.CurrentLevel <= 9) {
			damage = 8;
		}

		enemyAnimatorController.SetRun (hasBat);
	}

	void Update () {

		if (isDead || playerHealth.IsDead) {
			enemyAnimatorController.SetMovementSpeed (0);
			enemyAnimatorController.SetCrouchingState (false);
			enemyAnimatorController.SetShoot (false);
			enemyAnimatorController.SetCloseAttack (false);
			return;
		}

		MovementDelay ();

		// Normalises speed for the animator: an agent speed of 2.5 gives 0.5.
		agentMovementSpeed = navAgent.speed / maxNavAgentSpeed;

		if (navAgent.speed > 0) {
			shoot = false;
		}

		// These parameters are sent before the movement routine below runs, so the animator
		// reflects flags computed on the previous frame.
		enemyAnimatorController.SetMovementSpeed (agentMovementSpeed);
		enemyAnimatorController.SetCrouchingState (crouch);
		enemyAnimatorController.SetShoot (shoot);
		enemyAnimatorController.SetCloseAttack (canAttack);

		if (hasBat) {
			MoveTerroristWB ();
		}
		else {
			MoveTerroristWG ();
		}

	}

	public void EnemyHitAnimationStart () {
		isHit = true;
		enemyAnimatorController.SetShoot (false);
		enemyAnimatorController.SetCloseAttack (false);
	}

	public void EnemyHitAnimationEnd () {
		isHit = false;
	}

	public void EnemyDead () {
		SpawnManager.instance.SpotFree (destination);
		// Freed: the waypoint may go to another enemy before this one is reused.
		destination = Vector3.zero;
		navAgent.enabled = false;
		isDead = true;
		if (!hasBat) {
			spawnManager.SpawnEnemy ();
		}
	}

	public void Shoot () {
		if (reloading || !shoot) {
			return;
		}

		muzzelFlash.Play ();

		// maxAmmo counts down with each shot; at zero the reload starts and the count returns to
		// 20.
		maxAmmo--;
		if (maxAmmo <= 0) {
			enemyAnimatorController.SetReload ();
			maxAmmo = 20;
		}

		enemyAudioController.GunShootSound ();

		if (playerHealth != null) {
			// With hitAccuracy 0.5 a shot lands when the roll exceeds 0.5, about half the time;
			// the hit indicator shows even on a miss.
			random = Random.Range (0f, 1f);
			hitPlayer = random > 1f - hitAccuracy;
			hitIndicatorController.ShowHitIndicator (this.transform);
			if (hitPlayer) {
				playerHealth.TakeDamage (damage);
			}
		}
	}

	public void HitPlayer () {
		// No melee damage while the enemy is playing its hit reaction.
		if (isHit) {
			return;
		}

		hitIndicatorController.ShowHitIndicator (this.transform);

		if (playerHealth != null) {
			playerHealth.TakeDamage (damage);
		}
	}

	/// <summary>
	/// Random.Range with ints returns 3, 4 or 5, and movementRate is its reciprocal; for 4 it is
	/// 0.25, giving a 4-second wait at the waypoint.
	/// </summary>
	private void RandomMovementDelay () {
		enemyMovementRate = Random.Range (3, 6);
		movementRate = enemyMovementRate / (enemyMovementRate * enemyMovementRate);
	}

	void MovementDelay () {
		// Requests a new waypoint only once a wait has been scheduled and its time has passed.
		if (changePosition && Time.time >= delayInMovement) {
			GetNewPosition ();
		}
	}

	void MoveTerroristWB () {

		if (navAgent.enabled) {

			dist = Vector3.Distance (player.transform.position, transform.position);

			follow = dist < shootDistance;
			// Melee lasts only while the player stays within attackDistance.
			canAttack = false;

			if (follow) {
				if (navAgent.speed < maxNavAgentSpeed) {
					navAgent.speed += .2f;
				}

				// Melee requires attackDistance set to 3 or less as well as the player being
				// closer than it.
				if (dist < attackDistance && attackDistance <= 3f) {
					enemyAnimatorController.SetRun (false);
					canAttack = true;
				}
			}
			// Out of range or in melee, the enemy stops in place; otherwise it paths to the
			// player's current position.
			if (!follow || canAttack) {
				navAgent.speed = 0f;
				navAgent.SetDestination (transform.position);
			}
			else {
				navAgent.SetDestination (player.transform.position);
			}

		}

	}

	void MoveTerroristWG () {

		if (navAgent.enabled) {

			dist = Vector3.Distance (destination, transform.position);

			follow = dist > 1;

			if (follow) {
				if (navAgent.speed < maxNavAgentSpeed) {
					navAgent.speed += 0.4f;
				}

				shoot = false;
			}
			else {
				navAgent.speed = 0;

				// Ranged enemies fire only if a ray from 1.5 units above raycastTarget first hits
				// something tagged Player; walls, metal and wood stop fire, other tags keep the
				// previous value.
				if (attackDistance > 3) {

					if (Physics.Raycast (raycastTarget.position + (transform.up * 1.5f), transform.forward, out hit)) {
						switch (hit.transform.tag) {
							case concreteWallTag:
								if (shoot) {
									shoot = false;
								}
								break;
							case metalTag:
								if (shoot) {
									shoot = false;
								}
								break;
							case woodTag:
								if (shoot) {
									shoot = false;
								}
								break;
							case "Player":
								shoot = true;
								break;
						}
					}
					else {
						shoot = false;
					}
				}

				// Turns the whole transform toward the player, pitch included, while standing at
				// the waypoint.
				transform.LookAt (player.transform.position);
			}

			if (!follow) {
				navAgent.SetDestination (transform.position);

				// Once per arrival: a one-in-four chance of a shout, since rnd.Next(1, 5) gives 1
				// to 4, and a scheduled 3 to 5 second wait.
				if (!changePosition) {
					if (rnd.Next (1, 5) == 3) {
						Invoke ("Shout", .5f);
					}

					RandomMovementDelay ();
					delayInMovement = Time.time + (1f / movementRate);
					changePosition = true;
				}
			}
			else {
				navAgent.SetDestination (destination);
				shoot = false;
			}
		}
	}

	void Shout () {
		// Shout runs after a delay, so it checks that the enemy has not died meanwhile.
		if (isDead) {
			return;
		}
		enemyAudioController.EnemyShoutSound ();
	}

	/// <summary>
	/// Rotates toward the player on the horizontal plane only, easing in at three times the frame
	/// time.
	/// </summary>
	void FacePlayer () {
		Vector3 targetPostition = new Vector3 (player.transform.position.x,
															transform.position.y,
															player.transform.position.z);
		Quaternion toRotation = Quaternion.LookRotation (targetPostition - transform.position);
		transform.rotation = Quaternion.Slerp (transform.rotation, toRotation, Time.deltaTime * 3);
	}

	void GetNewPosition () {
		shoot = false;
		// The integer range gives 0 to 4, so only 3 or 4 crouch: a 40% chance.
		if (Random.Range (0, 5) > 2.5f) {
			crouch = true;
		}
		else {
			crouch = false;
		}
		enemyAnimatorController.SetMovementSpeed (0.2f);
		enemyAnimatorController.SetShoot (shoot);
		destination = SpawnManager.instance.GetWayPoint (destination);
		// Clearing changePosition lets the next arrival schedule another wait.
		changePosition = false;
	}

	/// <summary>
	/// Resets every state flag so a re-enabled enemy does not resume mid-attack, dead or reloading.
	/// </summary>
	void OnDisable () {
		crouch = false;
		hitPlayer = false;
		shoot = false;
		follow = false;
		canAttack = false;
		isRunning = false;
		isReached = false;
		isDead = false;
		isHit = false;
		playerApproached = false;
		changePosition = false;
		reloading = false;
	}
}
