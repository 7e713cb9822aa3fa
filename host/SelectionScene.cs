// The selection (menu) scene, built in code as its scene file would hold it. Buttons' onClick
// listeners stand for the calls bound to them in the inspector.
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Host.Build;

namespace Host
{
    /// <summary>
    /// Builds the selection scene. Each panel's manager is given its fields through Set, and each
    /// button's listeners are added as the scene would bind them.
    /// </summary>
    public static class SelectionScene
    {
        public static void Build()
        {
            // DataManager first: other scripts read DataManager.instance when they wake.
            DataManager();
            // The scene camera is a root object tagged MainCamera.
            Obj("Main Camera", null, typeof(Camera)).tag = "MainCamera";

            // Weapon showcase model (before the swipe area: WeaponRotation.instance is set in Start)
            GameObject showcase = Obj("WeaponShowcase", null, typeof(WeaponRotation));
            // The models are in the order G36, M4, ACR, which every gun array below also uses. All
            // three start inactive and go to the weapon shop as weapons_models.
            GameObject[] models = {
                Inactive(Obj("G36Model", showcase)),
                Inactive(Obj("M4Model", showcase)),
                Inactive(Obj("ACRModel", showcase)) };

            // The canvas carries UIHelper. Its FadeIn opens the prize wheel, and it is given the
            // feedback panel at the end of Build.
            GameObject canvas = UI("Canvas", null, typeof(UIHelper));
            UIHelper ui = canvas.GetComponent<UIHelper>();
            UI("SwipeArea", canvas, typeof(Image), typeof(SwipeManager));
            SelectionSceneManager ssm = Obj("SelectionSceneManager", null, typeof(SelectionSceneManager)).GetComponent<SelectionSceneManager>();

            // Mission selection panel, with the prize wheel's entry and a rotating, pulsing glow
            GameObject mission = Panel("MissionSelectionPanel", canvas);
            MissionSelectionManager missions = mission.AddComponent<MissionSelectionManager>();
            Button[] missionButtons = new Button[10];
            // level copies i so that each lambda keeps its own value. Without the copy, every
            // button would pass 10. Mission1Button passes 0.
            for (int i = 0; i < 10; i++)
            {
                int level = i;
                missionButtons[i] = On(Button("Mission" + (i + 1) + "Button", mission), () => missions.OnMissionSelected(level));
            }
            Set(missions, "missionButtons", missionButtons);
            Button weaponSelection = Button("WeaponSelectionButton", mission);
            // This button gets a second listener once the weapon shop exists. Listeners run in the
            // order they were added, so this call comes first.
            weaponSelection.onClick.AddListener(ssm.OnWeaponSelectionButton);
            GameObject glow = UI("PlaylandGlow", mission, typeof(Image), typeof(CanvasGroup), typeof(UIRotation));
            // The glow's UIRotation has transition set to true.
            Set<UIRotation>(glow, "transition", true);
            Button playlandButton = Button("PlaylandButton", mission);
            // The badge is the button's first child, and PlaylandManager's newImage is fetched
            // below as child 0. Anything added to this button before the badge would change which
            // object that is.
            Image("PlaylandNewBadge", playlandButton.gameObject).sprite = Sprite("new");
            Image hand = Image("TutorialHand", mission);
            hand.sprite = Sprite("tutorial_hand");
            // The hand lives under the mission panel, starts inactive, and is later given to the
            // prize wheel as its tutorial object.
            hand.gameObject.SetActive(false);

            // Weapon selection panel (weapon shop)
            GameObject weapons = Panel("WeaponSelectionPanel", canvas, false, 0);
            WeaponSelectionManager wsm = weapons.AddComponent<WeaponSelectionManager>();
            Set(wsm, "weaponName_text", Text("WeaponNameText", weapons));
            Set(wsm, "weaponCurrentPower_text", Text("WeaponPowerText", weapons));
            Set(wsm, "weaponPowerProgress", Image("WeaponPowerBar", weapons));
            GameObject stats = UI("WeaponStats", weapons);
            string[] statNames = { "FirePower", "FireRate", "ReloadTime", "ClipSize" };
            string[] statLabels = { "Fire power", "Fire rate", "Reload time", "Clip size" };
            // Each stat button gets a label, five pips, a value text, a cost text and an icon. bar
            // copies i so that each listener passes its own index, from 0 for FirePower to 3 for
            // ClipSize.
            for (int i = 0; i < 4; i++)
            {
                int bar = i;
                Button b = Button(statNames[i] + "Bar", stats);
                b.GetComponent<Image>().sprite = Sprite("bar");
                b.onClick.AddListener(() => wsm.OnUpdateBarClicked(bar));
                Text(statNames[i] + "Label", b.gameObject, statLabels[i]);
                GameObject pips = UI(statNames[i] + "Pips", b.gameObject);
                for (int p = 1; p <= 5; p++)
                {
                    Image pip = Image(statNames[i] + "Pip" + p, pips);
                    pip.sprite = Sprite("pip");
                    // All five pips start with their Image disabled rather than their object
                    // inactive.
                    pip.enabled = false;
                }
                Text(statNames[i] + "Value", b.gameObject);
                Text(statNames[i] + "Cost", b.gameObject);
                // Lower-casing gives names such as "firepower" and "clipsize", the same names used
                // for the first entry of each stat sprite pair below.
                Image(statNames[i] + "Icon", b.gameObject).sprite = Sprite(statNames[i].ToLower());
            }
            Set(wsm, "weapon_stats_obj", stats);
            string[] gunNames = { "G36", "M4", "ACR" };
            Button[] gunButtons = new Button[3];
            for (int i = 0; i < 3; i++)
            {
                int gun = i;
                gunButtons[i] = Button(gunNames[i] + "Button", weapons);
                // gun copies i, so the G36 button passes 0 and the ACR button passes 2.
                gunButtons[i].onClick.AddListener(() => wsm.OnWeaponButtonClick(gun));
            }
            Set(wsm, "weapons_button", gunButtons);
            Set(wsm, "previous_weapon_button", Button("PreviousWeaponButton", weapons).gameObject);
            Set(wsm, "next_weapon_button", Button("NextWeaponButton", weapons).gameObject);
            Button upgrade = Button("UpgradeButton", weapons);
            upgrade.onClick.AddListener(wsm.OnUpgradeClick);
            UI("UpgradeCostText", upgrade.gameObject, typeof(TextMeshProUGUI), typeof(CanvasGroup));
            // The upgrade, max, buy, equip and back buttons all start inactive.
            Set(wsm, "upgrade_button", Inactive(upgrade.gameObject));
            Button maxUpgrade = Button("MaxUpgradeButton", weapons);
            Text("MaxUpgradeText", maxUpgrade.gameObject, "MAX");
            Set(wsm, "max_upgrade_button", Inactive(maxUpgrade.gameObject));
            Button buy = Button("BuyButton", weapons);
            buy.onClick.AddListener(wsm.OnBuyWeapon);
            UI("BuyPriceText", buy.gameObject, typeof(TextMeshProUGUI), typeof(CanvasGroup));
            Set(wsm, "buy_button", Inactive(buy.gameObject));
            Button equip = Button("EquipButton", weapons);
            equip.onClick.AddListener(wsm.OnEquipButton);
            Set(wsm, "equip_button", Inactive(equip.gameObject));
            Button weaponBack = Button("WeaponBackButton", weapons);
            // The back button calls the same SelectionSceneManager handler as the weapon selection
            // button.
            weaponBack.onClick.AddListener(ssm.OnWeaponSelectionButton);
            Set(wsm, "back_button", Inactive(weaponBack.gameObject));
            // This is the second listener on the weapon selection button, added only now because
            // wsm is made after that button.
            weaponSelection.onClick.AddListener(wsm.OnWeaponsSelectionClicked);
            Set(wsm, "weapons_models", models);
            // Each pair passes the plain name first and the _selected name second.
            Set(wsm, "firepower_image_sprite", Sprites("firepower", "firepower_selected"));
            Set(wsm, "firerate_image_sprite", Sprites("firerate", "firerate_selected"));
            Set(wsm, "reloadtime_image_sprite", Sprites("reloadtime", "reloadtime_selected"));
            Set(wsm, "clipsize_image_sprite", Sprites("clipsize", "clipsize_selected"));
            Set(wsm, "weapon_button_sprite", Sprites("weapon_button", "weapon_button_selected"));
            Set(wsm, "update_bar_sprite", Sprites("bar", "bar_selected"));
            Set(wsm, "equip_button_sprite", Sprites("equip", "equipped"));

            // Sidebar: the equipped gun and the links
            GameObject sidebar = UI("Sidebar", canvas, typeof(Image), typeof(SidebarManager));
            sidebar.GetComponent<Image>().sprite = Sprite("sidebar");
            SidebarManager side = sidebar.GetComponent<SidebarManager>();
            GameObject[] sideModels = new GameObject[3];
            for (int i = 0; i < 3; i++)
            {
                Image model = Image("Side" + gunNames[i], sidebar);
                model.sprite = Sprite("side_" + gunNames[i].ToLower());
                sideModels[i] = Inactive(model.gameObject);
            }
            // One array of side images is shared by SidebarManager and the weapon shop.
            Set(side, "sideWeaponModels", sideModels);
            Set(wsm, "side_weapons_models", sideModels);
            side.rateUsLink = "https://example.com/rate-us";
            side.moreFunLink = "https://example.com/more-games";
            side.privacyPolicyLink = "https://example.com/privacy-policy";
            Button("RateUsButton", sidebar).onClick.AddListener(side.RateUs);
            Button("MoreFunButton", sidebar).onClick.AddListener(side.MoreFun);
            Button("PrivacyPolicyButton", sidebar).onClick.AddListener(side.OnPrivayPolicy);

            // Top bar (its balance texts are also SelectionSceneManager's and the weapon shop's)
            GameObject topBar = UI("TopBar", canvas, typeof(Image), typeof(TopBarManager));
            topBar.GetComponent<Image>().sprite = Sprite("top_bar");
            TopBarManager top = topBar.GetComponent<TopBarManager>();
            TextMeshProUGUI cash = Text("CashText", topBar), gold = Text("GoldText", topBar);
            Set(top, "cashText", cash);
            Set(top, "goldText", gold);
            Set(ssm, "cashText", cash);
            Set(ssm, "goldText", gold);
            Set(wsm, "cashText", cash);
            Set(wsm, "goldText", gold);
            Button("SettingsButton", topBar).onClick.AddListener(top.OnSettingsClicked);
            Button("StoreButton", topBar).onClick.AddListener(top.OnStoreClicked);
            // The free gold button passes 5 to the rewarded video handler.
            Button("FreeGoldButton", topBar).onClick.AddListener(() => top.OnRewardedVideoClicked(5));
            Button("ExitButton", topBar).onClick.AddListener(top.OnExitClicked);

            // Prize wheel panel (open at start: no script opens it; PlaylandButton reopens it)
            GameObject playland = Panel("PlaylandPanel", canvas);
            PlaylandManager wheel = playland.AddComponent<PlaylandManager>();
            // The prize wheel is reopened through UIHelper.FadeIn, not by the wheel script.
            playlandButton.onClick.AddListener(() => ui.FadeIn(playland));
            // GetChild(0) is the PlaylandNewBadge created earlier.
            Set(wheel, "newImage", playlandButton.transform.GetChild(0).gameObject);
            GameObject wheelTopBar = UI("PlaylandTopBar", playland);
            BalanceTexts(wheel, "Playland", wheelTopBar);
            Image prize = Image("PrizeImage", playland);
            Set(wheel, "itemImage", prize);
            Set(wheel, "itemImageText", Text("PrizeAmountText", prize.gameObject));
            // Prize sprites run gold, cash, autofire, grenade, healthkit. animImageSprites below
            // uses the same order, so the two lists must change together.
            Set(wheel, "itemSprites", Sprites("prize_gold", "prize_cash", "prize_autofire", "prize_grenade", "prize_healthkit"));
            Image effect = Image("SpinEffect", playland);
            effect.sprite = Sprite("spin_effect");
            Set(wheel, "spinEffect", Inactive(effect.gameObject));
            Image reward = Image("RewardPopup", playland);
            Set(wheel, "animImageText", Text("RewardPopupText", reward.gameObject));
            Set(wheel, "animImage", Inactive(reward.gameObject));
            Set(wheel, "animImageSprites", Sprites("reward_gold", "reward_cash", "reward_autofire", "reward_grenade", "reward_healthkit"));
            Button spin = Button("SpinButton", playland);
            // The spin button stays active, while the watch-video and pay-gold buttons start
            // inactive.
            spin.onClick.AddListener(wheel.Spin);
            Set(wheel, "spinButton", spin.gameObject);
            Button watch = Button("WatchVideoButton", playland);
            watch.onClick.AddListener(wheel.OnWatchVideo);
            Set(wheel, "watchVideoButton", Inactive(watch.gameObject));
            Button pay = Button("PayGoldButton", playland);
            pay.onClick.AddListener(wheel.OnBuySpin);
            Image("PayGoldIcon", pay.gameObject).sprite = Sprite("gold");
            Text("PayGoldPriceText", pay.gameObject);
            Set(wheel, "payGoldButton", Inactive(pay.gameObject));
            Button wheelBack = Button("PlaylandBackButton", playland);
            wheelBack.onClick.AddListener(wheel.OnBack);
            Set(wheel, "backButton", wheelBack.gameObject);
            Image tutorialPanel = Image("PlaylandTutorialPanel", playland), fade = Image("TutorialBackgroundFade", playland);
            tutorialPanel.sprite = Sprite("tutorial_panel");
            fade.sprite = Sprite("background_fade");
            Set(wheel, "tutorialPanel", Inactive(tutorialPanel.gameObject));
            Set(wheel, "backgroundFadeGameObj", Inactive(fade.gameObject));
            // The tutorial parent is a new empty UI object, separate from the hand, which stays
            // under the mission panel.
            Set(wheel, "tutorialParentGameObj", UI("TutorialHandParent", playland));
            Set(wheel, "tutorialGameObj", hand.gameObject);
            Image dialog = Image("TutorialDialogBox", playland);
            dialog.sprite = Sprite("dialog_box");
            Text("TutorialDialogText", dialog.gameObject, "Spin done! Press back to continue.");
            Set(wheel, "dialougeBoxGameObj", Inactive(dialog.gameObject));

            // Store panel: two tabs (exchange, items), the item buttons and the confirmation dialog
            GameObject store = Panel("StorePanel", canvas, false, 0);
            StoreManager shop = store.AddComponent<StoreManager>();
            GameObject storeTopBar = UI("StoreTopBar", store);
            BalanceTexts(shop, "Store", storeTopBar);
            Button exchangeTab = Button("ExchangeTabButton", store), itemsTab = Button("ItemsTabButton", store);
            // Tab index 0 is exchange and 1 is items. buttonImages, both tab sprite lists and
            // scrollViews all follow that order, and the items view starts inactive.
            exchangeTab.onClick.AddListener(() => shop.OnClick_ItemType(0));
            itemsTab.onClick.AddListener(() => shop.OnClick_ItemType(1));
            Set(shop, "buttonImages", new[] { exchangeTab.GetComponent<Image>(), itemsTab.GetComponent<Image>() });
            Set(shop, "buttonSelectedSprites", Sprites("exchange_tab_selected", "items_tab_selected"));
            Set(shop, "buttonDeselectedSprites", Sprites("exchange_tab", "items_tab"));
            GameObject exchange = UI("ExchangeScrollView", store);
            GameObject items = Inactive(UI("ItemsScrollView", store));
            Set(shop, "scrollViews", new[] { exchange, items });
            // The text child's name comes from the button's name, so "GoldPack1Button" gives
            // "GoldPack1Text". A click passes the code, then the price, then the amount, in that
            // order.
            void Item(string name, GameObject view, int code, int price, int amount, string label)
            {
                Button b = Button(name, view);
                Text(name.Replace("Button", "Text"), b.gameObject, label);
                b.onClick.AddListener(() => { shop.OnItemClickPurchase(code); shop.PurchasingAmount(price); shop.AmountPurchased(amount); });
            }
            // The label is fixed text, separate from price and amount. A pack's numbers and its
            // label must be edited together, as in this one: 1000 and 10 for "10 gold for 1000
            // cash".
            Item("GoldPack1Button", exchange, 1, 1000, 10, "10 gold for 1000 cash");
            Item("GoldPack2Button", exchange, 1, 5000, 60, "60 gold for 5000 cash");
            Item("CashPack1Button", exchange, 2, 10, 1000, "1000 cash for 10 gold");
            Item("CashPack2Button", exchange, 2, 50, 6000, "6000 cash for 50 gold");
            Item("GrenadePackButton", items, 3, 10, 2, "2 grenades for 10 gold");
            Item("HealthkitPackButton", items, 4, 10, 2, "2 health kits for 10 gold");
            Item("AutofirePackButton", items, 5, 10, 30, "30 s auto-fire for 10 gold");
            Button("StoreBackButton", store).onClick.AddListener(shop.OnBackClicked);
            GameObject confirm = Image("ConfirmPurchaseDialog", store).gameObject;
            string[] confirmImages = { "Gold", "Cash", "Grenade", "Healthkit", "Autofire" };
            GameObject[] confirmObjs = new GameObject[5];
            // The confirmation images run Gold, Cash, Grenade, Healthkit, Autofire, the same order
            // as the item codes 1 to 5 above. All start inactive.
            for (int i = 0; i < 5; i++)
            {
                Image img = Image("Confirm" + confirmImages[i] + "Image", confirm);
                img.sprite = Sprite(confirmImages[i].ToLower());
                confirmObjs[i] = Inactive(img.gameObject);
            }
            Set(shop, "confirmPurchaseDialougeImages", confirmObjs);
            Set(shop, "confirmPurchaseDialougeText", Text("ConfirmAmountText", confirm));
            Button("ConfirmPurchaseButton", confirm).onClick.AddListener(shop.OnPurchase);
            // Cancel hides the dialog directly and calls nothing on the store script.
            Button("CancelPurchaseButton", confirm).onClick.AddListener(() => confirm.SetActive(false));
            Set(shop, "confirmPurchaseDialouge", Inactive(confirm));

            // Settings panel
            GameObject settingsPanel = Panel("SettingsPanel", canvas, false, 0);
            SettingsManager settings = settingsPanel.AddComponent<SettingsManager>();
            Button sound = Button("SoundButton", settingsPanel);
            sound.onClick.AddListener(settings.OnSoundClick);
            Set(settings, "soundBtnImage", sound.GetComponent<Image>());
            // The sound sprites are passed off first, then on.
            Set(settings, "soundBtnSprite", Sprites("sound_off", "sound_on"));
            string[] levels = { "Low", "Medium", "High" };
            Image[] sensitivity = new Image[3];
            for (int i = 0; i < 3; i++)
            {
                // level copies i, so Low passes 0, Medium 1 and High 2. The button images are
                // stored in that same order.
                int level = i;
                Button b = Button("Sensitivity" + levels[i] + "Button", settingsPanel);
                b.onClick.AddListener(() => settings.SensitivityLevel(level));
                sensitivity[i] = b.GetComponent<Image>();
            }
            Set(settings, "sensitivityBtn", sensitivity);
            Set(settings, "sensitivityBtnSprite", Sprites("sensitivity_unselected", "sensitivity_selected"));
            // The arrows and their label do nothing (private handlers): the level buttons do the job.
            Set(settings, "previousBtn", Inactive(Button("SensitivityPreviousButton", settingsPanel).gameObject).GetComponent<Button>());
            Set(settings, "sensitivityText", Inactive(Text("SensitivityText", settingsPanel, "low").gameObject).GetComponent<TextMeshProUGUI>());
            Set(settings, "nextBtn", Inactive(Button("SensitivityNextButton", settingsPanel).gameObject).GetComponent<Button>());
            Button("SettingsCloseButton", settingsPanel).onClick.AddListener(settings.ExitSettingsPanel);
            // The settings panel is opened from the top bar, which is why TopBarManager is given
            // it.
            Set(top, "settingsPanel", settingsPanel);

            // Exit panel
            GameObject exit = Panel("ExitPanel", canvas, false, 0);
            Text("ExitQuestionText", exit, "Do you want to exit?");
            Button("ConfirmExitButton", exit).onClick.AddListener(top.ConfirmExitClicked);
            Button("CancelExitButton", exit).onClick.AddListener(top.CancelExitClicked);
            Set(top, "exitPanel", exit);
            // The top bar also gets the store panel, built further up.
            Set(top, "storePanel", store);

            // Rewarded video (gold) panel: child 2 is the offered amount
            GameObject rewarded = Panel("RewardedVideoPanel", canvas, false, 0);
            // The children are made in order: background 0, text 1, amount 2. Adding a child
            // before the amount text would shift the index the existing comment names.
            GameObject rewardedBg = UI("RewardedVideoBg", rewarded, typeof(Image), typeof(Animator));
            rewardedBg.GetComponent<Image>().sprite = Sprite("rewarded_video_bg");
            Text("RewardedVideoText", rewarded, "Watch a video to earn gold");
            Text("RewardedGoldAmountText", rewarded);
            Button watchRewarded = Button("WatchRewardedVideoButton", rewarded);
            watchRewarded.onClick.AddListener(ssm.OnShowRewardedVideo);
            Button("CloseRewardedVideoButton", rewarded).onClick.AddListener(ssm.OnCloseRewardedPanel);
            Set(top, "rewardedVideoPanel", rewarded);
            // The rewarded panel goes to both TopBarManager and SelectionSceneManager.
            Set(ssm, "rewardedVideoPanel", rewarded);
            Set(ssm, "rewardedVideoBg", rewardedBg);
            Set(ssm, "rewardedVideoBtn", watchRewarded);
            Set(ssm, "weaponSelectionPanel", weapons);
            Set(ssm, "weaponSelectionBackBtn", weaponBack.gameObject);
            Set(ssm, "missionSelectionPanel", mission);

            // Negative feedback panel: child 0 holds the messages (offline, cash, gold, video)
            Image feedbackBg = Image("NegativeFeedbackPanel", canvas);
            feedbackBg.sprite = Sprite("feedback_popup");
            GameObject feedback = feedbackBg.gameObject;
            // Messages is the first child of the feedback object. Its texts run offline, cash,
            // gold, video.
            GameObject messages = UI("Messages", feedback);
            Text("OfflineMessage", messages, "No internet connection");
            Text("NotEnoughCashMessage", messages, "Not enough cash");
            Text("NotEnoughGoldMessage", messages, "Not enough gold");
            Text("VideoNotReadyMessage", messages, "Video not ready, try again later");
            // OK hides the feedback object itself.
            Button("NegativeFeedbackOkButton", feedback).onClick.AddListener(() => feedback.SetActive(false));
            // The panel starts inactive and is handed to UIHelper, not to any panel manager.
            Set(ui, "negativeFeedbackPanel", Inactive(feedback));
        }

        /// <summary>The five balance labels that StoreManager and PlaylandManager both show.</summary>
        static void BalanceTexts(MonoBehaviour owner, string prefix, GameObject bar)
        {
            // fields and labels differ only at index 3. With prefix "Store", i = 3 sets
            // availableGernadeAmountText to the object named StoreGrenadeText.
            string[] fields = { "Gold", "Cash", "Healthkit", "Gernade", "Autofire" };
            string[] labels = { "Gold", "Cash", "Healthkit", "Grenade", "Autofire" };
            for (int i = 0; i < 5; i++)
                Set(owner, "available" + fields[i] + "AmountText", Text(prefix + labels[i] + "Text", bar));
        }
    }
}
