using System;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class PrizeWheelTests : Game
    {
        static readonly string[] Prizes = { "prize_gold", "prize_cash", "prize_autofire", "prize_grenade", "prize_healthkit" };

        static int[] Held()
        {
            return new[] { Data.TotalGold, Data.TotalCash, Data.AvailableAutofireSecAmount, Data.AvailableGernadeAmount, Data.AvailableHealthkitAmount };
        }

        // Spins with that button; the prize shown is added to what the player holds, the rest kept.
        static string SpinAndCheckPrize(string button, int price)
        {
            int[] before = Held();
            before[0] -= price;
            Click(button);
            Engine.Run(1.5f);
            string prize = Find("PrizeImage").GetComponent<UnityEngine.UI.Image>().sprite.name;
            before[Array.IndexOf(Prizes, prize)] += int.Parse(Text("PrizeAmountText"));
            Assert.Equal(before, Held());
            Assert.Equal(Text("PrizeAmountText"), Text("RewardPopupText"));
            return prize;
        }

        static void WatchVideoForASpin()
        {
            Click("WatchVideoButton");
            Engine.Run(2.1f);
        }

        // The free spin, a paid spin whose price then doubles, a video that gives a
        // free spin back at the price of 2, and the prizes kept after a restart.
        [Fact]
        public void WheelGivesAFreeSpinSellsSpinsAtADoublingPriceAndSavesThePrizes()
        {
            Start(0);
            Data.TotalGold = 10;
            Data.SaveData();
            Restart(0);
            Assert.True(Shown("PlaylandPanel"));
            Assert.False(Shown("PlaylandNewBadge"));

            SpinAndCheckPrize("SpinButton", 0);
            Assert.False(Shown("SpinButton"));
            Assert.True(Shown("PayGoldButton"));
            Assert.Equal("2", Text("PayGoldPriceText"));

            SpinAndCheckPrize("PayGoldButton", 2);
            Assert.Equal("4", Text("PayGoldPriceText"));

            WatchVideoForASpin();
            Assert.True(Shown("SpinButton"));
            Assert.False(Shown("PayGoldButton"));
            Assert.Equal(2, Data.playlandGoldAmount);

            int[] kept = Held();
            Restart(0);
            Assert.Equal(kept, Held());
            Assert.Equal(kept[0].ToString(), Text("PlaylandGoldText"));
        }

        // A store purchase and a wheel prize both survive, whichever comes first (each panel
        // opened before the other's change); the top bar shows the balances after a prize.
        [Fact]
        public void StorePurchasesAndWheelPrizesBothSurviveInEitherOrder()
        {
            OpenMenu("StoreButton", 0, 30);
            Click("ItemsTabButton");
            Click("GrenadePackButton");
            Click("ConfirmPurchaseButton");
            Assert.Equal((20, 4), (Data.TotalGold, Data.AvailableGernadeAmount));
            Click("StoreBackButton");
            SpinAndCheckPrize("SpinButton", 0);

            SpinAndCheckPrize("PayGoldButton", 2);
            Assert.Equal((Data.TotalCash.ToString(), Data.TotalGold.ToString()), (Text("CashText"), Text("GoldText")));
            int[] held = Held();
            Click("StoreButton");
            Engine.Run(0.5f);
            Click("HealthkitPackButton");
            Click("ConfirmPurchaseButton");
            held[0] -= 10;
            held[4] += 2;
            Assert.Equal(held, Held());
        }

        // A paid spin the gold can't cover says "not enough gold" and spins nothing.
        [Fact]
        public void PaidSpinWithTooLittleGoldSaysSoAndDoesNotSpin()
        {
            Start(0);
            Data._spinAvailable = false;
            Start(0);
            Assert.False(Shown("SpinButton"));

            Click("PayGoldButton");
            Engine.Run(0.2f);

            Assert.True(Shown("NotEnoughGoldMessage"));
            Assert.False(Shown("SpinEffect"));
            Assert.True(Shown("PayGoldButton"));
            Assert.Equal("2", Text("PayGoldPriceText"));
            Assert.Equal((0, 2), (Data.TotalGold, Data.playlandGoldAmount));
        }

        // Every slot can be won, the health kit (slot 4) too.
        [Fact]
        public void TheHealthKitPrizeCanBeWon()
        {
            Start(0);
            FieldInfo random = typeof(PlaylandManager).GetField("random", BindingFlags.Instance | BindingFlags.NonPublic);
            random.SetValue(Find("PlaylandPanel").GetComponent<PlaylandManager>(), new System.Random(7));

            bool won = false;
            for (int spin = 0; spin < 40 && !won; spin++)
            {
                int kits = Data.AvailableHealthkitAmount;
                won = SpinAndCheckPrize("SpinButton", 0) == "prize_healthkit";
                Assert.Equal(won ? kits + 1 : kits, Data.AvailableHealthkitAmount);
                WatchVideoForASpin();
            }

            Assert.True(won, "no health kit in 40 spins");
        }

        // Tutorial level 2: the back button stays hidden until the spin ends, then the
        // tutorial hand and the dialog box come up.
        [Fact]
        public void TutorialSpinKeepsTheWheelOpenUntilItEndsThenShowsTheHandAndDialog()
        {
            Start(0);
            Data.TutorialLevel = 2;
            Data.SaveData();
            Restart(0);
            Assert.False(Shown("PlaylandBackButton"));

            Click("SpinButton");
            Engine.Run(1.2f);
            Assert.False(Shown("PlaylandBackButton"));
            Engine.Run(2f);

            Assert.True(Shown("PlaylandBackButton"));
            Assert.False(Shown("PayGoldButton"));
            Assert.False(Shown("WatchVideoButton"));
            Assert.True(Shown("TutorialDialogBox"));
            Assert.True(Shown("TutorialHand"));
            Assert.Same(Find("TutorialHandParent").transform, Find("TutorialHand").transform.parent);
        }
    }
}
