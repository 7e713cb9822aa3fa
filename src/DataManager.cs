/*
 * Keeps the player's progress, currencies, consumables, weapon upgrades and settings in one
 * long-lived singleton, and plays the game's UI sound effects. Awake claims the single instance
 * and restores state from a binary save file under the persistent data path. SaveData writes the
 * same fields back; it runs after every finished level and whenever the app is paused. Level
 * results flow through UpdatePlayerData, which adds cash, advances the unlock counter, recomputes
 * unlocked chapters and keeps the best star count before saving. Weapon upgrade screens read
 * values and prices from fixed per-weapon tables, using each weapon's current stat levels as
 * column indexes.
 */
using UnityEngine;
using System;
using System.Collections;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

/// <summary>
/// Other scripts reach this object through the static instance field, so only one DataManager
/// survives across scene loads.
/// </summary>
public class DataManager : MonoBehaviour
{
    //------STATIC MEMBERS------
    private static int totalLevel = 10; //Make this variable "const" if the total level change to some other no
    /// <summary>
    /// Sizes the weapon loops in SaveData and LoadData, the weaponPower copy, and the
    /// SelectedWeapon range of 0 to 2.
    /// </summary>
    private static int totalWeapon = 3; //Make this variable "const" if the total level change to some other no

    //------PUBLIC MEMBERS------
    public static DataManager instance;

    //------UNITY INSPECTOR------
    [Header("Audio clip")]
    [SerializeField]
    private AudioClip cashCounter;
    /// <summary>
    /// Each clip is assigned in the inspector and played through the AudioSource fetched in Start.
    /// </summary>
    [SerializeField]
    private AudioClip click;
    [SerializeField]
    private AudioClip unlock;
    [SerializeField]
    private AudioClip networkError;
    [SerializeField]
    private AudioClip outOfItem;
    [SerializeField]
    private AudioClip starReward;
    [SerializeField]
    private AudioClip headShotSound;

    //------PRIVATE MEMBERS------
    private int cash; //normal money
    private int gold; //premium money
    private int stars; //total star earned
    private int currentLevel; //current playable level
    private int selectedWeapon;  //selected weapon id
    private int selectedChapter; //selected world/chapter no
    private int tutorialLevel; //tutorial level no
    private int totalHeadshot; //total headshot achieved
    private int totalKill; //total kill achieved
    /// <summary>
    /// Stored and saved as given; the SensitivityState setter accepts any value, not only 0 to 2.
    /// </summary>
    private int sensitivityState; //0=slow, 1=medium, 2=fast         
    private bool userConsentTaken; // private member indicating user consent state
    private bool gdprStatus; // private member indicating userGDPR status

    private AudioSource audioSrc;

    //------OTHER MEMBERS------
    private const string FileName = "/playerinfo.dat";

    [HideInInspector]
    public bool _spinAvailable = true;
    [HideInInspector]
    public int playlandGoldAmount = 2;

    /// <summary>
    /// Starting amounts used when no save file exists or the save cannot be read; LoadData
    /// overwrites them otherwise.
    /// </summary>
    int availableAutofireSec = 15;
    int chaptersUnlocked = 1;
    int availableGernade = 2;
    int availableHealthkit = 2;
    public bool UserConsentState
    {
        get
        {
            return userConsentTaken;
        }
        set
        {
            userConsentTaken = value;
        }
    }

    public bool GDPRConsent
    {
        get
        {
            return gdprStatus;
        }
        set
        {
            gdprStatus = value;
        }
    }

    bool volumeOn = true;
    /// <summary>
    /// One flag per weapon, indexed like weaponPower and weaponStats; only the first weapon starts
    /// unlocked.
    /// </summary>
    bool[] gunUnlockStatus = { true, false, false };
    /// <summary>
    /// With totalLevel at 10 this holds 6 flags, which matches the fixed count of 6 used by
    /// Array.Copy in SaveData and LoadData.
    /// </summary>
    bool[] rewardAchievedStatus = new bool[totalLevel - 4];
    //all the weapons upgradable values
    float[] weaponPower = {
        .5f,
        .5f,
        .5f
    };
    public int AvailableGernadeAmount
    {
        get
        {
            return availableGernade;
        }
        set
        {
            // Negative values are ignored and the old amount is kept, so a purchase that would
            // overspend leaves the stock unchanged.
            if (value > -1)
            {
                availableGernade = value;
            }
        }
    }
    public int AvailableHealthkitAmount
    {
        get
        {
            return availableHealthkit;
        }
        set
        {
            if (value > -1)
            {
                availableHealthkit = value;
            }
        }
    }
    public int AvailableAutofireSecAmount
    {
        get
        {
            return availableAutofireSec;
        }
        set
        {
            if (value > -1)
            {
                availableAutofireSec = value;
            }
        }
    }
    /// <summary>
    /// Valid indexes are 0 to 5; anything else throws from the array access.
    /// </summary>
    public bool GetRewardAchievedStatus(int i)
    {
        return rewardAchievedStatus[i];

    }

    /// <summary>
    /// Flags can only be raised here; nothing in this class clears them again.
    /// </summary>
    public void SetRewardAchievedStatus(int i)
    {
        rewardAchievedStatus[i] = true;
    }

    //store the star achieved level wise.
    int[] levelStars = new int[totalLevel];
    //store the level info which is completed by the user.E.g- Level A can see B is completed or not
    int[] unlockedLevels = new int[5];

    /// <summary>
    /// One entry per weapon, each holding four upgrade levels that serve as column indexes into the
    /// update value and cost tables below.
    /// </summary>
    WeaponStats[] weaponStats = { new WeaponStats(), new WeaponStats(), new WeaponStats() };

    //costs and value to upgrade the weapon stats
    int[] weaponCost =
    {
        2000,
        7000
    };

    //weapon One update package
    float[,] weaponOneUpdateValues = {
        {
            20f,
            25f,
            30f,
            35f,
            40f,
            45f
        },
        {
            4f,
            5f,
            6f,
            7f,
            8f,
            9f
        },
        {
            2f,
            1.8f,
            1.6f,
            1.4f,
            1.2f,
            1
        },
        {
            20f,
            23f,
            26f,
            30f,
            33f,
            35f
        }
    };

    /// <summary>
    /// Rows follow the stat order fire power, fire rate, reload time and clip size, and each column
    /// is a stat level from 0 to 5. The last column of every cost row is -1, so a stat at level 5
    /// reports a price of -1.
    /// </summary>
    int[,] weaponOneUpdateCost = new int[,] {
        {
            100,
            250,
            400,
            600,
            800,
            -1
        },
        {
            400,
            500,
            600,
            700,
            800,
            -1
        },
        {
            300,
            400,
            500,
            600,
            700,
            -1
        },
        {
            200,
            250,
            300,
            350,
            400,
            -1
        }
    };

    //weapon Two update package
    float[,] weaponTwoUpdateValues = {
        {
            12f,
            14f,
            16f,
            18f,
            20f,
            22f
        },
        {
            10f,
            11f,
            12f,
            13f,
            14f,
            15f
        },
        {
            2f,
            1.8f,
            1.6f,
            1.4f,
            1.2f,
            1
        },
        {
            25f,
            27f,
            30f,
            33f,
            35f,
            40f
        }
    };

    /// <summary>
    /// Same layout as the first weapon's cost table: four stat rows by six level columns, with -1
    /// in the final column.
    /// </summary>
    int[,] weaponTwoUpdateCost = new int[,] {
        {
            700,
            850,
            900,
            1200,
            1500,
            -1
        },
        {
            450,
            600,
            750,
            900,
            1000,
            -1
        },
        {
            500,
            750,
            900,
            1200,
            1500,
            -1
        },
        {
            600,
            850,
            1000,
            1200,
            1500,
            -1
        }
    };

    //Weapon 3 update package
    float[,] weaponThreeUpdateValues = new float[,] {
        {
            25f,
            30f,
            35f,
            40f,
            45f,
            50f
        },
        {
            16f,
            17f,
            18f,
            19f,
            20f,
            22f
        },
        {
            2f,
            1.8f,
            1.6f,
            1.4f,
            1.2f,
            1
        },
        {
            35f,
            38f,
            40f,
            45f,
            48f,
            50f
        }
    };

    /// <summary>
    /// Same layout again; GetWeaponUpdateCost picks this table for weapon index 2.
    /// </summary>
    int[,] weaponThreeUpdateCost = new int[,] {
        {
            900,
            1000,
            1200,
            1500,
            2000,
            -1
        },
        {
            550,
            750,
            900,
            1200,
            1800,
            -1
        },
        {
            400,
            800,
            1000,
            1500,
            2000,
            -1
        },
        {
            600,
            500,
            800,
            1200,
            1400,
            -1
        }
    };

    //Level wise objective
    LevelObjective[] levelObjectives = {
        //chapter one
        new LevelObjective(5, 1, 40),
        new LevelObjective(5, 1,40),
        new LevelObjective(10, 1,40),

        //chapter two
        new LevelObjective(10, 2,50),
        new LevelObjective(12, 2, 50),
        new LevelObjective(12, 2, 50),

        //chapter three
        new LevelObjective(12, 3, 50),
        new LevelObjective(15, 3,55),
        new LevelObjective(15, 4,55),

        //chapter four
        new LevelObjective(18, 4,55),
        new LevelObjective(20, 12,55),
        new LevelObjective(20, 12,65),

        //chapter five
        new LevelObjective(25, 10,65),
        new LevelObjective(25, 10,65),
        new LevelObjective(25, 10,65),

        new LevelObjective(25, 13,70),
        new LevelObjective(25, 13,70),
        new LevelObjective(25, 12,70),

        new LevelObjective(25, 12,70),
        new LevelObjective(30, 12,75),
        new LevelObjective(30, 12,75),

        new LevelObjective(30, 12,75),
        new LevelObjective(30, 12,75),
        new LevelObjective(30, 15,80),

        new LevelObjective(30, 15,80),
        new LevelObjective(35, 15,80),
        new LevelObjective(35, 15,80),

        new LevelObjective(35, 15,85),
        new LevelObjective(40, 15,85),
        new LevelObjective(50, 15,90)
    };

    //chapter wise golds reward if the user finished the levels
    int[] levelReward = {
        20, 40, 60, 80, 100,
        120, 140, 160, 180, 200,
        220, 240, 260, 280, 300,
        320, 340, 360, 380, 400,
        420, 440, 460 ,480, 500
    };
    public int SensitivityState
    {
        get
        {
            return sensitivityState;
        }
        set
        {
            sensitivityState = value;
        }
    }

    public int TotalHeadshot
    {
        get
        {
            return totalHeadshot;
        }
        set
        {
            totalHeadshot = value;
        }
    }

    public int TotalKill
    {
        get
        {
            return totalKill;
        }
        set
        {
            totalKill = value;
        }
    }

    public int TutorialLevel
    {
        get
        {
            return tutorialLevel;
        }
        set
        {
            tutorialLevel = value;
        }
    }

    public bool VolumeState
    {
        get
        {
            return volumeOn;
        }
        set
        {
            volumeOn = value;
        }
    }

    public int UnlockedChapters
    {
        get
        {
            return chaptersUnlocked;
        }
    }
    public int CurrentLevel
    {
        get
        {
            return currentLevel;
        }
        set
        {
            // Values outside 0 to 9 are ignored, which keeps the index used by
            // GetLevelObjective(), GetLevelReward() and levelStars in range.
            if (value >= 0 && value < totalLevel)
                currentLevel = value;
        }
    }

    public int TotalCash
    {
        get
        {
            return cash;
        }
        set
        {
            // Negative values are ignored, and anything above 999999999 is capped. For example,
            // setting 1000000500 stores 999999999, while setting -5 leaves the current cash as it
            // was.
            if (value >= 0 && value <= 999999999)
                cash = value;
            else if (value > 999999999)
                cash = 999999999;
        }

    }

    public int TotalGold
    {
        get
        {
            return gold;
        }
        set
        {
            if (value >= 0 && value <= 999999999)
                gold = value;
            else if (value > 999999999)
                gold = 999999999;
        }
    }

    public int SelectedWeapon
    {
        get
        {
            return selectedWeapon;
        }
        set
        {
            // Only indexes 0 to 2 are stored; any other value leaves the previous selection in
            // place.
            if (value >= 0 && value < totalWeapon)
                selectedWeapon = Mathf.Clamp(value, 0, totalWeapon - 1);
        }

    }

    public int SelectedChapter
    {
        get
        {
            return selectedChapter;
        }

        set
        {
            // Accepts chapter numbers 0 to 4 and ignores everything else.
            if (value > -1 && value < 5)
                selectedChapter = value;
        }

    }

    private RageArt[] rageArt =
{
        new RageArt(2, 30),
        new RageArt(1, 30),
        new RageArt(2, 30),
        new RageArt(1, 30),
        new RageArt(1, 30),
        new RageArt(1, 30),
        new RageArt(1, 30),
        new RageArt(1, 30),
        new RageArt(2, 30),
        new RageArt(1, 30),
        new RageArt(1, 45),
        new RageArt(1, 45),
        new RageArt(1, 45),
        new RageArt(1, 45),
        new RageArt(1, 45),
        new RageArt(1, 45),
        new RageArt(1, 45),
        new RageArt(1, 45),
        new RageArt(1, 45),
        new RageArt(1, 45),
        new RageArt(1, 45),
        new RageArt(1, 45),
        new RageArt(1, 45),
        new RageArt(1, 45),
        new RageArt(1, 45)
    };


    [HideInInspector]
    public bool gameStarted;

    /// <summary>
    /// The first instance claims the static slot and persists across scenes. Any later copy
    /// destroys its GameObject and returns before LoadData, so a scene reload cannot overwrite the
    /// live state with what is on disk.
    /// </summary>
    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(this);
        }
        else
        {
            Destroy(gameObject);
            return;
        }

        LoadData();
    }

    // Use this for initialization
    void Start()
    {
        // Every sound method plays through this component, so the GameObject needs an AudioSource
        // attached.
        audioSrc = GetComponent<AudioSource>();
    }

    #region Data Management Functions
    /// <summary>
    /// File.Create replaces any existing save. The using declaration disposes the stream when the
    /// method ends, so the file is closed even if serialization throws.
    /// </summary>
    public void SaveData()
    {
        BinaryFormatter bf = new BinaryFormatter();
        using FileStream file = File.Create(Application.persistentDataPath + FileName);
        PlayerData data = new PlayerData();

        // Both arrays are checked before the copy loop below reads and writes fields on each
        // element, so an unusable entry is swapped for a fresh WeaponStats first.
        CheckWeaponStats(this.weaponStats);
        CheckWeaponStats(data.weaponStats);
        data.volumeOn = this.volumeOn;
        data.sensitivityState = this.sensitivityState;
        data.gold = this.gold;
        data.cash = this.cash;
        data.selectedWeapon = this.selectedWeapon;
        data.tutorialLevel = this.tutorialLevel;
        data.chaptersUnlocked = this.chaptersUnlocked;
        data.totalKill = this.totalKill;
        data.totalHeadshot = this.totalHeadshot;
        data.availableAutofireSec = this.availableAutofireSec;
        data.availableGernade = this.availableGernade;
        data.availableHealthkit = this.availableHealthkit;
        data.userConsentTaken = this.userConsentTaken;
        data.gdprStatus = gdprStatus;
        // The count of 6 equals the length of rewardAchievedStatus, which is totalLevel minus 4.
        Array.Copy(this.rewardAchievedStatus, data.rewardAchievedStatus, 6);
        Array.Copy(this.weaponPower, data.weaponPower, totalWeapon);

        // Copies element by element into the arrays that PlayerData already owns.
        for (int i = 0; i < unlockedLevels.Length; i++)
        {
            data.unlockedLevels[i] = unlockedLevels[i];
        }

        for (int i = 0; i < gunUnlockStatus.Length; i++)
        {
            data.gunUnlockStatus[i] = gunUnlockStatus[i];
        }

        for (int i = 0; i < totalLevel; i++)
        {
            data.levelStars[i] = this.levelStars[i];
        }

        for (int i = 0; i < totalWeapon; i++)
        {
            data.weaponStats[i].firePowerLevel = this.weaponStats[i].firePowerLevel;
            data.weaponStats[i].fireRateLevel = this.weaponStats[i].fireRateLevel;
            data.weaponStats[i].reloadTimeLevel = this.weaponStats[i].reloadTimeLevel;
            data.weaponStats[i].clipSizeLevel = this.weaponStats[i].clipSizeLevel;
            data.weaponStats[i].totalPower = this.weaponStats[i].totalPower;
            data.weaponStats[i].currentPower = this.weaponStats[i].currentPower;
        }
        // The whole PlayerData object is written in one call; LoadData reads it back with a
        // matching cast.
        bf.Serialize(file, data);
        file.Close();
    }

    private void LoadData()
    {
        // With no save file, the field defaults declared above stay in force.
        if (File.Exists(Application.persistentDataPath + FileName))
        {
            BinaryFormatter bf = new BinaryFormatter();
            PlayerData data;
            using (FileStream file = File.Open(Application.persistentDataPath + FileName, FileMode.Open))
            {
                try
                {
                    // Only a SerializationException is caught here; I/O errors from opening the
                    // file still propagate to Awake.
                    data = (PlayerData)bf.Deserialize(file);
                }
                catch (SerializationException)
                {
                    return; // an unreadable save: the game starts from the defaults
                }
            }

            // As in SaveData, both weapon arrays are checked before their elements' fields are
            // copied.
            CheckWeaponStats(this.weaponStats);
            CheckWeaponStats(data.weaponStats);
            this.volumeOn = data.volumeOn;
            this.sensitivityState = data.sensitivityState;
            this.gold = data.gold;
            this.cash = data.cash;
            // These assignments go straight to the fields, so the setters' range checks and caps
            // do not apply to loaded values.
            this.selectedWeapon = data.selectedWeapon;
            this.tutorialLevel = data.tutorialLevel;
            this.chaptersUnlocked = data.chaptersUnlocked;
            this.totalKill = data.totalKill;
            this.totalHeadshot = data.totalHeadshot;
            this.availableAutofireSec = data.availableAutofireSec;
            this.availableGernade = data.availableGernade;
            this.availableHealthkit = data.availableHealthkit;
            this.userConsentTaken = data.userConsentTaken;
            gdprStatus = data.gdprStatus;
            Array.Copy(data.rewardAchievedStatus, this.rewardAchievedStatus, 6);
            Array.Copy(data.weaponPower, this.weaponPower, totalWeapon);


            // The loop length comes from the saved array, while the target is this object's
            // five-entry unlockedLevels array.
            for (int i = 0; i < data.unlockedLevels.Length; i++)
            {
                unlockedLevels[i] = data.unlockedLevels[i];
            }

            for (int i = 0; i < totalLevel; i++)
            {
                this.levelStars[i] = data.levelStars[i];
            }

            for (int i = 0; i < gunUnlockStatus.Length; i++)
            {
                gunUnlockStatus[i] = data.gunUnlockStatus[i];
            }

            for (int i = 0; i < totalWeapon; i++)
            {
                this.weaponStats[i].firePowerLevel = data.weaponStats[i].firePowerLevel;
                this.weaponStats[i].fireRateLevel = data.weaponStats[i].fireRateLevel;
                this.weaponStats[i].reloadTimeLevel = data.weaponStats[i].reloadTimeLevel;
                this.weaponStats[i].clipSizeLevel = data.weaponStats[i].clipSizeLevel;
                this.weaponStats[i].totalPower = data.weaponStats[i].totalPower;
                this.weaponStats[i].currentPower = data.weaponStats[i].currentPower;
            }
        }
    }
    #endregion

    #region SOUND FUNCITONS
    public void HeadshotSound()
    {
        audioSrc.PlayOneShot(headShotSound);
    }
    public void ClickSound()
    {
        audioSrc.PlayOneShot(click);
    }

    public void OutOfItemSound()
    {
        audioSrc.PlayOneShot(outOfItem);
    }

    public void UnlockSound()
    {
        audioSrc.PlayOneShot(unlock);
    }
    public void NetworkErrorSound()
    {
        audioSrc.PlayOneShot(networkError);

    }

    public void CashCounterSound()
    {
        audioSrc.PlayOneShot(cashCounter);
    }

    public void StarRewardSound()
    {
        audioSrc.PlayOneShot(starReward);
    }
    #endregion

    #region LEVEL
    /// <summary>
    /// Looks up the reward by the current level index, which the CurrentLevel setter keeps between
    /// 0 and 9.
    /// </summary>
    public int GetLevelReward()
    {
        return levelReward[currentLevel];
    }

    public int GetLevelReward(int i)
    {
        return levelReward[i];
    }

    public LevelObjective GetLevelObjective(int i)
    {
        // Out-of-range indexes return null rather than throwing, so callers must handle a null
        // objective.
        if (i > -1 && i < levelObjectives.Length)
        {
            return levelObjectives[i];
        }
        return null;
    }

    /// <summary>
    /// Unlike the overload above, this one has no range check and relies on currentLevel already
    /// being valid.
    /// </summary>
    public LevelObjective GetLevelObjective()
    {
        return levelObjectives[currentLevel];
    }
    #endregion

    #region WEAPON DATA
    /// <summary>
    /// weaponCost has only two entries, so valid indexes are 0 and 1.
    /// </summary>
    public int GetWeaponCost(int i)
    {
        return weaponCost[i];
    }

    public int GetLevelStars(int i)
    {
        return levelStars[i];
    }

    #endregion

    #region Update Player Functions

    /// <summary>
    /// Coins are added directly to the field, so the TotalCash cap of 999999999 is not applied on
    /// this path. The first unlock counter advances only on a win at the frontier level: with
    /// unlockedLevels[0] at 3 and currentLevel 3, a success raises it to 4, while replaying level 1
    /// changes nothing. Stars keep the best result, and the save runs last so every change above is
    /// persisted.
    /// </summary>
    public void UpdatePlayerData(int stars, int coinsEarned, bool success = false)
    {
        cash += coinsEarned;
        if (success && unlockedLevels[0] == currentLevel && currentLevel < totalLevel)
            unlockedLevels[0]++;
        // Must run after the counter update so that a newly reached threshold unlocks the next
        // chapter in this same call.
        CheckChaptersStatus();
        int total = 0;

        for (int i = 0; i < unlockedLevels.Length; i++)
        {
            total += unlockedLevels[i];
        }

        // Sums all five counters; when the total reaches exactly 10, the analytics game-over event
        // is sent.
        if (total == totalLevel)
            MyAnalytics.GameOver();

        //check previous levelStar with level
        if (levelStars[currentLevel] < stars)
            levelStars[currentLevel] = stars;

        SaveData();

    }
    #endregion

    #region UI Updater
    public bool IsWeaponUnlocked(int i)
    {
        return gunUnlockStatus[i];
    }

    /// <summary>
    /// Shows an interstitial at once; the index is passed through to the ad SDK unchanged.
    /// </summary>
    public void ShowAd(int i)
    {
        ConsoliAds.Instance.ShowInterstitial(i);
    }

    public void ShowAd(int i, float delay)
    {
        // The coroutine runs on this persistent object, so the delayed ad still shows after a
        // scene change.
        StartCoroutine(Ad(i, delay));
    }
    #endregion

    #region WEAPON DATA 2
    /// <summary>
    /// Unlocks the weapon in memory only; the flag reaches disk on the next SaveData call.
    /// </summary>
    public void GunUnlocked(int i)
    {
        if (!gunUnlockStatus[i])
        {
            gunUnlockStatus[i] = true;
        }
    }

    public float GetWeaponPower(int weaponNumber)
    {
        return weaponPower[weaponNumber];
    }

    public void SetWeaponPower(int weaponNumber)
    {
        // Each call adds 0.025 with no upper limit. Starting from 0.5, four calls give 0.6.
        weaponPower[weaponNumber] += 0.025f;
    }

    #endregion

    #region WeaponUpdateScene Updater

    public WeaponStats GetWeaponStats()
    {
        return weaponStats[selectedWeapon];
    }

    public WeaponStats GetSelectiveWeaponStats(int i)
    {
        return weaponStats[i];
    }

    /// <summary>
    /// Returns the price of the next step for each of the four stats, in the order fire power, fire
    /// rate, reload time, clip size. For example, weapon 0 at levels 2, 0, 0 and 5 yields 400, 400,
    /// 300 and -1. An index outside 0 to 2 yields four zeros.
    /// </summary>
    public int[] GetWeaponUpdateCost(int i)
    {
        int[] currentWeaponCost = new int[4];

        switch (i)
        {
            case 0:
                currentWeaponCost = GetUpdateCost(weaponOneUpdateCost, i);
                break;
            case 1:
                currentWeaponCost = GetUpdateCost(weaponTwoUpdateCost, i);
                break;
            case 2:
                currentWeaponCost = GetUpdateCost(weaponThreeUpdateCost, i);
                break;
        }
        return currentWeaponCost;
    }

    /// <summary>
    /// updateNumber picks the stat using the same 0 to 3 order as the table rows. There is no upper
    /// bound here, so callers must stop at level 5, because the tables have only six columns. The
    /// change is not saved by this method.
    /// </summary>
    public void SetWeaponUpdateStats(int updateNumber, int weapon)
    {
        print("updating weapon stats");
        switch (updateNumber)
        {
            case 0:
                weaponStats[weapon].firePowerLevel++;
                break;
            case 1:
                weaponStats[weapon].fireRateLevel++;
                break;
            case 2:
                weaponStats[weapon].reloadTimeLevel++;
                break;
            case 3:
                weaponStats[weapon].clipSizeLevel++;
                break;
        }
    }

    /// <summary>
    /// Touches only the first weapon's fire power, and never takes it below level 0.
    /// </summary>
    public void DowngradeWeaponUpdateStats()
    {
        print("in data manager = " + weaponStats[0].firePowerLevel);
        if (weaponStats[0].firePowerLevel > 0)
        {
            weaponStats[0].firePowerLevel--;
        }
    }

    /// <summary>
    /// Returns the stat values at each stat's current level for the given weapon. For example,
    /// weapon 1 with fire power level 1 reports 14 in the first slot. Indexes outside 0 to 2 return
    /// null.
    /// </summary>
    public float[] GetWeaponUpdateValueChange(int i)
    {
        float[] stats = null;

        switch (i)
        {
            case 0:
                stats = GetUpdateValue(weaponOneUpdateValues, i);
                break;
            case 1:
                stats = GetUpdateValue(weaponTwoUpdateValues, i);
                break;
            case 2:
                stats = GetUpdateValue(weaponThreeUpdateValues, i);
                break;
        }

        return stats;
    }


    /// <summary>
    /// Gives the same result as GetWeaponUpdateValueChange(selectedWeapon), chosen by the stored
    /// selection instead of an argument.
    /// </summary>
    public float[] GetCurrentWeaponStatsValue()
    {

        float[] stats = null;

        switch (selectedWeapon)
        {
            case 0:
                stats = GetCurrentValue(weaponOneUpdateValues);
                break;
            case 1:
                stats = GetCurrentValue(weaponTwoUpdateValues);
                break;
            case 2:
                stats = GetCurrentValue(weaponThreeUpdateValues);
                break;
        }

        return stats;

    }

    public int GetUnlockedLevels(int i)
    {
        return unlockedLevels[i];
    }

    /// <summary>
    /// Reads one column per row, each column being that stat's current level for the weapon. A
    /// level above 5 would throw IndexOutOfRangeException.
    /// </summary>
    float[] GetUpdateValue(float[,] doubleArr, int weapon)
    {
        float[] selectedStats = new float[4];

        selectedStats[0] = doubleArr[0, weaponStats[weapon].firePowerLevel];
        selectedStats[1] = doubleArr[1, weaponStats[weapon].fireRateLevel];
        selectedStats[2] = doubleArr[2, weaponStats[weapon].reloadTimeLevel];
        selectedStats[3] = doubleArr[3, weaponStats[weapon].clipSizeLevel];

        return selectedStats;
    }

    float[] GetCurrentValue(float[,] doubleArr)
    {

        float[] selectedStats = new float[4];

        selectedStats[0] = doubleArr[0, weaponStats[selectedWeapon].firePowerLevel];
        selectedStats[1] = doubleArr[1, weaponStats[selectedWeapon].fireRateLevel];
        selectedStats[2] = doubleArr[2, weaponStats[selectedWeapon].reloadTimeLevel];
        selectedStats[3] = doubleArr[3, weaponStats[selectedWeapon].clipSizeLevel];

        return selectedStats;
    }

    /// <summary>
    /// Same per-row lookup as GetUpdateValue, applied to a cost table.
    /// </summary>
    int[] GetUpdateCost(int[,] arr, int weapon)
    {
        int[] selectedCost = new int[4];

        selectedCost[0] = arr[0, weaponStats[weapon].firePowerLevel];
        selectedCost[1] = arr[1, weaponStats[weapon].fireRateLevel];
        selectedCost[2] = arr[2, weaponStats[weapon].reloadTimeLevel];
        selectedCost[3] = arr[3, weaponStats[weapon].clipSizeLevel];
        return selectedCost;
    }
    #endregion

    #region helperFunction

    /// <summary>
    /// Touches each element's fire power field; if that access throws, as it would for a null
    /// entry, the element is replaced with a new WeaponStats, which resets that weapon's upgrade
    /// levels.
    /// </summary>
    private void CheckWeaponStats(WeaponStats[] ws)
    {
        for (int i = 0; i < ws.Length; i++)
        {
            try
            {
                ws[i].firePowerLevel.ToString();
            }
            catch (Exception)
            {
                ws[i] = new WeaponStats();
            }

        }
    }


    /// <summary>
    /// The checks run in chapter order, so the last one that passes wins. For example,
    /// unlockedLevels[0] at 4 gives 2 chapters, and unlockedLevels[1] at 4 as well gives 3. The
    /// value only ever moves to a higher count here.
    /// </summary>
    void CheckChaptersStatus()
    {
        if (this.unlockedLevels[0] > 3)
            chaptersUnlocked = 2;
        if (this.unlockedLevels[1] > 3)
            chaptersUnlocked = 3;
        if (this.unlockedLevels[2] > 3)
            chaptersUnlocked = 4;
        if (this.unlockedLevels[3] > 3)
            chaptersUnlocked = 5;
    }
    #endregion

    IEnumerator Ad(int i, float d)
    {
        // WaitForSeconds uses scaled time, so a timeScale of 0 holds the ad back until time runs
        // again.
        yield return new WaitForSeconds(d);
        ConsoliAds.Instance.ShowInterstitial(i);
    }

    void OnApplicationPause(bool pause)
    {
        // Saves only when the app goes to the background; resuming (pause false) writes nothing.
        if (pause)
            SaveData();
    }
}
