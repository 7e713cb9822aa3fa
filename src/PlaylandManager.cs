/*
 * Runs a prize-wheel spin: the screen flashes random prize slots for about a second, then awards
 * the slot and amount shown last. A spin starts from Spin when DataManager reports a free spin, or
 * from OnBuySpin after paying a gold price that doubles each time. OnWatchVideo unlocks a free
 * spin after a short wait. StartSpining drives the animation through GenerateUniqueIndex, which
 * sets the shared index and prizeAmount fields. It then adds the prize to the local balance
 * copies, starts a counter coroutine that animates the matching label, and writes all five
 * balances back through UpdateDataManager. In tutorial level 2 the back button stays hidden until
 * the spin ends and the next tutorial step is shown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using ConsoliDLL;

/// <summary>
/// Prize wheel screen. It mirrors the DataManager balances in local fields, read again when used,
/// animates the spin, awards the last prize shown and writes the balances back.
/// </summary>
public class PlaylandManager : MonoBehaviour
{
    [SerializeField] GameObject newImage;

    /// <summary>
    /// One generator is kept for the object's lifetime and drives both the slot choice and the
    /// prize amount.
    /// </summary>
    System.Random random = new System.Random();

    [Header("Tutorial Spin")]
    [SerializeField] GameObject tutorialGameObj;
    [SerializeField] GameObject tutorialParentGameObj;
    [SerializeField] GameObject dialougeBoxGameObj;
    [SerializeField] GameObject backgroundFadeGameObj;
    [SerializeField] GameObject tutorialPanel;

    [Header("Buttons")]
    [SerializeField] GameObject backButton;
    [SerializeField] GameObject watchVideoButton;
    [SerializeField] GameObject payGoldButton;
    [SerializeField] GameObject spinButton;
    [SerializeField] GameObject spinEffect;

    [SerializeField] Sprite[] itemSprites;
    [SerializeField] Image itemImage;

    [SerializeField] GameObject animImage;
    [SerializeField] Sprite[] animImageSprites;
    [SerializeField] TextMeshProUGUI itemImageText;
    [SerializeField] TextMeshProUGUI animImageText;

    [SerializeField] TextMeshProUGUI availableGoldAmountText;
    [SerializeField] TextMeshProUGUI availableCashAmountText;
    [SerializeField] TextMeshProUGUI availableHealthkitAmountText;
    [SerializeField] TextMeshProUGUI availableGernadeAmountText;
    [SerializeField] TextMeshProUGUI availableAutofireAmountText;

    DataManager dataManager;
    UIHelper uIHelper;

    int availableGoldAmount;
    int availableCashAmount;
    int availableHealthkitAmount;
    int availableGernadeAmount;
    int availableAutofireAmount;

    /// <summary>
    /// Seconds between counter ticks: the cash and autofire counters wait this long per step, and
    /// the other counters wait twice as long (0.02 s).
    /// </summary>
    float delayInCounter = 0.01f;

    Image animImageComponent;
    /// <summary>
    /// Seconds of spin animation elapsed. The spin loop stops once it reaches 1. The field is
    /// shared between spins, so StartSpining sets it back to 0 at the end; a paid spin relies on
    /// that because OnBuySpin does not reset it.
    /// </summary>
    float timer;
    /// <summary>
    /// Slot shown last, 0 to 4. After a spin it is the slot awarded: 0 gold, 1 cash, 2 autofire, 3
    /// Gernade, 4 healthkit.
    /// </summary>
    int index;
    /// <summary>
    /// -1 lets the very first pick take any slot.
    /// </summary>
    int lastIndex = -1;
    /// <summary>
    /// Amount that belongs to index; GenerateUniqueIndex always sets the two together.
    /// </summary>
    int prizeAmount;

    void Start()
    {
        uIHelper = UIHelper.instance;

        dataManager = DataManager.instance;

        animImageComponent = animImage.GetComponent<Image>();

        // Shows a random item and amount before any spin, so the wheel starts with content.
        GenerateUniqueIndex();
        itemImage.sprite = itemSprites[index];
        itemImageText.text = prizeAmount.ToString();

        ReadBalances();

        // Child 1 of the pay button holds its price label, so this depends on the button's
        // hierarchy order.
        payGoldButton.transform.GetChild(1).GetComponent<TextMeshProUGUI>().text = dataManager.playlandGoldAmount.ToString();
        if(newImage.activeSelf)
        {
            newImage.SetActive(false);
        }
        // With a free spin, only the spin button is offered; without one, the player can pay gold
        // or watch a video instead.
        if(dataManager._spinAvailable)
        {
            spinButton.SetActive(true);
        }
        else
        {
            spinButton.SetActive(false);

            payGoldButton.SetActive(true);
            watchVideoButton.SetActive(true);
        }

        // In tutorial level 2 the player must spin before leaving; StartSpining turns the back
        // button on again after the spin.
        if (dataManager.TutorialLevel == 2)
        {
            backButton.SetActive(false);
        }
    }	

    /// <summary>
    /// Takes the balances as DataManager holds them now: other screens may have changed them since.
    /// </summary>
    void ReadBalances()
    {
        availableGoldAmount = dataManager.TotalGold;
        availableCashAmount = dataManager.TotalCash;
        availableHealthkitAmount = dataManager.AvailableHealthkitAmount;
        availableGernadeAmount = dataManager.AvailableGernadeAmount;
        availableAutofireAmount = dataManager.AvailableAutofireSecAmount;

        availableCashAmountText.text = availableCashAmount.ToString();
        availableGoldAmountText.text = availableGoldAmount.ToString();
        availableHealthkitAmountText.text = availableHealthkitAmount.ToString();
        availableGernadeAmountText.text = availableGernadeAmount.ToString();
        availableAutofireAmountText.text = availableAutofireAmount.ToString();
    }

	public void OnBack()
    {
        uIHelper.FadeOut(gameObject);
    }

    /// <summary>
    /// Picks a prize slot from 0 to 4, rerolling until it differs from the previous pick. Each
    /// animation frame therefore shows a new item. It also sets prizeAmount for that slot.
    /// </summary>
    void GenerateUniqueIndex()
    {
        // Next(0, 5) excludes its upper bound, so index is 0 to 4.
        index = random.Next(0, 5);
        // Rerolls only while the pick equals the last one, so with five slots this ends after few
        // tries.
        while(lastIndex == index)
        {
            index = random.Next(0, 5);
        }

        switch(index)
        {
            case 0:
                // Gold: 1 or 2.
                prizeAmount = random.Next(1, 3);
                break;
            case 1:
                // Cash: 1 to 9 times 100, e.g. a roll of 3 gives 300.
                prizeAmount = random.Next(1, 10);
                prizeAmount *= 100;
                break;
            case 2:
                // Autofire: 5, 10, 15, 20 or 25.
                prizeAmount = random.Next(1, 6);
                prizeAmount *= 5;
                break;
            case 3:
                prizeAmount = random.Next(1, 3);
                break;
            case 4:
                // Next(1, 2) can only return 1, so this slot always awards a single healthkit.
                prizeAmount = random.Next(1, 2);
                break;
        }

        lastIndex = index;
    }

    public void Spin()
    {
        if (dataManager.TutorialLevel == 2)
        {
            backgroundFadeGameObj.SetActive(false);
        }
            // Reset so the animation loop in StartSpining runs its full second.
            timer = 0;

        spinButton.SetActive(false);
        // Passing watchVideoButton means both the video and pay buttons come back once the spin
        // ends.
        StartCoroutine(StartSpining(watchVideoButton));
        // Consumes the free spin, so Start shows the pay and video options next time.
        dataManager._spinAvailable = false;
    }

    public void OnWatchVideo()
    {
        // When offline, this shows feedback 0; when online, it requests ad 0 through DataManager.
        if(Application.internetReachability == NetworkReachability.NotReachable)
        {
            uIHelper.ShowNegativeFeedback(0);
        }
        else
        {
            dataManager.ShowAd(0);
        }

        // The string form of StartCoroutine finds the coroutine by name, so renaming
        // RewardedFreeSpin breaks this without a compile error.
        StartCoroutine("RewardedFreeSpin");        
    }

    public void OnBuySpin()
    {
        // Reloads so the price is checked against the current gold.
        ReadBalances();
        if(availableGoldAmount >= dataManager.playlandGoldAmount)
        {
            // Deducts from both the local copy and DataManager, so the write-back at the end of
            // the spin keeps the deduction.
            availableGoldAmount -= dataManager.playlandGoldAmount;

            dataManager.TotalGold -= dataManager.playlandGoldAmount;
        
            availableGoldAmountText.text = availableGoldAmount.ToString();
            availableGoldAmountText.text = availableGoldAmount.ToString();

            // Each paid spin doubles the next price: 2, then 4, then 8, until RewardedFreeSpin
            // resets it to 2.
            dataManager.playlandGoldAmount *= 2;

            StartCoroutine(StartSpining(payGoldButton));

            payGoldButton.transform.GetChild(1).GetComponent<TextMeshProUGUI>().text = dataManager.playlandGoldAmount.ToString();
        }
        else
        {
            uIHelper.ShowNegativeFeedback(2);
        }
    }

    /// <summary>
    /// Copies all five local balances into DataManager and saves. Any balance changed elsewhere
    /// since the last ReadBalances would be replaced here, which is why StartSpining reads again
    /// first.
    /// </summary>
    void UpdateDataManager()
    {
        dataManager.TotalGold = availableGoldAmount;
        dataManager.TotalCash = availableCashAmount;
        dataManager.AvailableHealthkitAmount = availableHealthkitAmount;
        dataManager.AvailableGernadeAmount = availableGernadeAmount;
        dataManager.AvailableAutofireSecAmount = availableAutofireAmount;

        dataManager.SaveData();
    }

    /// <summary>
    /// Hides both purchase options, waits two seconds, then grants a free spin and resets the paid
    /// price to 2.
    /// </summary>
    IEnumerator RewardedFreeSpin()
    {
        watchVideoButton.SetActive(false);
        payGoldButton.SetActive(false);

        yield return new WaitForSeconds(2);
        dataManager._spinAvailable = true;
        dataManager.playlandGoldAmount = 2;
        spinButton.SetActive(true);
        payGoldButton.SetActive(false);
        payGoldButton.transform.GetChild(1).GetComponent<TextMeshProUGUI>().text = dataManager.playlandGoldAmount.ToString();
    }

    /// <summary>
    /// btn is the button that started the spin; it is hidden during the animation and shown again
    /// afterwards.
    /// </summary>
    IEnumerator StartSpining(GameObject btn)
    {
        if(btn == payGoldButton)
        {
            watchVideoButton.SetActive(false);
        }
        btn.SetActive(false);
        spinEffect.SetActive(true);

        // With 0.04 s steps this runs about 25 frames; float rounding can add one more.
        while(timer < 1)
        {
            // Each frame shows a different slot from the one before, and the last one shown
            // becomes the prize.
            GenerateUniqueIndex();
            itemImage.sprite = itemSprites[index];
            itemImageText.text = prizeAmount.ToString();
            animImageText.text = prizeAmount.ToString();
            animImageComponent.sprite = animImageSprites[index];
            yield return new WaitForSeconds(0.04f);
            timer += 0.04f;
        }

        // Reloads so the prize is added to the current balances before UpdateDataManager writes
        // them all back.
        ReadBalances();
        switch (index)
        {
            // Each counter coroutine runs up to its first yield at once, so it reads DataManager's
            // old value and writes old plus prize. UpdateDataManager below writes the same total:
            // 40 gold plus a prize of 2 gives 42 from both.
            case 0:
                availableGoldAmount += prizeAmount;
                StartCoroutine(GoldCounter(prizeAmount));
                break;
            case 1:
                availableCashAmount += prizeAmount;
                StartCoroutine(CashCounter(prizeAmount));
                break;
            case 2:
                availableAutofireAmount += prizeAmount;
                StartCoroutine(AutoshootTimeCounter(prizeAmount));
                break;
            case 3:
                availableGernadeAmount += prizeAmount;
                StartCoroutine(GernadeCounter(prizeAmount));
                break;
            case 4:
                availableHealthkitAmount += prizeAmount;
                StartCoroutine(HealthkitCounter(prizeAmount));
                break;
        }
        spinEffect.SetActive(false);
        animImage.SetActive(true);

        // Both shown callers pass one of these two buttons, so after every spin the video and pay
        // buttons return with the price label refreshed.
        if (btn == watchVideoButton || btn == payGoldButton)
        {
            payGoldButton.transform.GetChild(1).GetComponent<TextMeshProUGUI>().text = dataManager.playlandGoldAmount.ToString();
            watchVideoButton.SetActive(true);
            payGoldButton.SetActive(true);
        }
        btn.SetActive(true);
        // Started by name; the prize overlay stays up for two seconds.
        StartCoroutine("DeactivateAnimImage");

        UpdateDataManager();
        // Refreshes the shared top bar from the totals just saved.
        TopBarManager.instance.ValueChanged();
        timer = 0;
        // Tutorial level 2 keeps the purchase options hidden both now and after the wait, then
        // shows the next tutorial step through MissionSelectionManager.
        if (dataManager.TutorialLevel == 2)
        {
            watchVideoButton.SetActive(false);
            payGoldButton.SetActive(false);
        }
        yield return new WaitForSeconds(1.5f);
        if (dataManager.TutorialLevel == 2)
        {
            watchVideoButton.SetActive(false);
            payGoldButton.SetActive(false);
            backButton.SetActive(true);
            backgroundFadeGameObj.SetActive(true);
            MissionSelectionManager.instance.SetParent(tutorialParentGameObj);
            MissionSelectionManager.instance.ShowFunction(tutorialGameObj);
            MissionSelectionManager.instance.ShowDialougeBox(dialougeBoxGameObj);
        }
    }


    IEnumerator DeactivateAnimImage()
    {
            yield return new WaitForSeconds(2);
            animImage.SetActive(false);
    }

    /// <summary>
    /// Animates the cash label from the old balance to the new one, while DataManager already holds
    /// the target.
    /// </summary>
    IEnumerator CashCounter(int cost)
    {
        int counter = dataManager.TotalCash;
        int target = counter + cost;
        dataManager.TotalCash = target;

        while (counter < target)
        {
            // Prizes above 100 count in steps of 20, and a prize of 100 counts in steps of 10; a
            // 300 prize takes 15 steps.
            if(cost > 100)
            {
                counter += 20;
            }
            else
            {
                counter += 10;
            }
            availableCashAmountText.text = counter.ToString();
            yield return new WaitForSeconds(delayInCounter);
        }

        // Sets the exact target in case a step passed it.
        availableCashAmountText.text = target.ToString();

        // Unlike the other counters, this one also saves when it finishes.
        dataManager.SaveData();
        yield return null;
    }

    /// <summary>
    /// Counts gold one unit every 0.02 s; the Gernade and healthkit counters below follow the same
    /// pattern.
    /// </summary>
    IEnumerator GoldCounter(int cost)
    {
        int counter = dataManager.TotalGold;
        int target = counter + cost;
        dataManager.TotalGold = target;

        while (counter < target)
        {
            counter++;
            availableGoldAmountText.text = counter.ToString();
            yield return new WaitForSeconds(delayInCounter * 2);
        }

        availableGoldAmountText.text = target.ToString();
        yield return null;
    }

    IEnumerator GernadeCounter(int cost)
    {
        int counter = dataManager.AvailableGernadeAmount;
        int target = counter + cost;
        dataManager.AvailableGernadeAmount = target;

        while (counter < target)
        {
            counter++;
            availableGernadeAmountText.text = counter.ToString();
            yield return new WaitForSeconds(delayInCounter * 2);
        }

        availableGernadeAmountText.text = target.ToString();
        yield return null;
    }

    IEnumerator HealthkitCounter(int cost)
    {
        int counter = dataManager.AvailableHealthkitAmount;
        int target = counter + cost;
        dataManager.AvailableHealthkitAmount = target;

        while (counter < target)
        {
            counter++;
            availableHealthkitAmountText.text = counter.ToString();
            yield return new WaitForSeconds(delayInCounter * 2);
        }

        availableHealthkitAmountText.text = target.ToString();
        yield return null;
    }

    /// <summary>
    /// Ticks every 0.01 s, twice as fast as the other one-unit counters.
    /// </summary>
    IEnumerator AutoshootTimeCounter(int cost)
    {
        int counter = dataManager.AvailableAutofireSecAmount;
        int target = counter + cost;
        dataManager.AvailableAutofireSecAmount = target;

        while (counter < target)
        {
            counter++;
            availableAutofireAmountText.text = counter.ToString();
            yield return new WaitForSeconds(delayInCounter);
        }

        availableAutofireAmountText.text = target.ToString();
        yield return null;
    }
}
