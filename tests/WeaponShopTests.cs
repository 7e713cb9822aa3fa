using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class WeaponShopTests : Game
    {
        static bool Pip(string name) { return Find(name).GetComponent<Image>().enabled; }

        // A stat upgraded with cash (the top bar shows what is left), the next gun bought
        // with gold and equipped, the sidebar showing it, and the bought gun upgraded at once.
        [Fact]
        public void ShopUpgradesAStatBuysTheNextGunAndEquipsIt()
        {
            OpenMenu("WeaponSelectionButton", 1000, 50);
            Assert.True(Shown("WeaponSelectionPanel"));
            Assert.Equal("G36", Text("WeaponNameText"));
            Assert.True(Shown("G36Model"));

            Click("FirePowerBar");
            Assert.Equal("100", Text("UpgradeCostText"));
            Click("UpgradeButton");
            Engine.Run(0.5f);
            Assert.Equal(900, Data.TotalCash);
            Assert.Equal("900", Text("CashText"));
            Assert.True(Pip("FirePowerPip1"));
            Assert.False(Pip("FirePowerPip2"));
            Assert.Equal("250", Text("UpgradeCostText"));

            Click("NextWeaponButton");
            Assert.Equal("M4", Text("WeaponNameText"));
            Assert.True(Shown("M4Model"));
            Assert.False(Shown("G36Model"));
            Assert.False(Shown("EquipButton"));
            Assert.Equal("20", Text("BuyPriceText"));
            Click("BuyButton");
            Engine.Run(0.5f);
            Assert.Equal(30, Data.TotalGold);
            Assert.Equal("30", Text("GoldText"));
            Assert.True(Data.IsWeaponUnlocked(1));
            Assert.Equal("equip", Find("EquipButton").GetComponent<Image>().sprite.name);

            Click("EquipButton");
            Assert.Equal(1, Data.SelectedWeapon);
            Assert.True(Shown("SideM4"));
            Assert.False(Shown("SideG36"));
            Assert.Equal("equipped", Find("EquipButton").GetComponent<Image>().sprite.name);
            Click("ClipSizeBar");
            Click("UpgradeButton");
            Assert.Equal(1, Data.GetSelectiveWeaponStats(1).clipSizeLevel);
        }

        // A stat at its last level shows the max button, and an upgrade the cash left
        // can't cover is dimmed and disabled.
        [Fact]
        public void StatEndsAtTheMaxButtonAndUpgradesTooDearAreDisabled()
        {
            OpenMenu("WeaponSelectionButton", 2200, 0);
            Click("FirePowerBar");
            for (int level = 1; level <= 5; level++) Click("UpgradeButton");

            Assert.Equal(50, Data.TotalCash);
            Assert.True(Shown("MaxUpgradeButton"));
            Assert.False(Shown("UpgradeButton"));
            Assert.True(Pip("FirePowerPip5"));
            Assert.Equal("", Text("FirePowerCost"));

            Click("FireRateBar");
            Assert.False(Shown("MaxUpgradeButton"));
            Assert.False(Find("UpgradeButton").GetComponent<Button>().interactable);
            Assert.Equal(0.3f, Find("UpgradeCostText").GetComponent<CanvasGroup>().alpha);
            Click("FirePowerBar");
            Assert.True(Shown("MaxUpgradeButton"));
        }

        // A gun browsed but not equipped shows and takes its own stats: pips, cost, upgrade, the
        // plain equip sprite; a stat bar still selected from the last gun works for it; and the
        // shop left on another gun and opened again on the one equipped can go back.
        [Fact]
        public void BrowsedGunShowsAndUpgradesItsOwnStats()
        {
            OpenMenu("WeaponSelectionButton", 5000, 50);
            Click("FirePowerBar");
            Click("UpgradeButton");
            Click("NextWeaponButton");
            Click("BuyButton");
            Click("PreviousWeaponButton");
            Click("NextWeaponButton");
            Assert.Equal("equip", Find("EquipButton").GetComponent<Image>().sprite.name);
            Assert.False(Pip("FirePowerPip1"));
            Click("FirePowerBar");
            Assert.Equal("700", Text("UpgradeCostText"));
            Click("UpgradeButton");
            Assert.Equal((1, 1), (Data.GetSelectiveWeaponStats(0).firePowerLevel, Data.GetSelectiveWeaponStats(1).firePowerLevel));

            Click("EquipButton");
            Click("PreviousWeaponButton");
            Click("WeaponBackButton");
            Engine.Run(0.5f);
            Click("WeaponSelectionButton");
            Engine.Run(0.5f);
            Assert.True(Shown("PreviousWeaponButton"));
        }

        // A locked gun can't be bought with too little gold, and its stats can't be upgraded.
        [Fact]
        public void LockedGunCannotBeBoughtWithTooLittleGoldNorUpgraded()
        {
            OpenMenu("WeaponSelectionButton", 5000, 29);
            Click("NextWeaponButton");
            Click("NextWeaponButton");
            Assert.Equal("ACR", Text("WeaponNameText"));
            Assert.False(Shown("NextWeaponButton"));

            Assert.False(Find("BuyButton").GetComponent<Button>().interactable);
            Assert.Equal(0.3f, Find("BuyPriceText").GetComponent<CanvasGroup>().alpha);
            Assert.Equal("30", Text("BuyPriceText"));
            Click("ClipSizeBar");
            Assert.False(Shown("UpgradeButton"));
            Assert.False(Data.IsWeaponUnlocked(2));
        }
    }
}
