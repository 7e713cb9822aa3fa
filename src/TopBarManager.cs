/*
 * Runs the top bar shared across screens. Its buttons fade in the settings, exit, store and
 * rewarded-video panels through UIHelper. ValueChanged redraws cash and gold from DataManager
 * after other screens change them. OnRewardedVideoClicked stores the gold amount offered, which
 * SelectionSceneManager grants when the video completes.
 */
using UnityEngine;
using TMPro;
using ConsoliDLL;

public class TopBarManager : MonoBehaviour
{
    public static TopBarManager instance;

    [SerializeField] TextMeshProUGUI cashText;
    [SerializeField] TextMeshProUGUI goldText;

    [SerializeField] GameObject settingsPanel;
    [SerializeField] GameObject exitPanel;

    [SerializeField] GameObject rewardedVideoPanel;

    [SerializeField] GameObject storePanel;

    CanvasGroup canvasGroupFadeIn;
    CanvasGroup canvasGroupFadeout;

    Coroutine lastFadeinCoroutine;
    Coroutine lastFadeoutCoroutine;

    int rewardedGoldAmount;

    UIHelper uIHelper;

    public int RewardedGoldAmoount
    {
        get
        {
            return rewardedGoldAmount;
        }
    }

    private void Awake()
    {
        // Set in Awake so other screens can reach it from their Start.
        instance = this;
    }

    // Use this for initialization
    void Start () 
	{
        uIHelper = UIHelper.instance;
	}

    public void OnSettingsClicked()
    {
        uIHelper.FadeIn(settingsPanel);
    }

    public void OnExitClicked()
    {
        uIHelper.FadeIn(exitPanel);
    }

    public void OnStoreClicked()
    {
        uIHelper.FadeIn(storePanel);
    }

    public void CancelExitClicked()
    {
        uIHelper.FadeOut(exitPanel);
    }

    public void ConfirmExitClicked()
    {
        print("application should exit.");

        // Application.Quit has no effect while running in the Unity editor.
        Application.Quit();
    }

    public void OnRewardedVideoClicked(int amount)
    {
        uIHelper.FadeIn(rewardedVideoPanel);

        rewardedGoldAmount = amount;

        // Child 2 of the panel holds the amount label, so this depends on the panel's hierarchy
        // order.
        rewardedVideoPanel.transform.GetChild(2).GetComponent<TextMeshProUGUI>().text = amount.ToString();
    }

    public void ValueChanged()
    {
        print(DataManager.instance.TotalGold);
        cashText.text = DataManager.instance.TotalCash.ToString(); 
        goldText.text = DataManager.instance.TotalGold.ToString();
    }

}
