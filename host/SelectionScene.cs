// The selection (menu) scene, built in code as its scene file would hold it. Buttons' onClick
// listeners stand for the calls bound to them in the inspector.
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static class SelectionScene
    {
        public static void Build()
        {
            // DataManager first: other scripts read DataManager.instance when they wake.
            Host.Build.DataManager();
            Host.Build.Obj("Main Camera", null, typeof(Camera)).tag = "MainCamera";

            // Weapon showcase model (before the swipe area: WeaponRotation.instance is set in Start)
            GameObject showcase = Host.Build.Obj("WeaponShowcase", null, typeof(WeaponRotation));
            GameObject[] models = {
                Host.Build.Inactive(Host.Build.Obj("G36Model", showcase)),
                Host.Build.Inactive(Host.Build.Obj("M4Model", showcase)),
                Host.Build.Inactive(Host.Build.Obj("ACRModel", showcase)) };

            GameObject canvas = Host.Build.UI("Canvas", null, typeof(UIHelper));
            UIHelper ui = canvas.GetComponent<UIHelper>();
            Host.Build.UI("SwipeArea", canvas, typeof(Image), typeof(SwipeManager));
            SelectionSceneManager ssm = Host.Build.Obj("SelectionSceneManager", null, typeof(SelectionSceneManager)).GetComponent<SelectionSceneManager>();

            // Mission selection panel, with the prize wheel's entry and a rotating, pulsing glow
            GameObject mission = Host.Build.Panel("MissionSelectionPanel", canvas);
            mission.AddComponent<MissionSelectionManager>();
            Button weaponSelection = Host.Build.Button("WeaponSelectionButton", mission);
            weaponSelection.onClick.AddListener(ssm.OnWeaponSelectionButton);
            GameObject glow = Host.Build.UI("PlaylandGlow", mission, typeof(Image), typeof(CanvasGroup), typeof(UIRotation));
            Host.Build.Set<UIRotation>(glow, "transition", true);
            Button playlandButton = Host.Build.Button("PlaylandButton", mission);
            Host.Build.Image("PlaylandNewBadge", playlandButton.gameObject).sprite = Host.Build.Sprite("new");
            Image hand = Host.Build.Image("TutorialHand", mission);
            hand.sprite = Host.Build.Sprite("tutorial_hand");
            hand.gameObject.SetActive(false);

            // Weapon selection panel (weapon shop)
            GameObject weapons = Host.Build.Panel("WeaponSelectionPanel", canvas, false, 0);
            WeaponSelectionManager wsm = weapons.AddComponent<WeaponSelectionManager>();
            GameObject weaponTopBar = Host.Build.UI("WeaponTopBar", weapons);
            Host.Build.Set(wsm, "cashText", Host.Build.Text("WeaponCashText", weaponTopBar));
            Host.Build.Set(wsm, "goldText", Host.Build.Text("WeaponGoldText", weaponTopBar));
            Host.Build.Set(wsm, "weaponName_text", Host.Build.Text("WeaponNameText", weapons));
            Host.Build.Set(wsm, "weaponCurrentPower_text", Host.Build.Text("WeaponPowerText", weapons));
            Host.Build.Set(wsm, "weaponPowerProgress", Host.Build.Image("WeaponPowerBar", weapons));
            GameObject stats = Host.Build.UI("WeaponStats", weapons);
            string[] statNames = { "FirePower", "FireRate", "ReloadTime", "ClipSize" };
            string[] statLabels = { "Fire power", "Fire rate", "Reload time", "Clip size" };
            for (int i = 0; i < 4; i++)
            {
                int bar = i;
                Button b = Host.Build.Button(statNames[i] + "Bar", stats);
                b.GetComponent<Image>().sprite = Host.Build.Sprite("bar");
                b.onClick.AddListener(() => wsm.OnUpdateBarClicked(bar));
                Host.Build.Text(statNames[i] + "Label", b.gameObject, statLabels[i]);
                GameObject pips = Host.Build.UI(statNames[i] + "Pips", b.gameObject);
                for (int p = 1; p <= 5; p++)
                {
                    Image pip = Host.Build.Image(statNames[i] + "Pip" + p, pips);
                    pip.sprite = Host.Build.Sprite("pip");
                    pip.enabled = false;
                }
                Host.Build.Text(statNames[i] + "Value", b.gameObject);
                Host.Build.Text(statNames[i] + "Cost", b.gameObject);
                Host.Build.Image(statNames[i] + "Icon", b.gameObject).sprite = Host.Build.Sprite(statNames[i].ToLower());
            }
            Host.Build.Set(wsm, "weapon_stats_obj", stats);
            string[] gunNames = { "G36", "M4", "ACR" };
            Button[] gunButtons = new Button[3];
            for (int i = 0; i < 3; i++)
            {
                int gun = i;
                gunButtons[i] = Host.Build.Button(gunNames[i] + "Button", weapons);
                gunButtons[i].onClick.AddListener(() => wsm.OnWeaponButtonClick(gun));
            }
            Host.Build.Set(wsm, "weapons_button", gunButtons);
            Host.Build.Set(wsm, "previous_weapon_button", Host.Build.Button("PreviousWeaponButton", weapons).gameObject);
            Host.Build.Set(wsm, "next_weapon_button", Host.Build.Button("NextWeaponButton", weapons).gameObject);
            Button upgrade = Host.Build.Button("UpgradeButton", weapons);
            upgrade.onClick.AddListener(wsm.OnUpgradeClick);
            Host.Build.UI("UpgradeCostText", upgrade.gameObject, typeof(TextMeshProUGUI), typeof(CanvasGroup));
            Host.Build.Set(wsm, "upgrade_button", Host.Build.Inactive(upgrade.gameObject));
            Button maxUpgrade = Host.Build.Button("MaxUpgradeButton", weapons);
            Host.Build.Text("MaxUpgradeText", maxUpgrade.gameObject, "MAX");
            Host.Build.Set(wsm, "max_upgrade_button", Host.Build.Inactive(maxUpgrade.gameObject));
            Button buy = Host.Build.Button("BuyButton", weapons);
            buy.onClick.AddListener(wsm.OnBuyWeapon);
            Host.Build.UI("BuyPriceText", buy.gameObject, typeof(TextMeshProUGUI), typeof(CanvasGroup));
            Host.Build.Set(wsm, "buy_button", Host.Build.Inactive(buy.gameObject));
            Button equip = Host.Build.Button("EquipButton", weapons);
            equip.onClick.AddListener(wsm.OnEquipButton);
            Host.Build.Set(wsm, "equip_button", Host.Build.Inactive(equip.gameObject));
            Button weaponBack = Host.Build.Button("WeaponBackButton", weapons);
            weaponBack.onClick.AddListener(ssm.OnWeaponSelectionButton);
            Host.Build.Set(wsm, "back_button", Host.Build.Inactive(weaponBack.gameObject));
            weaponSelection.onClick.AddListener(wsm.OnWeaponsSelectionClicked);
            Host.Build.Set(wsm, "weapons_models", models);
            Host.Build.Set(wsm, "firepower_image_sprite", Host.Build.Sprites("firepower", "firepower_selected"));
            Host.Build.Set(wsm, "firerate_image_sprite", Host.Build.Sprites("firerate", "firerate_selected"));
            Host.Build.Set(wsm, "reloadtime_image_sprite", Host.Build.Sprites("reloadtime", "reloadtime_selected"));
            Host.Build.Set(wsm, "clipsize_image_sprite", Host.Build.Sprites("clipsize", "clipsize_selected"));
            Host.Build.Set(wsm, "weapon_button_sprite", Host.Build.Sprites("weapon_button", "weapon_button_selected"));
            Host.Build.Set(wsm, "update_bar_sprite", Host.Build.Sprites("bar", "bar_selected"));
            Host.Build.Set(wsm, "equip_button_sprite", Host.Build.Sprites("equip", "equipped"));

            // Sidebar: the equipped gun and the links
            GameObject sidebar = Host.Build.UI("Sidebar", canvas, typeof(Image), typeof(SidebarManager));
            sidebar.GetComponent<Image>().sprite = Host.Build.Sprite("sidebar");
            SidebarManager side = sidebar.GetComponent<SidebarManager>();
            GameObject[] sideModels = new GameObject[3];
            for (int i = 0; i < 3; i++)
            {
                Image model = Host.Build.Image("Side" + gunNames[i], sidebar);
                model.sprite = Host.Build.Sprite("side_" + gunNames[i].ToLower());
                sideModels[i] = Host.Build.Inactive(model.gameObject);
            }
            Host.Build.Set(side, "sideWeaponModels", sideModels);
            Host.Build.Set(wsm, "side_weapons_models", sideModels);
            side.rateUsLink = "https://example.com/rate-us";
            side.moreFunLink = "https://example.com/more-games";
            side.privacyPolicyLink = "https://example.com/privacy-policy";
            Host.Build.Button("RateUsButton", sidebar).onClick.AddListener(side.RateUs);
            Host.Build.Button("MoreFunButton", sidebar).onClick.AddListener(side.MoreFun);
            Host.Build.Button("PrivacyPolicyButton", sidebar).onClick.AddListener(side.OnPrivayPolicy);

            // Top bar (its balance texts are also SelectionSceneManager's)
            GameObject topBar = Host.Build.UI("TopBar", canvas, typeof(Image), typeof(TopBarManager));
            topBar.GetComponent<Image>().sprite = Host.Build.Sprite("top_bar");
            TopBarManager top = topBar.GetComponent<TopBarManager>();
            TextMeshProUGUI cash = Host.Build.Text("CashText", topBar), gold = Host.Build.Text("GoldText", topBar);
            Host.Build.Set(top, "cashText", cash);
            Host.Build.Set(top, "goldText", gold);
            Host.Build.Set(ssm, "cashText", cash);
            Host.Build.Set(ssm, "goldText", gold);
            Host.Build.Button("SettingsButton", topBar).onClick.AddListener(top.OnSettingsClicked);
            Host.Build.Button("StoreButton", topBar).onClick.AddListener(top.OnStoreClicked);
            Host.Build.Button("FreeGoldButton", topBar).onClick.AddListener(() => top.OnRewardedVideoClicked(5));
            Host.Build.Button("ExitButton", topBar).onClick.AddListener(top.OnExitClicked);

            // Prize wheel panel (open at start: no script opens it; PlaylandButton reopens it)
            GameObject playland = Host.Build.Panel("PlaylandPanel", canvas);
            PlaylandManager wheel = playland.AddComponent<PlaylandManager>();
            playlandButton.onClick.AddListener(() => ui.FadeIn(playland));
            Host.Build.Set(wheel, "newImage", playlandButton.transform.GetChild(0).gameObject);
            GameObject wheelTopBar = Host.Build.UI("PlaylandTopBar", playland);
            Host.Build.Set(wheel, "availableGoldAmountText", Host.Build.Text("PlaylandGoldText", wheelTopBar));
            Host.Build.Set(wheel, "availableCashAmountText", Host.Build.Text("PlaylandCashText", wheelTopBar));
            Host.Build.Set(wheel, "availableHealthkitAmountText", Host.Build.Text("PlaylandHealthkitText", wheelTopBar));
            Host.Build.Set(wheel, "availableGernadeAmountText", Host.Build.Text("PlaylandGrenadeText", wheelTopBar));
            Host.Build.Set(wheel, "availableAutofireAmountText", Host.Build.Text("PlaylandAutofireText", wheelTopBar));
            Image prize = Host.Build.Image("PrizeImage", playland);
            Host.Build.Set(wheel, "itemImage", prize);
            Host.Build.Set(wheel, "itemImageText", Host.Build.Text("PrizeAmountText", prize.gameObject));
            Host.Build.Set(wheel, "itemSprites", Host.Build.Sprites("prize_gold", "prize_cash", "prize_autofire", "prize_grenade", "prize_healthkit"));
            Image effect = Host.Build.Image("SpinEffect", playland);
            effect.sprite = Host.Build.Sprite("spin_effect");
            Host.Build.Set(wheel, "spinEffect", Host.Build.Inactive(effect.gameObject));
            Image reward = Host.Build.Image("RewardPopup", playland);
            Host.Build.Set(wheel, "animImageText", Host.Build.Text("RewardPopupText", reward.gameObject));
            Host.Build.Set(wheel, "animImage", Host.Build.Inactive(reward.gameObject));
            Host.Build.Set(wheel, "animImageSprites", Host.Build.Sprites("reward_gold", "reward_cash", "reward_autofire", "reward_grenade", "reward_healthkit"));
            Button spin = Host.Build.Button("SpinButton", playland);
            spin.onClick.AddListener(wheel.Spin);
            Host.Build.Set(wheel, "spinButton", spin.gameObject);
            Button watch = Host.Build.Button("WatchVideoButton", playland);
            watch.onClick.AddListener(wheel.OnWatchVideo);
            Host.Build.Set(wheel, "watchVideoButton", Host.Build.Inactive(watch.gameObject));
            Button pay = Host.Build.Button("PayGoldButton", playland);
            pay.onClick.AddListener(wheel.OnBuySpin);
            Host.Build.Image("PayGoldIcon", pay.gameObject).sprite = Host.Build.Sprite("gold");
            Host.Build.Text("PayGoldPriceText", pay.gameObject);
            Host.Build.Set(wheel, "payGoldButton", Host.Build.Inactive(pay.gameObject));
            Button wheelBack = Host.Build.Button("PlaylandBackButton", playland);
            wheelBack.onClick.AddListener(wheel.OnBack);
            Host.Build.Set(wheel, "backButton", wheelBack.gameObject);
            Image tutorialPanel = Host.Build.Image("PlaylandTutorialPanel", playland), fade = Host.Build.Image("TutorialBackgroundFade", playland);
            tutorialPanel.sprite = Host.Build.Sprite("tutorial_panel");
            fade.sprite = Host.Build.Sprite("background_fade");
            Host.Build.Set(wheel, "tutorialPanel", Host.Build.Inactive(tutorialPanel.gameObject));
            Host.Build.Set(wheel, "backgroundFadeGameObj", Host.Build.Inactive(fade.gameObject));
            Host.Build.Set(wheel, "tutorialParentGameObj", Host.Build.UI("TutorialHandParent", playland));
            Host.Build.Set(wheel, "tutorialGameObj", hand.gameObject);
            Image dialog = Host.Build.Image("TutorialDialogBox", playland);
            dialog.sprite = Host.Build.Sprite("dialog_box");
            Host.Build.Text("TutorialDialogText", dialog.gameObject, "Spin done! Press back to continue.");
            Host.Build.Set(wheel, "dialougeBoxGameObj", Host.Build.Inactive(dialog.gameObject));

            // Store panel: two tabs (exchange, items), the item buttons and the confirmation dialog
            GameObject store = Host.Build.Panel("StorePanel", canvas, false, 0);
            StoreManager shop = store.AddComponent<StoreManager>();
            GameObject storeTopBar = Host.Build.UI("StoreTopBar", store);
            Host.Build.Set(shop, "availableGoldAmountText", Host.Build.Text("StoreGoldText", storeTopBar));
            Host.Build.Set(shop, "availableCashAmountText", Host.Build.Text("StoreCashText", storeTopBar));
            Host.Build.Set(shop, "availableHealthkitAmountText", Host.Build.Text("StoreHealthkitText", storeTopBar));
            Host.Build.Set(shop, "availableGernadeAmountText", Host.Build.Text("StoreGrenadeText", storeTopBar));
            Host.Build.Set(shop, "availableAutofireAmountText", Host.Build.Text("StoreAutofireText", storeTopBar));
            Button exchangeTab = Host.Build.Button("ExchangeTabButton", store), itemsTab = Host.Build.Button("ItemsTabButton", store);
            exchangeTab.onClick.AddListener(() => shop.OnClick_ItemType(0));
            itemsTab.onClick.AddListener(() => shop.OnClick_ItemType(1));
            Host.Build.Set(shop, "buttonImages", new[] { exchangeTab.GetComponent<Image>(), itemsTab.GetComponent<Image>() });
            Host.Build.Set(shop, "buttonSelectedSprites", Host.Build.Sprites("exchange_tab_selected", "items_tab_selected"));
            Host.Build.Set(shop, "buttonDeselectedSprites", Host.Build.Sprites("exchange_tab", "items_tab"));
            GameObject exchange = Host.Build.UI("ExchangeScrollView", store);
            GameObject items = Host.Build.Inactive(Host.Build.UI("ItemsScrollView", store));
            Host.Build.Set(shop, "scrollViews", new[] { exchange, items });
            void Item(string name, GameObject view, int code, int price, int amount, string label)
            {
                Button b = Host.Build.Button(name, view);
                Host.Build.Text(name.Replace("Button", "Text"), b.gameObject, label);
                b.onClick.AddListener(() => { shop.OnItemClickPurchase(code); shop.PurchasingAmount(price); shop.AmountPurchased(amount); });
            }
            Item("GoldPack1Button", exchange, 1, 1000, 10, "10 gold for 1000 cash");
            Item("GoldPack2Button", exchange, 1, 5000, 60, "60 gold for 5000 cash");
            Item("CashPack1Button", exchange, 2, 10, 1000, "1000 cash for 10 gold");
            Item("CashPack2Button", exchange, 2, 50, 6000, "6000 cash for 50 gold");
            Item("GrenadePackButton", items, 3, 10, 2, "2 grenades for 10 gold");
            Item("HealthkitPackButton", items, 4, 10, 2, "2 health kits for 10 gold");
            Item("AutofirePackButton", items, 5, 10, 30, "30 s auto-fire for 10 gold");
            Host.Build.Button("StoreBackButton", store).onClick.AddListener(shop.OnBackClicked);
            GameObject confirm = Host.Build.Image("ConfirmPurchaseDialog", store).gameObject;
            string[] confirmImages = { "Gold", "Cash", "Grenade", "Healthkit", "Autofire" };
            GameObject[] confirmObjs = new GameObject[5];
            for (int i = 0; i < 5; i++)
            {
                Image img = Host.Build.Image("Confirm" + confirmImages[i] + "Image", confirm);
                img.sprite = Host.Build.Sprite(confirmImages[i].ToLower());
                confirmObjs[i] = Host.Build.Inactive(img.gameObject);
            }
            Host.Build.Set(shop, "confirmPurchaseDialougeImages", confirmObjs);
            Host.Build.Set(shop, "confirmPurchaseDialougeText", Host.Build.Text("ConfirmAmountText", confirm));
            Host.Build.Button("ConfirmPurchaseButton", confirm).onClick.AddListener(shop.OnPurchase);
            Host.Build.Button("CancelPurchaseButton", confirm).onClick.AddListener(() => confirm.SetActive(false));
            Host.Build.Set(shop, "confirmPurchaseDialouge", Host.Build.Inactive(confirm));

            // Settings panel
            GameObject settingsPanel = Host.Build.Panel("SettingsPanel", canvas, false, 0);
            SettingsManager settings = settingsPanel.AddComponent<SettingsManager>();
            Button sound = Host.Build.Button("SoundButton", settingsPanel);
            sound.onClick.AddListener(settings.OnSoundClick);
            Host.Build.Set(settings, "soundBtnImage", sound.GetComponent<Image>());
            Host.Build.Set(settings, "soundBtnSprite", Host.Build.Sprites("sound_off", "sound_on"));
            string[] levels = { "Low", "Medium", "High" };
            Image[] sensitivity = new Image[3];
            for (int i = 0; i < 3; i++)
            {
                int level = i;
                Button b = Host.Build.Button("Sensitivity" + levels[i] + "Button", settingsPanel);
                b.onClick.AddListener(() => settings.SensitivityLevel(level));
                sensitivity[i] = b.GetComponent<Image>();
            }
            Host.Build.Set(settings, "sensitivityBtn", sensitivity);
            Host.Build.Set(settings, "sensitivityBtnSprite", Host.Build.Sprites("sensitivity_unselected", "sensitivity_selected"));
            Host.Build.Set(settings, "previousBtn", Host.Build.Button("SensitivityPreviousButton", settingsPanel));
            Host.Build.Set(settings, "sensitivityText", Host.Build.Text("SensitivityText", settingsPanel, "low"));
            Host.Build.Set(settings, "nextBtn", Host.Build.Button("SensitivityNextButton", settingsPanel));
            Host.Build.Button("SettingsCloseButton", settingsPanel).onClick.AddListener(settings.ExitSettingsPanel);
            Host.Build.Set(top, "settingsPanel", settingsPanel);

            // Exit panel
            GameObject exit = Host.Build.Panel("ExitPanel", canvas, false, 0);
            Host.Build.Text("ExitQuestionText", exit, "Do you want to exit?");
            Host.Build.Button("ConfirmExitButton", exit).onClick.AddListener(top.ConfirmExitClicked);
            Host.Build.Button("CancelExitButton", exit).onClick.AddListener(top.CancelExitClicked);
            Host.Build.Set(top, "exitPanel", exit);
            Host.Build.Set(top, "storePanel", store);

            // Rewarded video (gold) panel: child 2 is the offered amount
            GameObject rewarded = Host.Build.Panel("RewardedVideoPanel", canvas, false, 0);
            GameObject rewardedBg = Host.Build.UI("RewardedVideoBg", rewarded, typeof(Image), typeof(Animator));
            rewardedBg.GetComponent<Image>().sprite = Host.Build.Sprite("rewarded_video_bg");
            Host.Build.Text("RewardedVideoText", rewarded, "Watch a video to earn gold");
            Host.Build.Text("RewardedGoldAmountText", rewarded);
            Button watchRewarded = Host.Build.Button("WatchRewardedVideoButton", rewarded);
            watchRewarded.onClick.AddListener(ssm.OnShowRewardedVideo);
            Host.Build.Button("CloseRewardedVideoButton", rewarded).onClick.AddListener(ssm.OnCloseRewardedPanel);
            Host.Build.Set(top, "rewardedVideoPanel", rewarded);
            Host.Build.Set(ssm, "rewardedVideoPanel", rewarded);
            Host.Build.Set(ssm, "rewardedVideoBg", rewardedBg);
            Host.Build.Set(ssm, "rewardedVideoBtn", watchRewarded);
            Host.Build.Set(ssm, "weaponSelectionPanel", weapons);
            Host.Build.Set(ssm, "weaponSelectionBackBtn", weaponBack.gameObject);
            Host.Build.Set(ssm, "missionSelectionPanel", mission);

            // Negative feedback panel: child 0 holds the messages (offline, cash, gold, video)
            Image feedbackBg = Host.Build.Image("NegativeFeedbackPanel", canvas);
            feedbackBg.sprite = Host.Build.Sprite("feedback_popup");
            GameObject feedback = feedbackBg.gameObject;
            GameObject messages = Host.Build.UI("Messages", feedback);
            Host.Build.Text("OfflineMessage", messages, "No internet connection");
            Host.Build.Text("NotEnoughCashMessage", messages, "Not enough cash");
            Host.Build.Text("NotEnoughGoldMessage", messages, "Not enough gold");
            Host.Build.Text("VideoNotReadyMessage", messages, "Video not ready, try again later");
            Host.Build.Button("NegativeFeedbackOkButton", feedback).onClick.AddListener(() => feedback.SetActive(false));
            Host.Build.Set(ui, "negativeFeedbackPanel", Host.Build.Inactive(feedback));
        }
    }
}
