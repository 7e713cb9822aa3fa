using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class StoreTests : Game
    {
        static void Buy(string item)
        {
            Click(item);
            Click("ConfirmPurchaseButton");
        }

        // Cash and gold exchanged both ways, items bought with gold, and a purchase
        // the gold can't cover refused with its message.
        [Fact]
        public void StoreExchangesCurrenciesSellsItemsAndRefusesShortFunds()
        {
            OpenMenu("StoreButton", 1500, 20);
            Assert.Equal(1f, Find("StorePanel").GetComponent<CanvasGroup>().alpha);
            Assert.Equal("1500", Text("StoreCashText"));

            Click("GoldPack1Button");
            Assert.True(Shown("ConfirmGoldImage"));
            Assert.Equal("10", Text("ConfirmAmountText"));
            Click("ConfirmPurchaseButton");
            Assert.False(Shown("ConfirmPurchaseDialog"));
            Assert.Equal((500, 30), (Data.TotalCash, Data.TotalGold));
            Assert.Equal("30", Text("GoldText"));
            Assert.Equal("500", Text("StoreCashText"));

            Buy("CashPack1Button");
            Assert.Equal((1500, 20), (Data.TotalCash, Data.TotalGold));

            Click("ItemsTabButton");
            Assert.False(Shown("ExchangeScrollView"));
            Assert.Equal("items_tab_selected", Find("ItemsTabButton").GetComponent<Image>().sprite.name);
            Buy("GrenadePackButton");
            Buy("HealthkitPackButton");
            Assert.Equal((4, 4, 0), (Data.AvailableGernadeAmount, Data.AvailableHealthkitAmount, Data.TotalGold));
            Assert.Equal("4", Text("StoreGrenadeText"));

            Click("AutofirePackButton");
            Assert.True(Shown("NotEnoughGoldMessage"));
            Assert.False(Shown("ConfirmPurchaseDialog"));
            Assert.Equal(15, Data.AvailableAutofireSecAmount);
        }

        // Buying gold with too little cash opens no confirmation, says "not enough cash"
        // (only that message) and leaves every balance as it was.
        [Fact]
        public void BuyingGoldWithTooLittleCashSaysSoAndChangesNothing()
        {
            OpenMenu("StoreButton", 999, 3);

            Click("GoldPack1Button");

            Assert.True(Shown("NotEnoughCashMessage"));
            Assert.False(Shown("NotEnoughGoldMessage"));
            Assert.False(Shown("OfflineMessage"));
            Assert.False(Shown("ConfirmPurchaseDialog"));
            Assert.Equal((999, 3), (Data.TotalCash, Data.TotalGold));
            Assert.Equal("999", Text("StoreCashText"));
        }

        // Spending a whole balance leaves 0, not the old amount.
        [Theory]
        [InlineData("GoldPack1Button", 1000, 10, 0, 20)]
        [InlineData("CashPack1Button", 0, 10, 1000, 0)]
        public void SpendingAWholeBalanceLeavesZero(string pack, int cash, int gold, int cashAfter, int goldAfter)
        {
            OpenMenu("StoreButton", cash, gold);

            Buy(pack);

            Assert.Equal((cashAfter, goldAfter), (Data.TotalCash, Data.TotalGold));
            Assert.Equal(Data.TotalCash.ToString(), Text("CashText"));
            Assert.Equal(Data.TotalGold.ToString(), Text("GoldText"));
        }

        // The auto-fire confirmation shows only its own image after another item's, and
        // confirming it adds the seconds.
        [Fact]
        public void AutofireConfirmationShowsOnlyItsImageAfterAnotherItem()
        {
            OpenMenu("StoreButton", 0, 10);
            Click("ItemsTabButton");
            Click("GrenadePackButton");
            Click("CancelPurchaseButton");

            Click("AutofirePackButton");

            Assert.True(Shown("ConfirmAutofireImage"));
            Assert.False(Shown("ConfirmGrenadeImage"));
            Assert.Equal("30", Text("ConfirmAmountText"));
            Click("ConfirmPurchaseButton");
            Assert.Equal((45, 0, 2), (Data.AvailableAutofireSecAmount, Data.TotalGold, Data.AvailableGernadeAmount));
            Assert.Equal("45", Text("StoreAutofireText"));
        }

        // After an auto-fire purchase, another item's confirmation shows only its own image.
        [Fact]
        public void ConfirmationAfterAnAutofirePurchaseShowsOnlyTheNewItem()
        {
            OpenMenu("StoreButton", 0, 20);
            Click("ItemsTabButton");
            Buy("AutofirePackButton");

            Click("GrenadePackButton");

            Assert.True(Shown("ConfirmGrenadeImage"));
            Assert.False(Shown("ConfirmAutofireImage"));
        }
    }
}
