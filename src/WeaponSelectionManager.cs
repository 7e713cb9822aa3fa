/*
 * Runs a shop screen for three weapons, stored in DataManager. The player browses with arrows or
 * direct buttons, buys locked weapons with gold, equips unlocked ones, and spends cash to upgrade
 * four stats of the shown weapon. This class holds only view state: the shown weapon, the
 * highlighted stat bar and that bar's cost. OnWeaponButtonClick picks the weapon and sets the buy
 * and equip buttons. SetWeaponSelectionPanel redraws stats and refreshes the cost table that
 * OnUpdateBarClicked and OnUpgradeClick read. The counter coroutines deduct currency and animate
 * the top bar.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;
using UnityEngine.UI;


public class WeaponSelectionManager : MonoBehaviour
{
    [Header("Top bar")]
    [SerializeField] private TextMeshProUGUI cashText;
    [SerializeField] private TextMeshProUGUI goldText;

    [Header("Weapon Panel")]
    [SerializeField] private GameObject next_weapon_button;
    [SerializeField] private GameObject previous_weapon_button;
    /// <summary>
    /// Children of weapon_stats_obj are four stat bars in order: fire power, fire rate, reload
    /// time, clip size. Inside each bar, child 1 holds the level pips, child 2 the gain text, child
    /// 3 the cost text and child 4 the icon.
    /// </summary>
    [SerializeField] private GameObject weapon_stats_obj, upgrade_button, back_button, max_upgrade_button;
    [SerializeField] private GameObject equip_button;
    [SerializeField] private GameObject buy_button;
    [SerializeField] private GameObject[] weapons_models;
    [SerializeField] private GameObject[] side_weapons_models;
    [SerializeField] private Button[] weapons_button;
    [SerializeField] private TextMeshProUGUI weaponName_text;
    [SerializeField] private TextMeshProUGUI weaponCurrentPower_text;
    [SerializeField] private Image weaponPowerProgress;

    /// <summary>
    /// These sprite arrays use index 0 for the normal look and index 1 for the highlighted or
    /// equipped look.
    /// </summary>
    [SerializeField] private Sprite[] firepower_image_sprite;
    [SerializeField] private Sprite[] firerate_image_sprite;
    [SerializeField] private Sprite[] reloadtime_image_sprite;
    [SerializeField] private Sprite[] clipsize_image_sprite;
    [SerializeField] private Sprite[] weapon_button_sprite;
    [SerializeField] private Sprite[] update_bar_sprite;
    [SerializeField] private Sprite[] equip_button_sprite;

    private int upgradeCost, currentWeapon;
    /// <summary>
    /// The gold price of weapon i is weaponCost[i - 1]. Weapon 0 has no entry, so weapon 1 costs 20
    /// gold and weapon 2 costs 30.
    /// </summary>
    private int[] weaponCost = new int[2] { 20, 30 };
    /// <summary>
    /// Per-bar upgrade costs for the shown weapon, refreshed by SetWeaponSelectionPanel; a cost of
    /// -1 marks a maxed stat.
    /// </summary>
    private int[] weaponStatsUpdateCost;
    private float[] weaponUpdateValue;
    private Button nextWeaponBtn, previousWeaponBtn;
    /// <summary>
    /// Both start at -1, so no bar starts highlighted and the first OnWeaponButtonClick always
    /// redraws.
    /// </summary>
    private int selectedUpdateBar = -1, selectedWeapon = -1;
    private UIHelper uIHelper;
    private DataManager dataManager;
    private WeaponStats ws;
    /// <summary>
    /// Seconds to wait between steps of the currency counters.
    /// </summary>
    private float delayInCounter = 0.01f;

    /// <summary>
    /// Blocks upgrades in OnUpdateBarClicked. It is set by OnWeaponButtonClick and cleared by
    /// OnBuyWeapon.
    /// </summary>
    bool _isSelectedGunLocked = true;

    private void OnEnable()
    {
        // Read here and not in Start because OnEnable runs before Start on first activation.
        dataManager = DataManager.instance;
        currentWeapon = dataManager.SelectedWeapon;
        previous_weapon_button.SetActive(true);
        next_weapon_button.SetActive(true);
        // The arrows are hidden at the ends of the 0 to 2 range of weapons.
        if (currentWeapon == 0)
        {
            previous_weapon_button.SetActive(false);
        }
        else if (currentWeapon == 2)
        {
            next_weapon_button.SetActive(false);
        }
        // The back button is shown only once TutorialLevel is above 2.
        if (dataManager.TutorialLevel > 2)
        {
            back_button.SetActive(true);
        }
        // If the screen reopens on the weapon last shown, selectedWeapon already matches and this
        // call only hides the upgrade button. The panel redraw below happens either way.
        OnWeaponButtonClick(currentWeapon);
        ws = dataManager.GetWeaponStats();
        SetWeaponSelectionPanel(currentWeapon);
        // Reads ws as SetWeaponSelectionPanel just left it, holding the shown weapon's stats.
        SetWeaponUpdateBars();
    }

    private void Start()
    {
        uIHelper = UIHelper.instance;
        nextWeaponBtn = next_weapon_button.GetComponent<Button>();
        previousWeaponBtn = previous_weapon_button.GetComponent<Button>();
        nextWeaponBtn.onClick.AddListener(OnNextWeapon);
        // The arrow handlers are wired in code, so they fire only after Start has run.
        previousWeaponBtn.onClick.AddListener(OnPreviousWeapon);
    }

    public void OnWeaponsSelectionClicked()
    {
        // The values are passed to DataManager.ShowAd as they are.
        dataManager.ShowAd(1, 1f);

        // Redraws stats for the saved weapon, not necessarily the shown one. Models and weapon
        // buttons are left unchanged.
        SetWeaponSelectionPanel(dataManager.SelectedWeapon);
    }
    /// <summary>
    /// i is the stat bar, 0 to 3, and shows the selected weapon's cost for it. A cost of
    /// -1 marks a maxed stat and swaps in the max button. Otherwise the upgrade button is disabled
    /// and dimmed to 0.3 alpha while cash is short.
    /// </summary>
    public void OnUpdateBarClicked(int i)
    {
        // A locked weapon hides the upgrade button, so a weapon cannot be upgraded before it is
        // bought.
        if (_isSelectedGunLocked)
        {
            print("gun locked");
            if (upgrade_button.activeSelf)
            {
                upgrade_button.SetActive(false);
            }
            return;
        }

        // Read from the table filled by the last SetWeaponSelectionPanel call, which is the shown
        // weapon's table.
        upgradeCost = weaponStatsUpdateCost[i];
        if (upgradeCost == -1)
        {
            upgrade_button.SetActive(false);
            max_upgrade_button.SetActive(true);
        }
        else
        {
            upgrade_button.SetActive(true);
            max_upgrade_button.SetActive(false);
            upgrade_button.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = upgradeCost.ToString();
            // Example: a cost of 150 with 120 cash disables the button, and its label still reads
            // 150 at 0.3 alpha.
            if (dataManager.TotalCash >= upgradeCost)
            {
                upgrade_button.GetComponent<Button>().interactable = true;
                upgrade_button.transform.GetChild(0).GetComponent<CanvasGroup>().alpha = 1;
            }
            else
            {
                upgrade_button.GetComponent<Button>().interactable = false;
                upgrade_button.transform.GetChild(0).GetComponent<CanvasGroup>().alpha = 0.3f;
            }
        }
        // A bar clicked again, as after a weapon switch, keeps its highlight.
        if (selectedUpdateBar != i)
            SetSelectedUpdateBar(i);
    }
    public void OnEquipButton()
    {
        // Hides the side models of the other weapons first, so only the chosen one stays active.
        for (int i = 0; i < 3; i++)
        {
            if (i != selectedWeapon)
            {
                side_weapons_models[i].SetActive(false);
            }
        }
        side_weapons_models[selectedWeapon].SetActive(true);
        // Sprite 1 marks the weapon as equipped, the same look OnWeaponButtonClick gives the saved
        // weapon.
        equip_button.GetComponent<Image>().sprite = equip_button_sprite[1];
        dataManager.SelectedWeapon = selectedWeapon;
        SidebarManager.instance.SetSideWeaponButton();
    }

    public void OnWeaponButtonClick(int i)
    {
        // Hidden on every pick because the cost it shows belongs to a bar of the previous weapon.
        // A new bar click shows it again.
        if (upgrade_button.activeSelf)
        {
            upgrade_button.SetActive(false);
        }
        // Repeat clicks on the shown weapon change nothing else.
        if (selectedWeapon != i)
        {
            SetWeaponSelectionPanel(i);
            // Resets all three buttons and models to the normal state, then marks only the chosen
            // one.
            for (int j = 0; j < 3; j++)
            {
                weapons_button[j].GetComponent<Image>().sprite = weapon_button_sprite[0];
                weapons_models[j].SetActive(false);
            }
            weapons_models[i].SetActive(true);
            weapons_button[i].GetComponent<Image>().sprite = weapon_button_sprite[1];

            if (dataManager.IsWeaponUnlocked(i))
            {
                _isSelectedGunLocked = false;
                equip_button.SetActive(true);
                if (dataManager.SelectedWeapon == i)
                {
                    equip_button.GetComponent<Image>().sprite = equip_button_sprite[1];
                }
                else
                {
                    equip_button.GetComponent<Image>().sprite = equip_button_sprite[0];
                }
                buy_button.SetActive(false);
            }
            else
            {
                _isSelectedGunLocked = true;
                equip_button.SetActive(false);
                buy_button.SetActive(true);
                // Weapon 0 has no price, so the button's interactable state and label are not set
                // for it.
                if (i > 0)
                {
                    // Example: weapon 2 costs weaponCost[1] = 30. With 25 gold the button is
                    // disabled and dimmed, but its label still shows 30.
                    if (dataManager.TotalGold >= weaponCost[i - 1])
                    {
                        buy_button.GetComponent<Button>().interactable = true;
                        buy_button.transform.GetChild(0).GetComponent<CanvasGroup>().alpha = 1;
                        buy_button.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = weaponCost[i - 1].ToString();
                    }
                    else
                    {
                        buy_button.GetComponent<Button>().interactable = false;
                        buy_button.transform.GetChild(0).GetComponent<CanvasGroup>().alpha = 0.3f;
                        buy_button.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = weaponCost[i - 1].ToString();
                        // When gold is short, any highlighted stat bar goes back to its normal
                        // background and icon. selectedUpdateBar keeps its value.
                        if (selectedUpdateBar > -1)
                        {
                            weapon_stats_obj.transform.GetChild(selectedUpdateBar).GetComponent<Image>().sprite = update_bar_sprite[0];

                            Image icon_sprite = weapon_stats_obj.transform.GetChild(selectedUpdateBar).transform.GetChild(4).GetComponent<Image>();
                            switch (selectedUpdateBar)
                            {
                                case 0:
                                    icon_sprite.sprite = firepower_image_sprite[0];
                                    break;

                                case 1:
                                    icon_sprite.sprite = firerate_image_sprite[0];
                                    break;

                                case 2:
                                    icon_sprite.sprite = reloadtime_image_sprite[0];
                                    break;

                                case 3:
                                    icon_sprite.sprite = clipsize_image_sprite[0];
                                    break;
                            }
                        }
                    }
                }
            }
            // Recorded only after the buttons are set, so the equip, buy and upgrade handlers act
            // on this weapon.
            selectedWeapon = i;
        }
    }

    public void OnUpgradeClick()
    {
        // Cash is checked again here, because it may have changed since the bar was clicked.
        if (upgradeCost <= dataManager.TotalCash)
        {
            // CashCounter runs synchronously up to its first yield, so TotalCash is already
            // reduced before the data is saved below.
            StartCoroutine(CashCounter(upgradeCost));
            // Stats and power are updated and saved before SetWeaponSelectionPanel rereads them.
            // That redraw also refreshes weaponStatsUpdateCost for the next-cost lookup.
            dataManager.SetWeaponUpdateStats(selectedUpdateBar, selectedWeapon);
            dataManager.SetWeaponPower(selectedWeapon);
            dataManager.SaveData();
            SetWeaponSelectionPanel(selectedWeapon);
            weaponPowerProgress.fillAmount = dataManager.GetWeaponPower(selectedWeapon);

            // This is the next level's cost. After the last level it is -1, and the max button
            // replaces the upgrade button.
            upgradeCost = weaponStatsUpdateCost[selectedUpdateBar];
            if (upgradeCost == -1)
            {
                upgrade_button.SetActive(false);
                max_upgrade_button.SetActive(true);
            }
            else
            {
                upgrade_button.SetActive(true);
                max_upgrade_button.SetActive(false);
                upgrade_button.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = upgradeCost.ToString();
            }
        }
        else
        {
            // Index 1 selects the second message under the feedback panel.
            uIHelper.ShowNegativeFeedback(1);
        }
    }
    public void OnBuyWeapon()
    {
        // Relies on selectedWeapon being 1 or higher; the buy button only gets a price and a
        // working state for those weapons.
        StartCoroutine(GoldCounter(weaponCost[selectedWeapon - 1]));
        dataManager.GunUnlocked(selectedWeapon);
        _isSelectedGunLocked = false;
        buy_button.SetActive(false);
        equip_button.SetActive(true);
        // Sprite 0 means the weapon is owned but not yet equipped.
        equip_button.GetComponent<Image>().sprite = equip_button_sprite[0];
    }


    private void SetWeaponUpdateBars()
    {
        // Only turns pips on, up to each stat's level. Pips beyond that are left as they were;
        // SetWeaponSelectionPanel sets both states.
        for (int i = 0; i < ws.firePowerLevel; i++)
        {
            weapon_stats_obj.transform.GetChild(0).transform.GetChild(1).transform.GetChild(i).GetComponent<Image>().enabled = true;
        }
        for (int i = 0; i < ws.fireRateLevel; i++)
        {
            weapon_stats_obj.transform.GetChild(1).transform.GetChild(1).transform.GetChild(i).GetComponent<Image>().enabled = true;
        }
        for (int i = 0; i < ws.reloadTimeLevel; i++)
        {
            weapon_stats_obj.transform.GetChild(2).transform.GetChild(1).transform.GetChild(i).GetComponent<Image>().enabled = true;
        }
        for (int i = 0; i < ws.clipSizeLevel; i++)
        {
            weapon_stats_obj.transform.GetChild(3).transform.GetChild(1).transform.GetChild(i).GetComponent<Image>().enabled = true;
        }
    }

    private void OnNextWeapon()
    {
        // Each step calls OnWeaponButtonClick, so browsing with the arrows also updates the
        // buttons and models.
        if (currentWeapon < 3)
        {
            currentWeapon++;
            if (!previous_weapon_button.activeSelf)
            {
                previous_weapon_button.SetActive(true);
            }
            OnWeaponButtonClick(currentWeapon);
        }
        // The next arrow is hidden once the last weapon, index 2, is reached.
        if (currentWeapon == 2)
        {
            next_weapon_button.SetActive(false);
        }
    }

    private void OnPreviousWeapon()
    {
        if (currentWeapon > 0)
        {
            currentWeapon--;
            if (!next_weapon_button.activeSelf)
            {
                next_weapon_button.SetActive(true);
            }
            OnWeaponButtonClick(currentWeapon);
        }
        // The previous arrow is hidden once the first weapon is reached.
        if (currentWeapon == 0)
        {
            previous_weapon_button.SetActive(false);
        }
    }

    private void SetWeaponSelectionPanel(int index)
    {
        // Stored in ws, so SetWeaponUpdateBars can draw the same weapon afterwards.
        ws = dataManager.GetSelectiveWeaponStats(index);
        weapons_models[index].SetActive(true);
        switch (index)
        {
            case 0:
                weaponName_text.text = "G36";
                break;
            case 1:
                weaponName_text.text = "M4";
                break;
            case 2:
                weaponName_text.text = "ACR";
                break;
            default:
                break;
        }
        weaponPowerProgress.fillAmount = dataManager.GetWeaponPower(index);
        // Shown power is totalPower scaled by 0.025 plus currentPower, then rounded. Example: a
        // totalPower of 400 and a currentPower of 12 give 10 + 12 = 22.
        weaponCurrentPower_text.text = Mathf.RoundToInt(ws.totalPower * 0.025f + ws.currentPower).ToString();

        // Pip i is lit only when i is below the level. Level 3 on a five-pip bar lights pips 0 to
        // 2 and turns off pips 3 and 4.
        for (int i = 0; i < weapon_stats_obj.transform.GetChild(0).transform.GetChild(1).childCount; i++)
        {
            weapon_stats_obj.transform.GetChild(0).transform.GetChild(1).transform.GetChild(i).GetComponent<Image>().enabled = i < ws.firePowerLevel;
        }
        for (int i = 0; i < weapon_stats_obj.transform.GetChild(1).transform.GetChild(1).childCount; i++)
        {
            weapon_stats_obj.transform.GetChild(1).transform.GetChild(1).transform.GetChild(i).GetComponent<Image>().enabled = i < ws.fireRateLevel;
        }
        for (int i = 0; i < weapon_stats_obj.transform.GetChild(2).transform.GetChild(1).childCount; i++)
        {
            weapon_stats_obj.transform.GetChild(2).transform.GetChild(1).transform.GetChild(i).GetComponent<Image>().enabled = i < ws.reloadTimeLevel;
        }
        for (int i = 0; i < weapon_stats_obj.transform.GetChild(3).transform.GetChild(1).childCount; i++)
        {
            weapon_stats_obj.transform.GetChild(3).transform.GetChild(1).transform.GetChild(i).GetComponent<Image>().enabled = i < ws.clipSizeLevel;
        }

        weaponUpdateValue = dataManager.GetWeaponUpdateValueChange(index);
        weaponStatsUpdateCost = dataManager.GetWeaponUpdateCost(index);
        // For each of the four bars, shows the gain and price of the next upgrade, or blanks both
        // when the cost is -1.
        for (int i = 0; i < 4; i++)
        {
            if (weaponStatsUpdateCost[i] > -1)
            {
                weapon_stats_obj.transform.GetChild(i).transform.GetChild(2).GetComponent<TextMeshProUGUI>().text = weaponUpdateValue[i].ToString();
                weapon_stats_obj.transform.GetChild(i).transform.GetChild(3).GetComponent<TextMeshProUGUI>().text = weaponStatsUpdateCost[i].ToString();
            }
            else
            {
                weapon_stats_obj.transform.GetChild(i).transform.GetChild(2).GetComponent<TextMeshProUGUI>().text = string.Empty;
                weapon_stats_obj.transform.GetChild(i).transform.GetChild(3).GetComponent<TextMeshProUGUI>().text = string.Empty;
            }
        }
    }

    private void SetSelectedUpdateBar(int index)
    {
        // Writes the bar's object to the console.
        print(weapon_stats_obj.transform.GetChild(index).gameObject);
        // The new bar is highlighted first and the old one is reset afterwards. If both were the
        // same bar, the reset would undo the highlight, which is why OnUpdateBarClicked skips
        // repeat clicks.
        weapon_stats_obj.transform.GetChild(index).GetComponent<Image>().sprite = update_bar_sprite[1];

        Image icon_sprite = weapon_stats_obj.transform.GetChild(index).transform.GetChild(4).GetComponent<Image>();
        switch (index)
        {
            case 0:
                icon_sprite.sprite = firepower_image_sprite[1];
                break;

            case 1:
                icon_sprite.sprite = firerate_image_sprite[1];
                break;

            case 2:
                icon_sprite.sprite = reloadtime_image_sprite[1];
                break;

            case 3:
                icon_sprite.sprite = clipsize_image_sprite[1];
                break;
        }

        if (selectedUpdateBar > -1)
        {
            weapon_stats_obj.transform.GetChild(selectedUpdateBar).GetComponent<Image>().sprite = update_bar_sprite[0];

            Image _icon_sprite = weapon_stats_obj.transform.GetChild(selectedUpdateBar).transform.GetChild(4).GetComponent<Image>();
            switch (selectedUpdateBar)
            {
                case 0:
                    _icon_sprite.sprite = firepower_image_sprite[0];
                    break;

                case 1:
                    _icon_sprite.sprite = firerate_image_sprite[0];
                    break;

                case 2:
                    _icon_sprite.sprite = reloadtime_image_sprite[0];
                    break;

                case 3:
                    _icon_sprite.sprite = clipsize_image_sprite[0];
                    break;
            }
        }

        // Remembered so the next selection can reset this bar, and so OnUpgradeClick knows which
        // stat to raise.
        selectedUpdateBar = index;
    }

    /// <summary>
    /// TotalCash is set to its final value at once; only the text counts down in steps of 20.
    /// Example: with 100 cash and a cost of 50, the text shows 80, 60 and 40, then the last line
    /// writes 50. A cost of 0 skips the loop.
    /// </summary>
    private IEnumerator CashCounter(int cost)
    {
        int initialValue = dataManager.TotalCash;
        int targetValue = initialValue - cost;
        dataManager.TotalCash = targetValue;

        while (initialValue > targetValue)
        {
            initialValue -= 20;
            cashText.text = initialValue.ToString();
            yield return new WaitForSeconds(delayInCounter);
        }
        cashText.text = targetValue.ToString();
        // Saved again after the count, so the deducted total is written to storage.
        dataManager.SaveData();
        yield return null;
    }
    /// <summary>
    /// Same as CashCounter but for gold. Example: with 45 gold and a price of 30, the text shows
    /// 25, then 15 is written.
    /// </summary>
    private IEnumerator GoldCounter(int cost)
    {
        int initialValue = dataManager.TotalGold;
        int targetValue = initialValue - cost;
        dataManager.TotalGold = targetValue;

        while (initialValue > targetValue)
        {
            initialValue -= 20;
            goldText.text = initialValue.ToString();
            yield return new WaitForSeconds(delayInCounter);
        }
        goldText.text = targetValue.ToString();
        dataManager.SaveData();
        yield return null;
    }
}
