/*
 * Defines serializable records for saved player progress and weapon upgrades, small holders for
 * level goals and a reload limit, and the scene's GameManager. On Awake, GameManager registers
 * itself as the static instance and spawns the level and barrel prefabs picked by the
 * DataManager's current level. It then finds the player objects by tag and shows the selected gun.
 * Other code reaches the player, its DestinationController and the ObjectPooler through that
 * instance.
 */
using UnityEngine;

[System.Serializable]
public class PlayerData{
	public bool userConsentTaken;
	public bool gdprStatus;

	public int sensitivityState;

	public int chaptersUnlocked;
	public int tutorialLevel;

	public int cash;
	public int gold;
	public int selectedWeapon;

	public int totalHeadshot;
	public int totalKill;
	
	public bool volumeOn =true;

	/// <summary>
	/// The array lengths fix the counts at three guns, six rewards and four chapters, so any index
	/// outside them throws IndexOutOfRangeException.
	/// </summary>
	public bool[] gunUnlockStatus = new bool[3];
	public bool[] rewardAchievedStatus = new bool[6];
	public bool[] chapterUnlockStatus = new bool[4];

	public int availableGernade = 2;
	public int availableHealthkit = 2;
	public int availableAutofireSec = 15;

	public int[] levelStars = new int[25];
	public int[] unlockedLevels = new int[5];

	public float[] weaponPower = new float[] { 0.5f, 0.5f, 0.5f };

	/// <summary>
	/// Allocates three slots that stay null until each WeaponStats is assigned.
	/// </summary>
	public WeaponStats[] weaponStats = new WeaponStats[3];
}


[System.Serializable]
public class LevelDetail{
	public int star;
	public int headshot;
	public int health;

	public LevelDetail(int star, int headshot, int health){
		this.star = star;
		this.headshot = headshot;
		this.health = health;
	}
}


[System.Serializable]
public class WeaponStats{
	public int firePowerLevel;
	public int fireRateLevel;
	public int reloadTimeLevel;
	public int clipSizeLevel;
	public int totalPower = 100;
	public int currentPower = 50;

	public WeaponStats() {
		firePowerLevel = 0;
		fireRateLevel = 0;
		reloadTimeLevel = 0;
		clipSizeLevel = 0;
		totalPower = 100;
		currentPower = 50;
	}
}

public class LevelObjective{
	public int zombieCount;
	public int headShot;
	public int health;

	public LevelObjective(int zombieCount, int headshot, int health){
		this.headShot = headshot;
		this.health = health;
		this.zombieCount = zombieCount;
	}
}


public class RageArt{
	public int maxNumber;
	public int timeToReload;

	public RageArt(int maxNumber, int timeToReload){
		this.maxNumber = maxNumber;
		this.timeToReload = timeToReload;
	}
}




public class GameManager : MonoBehaviour {
	public static GameManager instance;

	public GameObject Player{
		get{
			return player;
		}
	}


    public ObjectPooler PoolManager
    {
        get
        {
            return objectPooler;
        }
    }


	DataManager dataManager;
	private ObjectPooler objectPooler;


	[HideInInspector]
	public DestinationController playerDestinationController;
	private WeaponController currentGunScript;

	[SerializeField]
	GameObject[] levels, levelBarrel;
	private GameObject player, playerHolder;


	void Awake () {
		instance = this;

		dataManager = DataManager.instance;
		// CurrentLevel indexes both levels and levelBarrel, so the two arrays must line up and
		// each hold at least CurrentLevel + 1 entries. For example, level 2 spawns the third
		// element of each.
		Instantiate (levels [dataManager.CurrentLevel], Vector3.zero, Quaternion.identity);
		Instantiate (levelBarrel [dataManager.CurrentLevel], Vector3.zero, Quaternion.identity);

		// Instantiate is synchronous, so these tag lookups also see tagged objects inside the
		// level just spawned.
		playerHolder = GameObject.FindGameObjectWithTag ("PlayerHolder");
		player = GameObject.FindGameObjectWithTag ("Player");
		playerDestinationController = playerHolder.GetComponent<DestinationController> ();
        objectPooler = GetComponent<ObjectPooler>();
		// Child order under GunsParent must follow the weapon indices, so SelectedWeapon 1 shows
		// the second child.
		GameObject.FindGameObjectWithTag ("GunsParent").transform.GetChild (dataManager.SelectedWeapon).gameObject.SetActive (true);
	}



	public void PlayerDead(){
		playerHolder.GetComponent<Animator> ().enabled = true;
	}
}
