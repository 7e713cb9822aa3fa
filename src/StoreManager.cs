/*
 * Runs the store: tabs switch scroll views, and a purchase goes through four calls.
 * OnItemClickPurchase picks the item, PurchasingAmount sets the price, and AmountPurchased sets
 * the quantity, checks the balance and opens a confirmation dialogue. OnPurchase then applies the
 * purchase. Item 1 costs cash and gives gold; items 2 to 5 cost gold and give cash, Gernade,
 * healthkit or autofire. UpdateTopBarValues reloads the local balance copies from DataManager
 * before each check and after each purchase, and every reload also saves.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class StoreManager : MonoBehaviour
{
    [SerializeField] TextMeshProUGUI availableGoldAmountText;
    [SerializeField] TextMeshProUGUI availableCashAmountText;
    [SerializeField] TextMeshProUGUI availableHealthkitAmountText;
    [SerializeField] TextMeshProUGUI availableGernadeAmountText;
    [SerializeField] TextMeshProUGUI availableAutofireAmountText;

    [SerializeField] GameObject[] scrollViews;
    [SerializeField] GameObject confirmPurchaseDialouge;

    [SerializeField] GameObject[] confirmPurchaseDialougeImages;
    [SerializeField] TextMeshProUGUI confirmPurchaseDialougeText;

    [SerializeField] Image[] buttonImages;

    [SerializeField] Sprite[] buttonSelectedSprites;
    [SerializeField] Sprite[] buttonDeselectedSprites;

    DataManager dataManager;
    UIHelper uIHelper;

    int availableGoldAmount;
    int availableCashAmount;
    int availableHealthkitAmount;
    int availableGernadeAmount;
    int availableAutofireAmount;

    /// <summary>
    /// Values 1 to 5 select the item; the default 0 makes AmountPurchased and OnPurchase change
    /// nothing until an item is clicked.
    /// </summary>
    int itemToPurchase;
    /// <summary>
    /// The price; it must be set before AmountPurchased checks it.
    /// </summary>
    int purchasingAmount;
    /// <summary>
    /// The quantity granted on confirmation.
    /// </summary>
    int amountPurchased;

    void Start()
    {
        dataManager = DataManager.instance;
        uIHelper = UIHelper.instance;

        UpdateTopBarValues();



        // The store opens on the first tab.
        OnClick_ItemType(0);
    }
    private void Update()
    {
        
    }

    /// <summary>
    /// buttonImages and both sprite arrays need at least as many entries as scrollViews. The chosen
    /// tab gets its selected sprite and every other tab its deselected one.
    /// </summary>
    public void OnClick_ItemType(int index)
    {
        for (int a = 0; a < scrollViews.Length; a++)
        {
            scrollViews[a].SetActive(false);
            buttonImages[a].sprite = buttonDeselectedSprites[a];
        }

        scrollViews[index].SetActive(true);
        buttonImages[index].sprite = buttonSelectedSprites[index];
    }

    public void OnItemClickPurchase(int index)
    {
        itemToPurchase = index;
    }

    public void AmountPurchased(int amount)
    {
        // Other screens may have changed the balances since the store opened.
        UpdateTopBarValues();
        amountPurchased = amount;
        // Items 1 to 5 open confirmation images 0 to 4. Feedback 1 means not enough cash, and
        // feedback 2 means not enough gold.
        switch (itemToPurchase)
        {
            case 1:
                if(purchasingAmount <= availableCashAmount)
                {
                    SetPurchasePanel(0);
                }
                else
                {
                    uIHelper.ShowNegativeFeedback(1);
                }
                break;
            case 2:
            print(purchasingAmount + " <= " + availableCashAmount);
                if (purchasingAmount <= availableGoldAmount)
                {
                    SetPurchasePanel(1);
                }
                else
                {
                    uIHelper.ShowNegativeFeedback(2);
                }
                break;
            case 3:
                if (purchasingAmount <= availableGoldAmount)
                {
                    SetPurchasePanel(2);
                }
                else
                {
                    uIHelper.ShowNegativeFeedback(2);
                }
                break;
            case 4:
                if (purchasingAmount <= availableGoldAmount)
                {
                    SetPurchasePanel(3);
                }
                else
                {
                    uIHelper.ShowNegativeFeedback(2);
                }
                break;
            case 5:
                if (purchasingAmount <= availableGoldAmount)
                {
                    SetPurchasePanel(4);
                }
                else
                {
                    uIHelper.ShowNegativeFeedback(2);
                }
                break;

        }
    }

    public void PurchasingAmount(int amount)
    {
        purchasingAmount = amount;
    }

    public void OnPurchase()
    {
        UpdateTopBarValues();
        // Checks again because the balances are reloaded just above. Example for item 3: with 50
        // gold, a price of 20 and a quantity of 3, the player is left with 30 gold and 3 more
        // Gernade.
        if(itemToPurchase == 1)
        {
            if(purchasingAmount <= availableCashAmount)
            {
                availableCashAmount -= purchasingAmount;
                availableGoldAmount += amountPurchased;
                dataManager.TotalGold = availableGoldAmount;
                dataManager.TotalCash = availableCashAmount;
            }
            else
            {
                uIHelper.ShowNegativeFeedback(1);
            }
        }
        else if (itemToPurchase == 2)
        {
            if (purchasingAmount <= availableGoldAmount)
            {
                availableGoldAmount -= purchasingAmount;
                availableCashAmount += amountPurchased;
                dataManager.TotalCash = availableCashAmount;
                dataManager.TotalGold = availableGoldAmount;
            }
            else
            {
                uIHelper.ShowNegativeFeedback(2);
            }
        }
        else if (itemToPurchase == 3)
        {
            if (purchasingAmount <= availableGoldAmount)
            {
                availableGoldAmount -= purchasingAmount;
                availableGernadeAmount += amountPurchased;
                dataManager.AvailableGernadeAmount = availableGernadeAmount;
                dataManager.TotalGold = availableGoldAmount;
            }
            else
            {
                uIHelper.ShowNegativeFeedback(2);
            }
        }
        else if (itemToPurchase == 4)
        {
            if (purchasingAmount <= availableGoldAmount)
            {
                availableGoldAmount -= purchasingAmount;
                availableHealthkitAmount += amountPurchased;
                dataManager.AvailableHealthkitAmount = availableHealthkitAmount;
                dataManager.TotalGold = availableGoldAmount;
            }
            else
            {
                uIHelper.ShowNegativeFeedback(2);
            }
        }
        else if (itemToPurchase == 5)
        {
            if (purchasingAmount <= availableGoldAmount)
            {
                availableGoldAmount -= purchasingAmount;
                availableAutofireAmount += amountPurchased;
                dataManager.AvailableAutofireSecAmount = availableAutofireAmount;
                dataManager.TotalGold = availableGoldAmount;
                print(DataManager.instance.TotalGold);
            }
            else
            {
                uIHelper.ShowNegativeFeedback(2);
            }
        }
        // Runs whether or not the purchase succeeded: it refreshes the top bar, reloads and saves,
        // and closes the dialogue.
        TopBarManager.instance.ValueChanged();
        UpdateTopBarValues();
        confirmPurchaseDialouge.SetActive(false);
    }

    public void OnBackClicked()
    {
        uIHelper.FadeOut(gameObject);
    }

    void SetPurchasePanel(int index)
    {
        for (int a = 0; a < confirmPurchaseDialougeImages.Length; a++)
        {
            confirmPurchaseDialougeImages[a].SetActive(false);
        }

        confirmPurchaseDialougeImages[index].SetActive(true);
        // The dialogue shows the quantity, not the price.
        confirmPurchaseDialougeText.text = amountPurchased.ToString();

        confirmPurchaseDialouge.SetActive(true);
    }

    /// <summary>
    /// Reloads the local copies and labels, then writes the same values back and saves, so each
    /// call persists DataManager's current state.
    /// </summary>
    void UpdateTopBarValues()
    {
        availableGoldAmount = dataManager.TotalGold;
        availableCashAmount = dataManager.TotalCash;
        availableHealthkitAmount = dataManager.AvailableHealthkitAmount;
        availableGernadeAmount = dataManager.AvailableGernadeAmount;
        availableAutofireAmount = dataManager.AvailableAutofireSecAmount;
        print(availableGoldAmount);

        availableGoldAmountText.text = availableGoldAmount.ToString();
        availableCashAmountText.text = availableCashAmount.ToString();
        availableHealthkitAmountText.text = availableHealthkitAmount.ToString();
        availableGernadeAmountText.text = availableGernadeAmount.ToString();
        availableAutofireAmountText.text = availableAutofireAmount.ToString();

        UpdateDataManager();
    }

    void UpdateDataManager()
    {
        dataManager.TotalGold = availableGoldAmount;
        dataManager.TotalCash = availableCashAmount;
        dataManager.AvailableHealthkitAmount = availableHealthkitAmount;
        dataManager.AvailableGernadeAmount = availableGernadeAmount;
        dataManager.AvailableAutofireSecAmount = availableAutofireAmount;


        dataManager.SaveData();
    }
}
