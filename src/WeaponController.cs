/*
 * Runs the player's gun: it aims along the camera, fires through WeaponAnimationController, spends
 * ammunition and applies each bullet's hit. Awake sets the singleton and loads damage and clip
 * size from DataManager; Start finds the animation controller and the parent camera and fills the
 * clip. Each frame Update starts a reload at an empty clip, otherwise PlayerSight updates the
 * crosshair and, with autofire, the shooting flag; FixedUpdate then asks the animation controller
 * to shoot at most fireRate times per second. Shoot spends a round, plays effects and raycasts to
 * damage an enemy or place a surface impact taken from ObjectPooler.
 */
using System;
using UnityEngine;

public class WeaponController : MonoBehaviour {
	public static WeaponController instance;

	[Header("Particle Effect")]
	public ParticleSystem muzzleFlashPS;

	[Header("Transforms")]
	public Transform pistolBulletTracer;
	public Transform riffelBulletTracer;
	public Transform shellEmitPoint;

	public float emitForce;

	private Transform fpsCamera;
	private GameUIManager gameUIManager;
	private DataManager dataManager;
	private LevelManager levelManager;
	private GameObject barrelExplosion;
	private GameObject particleEffects;

	private const string bloodEffectTag = "BloodEffect";
	private const string targetTag = "Target";
	private const string headTag = "Head";
	private const string helmetTag = "Helmet";
	private const string barrelTag = "ExplosiveBarrel";

	private const string concreteWallTag = "ConcreteWall";
	private const string metalTag = "Metal";
	private const string dirtTag = "Dirt";
	private const string woodTag = "Wood";

	private const string concreteImpactTag = "ConcreteImpact";
	private const string woodImpactTag = "WoodImpact";
	private const string metalImpactTag = "MetalImpact";
	private const string dirtImpactTag = "DirtImpact";
	private const string bulletShellTag = "BulletShell";

	/// <summary>
	/// Stats array from DataManager: index 0 is the damage, index 3 the clip size.
	/// </summary>
	private float[] currentWeaponStatsValue;

	private float delayInFire;
	private int headshot;
	private int currentAmmo;

	private int enemyLayerMask;
	private int enviromentLayerMask;
	private int randomNumber;

	private RaycastHit shooting_hit;
	private RaycastHit hit;

	private WeaponAnimationController animationController;
	private EnemyDamageController target;

	private ObjectPooler objectPooler;

	private GameObject bloodEffect;

	private GameObject bulletTracer;

	private GameObject impactObj;
	private GameObject bulletShell;

	[HideInInspector]
	public float range = 100f;
	public float reloadTime = 1.0f;
	public float fireRate = 15f;

	private bool activateRageArt;

	private bool enemyInFront;
	private bool autofire;
	private bool wait;
	private bool animating;
	private bool gameover;

	private float damage = 10f;
	private int maxAmmo = 50;

	System.Random rnd = new System.Random();

	/// <summary>
	/// These properties forward to the animation controller, which is found in Start, so they need
	/// Start to have run.
	/// </summary>
	public bool IsReloading {
		get { return animationController.IsReloading; }
	}

	public bool IsShooting {
		get { return animationController.IsShooting; }
		set { animationController.IsShooting = value; }
	}

	public bool IsRunning {
		get { return animationController.IsRunning; }
		set { animationController.IsRunning = value; }
	}

	public bool AutoFire {
		get { return autofire; }
		set {
			autofire = value;
		}
	}

	public int TotalHeadshot {
		get {
			return headshot;
		}
	}

	public int MaxAmmo {
		get { return maxAmmo; }
	}

	void Awake () {
		instance = this;

		// DataManager is read here because SetWeaponSpecs needs it at once, so its instance must
		// already be set when this Awake runs.
		dataManager = DataManager.instance;
		levelManager = LevelManager.instance;

		// The enemy layer mask uses the layer named Target, the same string as the body tag.
		enemyLayerMask = LayerMask.GetMask (targetTag);
		enviromentLayerMask = LayerMask.GetMask ("Enviroment");

		SetWeaponSpecs ();

	}

	void Start () {
		gameUIManager = GameUIManager.instance;
		objectPooler = ObjectPooler.SharedInstance;
		animationController = this.GetComponent<WeaponAnimationController> ();

		fpsCamera = this.transform.parent;

		currentAmmo = maxAmmo;

		gameUIManager.UpdateClipSize (currentAmmo);

	}

	void Update () {

		// Reloading blocks aiming and firing; an empty clip starts a reload and skips aiming for
		// that frame.
		if (animationController.IsReloading) {
			return;
		}

		if (currentAmmo <= 0) {
			ReloadGun ();
			return;
		}

		if (!gameover) {
			PlayerSight ();
		}

	}

	void FixedUpdate () {

		if (gameover) {
			return;
		}

		if (animationController.IsShooting && Time.time >= delayInFire) {
			// With fireRate 15 the next shot is allowed 1/15, about 0.067 seconds, later.
			delayInFire = Time.time + 1f / fireRate;
			animationController._Shoot ();
		}

	}

	public void OnMelee () {
		animationController._OnMelee ();
	}

	public void OnGernade () {
		animationController._OnGernade ();
	}

	public void OnEnergyShot () {
		animationController._OnEnergyShot ();
	}

	public void PlayerRunning (bool state) {
		gameUIManager.CrossHairFocuse (state);
		animationController._PlayerRunning (state);
	}

	public void ReloadGun () {
		animationController._ReloadGun ();
	}

	/// <summary>
	/// Refills to the clip size loaded from the weapon stats and refreshes the counter.
	/// </summary>
	public void MaximizeClipSize () {
		currentAmmo = maxAmmo;
		UpdateClipSizeText ();
	}

	private void SetWeaponSpecs () {
		currentWeaponStatsValue = dataManager.GetCurrentWeaponStatsValue ();

		damage = currentWeaponStatsValue [0];
		maxAmmo = (int)currentWeaponStatsValue [3];

	}

	private void PlayerSight () {

		if (Physics.Raycast (fpsCamera.position, fpsCamera.forward, out hit, range)) {

			// Enemy bodies, heads and helmets count as in sight; enemyInFront makes the UI call
			// only when that changes.
			if (hit.transform.tag == targetTag ||
				hit.transform.tag == headTag ||
				hit.transform.tag == helmetTag) {
				if (!enemyInFront) {
					gameUIManager.EnemyInSight (true);
					enemyInFront = !enemyInFront;
				}

				if (autofire) {
					animationController.IsShooting = true;
				}
				return;
			}

			if (enemyInFront) {
				gameUIManager.EnemyInSight (false);
				enemyInFront = !enemyInFront;
			}

			// Autofire stops shooting as soon as the ray leaves an enemy or hits nothing within
			// range.
			if (autofire) {
				animationController.IsShooting = false;
			}

		}
		else {
			if (enemyInFront) {
				gameUIManager.EnemyInSight (false);
				enemyInFront = !enemyInFront;
			}
			if (autofire) {
				animationController.IsShooting = false;
			}
		}
	}

	private void UpdateClipSizeText () {
		gameUIManager.UpdateClipSize (currentAmmo);
	}

	void Shoot () {

		// The animation controller can veto a shot, in which case no ammo is spent.
		if (animationController.ShouldReturn ()) {
			return;
		}

		currentAmmo--;
		UpdateClipSizeText ();

		ShootEffects ();
		EmitShells ();

		// Starts the reload as soon as the last round leaves, rather than waiting for the next
		// Update.
		if (currentAmmo == 0) {
			animationController._ReloadGun ();
		}

		// The enemy branch runs only when an enemy collider is the nearest hit on either layer; else
		// the environment ray finds what stopped the bullet.
		if (Physics.Raycast (fpsCamera.position, fpsCamera.forward, out shooting_hit, range, enemyLayerMask | enviromentLayerMask)
			&& (enemyLayerMask & (1 << shooting_hit.transform.gameObject.layer)) != 0) {

			if (shooting_hit.transform.tag.Equals (targetTag)
				|| shooting_hit.transform.tag.Equals (headTag)) {
				ShootingEnemy (shooting_hit);
			}
			else if (shooting_hit.transform.tag.Equals (helmetTag)) {
				// A helmet without HelmetScript throws on the null component; the exception is
				// caught and only logged.
				try {
					shooting_hit.transform.GetComponent<HelmetScript> ().RemoveHelmet ();
				}
				catch (Exception) {
					print ("helmet script is null");
				}
			}

		}
		// Hiting enviroment
		else if (Physics.Raycast (fpsCamera.position, fpsCamera.forward, out shooting_hit, range, enviromentLayerMask)) {

			// One impact effect per surface tag, and other tags get none; ExplosiveBarrel is
			// handled on its own below.
			if (shooting_hit.transform.tag.Equals (concreteWallTag)) {
				ShootingWalls (shooting_hit);

			}
			else if (shooting_hit.transform.tag.Equals (woodTag)) {
				ShootingWood (shooting_hit);
			}
			else if (shooting_hit.transform.tag.Equals (metalTag)) {
				ShootingMetal (shooting_hit);

			}
			else if (shooting_hit.transform.tag.Equals (dirtTag)) {
				ShootingDirt (shooting_hit);
			}

			if (shooting_hit.transform.tag.Equals (barrelTag)) {
				ShootingBarrel (shooting_hit);
			}

		}

	}

	private void EmitShells () {
		// Takes a shell from the pool, places it at the ejection point and throws it along that
		// point's forward at emitForce.
		bulletShell = objectPooler.GetPooledObject (bulletShellTag);
		bulletShell.transform.position = shellEmitPoint.position;
		bulletShell.SetActive (true);
		bulletShell.GetComponent<Rigidbody> ().velocity = shellEmitPoint.forward * emitForce;
	}

	/// <summary>
	/// Places a pooled decal 0.02 units off the surface along its normal, facing out, and parents
	/// it to the hit object so it moves with it.
	/// </summary>
	private void DoBulletImpact (GameObject hitObject, Vector3 vecPos, Vector3 vecNormal) {
		Quaternion quat = Quaternion.LookRotation (vecNormal);
		GameObject impactDecal = objectPooler.GetPooledObject ("Decal_Zombie");
		print ("pooled object : " + impactDecal.gameObject);
		impactDecal.transform.position = vecPos + (vecNormal * .02f);
		impactDecal.transform.rotation = quat;
		impactDecal.transform.parent = hitObject.transform;
		impactDecal.SetActive (true);
	}


	private void ShootingEnemy (RaycastHit shooting_hit) {

		// Blood spawns before the enemy lookup, so it appears even on colliders without EnemyBone;
		// a missing EnemyBone ends the shot there through the caught exception.
		bloodEffect = objectPooler.GetPooledObject (bloodEffectTag);
		bloodEffect.transform.position = shooting_hit.point;
		bloodEffect.SetActive (true);

		try {
			target = shooting_hit.transform.GetComponent<EnemyBone> ().Parent ();
		}
		catch (Exception) {
			return;
		}

		// Hits on an already dead enemy do no further damage.
		if (target.isDead) {
			return;
		}

		if (shooting_hit.transform.tag.Equals (targetTag)) {
			if (target != null) {
				target.TakeDamage (damage);
				randomNumber = rnd.Next (0, 5);
			}
		}

		else if (shooting_hit.transform.tag.Equals (headTag)) {
			// Headshots deal double damage; the medal and count go up when health is at most that
			// doubled damage, e.g. damage 10 against health 15 or 20.
			if (target.health <= damage * 2) {
				gameUIManager.HeadshotMedal ();
				headshot++;
			}
			target.TakeDamage (damage * 2);
		}

	}

	private void ShootingWalls (RaycastHit shooting_hit) {

		impactObj = objectPooler.GetPooledObject (concreteImpactTag);
		impactObj.transform.position = shooting_hit.point;
		impactObj.SetActive (true);

	}

	private void ShootingMetal (RaycastHit shooting_hit) {

		impactObj = objectPooler.GetPooledObject (metalImpactTag);
		impactObj.transform.position = shooting_hit.point;
		impactObj.SetActive (true);

	}

	private void ShootingWood (RaycastHit shooting_hit) {

		impactObj = objectPooler.GetPooledObject (woodImpactTag);
		impactObj.transform.position = shooting_hit.point;
		impactObj.SetActive (true);

	}

	private void ShootingDirt (RaycastHit shooting_hit) {

		impactObj = objectPooler.GetPooledObject (dirtImpactTag);
		impactObj.transform.position = shooting_hit.point;
		impactObj.SetActive (true);

	}

	private void ShootingBarrel (RaycastHit shooting_hit) {

		// Hides the barrel and disables its collider, so later rays pass through it, then spawns a
		// pooled explosion at the hit point.
		shooting_hit.transform.GetComponent<MeshRenderer> ().enabled = false;
		shooting_hit.transform.GetComponent<MeshCollider> ().enabled = false;

		barrelExplosion = objectPooler.GetPooledObject ("Explosion");

		barrelExplosion.transform.position = shooting_hit.point;
		barrelExplosion.SetActive (true);
	}

	void ShootEffects () {
		muzzleFlashPS.Play ();

		// The tracer always starts at the rifle tracer transform.
		bulletTracer = objectPooler.GetPooledObject ("TracerParticle");
		bulletTracer.transform.position = riffelBulletTracer.position;
		bulletTracer.transform.rotation = riffelBulletTracer.rotation;
		bulletTracer.SetActive (true);

	}

	void HitEffect () {
		bloodEffect = objectPooler.GetPooledObject (bloodEffectTag);
		// Uses the last shot's hit object position, not the hit point.
		bloodEffect.transform.position = shooting_hit.transform.position;
		bloodEffect.SetActive (true);
	}

}
