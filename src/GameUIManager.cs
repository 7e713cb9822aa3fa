/*
 * Runs the in-level HUD and menus. At start it reads the saved power-up counts and settings from
 * DataManager, and it passes the on-screen shoot, grenade, health kit, melee and auto-fire buttons
 * through to WeaponController. Update drives the cooldown and fill bars each frame. The pause,
 * level complete, level failed and free-health panels are faded in and out through CanvasGroup
 * coroutines, and Time.timeScale and two audio mixer snapshots are switched together so sound
 * follows the paused state. A rewarded-video completion event subscribed in Start uses two request
 * flags to decide whether it revives the player or doubles the level reward, and scene changes go
 * through LoadLevel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;

public class GameUIManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the most recently awoken instance, so a second copy in a scene replaces the
    /// first.
    /// </summary>
    public static GameUIManager instance;

    #region Serialize Fields

    [Header("Dialouge Panel")]
    [SerializeField] private GameObject dialougePanel;
    [SerializeField] private TextMeshProUGUI dialougeText;
    /// <summary>
    /// Indexed directly by DataManager.CurrentLevel in SetMissionObjectives, so it needs an entry
    /// for every level index that can be reached.
    /// </summary>
    [SerializeField] private string[] levelObjective;

    [Header("Gameplay")]
    [SerializeField] private GameObject objectiveCompleteBadge;
    [SerializeField] private GameObject shootButton;
    [SerializeField] private GameObject crosshair;
    /// <summary>
    /// Recoloured together by EnemyInSight: red while an enemy is in sight, white otherwise.
    /// </summary>
    [SerializeField] private Image[] crosshairImages;
	[SerializeField] private Image health_bar;
	[SerializeField] private Button autoFireButton;
    [SerializeField] private TextMeshProUGUI autoFireButtonText;
    [SerializeField] private GameObject gernadeObj;
    [SerializeField] private GameObject healthkitObj;
    [SerializeField] private GameObject canvas;
    [SerializeField] private GameObject playerHurtPanel;
    /// <summary>
    /// Indexed by DataManager.SelectedWeapon in Start, and only that entry is activated, so the
    /// array order must match the weapon numbering.
    /// </summary>
    [SerializeField] private GameObject[] weapon_images;
    [SerializeField] private TextMeshProUGUI txt_clip_size;
    [SerializeField] private GameObject headshot_medal;

    [Header("Level Pause")]
    [SerializeField] private GameObject pause_panel;
    [SerializeField] private GameObject pause_panel_button;
    [SerializeField] private Image[] levelObjectives_bg;

    [Header("Level Complete")]
    [SerializeField] private GameObject level_complete_panel;
    [SerializeField] private GameObject level_complete_button;
    /// <summary>
    /// The first stars entries are enabled on level complete, and stars can reach three, so at
    /// least three images are needed.
    /// </summary>
    [SerializeField] private Image[] stars_images;
    [SerializeField] private TextMeshProUGUI coins_text;
    [SerializeField] private TextMeshProUGUI gold_text;

    [Header("Level Failed")]
    [SerializeField] private GameObject level_failed_panel;
    [SerializeField] private GameObject level_failed_button;
    [SerializeField] private GameObject blood_effect_image;

    [Header("Free Health")]
    [SerializeField] private GameObject free_health_panel;
    [SerializeField] private GameObject freeHealthOkButton;
    [SerializeField] private TextMeshProUGUI freeHealthGoldText;
    [SerializeField] private GameObject negativeFeedbackPanel;

    [Header("Loading")]
    [SerializeField] private GameObject loading_panel;

    #endregion

    #region AudioClips

    [Header("Sound Clip")]
    public AudioClip coinCollect;
    public AudioClip starCollect;
    public AudioClip headShotSound;

    #endregion

    #region Snasphots

    /// <summary>
    /// Mixer states switched with a 0.01 second transition on every pause and resume; LowPass
    /// chooses between them from Time.timeScale.
    /// </summary>
    public AudioMixerSnapshot paused;
    public AudioMixerSnapshot unpaused;

    #endregion


    /// <summary>
    /// Tutorial step flags: aim is set when the first tutorial card shows, DisableAimAnimation
    /// swaps it for shoot, and OnShootDown only schedules the end of the tutorial while shoot is
    /// set.
    /// </summary>
    [HideInInspector]public bool aimImageActive, shootImageActive;
    public RectTransform pointer;
    /// <summary>
    /// Grenade cooldown in seconds; it must be positive because OnEnable and Update divide by it.
    /// </summary>
    public float delayInGernadeThrow;
    public GameObject tutorialPanel;
    public GameObject pauseButton;

    #region Private Varibales 

    private WeaponController weaponController;
    private Animator crosshairAnimator;
    private DataManager dataManager;
    private AudioSource audioSrc;
	/// <summary>
	/// Handle of the running ShowHeadshotMedal coroutine; HeadshotMedal stops it before starting
	/// another so the 0.5 second display restarts.
	/// </summary>
	private Coroutine last_routine;
    private AsyncOperation async;

    private bool killZombieObjectiveComplete;
    private bool headShotObjectiveComplete;
    /// <summary>
    /// False during the cooldown after a throw; Update sets it back once Time.time reaches
    /// gernadeDelayStartTime.
    /// </summary>
    private bool canThrowGernade = true;
    private bool is_canvas_routine_running;
    /// <summary>
    /// Starts false and is set true only by OnGernadeButton when grenades remain, so Update's
    /// grenade cooldown code and its LowPass call run only after such a throw.
    /// </summary>
    private bool gernadeAvailable;
    private bool is_routine_running;
    /// <summary>
    /// CheckAttack hides a hurt indicator only while right_attack or left_attack is still set, then
    /// clears that flag.
    /// </summary>
    private bool is_attacked, right_attack, left_attack;
    private bool isAutoFire;
    private bool isPaused;
    private bool isTutorialComplete;
    private bool destinationUpdated;

    /// <summary>
    /// Holds the Time.time at which the grenade cooldown ends, set in OnGernadeButton.
    /// </summary>
    private float gernadeDelayStartTime;
    private float gernadeThrowDelay;
    /// <summary>
    /// Holds the Time.time at which the current auto-fire run runs out, set in OnAutoFire from the
    /// stored seconds.
    /// </summary>
    private float autoFireStartTime;
    private float autoFireDelay;
    private float autoFireDuration;

     /// <summary>
     /// maxCoins is the level's coin total; counter is shared by GoldCounter and CoinsCounter,
     /// which each reset it, so they run one after the other; coinSoundCounter paces the coin
     /// sound.
     /// </summary>
     private int maxCoins, counter, coinSoundCounter;
     private int headshotCount, killsCount, dialougeMessageCount;
     /// <summary>
     /// Seconds between counter steps: coins use the delay as is and gold uses twice it.
     /// letterPause is the per-letter delay in TypeText.
     /// </summary>
     private float delayInCounter = 0.01f, letterPause = 0.025f;

     /// <summary>
     /// Update polls ad availability while this is true and stops once a video is reported
     /// available, so _isRewardedVideoAvailable stays true for the rest of the scene.
     /// </summary>
     private bool _checkForRewardedVideo = true;
     private bool _isRewardedVideoAvailable;
     /// <summary>
     /// Set when a video is requested and read by onRewardedVideoCompleted to choose revive or
     /// double reward; the revive flag is checked first.
     /// </summary>
     private bool _levelFailRewardedVideo;
     private bool _doubleRewardedVideo;

     private string[] dialougeMessages;
    private string floatingTextTag = "FloatingText";

    /// <summary>
    /// Animator parameters are hashed once so SetBool avoids a string lookup on each call.
    /// </summary>
    private static readonly int crosshair_shoot = Animator.StringToHash("shoot_down");
    private static readonly int crosshair_running = Animator.StringToHash("running");

    private Image gernadeLoadingImage;
    private Image autofireBarImage;
    private Button gernadeButton;
    private Button healthKitButton;
    private TextMeshProUGUI gernadeAmountText, healthkitAmountText;
    private LevelManager levelManager;
    private ObjectPooler objectPooler;
    private Coroutine lastRoutine;

    /// <summary>
    /// Written by ShowLevelCompletePanel; stars is both the number of stars shown and the base of
    /// the gold reward, stars + 1.
    /// </summary>
    private bool levelCompletionStar;
    private bool headShotStar;
    private bool healthStar;
    private int stars;

    //Hard Coded Store - Level Objectives
    private int[,] objectives = new int[,] { { 1, 40 }, { 1, 45 }, { 2, 50 }, { 2, 60 }, { 3, 70 }, { 3, 70 }, { 4, 70 }, { 4, 70 }, { 5, 80 }, { 5, 80 } };

    #endregion


    #region Clubed Methods
    
     /// <summary>
     /// Greys out the auto-fire button and empties its bar when no auto-fire seconds are saved, and
     /// otherwise makes it active with a full bar. OnEnable runs before Start, so the bar image is
     /// fetched here rather than taken from Start's cache, and DataManager.instance must already
     /// exist.
     /// </summary>
     void OnEnable()
    {
        dataManager = DataManager.instance;
        // This reduces to 1 / delayInGernadeThrow, and OnGernadeButton inverts it back, so the
        // cooldown in seconds equals delayInGernadeThrow. For example, a delay of 3 gives 1/3 here
        // and 1 / (1/3) = 3 seconds there.
        gernadeThrowDelay = delayInGernadeThrow / (delayInGernadeThrow * delayInGernadeThrow);

        if (dataManager.AvailableAutofireSecAmount <= 0)
        {
            autoFireButton.gameObject.GetComponent<CanvasGroup>().alpha = 0.5f;
            autoFireButton.interactable = false;

            // The bar is the first child of the button's second child, the same path Start uses.
            autofireBarImage = autoFireButton.transform.GetChild(1).transform.GetChild(0).GetComponent<Image>();
            autofireBarImage.fillAmount = 0;
        }
        else
        {
            autoFireButton.gameObject.GetComponent<CanvasGroup>().alpha = 1;
            autoFireButton.interactable = true;

            autofireBarImage = autoFireButton.transform.GetChild(1).transform.GetChild(0).GetComponent<Image>();
            autofireBarImage.fillAmount = 1;

            if (autofireBarImage != null)
            {
                autofireBarImage.fillAmount = 1;
            }
        }

        
    }


    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Unsubscribes from the static ad-completion event so a HUD destroyed with its scene is not
    /// called when a later video finishes.
    /// </summary>
    void OnDestroy()
    {
        ConsoliAds.onRewardedVideoAdCompletedEvent -= onRewardedVideoCompleted;
    }

    /// <summary>
    /// Preloads a rewarded video and subscribes to its completion, then caches the singletons and
    /// child components. WeaponController.instance and LevelManager.instance must exist by this
    /// point, and the child indices used here fix the layout expected under the grenade, health kit
    /// and auto-fire buttons.
    /// </summary>
    void Start()
    {
        ConsoliAds.Instance.LoadRewarded(7);
        ConsoliAds.onRewardedVideoAdCompletedEvent += onRewardedVideoCompleted;

        weaponController = WeaponController.instance;
        levelManager = LevelManager.instance;
        audioSrc = GetComponent<AudioSource>();
        objectPooler = GetComponent<ObjectPooler>();
        crosshairAnimator = crosshair.GetComponent<Animator>();
        gernadeButton = gernadeObj.GetComponent<Button>();
        healthKitButton = healthkitObj.GetComponent<Button>();

        gernadeLoadingImage = gernadeObj.transform.GetChild(0).GetComponent<Image>();
        gernadeAmountText = gernadeObj.transform.GetChild(1).transform.GetChild(0).GetComponent<TextMeshProUGUI>();
        healthkitAmountText = healthkitObj.transform.GetChild(1).transform.GetChild(0).GetComponent<TextMeshProUGUI>();
        autofireBarImage = autoFireButton.transform.GetChild(1).transform.GetChild(0).GetComponent<Image>();
        
        //set correct weapon image
        weapon_images[dataManager.SelectedWeapon].SetActive(true);
        // AudioListener.volume is global and LoadLevel and ShowLevelFailedPanel leave it at zero,
        // so it is restored here when sound is enabled.
        if (dataManager.VolumeState && AudioListener.volume == 0)
        {
            AudioListener.volume = 1;
        }

        // CheckForPowerUps relies on the button and text references cached just above.
        CheckForPowerUps();


        UpdateClipSize(weaponController.MaxAmmo);

        // Either starts the tutorial or opens the mission objective dialogue directly, which also
        // lowers the ambience.
        ShowTutorialLevel();
    }

    /// <summary>
    /// Runs three independent timers each frame: the ad availability poll, the auto-fire countdown
    /// and the grenade cooldown.
    /// </summary>
    void Update()
    {
        if (_checkForRewardedVideo)
        {
            _isRewardedVideoAvailable = ConsoliAds.Instance.IsRewardedVideoAvailable(7);
        }

        if (_isRewardedVideoAvailable && _checkForRewardedVideo)
        {
            _checkForRewardedVideo = false;
        }

        if (isAutoFire)
        {
            // When the run expires, the stored seconds are zeroed and saved, because the whole
            // allowance was granted when the run began.
            if (autoFireStartTime <= Time.time)
            {
                //disable on screen auto-shoot button and enable normal shoot button
                dataManager.AvailableAutofireSecAmount = 0;
                dataManager.SaveData();

                shootButton.SetActive(true);
                autoFireButton.gameObject.GetComponent<CanvasGroup>().alpha = 0.5f;
                autoFireButton.interactable = false;

                autofireBarImage.fillAmount = 0;

                isAutoFire = false;
                weaponController.AutoFire = isAutoFire;
                weaponController.IsShooting = false;
            }
            else
            {
                // The fill falls from 1 to 0 across the run; with 20 seconds stored and 5 left it
                // is 5 / 20 = 0.25. The divisor stays unchanged while a run is live, because
                // OnAutoFire writes it only when a run stops.
                autofireBarImage.fillAmount = (autoFireStartTime - Time.time) / dataManager.AvailableAutofireSecAmount;
            }
        }

        // Until gernadeAvailable is set, the rest of Update, including LowPass, is skipped.
        if (!gernadeAvailable)
            return;

        if (!canThrowGernade)
        {
            if (Time.time >= gernadeDelayStartTime)
            {
                gernadeLoadingImage.fillAmount = 0;
                canThrowGernade = true;
                gernadeButton.interactable = true;
            }
            else
            {
                if (gernadeButton.interactable)
                {
                    gernadeButton.interactable = false;
                }

                // The fill rises from 0 to 1 as the cooldown passes; with a 3 second delay and 1
                // second left it is 1 - 1/3 ≈ 0.67.
                gernadeLoadingImage.fillAmount = 1 - ((gernadeDelayStartTime - Time.time) / delayInGernadeThrow);
            }
        }

        // Keeps the mixer snapshot in step with Time.timeScale.
        LowPass();
    }

    #endregion

    #region Ad Methods
    /// <summary>
    /// Shows the rewarded video that doubles the level-complete reward and marks the request so the
    /// completion handler pays the right reward. When no video is available, feedback child 0 is
    /// shown if the device is offline and child 1 otherwise.
    /// </summary>
    public void OnDoubleRewardVideo()
    {
        if (_isRewardedVideoAvailable)
        {
            print("rewarded video is availble and should show.");
            ConsoliAds.Instance.ShowRewardedVideo(7);
            _doubleRewardedVideo = true;
        } else
        {
            if(Application.internetReachability == NetworkReachability.NotReachable)
            {
                ShowNegativeFeedback(0);
            } else
            {
                ShowNegativeFeedback(1);
            }
        }
    }

    /// <summary>
    /// Works like OnDoubleRewardVideo, but the video's completion revives the player from the
    /// free-health panel.
    /// </summary>
    public void OnShowRewardedVideo()
    {
        if (_isRewardedVideoAvailable)
        {
            ConsoliAds.Instance.ShowRewardedVideo(7);
            _levelFailRewardedVideo = true;
        } else
        {
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                ShowNegativeFeedback(0);
            }
            else
            {
                ShowNegativeFeedback(1);
            }
        }
    }

    #endregion

    #region UI Buttons

    //dialouge panel
    public void OnGotit()
    {
        //Unmute Ambience sounds
        if (dataManager.VolumeState)
        {
            // Restores the volume that SetMissionObjectives or ShowTutorialLevel lowered to 0.2.
            AudioListener.volume = 1;
        }

        unpaused.TransitionTo(0.01f);
        // UpdatePlayerDestination does its work only on the first call in a scene, so closing the
        // dialogue again does not move the destination twice.
        StartCoroutine(UpdatePlayerDestination());
    }


    //free health panel
    public void OnFreeHealthCancel()
    {
        // Disables this object's audio source, which is the same one used to play the headshot
        // sound.
        GetComponent<AudioSource>().enabled = false;
        unpaused.TransitionTo(0.01f);
        // Time is resumed before the failed panel is shown and the death is reported to
        // LevelManager.
        Time.timeScale = 1;

        free_health_panel.SetActive(false);

        //show level failed panel
        level_failed_panel.SetActive(true);
        level_failed_panel.GetComponent<CanvasGroup>().alpha = 1;
        level_failed_button.SetActive(true);

        levelManager.ConfirmDead();
    }

    //free health panel
    public void OnFreeHealthOk()
    {
        // The revive costs 10 gold; ShowFreeHealth hides this button when the player holds less
        // than 10.
        dataManager.TotalGold -= 10;

        unpaused.TransitionTo(0.01f);
        Time.timeScale = 1;

        free_health_panel.SetActive(false);

        //continue level
        StartCoroutine(RegenarateHealth());
    }

    /// <summary>
    /// Spends one grenade, then either ends grenade use when the count reaches zero or starts the
    /// cooldown. The button is disabled in both cases; Update re-enables it when the cooldown ends,
    /// but Update returns early once gernadeAvailable is false, so the last grenade leaves it off.
    /// </summary>
    public void OnGernadeButton()
    {
        dataManager.AvailableGernadeAmount--;  //decrease from data
        int amount = dataManager.AvailableGernadeAmount;

        if(amount <= 0)
        {
            gernadeAvailable = false;

            //disable gernade amount panel
            gernadeObj.transform.GetChild(1).gameObject.SetActive(false);
        } else
        {
            gernadeDelayStartTime = Time.time + (1 / gernadeThrowDelay);
            gernadeAvailable = true;
            canThrowGernade = false;
        }

        gernadeAmountText.text = amount.ToString();
        gernadeButton.interactable = false;

        weaponController.OnGernade();
    }

    /// <summary>
    /// Spends one health kit and triggers WeaponController.OnEnergyShot. At zero it hides the count
    /// badge and disables the button, and that disabled button is what stops further use, since the
    /// count is decremented before any check.
    /// </summary>
    public void OnHealthkitButton()
    {
        dataManager.AvailableHealthkitAmount--;  //decreae from data
        int amount = dataManager.AvailableHealthkitAmount;

        if (amount <= 0)
        {
            healthkitObj.transform.GetChild(1).gameObject.SetActive(false);
            healthKitButton.interactable = false;
        }

        healthkitAmountText.text = amount.ToString();

        weaponController.OnEnergyShot();
    }


    /// <summary>
    /// Toggles auto-fire. Starting a run spends nothing yet and sets the end time from the stored
    /// seconds. Stopping writes the remaining seconds back, rounded and clamped at zero, and saves
    /// them: with 20 seconds stored and a stop after 7.4, 12.6 remain and 13 is saved.
    /// </summary>
    public void OnAutoFire()
    {
        if (isAutoFire)
        {
            autoFireButtonText.color = Color.white;

            // This is the seconds still remaining on the current run; they are kept as the new
            // stored allowance.
            autoFireDuration = autoFireStartTime - Time.time ;

            if (autoFireDuration > dataManager.AvailableAutofireSecAmount)
            {
                dataManager.AvailableAutofireSecAmount = 0;
            }
            else
            {
                dataManager.AvailableAutofireSecAmount = Mathf.Max(0, Mathf.RoundToInt(autoFireDuration));
            }
            dataManager.SaveData();
            weaponController.IsShooting = false;
        }
        else
        {
            autoFireButtonText.color = Color.red;
            autoFireStartTime = Time.time + dataManager.AvailableAutofireSecAmount;

            print("in autoshoot : " + autoFireStartTime);
        }

        // The flag is flipped after both branches, so each branch sees the state from before the
        // press.
        isAutoFire = !isAutoFire;

        weaponController.AutoFire = isAutoFire;
        // The manual shoot button is hidden while auto-fire runs.
        shootButton.SetActive(!isAutoFire);
    }

    /// <summary>
    /// Shows the level objective dialogue and lowers ambience to 0.2 under the paused snapshot;
    /// OnGotit restores both. Time.timeScale is not changed here.
    /// </summary>
    public void SetMissionObjectives()
    {
        //Mute ambience sounds
        if (dataManager.VolumeState)
        {
            AudioListener.volume = 0.2f;
        }

        paused.TransitionTo(0.01f);

        dialougeText.text = levelObjective[dataManager.CurrentLevel];
        dialougePanel.SetActive(true);
    }

    public void ShowBloodEffect()
    {
        blood_effect_image.SetActive(true);
    }

    public void EnemyInSight(bool state)
    {
        if (state)
        {
            for (int i = 0; i < crosshairImages.Length; i++)
            {
                crosshairImages[i].color = Color.red;
            }
        }
        else
        {
            for (int i = 0; i < crosshairImages.Length; i++)
            {
                crosshairImages[i].color = Color.white;
            }
        }
    }

    public void CrossHairFocuse(bool state)
    {
        crosshairAnimator.SetBool(crosshair_running, state);
    }

    /// <summary>
    /// Time is not frozen here: the FadeIn overload with a bool sets timeScale to 0 only after the
    /// panel is fully visible. Its waits use scaled time, so the fade has to finish before the
    /// freeze.
    /// </summary>
    public void Pause()
    {
        dataManager.ShowAd(4, 1f);

        isPaused = true;

        ClickSound();
        StartCoroutine(FadeIn(pause_panel, true));
    }

    private void ShowLevelPauseButton()
    {
        pause_panel_button.SetActive(true);
    }

    /// <summary>
    /// Time and sound are restored before the panel fades out, because FadeOut waits in scaled time
    /// and would stall while timeScale is 0.
    /// </summary>
    public void Resume()
    {
        isPaused = false;
        unpaused.TransitionTo(0.01f);
        Time.timeScale = 1.0f;

        LowPass();

        ClickSound();
        StartCoroutine(FadeOut(pause_panel));
    }

    /// <summary>
    /// Time.timeScale and AudioListener.volume persist across scene loads, so they are reset before
    /// the current build index is reloaded.
    /// </summary>
    public void Restart()
    {
        AudioListener.volume = 1;
        unpaused.TransitionTo(0.01f);
        Time.timeScale = 1.0f;

        ClickSound();

        loading_panel.SetActive(true);
        StartCoroutine(LoadLevel(SceneManager.GetActiveScene().buildIndex));
    }

    /// <summary>
    /// Saves and loads build index 0; a quit is reported to analytics only if the pause menu was
    /// opened.
    /// </summary>
    public void SelectionScene()
    {
        if (isPaused)
        {
            MyAnalytics.LevelQuit(dataManager.CurrentLevel + 1);
        }

        AudioListener.volume = 1;
        unpaused.TransitionTo(0.01f);
        Time.timeScale = 1.0f;

        ClickSound();

        loading_panel.SetActive(true);
        dataManager.SaveData();
        StartCoroutine(LoadLevel(0));
    }

    /// <summary>
    /// Like SelectionScene, but it loads build index 1 and always reports a quit.
    /// </summary>
    public void LevelQuit()
    {
        MyAnalytics.LevelQuit(dataManager.CurrentLevel + 1);

        AudioListener.volume = 1;
        unpaused.TransitionTo(0.01f);
        Time.timeScale = 1.0f;

        ClickSound();

        loading_panel.SetActive(true);
        dataManager.SaveData();
        StartCoroutine(LoadLevel(1));
    }

    public void MuteSound()
    {
        GetComponent<AudioSource>().enabled = false;
    }


    /// <summary>
    /// Stops shooting, computes the coin reward and stars, stores them and starts the animated
    /// panel. Coins are 100 + 5 per kill + 10 per headshot + the level reward, so 12 kills, 3
    /// headshots and a level reward of 50 give 100 + 60 + 30 + 50 = 240. Finishing gives one star,
    /// and meeting the headshot target and ending with at least the required health add one each.
    /// </summary>
    public void ShowLevelCompletePanel(float health, int enemiesKill)
    {
        weaponController.AutoFire = false;
        weaponController.IsShooting = false;

        MyAnalytics.LevelComplete(dataManager.CurrentLevel + 1);
        //calculate earned coins
        LevelObjective objective = dataManager.GetLevelObjective(dataManager.CurrentLevel);

        int totalCoins = 100;
        totalCoins = totalCoins +  (enemiesKill * 5);
        totalCoins = totalCoins + (headshotCount * 10);
        totalCoins = totalCoins + dataManager.GetLevelReward();

        maxCoins = totalCoins;

        dataManager.TotalHeadshot += headshotCount;
        dataManager.TotalKill += enemiesKill;

        stars = 1;
        levelCompletionStar = true;
        if (headshotCount >= objective.headShot)
        {
            headShotStar = true;
            stars++;
        }
        if (health >= objective.health)
        {
            healthStar = true;
            stars++;
        }

        for (int i = 0; i < stars; i++)
        {
            stars_images[i].enabled = true;
        }

        // Gold is stars + 1, so from 2 to 4; GoldCounter later counts up to the same value.
        dataManager.TotalGold += stars + 1;
        dataManager.UpdatePlayerData(stars, maxCoins, true);

        StartCoroutine(FadeInLevelComplete(level_complete_panel, stars, totalCoins));
    }
    
    /// <summary>
    /// Offers a paid revive and shows the current gold; the OK button is hidden when fewer than 10
    /// gold are held.
    /// </summary>
    public void ShowFreeHealth()
    {
        freeHealthGoldText.text = dataManager.TotalGold.ToString();
        if (dataManager.TotalGold < 10)
        {
            freeHealthOkButton.SetActive(false);
        }

        free_health_panel.SetActive(true);
    }

    /// <summary>
    /// Silences all audio through AudioListener.volume, which Restart and the scene-exit methods
    /// set back to 1. It fades in the failed panel and reveals its button a second later through
    /// Invoke, which finds the method by name.
    /// </summary>
    public void ShowLevelFailedPanel()
    {
        AudioListener.volume = 0;

        MyAnalytics.LevelFail(dataManager.CurrentLevel + 1);
        StartCoroutine(FadeIn(level_failed_panel));
        Invoke("ShowLevelFailedButton", 1f);
    }

    private void ShowLevelFailedButton()
    {
        level_failed_button.SetActive(true);
    }

    #endregion

    #region Other Methods

    /// <summary>
    /// For each power-up whose saved amount is exactly zero, greys out or disables its button and
    /// hides its count badge; for the others it writes the count. A zero grenade count clears
    /// gernadeAvailable and disables the grenade button.
    /// </summary>
    private void CheckForPowerUps()
    {
        int gernadeAmount = dataManager.AvailableGernadeAmount;
        int healthKitAmount = dataManager.AvailableHealthkitAmount;
        int autoFireAmount = dataManager.AvailableAutofireSecAmount;

        if(autoFireAmount == 0)
        {
            autoFireButton.gameObject.GetComponent<CanvasGroup>().alpha = 0.5f;
            autoFireButton.interactable = false;
            autofireBarImage.fillAmount = 0;
        }

        if(gernadeAmount == 0)
        {
            gernadeAvailable = false;
            gernadeButton.interactable = false;

            gernadeObj.transform.GetChild(1).gameObject.SetActive(false);
        } else
        {
            gernadeAmountText.text = gernadeAmount.ToString();
        }

        if(healthKitAmount == 0)
        {
            healthKitButton.interactable = false;
            healthkitObj.transform.GetChild(1).gameObject.SetActive(false);
        } else
        {
            healthkitAmountText.text = healthKitAmount.ToString();
        }
    }

    /// <summary>
    /// TutorialLevel 0 starts the tutorial: ambience is lowered, the pause button is hidden and the
    /// tutorial panel's first card is shown, after which DisableAimAnimation and
    /// DisableShootAnimation step through it. Any other value goes straight to the objective
    /// dialogue.
    /// </summary>
    private void ShowTutorialLevel()
    {
        if (dataManager.TutorialLevel == 0)
        {
            //Mute ambience sounds for Tutorial
            if (dataManager.VolumeState) { AudioListener.volume = 0.2f; }

            pauseButton.SetActive(false);
            tutorialPanel.SetActive(true);

            //enable on screen aim image
            aimImageActive = true;

            //show first tutorial
            tutorialPanel.transform.GetChild(0).gameObject.SetActive(true);
        } else
        {
            isTutorialComplete = true;

            SetMissionObjectives();
        }
    }

    void ClickSound()
    {
        dataManager.ClickSound();
    }

    /// <summary>
    /// Tells PlayerHealth to restore health, then raises the bar by 0.01 every 0.02 seconds and
    /// snaps it to 1, so from empty it takes about 100 steps. The waits use scaled time, which is
    /// why OnFreeHealthOk and the revive path of onRewardedVideoCompleted set timeScale to 1 first.
    /// </summary>
    private IEnumerator RegenarateHealth()
    {
        PlayerHealth.instance.RegenerateHealth();
        while (health_bar.fillAmount < 1)
        {
            health_bar.fillAmount += 0.01f;
            yield return new WaitForSeconds(0.02f);
        }
        health_bar.fillAmount = 1;
    }

    /// <summary>
    /// Returns the bar to white one second after the last hit; HealthBarUpdate restarts this on
    /// each hit.
    /// </summary>
    private IEnumerator SetHealthBarColor()
    {
        yield return new WaitForSeconds(1);
        health_bar.color = Color.white;
    }
    
    /// <summary>
    /// Writes message into the dialogue text one character at a time, waiting a frame plus
    /// letterPause after each one. While obj is inactive it waits one extra frame per letter
    /// instead of stopping. At the end it clears lastRoutine, the handle HealthBarUpdate also uses.
    /// </summary>
    private IEnumerator TypeText(GameObject obj, string message)
    {
        dialougeText.text = string.Empty;

        foreach (char letter in message.ToCharArray())
        {
            if (!obj.activeSelf)
                yield return null;

            dialougeText.text += letter;
            yield return 0;
            yield return new WaitForSeconds(letterPause);
        }
        lastRoutine = null;
    }

    /// <summary>
    /// Raises the CanvasGroup alpha by 0.1 every 0.02 seconds until it reaches 1, about ten steps
    /// or 0.2 seconds; obj needs a CanvasGroup.
    /// </summary>
    private IEnumerator FadeIn(GameObject obj)
    {
        obj.SetActive(true);
        CanvasGroup fadeInGroup = obj.GetComponent<CanvasGroup>();
        while (fadeInGroup.alpha < 1)
        {
            fadeInGroup.alpha += 0.1f;
            yield return new WaitForSeconds(0.02f);
        }
    }

    /// <summary>
    /// After the fade, reveals one star every 1.5 seconds using the children at indices 1, 3 and 5
    /// of the panel's second child, then starts the gold and coin count-up and moves TutorialLevel
    /// on one step.
    /// </summary>
    private IEnumerator FadeInLevelComplete(GameObject obj, int stars, int coins)
    {
        obj.SetActive(true);
        CanvasGroup fadeInGroup = obj.GetComponent<CanvasGroup>();
        while (fadeInGroup.alpha < 1)
        {
            fadeInGroup.alpha += 0.1f;
            yield return new WaitForSeconds(0.02f);
        }

        for (int i = 0; i < stars; i++)
        {
            level_complete_panel.transform.GetChild(1).transform.GetChild(1 + (i * 2)).gameObject.SetActive(true);
            dataManager.StarRewardSound();

            yield return new WaitForSeconds(1.5f);
        }

        //to show gold
        StartCoroutine(GoldCounter());

        // Steps 0 to 1, 1 to 2 and 2 to 3; values of 3 or more are left as they are.
        if(dataManager.TutorialLevel == 0)
        {
            dataManager.TutorialLevel = 1;
        } else if(dataManager.TutorialLevel == 1)
        {
            dataManager.TutorialLevel = 2;
        } else if(dataManager.TutorialLevel == 2)
        {
            dataManager.TutorialLevel = 3;
        }
    }

    /// <summary>
    /// Overload used by Pause: once the panel is fully visible it switches to the paused snapshot
    /// and freezes time.
    /// </summary>
    private IEnumerator FadeIn(GameObject obj, bool isPaused)
    {
        obj.SetActive(true);
        CanvasGroup fadeInGroup = obj.GetComponent<CanvasGroup>();
        while (fadeInGroup.alpha < 1)
        {
            fadeInGroup.alpha += 0.1f;
            yield return new WaitForSeconds(0.02f);
        }

        paused.TransitionTo(0.01f);
        Time.timeScale = 0.0f;

        LowPass();
    }

    /// <summary>
    /// Shows the hurt panel and its hit-direction child direction - 1, so direction must be at
    /// least 1. After the fade and the delay, only directions 1 and 2 hide their child again, and
    /// then the panel fades out. For example, direction 2 turns on child 1, waits about 0.2 seconds
    /// of fade plus 0.5, turns child 1 off and fades out.
    /// </summary>
    private IEnumerator FadeIn(GameObject obj, float delay, int direction)
    {
        is_attacked = false;
        obj.SetActive(true);
        playerHurtPanel.transform.GetChild(direction - 1).gameObject.SetActive(true);
        CanvasGroup fadeInGroup = obj.GetComponent<CanvasGroup>();
        while (fadeInGroup.alpha < 1)
        {
            fadeInGroup.alpha += 0.1f;
            yield return new WaitForSeconds(0.02f);
        }
        yield return new WaitForSeconds(delay);
        if (direction == 1)
        {
            playerHurtPanel.transform.GetChild(0).gameObject.SetActive(false);
        }
        else if (direction == 2)
        {
            playerHurtPanel.transform.GetChild(1).gameObject.SetActive(false);
        }

        StartCoroutine(FadeOut(playerHurtPanel));
    }

    /// <summary>
    /// Lowers alpha by 0.1 every 0.02 seconds and deactivates obj at zero; the scaled-time waits
    /// stall while timeScale is 0.
    /// </summary>
    private IEnumerator FadeOut(GameObject obj)
    {
        CanvasGroup fadeOutGroup = obj.GetComponent<CanvasGroup>();
        while (fadeOutGroup.alpha > 0)
        {
            fadeOutGroup.alpha -= 0.1f;
            yield return new WaitForSeconds(0.02f);
        }
        obj.SetActive(false);
    }

    /// <summary>
    /// After 1.5 seconds shows an ad and the failed-panel button, then freezes time and the mixer.
    /// </summary>
    private IEnumerator ShowFailedBottomBar()
    {
        yield return new WaitForSeconds(1.5f);

        dataManager.ShowAd(3);
        level_failed_button.SetActive(true);

        paused.TransitionTo(0.01f);
        Time.timeScale = 0.0f;
    }

    /// <summary>
    /// is_routine_running tells HeadshotMedal whether last_routine is still live and must be
    /// stopped first.
    /// </summary>
    private IEnumerator ShowHeadshotMedal()
    {
        dataManager.HeadshotSound();
        is_routine_running = true;
        headshot_medal.SetActive(true);
        yield return new WaitForSeconds(0.5f);
        headshot_medal.SetActive(false);
        is_routine_running = false;
    }

    private IEnumerator GoldCounter()
    {
        counter = 0;
        yield return new WaitForSeconds(0.5f);

        // Gold counts up to stars + 1, one per step, and the exact value is written afterwards;
        // ShowLevelCompletePanel already added it.
        while (counter < stars + 1)
        {
            counter++;
            coinSoundCounter++;

            dataManager.CashCounterSound();

            gold_text.text = counter.ToString();
            yield return new WaitForSeconds(delayInCounter * 2f);
        }

        gold_text.text = (stars + 1).ToString();

        // CoinsCounter starts only after gold has finished, because both use counter.
        StartCoroutine(CoinsCounter());

        yield return null;
    }

    /// <summary>
    /// With maxCoins of 240 the text runs 10, 20 … 240 in 24 steps of 0.01 seconds; with 245 it
    /// would show 250 before the exact total is written.
    /// </summary>
    private IEnumerator CoinsCounter()
    {
        counter = 0;
        yield return new WaitForSeconds(0.5f);

        // Coins count in steps of 10, so the text can pass maxCoins. The exact total is written
        // after the loop; UpdatePlayerData already added it. Sound plays on every second step.
        while (counter < maxCoins)
        {
            counter += 10;
            coinSoundCounter++;

            if(coinSoundCounter >= 2)
            {
                dataManager.CashCounterSound();
                coinSoundCounter = 0;
            }

            coins_text.text = counter.ToString();
            yield return new WaitForSeconds(delayInCounter);
        }

        dataManager.ShowAd(2);
        coins_text.text = maxCoins.ToString();

        // The button stays active after the first count, so a second count after a doubled reward
        // leaves it as it is.
        if (!level_complete_button.activeSelf)
        {
            level_complete_button.SetActive(true);
        }

        yield return null;
    }

    /// <summary>
    /// After one second, hides the right indicator (i == 1, child 0) or the left one (i == 2, child
    /// 1), but only while its flag is still set, and clears that flag.
    /// </summary>
    private IEnumerator CheckAttack(int i)
    {
        yield return new WaitForSeconds(1);
        if (i == 1)
        {
            if (right_attack)
            {
                playerHurtPanel.transform.GetChild(0).gameObject.SetActive(false);
                right_attack = false;
            }
        }
        else if (i == 2)
        {
            if (left_attack)
            {
                playerHurtPanel.transform.GetChild(1).gameObject.SetActive(false);
                left_attack = false;
            }
        }

        yield return new WaitForSeconds(1);
    }

    /// <summary>
    /// Shows text on the badge's first child for three seconds.
    /// </summary>
    private IEnumerator ShowObjectiveCompleteBadge(string text)
    {
        objectiveCompleteBadge.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = text;
        objectiveCompleteBadge.SetActive(true);
        yield return new WaitForSeconds(3f);
        objectiveCompleteBadge.SetActive(false);
    }

    /// <summary>
    /// destinationUpdated limits this to one run per scene; DestinationController.UpdateDestination
    /// is called two seconds after the dialogue closes.
    /// </summary>
    private IEnumerator UpdatePlayerDestination()
    {
        if (!destinationUpdated)
        {
            destinationUpdated = true;
            yield return new WaitForSeconds(2);
            DestinationController.instance.UpdateDestination();
        }
    }

    /// <summary>
    /// Mutes audio, fades in the loading panel, waits a second, shows an ad and loads scene i in
    /// the background with activation held back. With activation off, AsyncOperation.progress stops
    /// at 0.9, so that is when activation is allowed and the load completes. The one-second wait
    /// uses scaled time, which is why every caller first sets timeScale to 1.
    /// </summary>
    private IEnumerator LoadLevel(int i)
    {

        //applicaiton volume set to 0
        AudioListener.volume = 0;

        StartCoroutine(FadeIn(loading_panel));
        yield return new WaitForSeconds(1f);

        dataManager.ShowAd(6);

        async = SceneManager.LoadSceneAsync(i);
        async.allowSceneActivation = false;

        while (!async.isDone)
        {
            if (async.progress == 0.9f)
            {
                async.allowSceneActivation = true;
            }
            yield return null;
        }
        yield return null;
    }
    #endregion

    #region UI Update Methods

    /// <summary>
    /// Starts a reload only when one is not already running.
    /// </summary>
    public void Reload()
    {
        //show animation for reloading
        if (!weaponController.IsReloading)
        {
            weaponController.ReloadGun();
        }
    }


    public void UpdateClipSize(int amount)
    {
        txt_clip_size.text = amount.ToString();
    }

    public void ShowLevelObjective(string[] objectives)
    {
        for (int i = 0; i < objectives.Length; i++)
        {
        }
    }



    /// <summary>
    /// Counts a headshot toward the level-complete reward and restarts the medal display; the
    /// coroutine is started by name, and the stored handle is what gets stopped.
    /// </summary>
    public void HeadshotMedal()
    {
        headshotCount++;
        audioSrc.PlayOneShot(headShotSound);
        if (is_routine_running)
        {
            StopCoroutine(last_routine);
        }
        last_routine = StartCoroutine("ShowHeadshotMedal");
    }


    /// <summary>
    /// direction selects the hurt indicator in the FadeIn overload: 1 is child 0 and 2 is child 1.
    /// </summary>
    public void OnPlayerDamage(int direction)
    {
        is_attacked = true;

        StartCoroutine(FadeIn(playerHurtPanel, 0.5f, direction));
    }

    /// <summary>
    /// Takes a pooled text object, parents it to the canvas, places it at the screen position of
    /// location and shows only child i of its first three children; an i outside 0 to 2 leaves all
    /// three hidden. Needs Camera.main.
    /// </summary>
    public void CreateFloatingText(int i, Vector3 location)
    {
        GameObject textObj = objectPooler.GetPooledObject(floatingTextTag);

        //convert location to screen position
        Vector2 screenPoint = Camera.main.WorldToScreenPoint(location);

        textObj.transform.SetParent(canvas.transform, false);
        textObj.transform.position = screenPoint;
        for (int j = 0; j < 3; j++)
        {
            if (i == j)
            {
                textObj.transform.GetChild(j).gameObject.SetActive(true);
            }
            else
            {
                textObj.transform.GetChild(j).gameObject.SetActive(false);
            }
        }
        textObj.SetActive(true);
    }

    public void OnMelee()
    {
        weaponController.OnMelee();
    }

    /// <summary>
    /// Pressing fire animates the crosshair and starts shooting; during the tutorial's shoot step
    /// it also ends the tutorial a second later through Invoke.
    /// </summary>
    public void OnShootDown()
    {
        crosshairAnimator.SetBool(crosshair_shoot, true);

        // Fetches the weapon controller again if a press arrives before Start has cached it.
        if(weaponController == null)
        {
            weaponController = WeaponController.instance;
        }

        if (dataManager.TutorialLevel == 0 && shootImageActive)
        {
            Invoke("DisableShootAnimation", 1f);
        }

        if (!weaponController.IsShooting)
        {
            weaponController.IsShooting = true;
        }
    }

    public void OnShootUp()
    {
        crosshairAnimator.SetBool(crosshair_shoot, false);

        if (weaponController == null)
        {
            weaponController = WeaponController.instance;
        }

        if (weaponController.IsShooting)
        {
            weaponController.IsShooting = false;
        }
    }


    /// <summary>
    /// Health is taken on a 0 to 100 scale and rounded to two decimals for the fill, so 67.456
    /// gives 0.67. The bar turns red, and SetHealthBarColor, restarted on each call, turns it white
    /// one second after the last hit.
    /// </summary>
    public void HealthBarUpdate(float current_health)
    {
        health_bar.color = Color.red;

        health_bar.fillAmount = (float)Math.Round(current_health / 100f, 2);

        if (lastRoutine != null)
        {
            StopCoroutine(lastRoutine);
        }

        lastRoutine = StartCoroutine(SetHealthBarColor());
    }

    /// <summary>
    /// Second tutorial step: swaps the aim card (child 0) for the shoot card (child 1).
    /// </summary>
    public void DisableAimAnimation()
    {
        tutorialPanel.transform.GetChild(0).gameObject.SetActive(false);
        shootImageActive = true;
        aimImageActive = false;
        tutorialPanel.transform.GetChild(1).gameObject.SetActive(true);
    }

    /// <summary>
    /// Ends the tutorial and, while TutorialLevel is still 0, opens the objective dialogue;
    /// TutorialLevel moves on only when the level completes.
    /// </summary>
    public void DisableShootAnimation()
    {
        shootImageActive = false;
        tutorialPanel.transform.GetChild(1).gameObject.SetActive(false);
        tutorialPanel.SetActive(false);

        if(dataManager.TutorialLevel == 0)
        {
            SetMissionObjectives();
        }

        isTutorialComplete = true;
    }

    /// <summary>
    /// Starts the same regeneration as the revive paths, without changing Time.timeScale.
    /// </summary>
    public void RegeneratePlayerHealth()
    {
        StartCoroutine("RegenarateHealth");
    }

    //for disabling purpose
    public void ShowNegativeFeedback(int index)
    {
        // Hides every child of the feedback panel and then shows only child index; the ad methods
        // pass 0 when offline and 1 otherwise.
        DataManager.instance.OutOfItemSound();

        negativeFeedbackPanel.SetActive(true);

        for (int i = 0; i < negativeFeedbackPanel.transform.childCount; i++)
        {
            negativeFeedbackPanel.transform.GetChild(i).gameObject.SetActive(false);
        }

        negativeFeedbackPanel.transform.GetChild(index).gameObject.SetActive(true);
    }

    #endregion

    #region Event Delegates
    /// <summary>
    /// Handles the ad completion event. The level-fail flag is checked first, and each branch
    /// clears its own flag so the next video is paid out according to its own request.
    /// </summary>
    void onRewardedVideoCompleted()
    {
        if (_levelFailRewardedVideo)
        {
            unpaused.TransitionTo(0.01f);
            Time.timeScale = 1;

            free_health_panel.SetActive(false);

            //continue level
            StartCoroutine(RegenarateHealth());

            _levelFailRewardedVideo = false;

        } else if(_doubleRewardedVideo)
        {
            // Hides child 1 of the level-complete button before the extra reward is credited.
            level_complete_button.transform.GetChild(1).gameObject.SetActive(false);

            dataManager.TotalGold += stars + 1;
            dataManager.TotalCash += maxCoins;
            
            // The level's gold and coins are credited once more, so each is doubled. GoldCounter
            // then shows stars + 1 (stars is set so that this is twice the first gold), and its
            // chained CoinsCounter shows maxCoins, doubled.
            stars = stars * 2 + 1;
            maxCoins = maxCoins * 2;

            print("after double reward, stars : " + stars + " , coins : " + maxCoins);

            // Example: 2 stars first paid 3 gold and 240 coins; stars becomes 5, so GoldCounter
            // shows 6 gold, and the coins then count to 480.
            StartCoroutine(GoldCounter());

            _doubleRewardedVideo = false;
        }
        
    }
    #endregion

    #region Time Changing Methods

    /// <summary>
    /// Picks the paused snapshot while time is frozen and the unpaused one otherwise; Update,
    /// Resume and the pausing fade call it so sound follows the game's time state.
    /// </summary>
    private void LowPass()
    {
        if (Time.timeScale == 0f)
        {
            paused.TransitionTo(0.01f);
        }
        else
        {
            unpaused.TransitionTo(0.01f);
        }
    }

    #endregion
}
