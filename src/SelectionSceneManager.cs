/*
 * Drives the selection screen: it shows cash and gold from DataManager, swaps between the weapon
 * and mission panels, and runs rewarded video ads for placement 7 through ConsoliAds. Start loads
 * the ad and subscribes to its completion event, and OnDestroy unsubscribes. Update polls
 * readiness so OnShowRewardedVideo knows whether to play the ad or give feedback. A completed
 * video adds the gold amount stored by TopBarManager and closes the offer panel.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using ConsoliDLL;

public class SelectionSceneManager : MonoBehaviour
{
    public static SelectionSceneManager instance;

    [SerializeField] GameObject rewardedVideoPanel;
    [SerializeField] GameObject rewardedVideoBg;

    [SerializeField] Button rewardedVideoBtn;

    [SerializeField] TextMeshProUGUI cashText;
    [SerializeField] TextMeshProUGUI goldText;

    [SerializeField] GameObject weaponSelectionPanel;
    [SerializeField] GameObject weaponSelectionBackBtn;
    [SerializeField] GameObject missionSelectionPanel;

    CanvasGroup canvasGroupFadeIn;
    CanvasGroup canvasGroupFadeout;

    Coroutine lastFadeinCoroutine;
    Coroutine lastFadeoutCoroutine;

    UIHelper uIHelper;
    DataManager dataManager;
    TopBarManager topBarManager;

    bool _isRewardedVideoAvailable;
    bool _weaponSelectionSelected;
    bool _checkForRewardedVideo = true;


    private void Awake()
    {
        // Set in Awake so other objects can reach it from their Start.
        instance = this;
    }

    // Use this for initialization
    void Start () 
	{
        ConsoliAds.Instance.LoadRewarded(7);
        // The event is reached through the ConsoliAds type, so the handler must be removed in
        // OnDestroy or it would keep firing on a destroyed screen.
        ConsoliAds.onRewardedVideoAdCompletedEvent += onRewardedVideoCompleted;

        uIHelper = UIHelper.instance;
        dataManager = DataManager.instance;
        topBarManager = TopBarManager.instance;

        cashText.text = dataManager.TotalCash.ToString();
        goldText.text = dataManager.TotalGold.ToString();
    }

    void OnDestroy()
    {
        ConsoliAds.onRewardedVideoAdCompletedEvent -= onRewardedVideoCompleted;
    }

    private void Update()
    {
        // Polls every frame until an ad is reported ready, then stops. Showing a video starts the
        // polling again.
        if(_checkForRewardedVideo)
        {
            _isRewardedVideoAvailable = ConsoliAds.Instance.IsRewardedVideoAvailable(7);
        }

        if(_isRewardedVideoAvailable && _checkForRewardedVideo)
        {
            _checkForRewardedVideo = false;
        }
    }

    public void GoldAmountChanged()
    {
        goldText.text = dataManager.TotalGold.ToString();
    }

    public void CashAmountChanged()
    {
        cashText.text = dataManager.TotalCash.ToString();
    }
    
    public void OnWeaponSelectionButton()
    {
        // The weapon panel's current state picks the direction, and the back button shows only
        // while weapons are displayed.
        if(weaponSelectionPanel.activeSelf)
        {
            weaponSelectionBackBtn.SetActive(false);
            uIHelper.FadeIn(missionSelectionPanel);
            uIHelper.FadeOut(weaponSelectionPanel);
        }
        else
        {
            weaponSelectionBackBtn.SetActive(true);
            uIHelper.FadeIn(weaponSelectionPanel);
            uIHelper.FadeOut(missionSelectionPanel);
        }
        _weaponSelectionSelected = !_weaponSelectionSelected;
    }

    public void OnCloseRewardedPanel()
    {
        rewardedVideoBg.GetComponent<Animator>().SetTrigger("pop_out");
        // Waits one second for the pop_out animation before deactivating the panel; Invoke finds
        // the method by name.
        Invoke("DisableRewardedVideoPanel", 1);
    }

    public void OnShowRewardedVideo()
    {
        if (_isRewardedVideoAvailable)
        {
            ConsoliAds.Instance.ShowRewardedVideo(7);
            // Restarts polling so the availability flag is refreshed after this ad is used.
            _checkForRewardedVideo = true;
        }
        else if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            // Feedback 0 means the device reports no network; feedback 3 means it is online but no
            // ad is ready.
            uIHelper.ShowNegativeFeedback(0);
        }
        else
        {
            uIHelper.ShowNegativeFeedback(3);
        }
    }

    void DisableRewardedVideoPanel()
    {
        rewardedVideoPanel.SetActive(false);
    }

    /// <summary>
    /// A completed rewarded video grants the gold amount TopBarManager stored when it was offered.
    /// </summary>
    void onRewardedVideoCompleted()
    {
        // Adds whatever the last OnRewardedVideoClicked stored, or 0 if none was made.
        dataManager.TotalGold += topBarManager.RewardedGoldAmoount;
        GoldAmountChanged();
        rewardedVideoPanel.SetActive(false);
    }
}
