/*
 * Checks the grenade, health kit and auto-fire power-ups: their stock in Data, button counts,
 * fills and interactable state, cooldowns, and the unused auto-fire seconds kept across Restart.
 * Stocks are set in the StartLevel callback before the level loads.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class PowerUpTests : Gameplay
    {
        static Button Button(string name) { return Find(name).GetComponent<Button>(); }

        static float Fill(string name) { return Find(name).GetComponent<Image>().fillAmount; }

        /// <summary>A grenade flies from the stock and explodes; the last health kit heals the
        /// wounded player and its button goes off; auto-fire takes over the shoot button.</summary>
        [Fact]
        public void PowerUpsInALevelSpendTheStock()
        {
            StartLevel(() => { Data.AvailableGernadeAmount = 2; Data.AvailableHealthkitAmount = 1; Data.AvailableAutofireSecAmount = 15; });
            Arrive();
            WaitUntil(() => Player.Health < 100, 5);

            Click("GrenadeButton");
            // One grenade spent from a stock of 2 shows and saves 1.
            Assert.Equal("1", Text("GrenadeButtonAmount"));
            Assert.Equal(1, Data.AvailableGernadeAmount);
            Assert.True(AnyShown("Gernade(Clone)"));
            // Within 1.6 seconds of the throw the explosion is shown.
            Engine.Run(1.6f);
            Assert.True(AnyShown("GrenadeExplosion"));

            Click("HealthKitButton");
            Assert.Equal(100, Player.Health);
            Assert.False(Button("HealthKitButton").interactable);
            Assert.False(Shown("HealthKitButtonBadge"));
            Assert.Equal(0, Data.AvailableHealthkitAmount);

            Click("AutoFireButton");
            Assert.False(Shown("ShootButton"));
            Engine.Run(3);
            // Three of 15 seconds used leaves 12 / 15 = 0.8 of the fill, checked to one decimal.
            Assert.Equal(0.8f, Fill("AutoFireFill"), 1);
        }

        [Fact]
        public void AGrenadeCoolsDownForThreeSecondsAndTheLastOneLeavesTheButtonOff()
        {
            StartLevel(() => Data.AvailableGernadeAmount = 2);
            Click("GrenadeButton");
            Engine.Run(1.5f);
            Assert.False(Button("GrenadeButton").interactable);
            // Half of the three-second cooldown has passed: fill 0.5 and the button still off.
            Assert.Equal(0.5f, Fill("GrenadeButtonFill"), 1);
            Engine.Run(1.6f);
            // At 3.1 seconds the cooldown is over and the fill is empty.
            Assert.True(Button("GrenadeButton").interactable);
            Assert.Equal(0, Fill("GrenadeButtonFill"));

            Click("GrenadeButton");
            Engine.Run(4);
            // The second grenade empties the stock, so the button stays off past its cooldown.
            Assert.False(Button("GrenadeButton").interactable);
            Assert.False(Shown("GrenadeButtonBadge"));
            Assert.Equal(0, Data.AvailableGernadeAmount);
        }

        [Fact]
        public void StoppingAutoFireEarlyKeepsAndSavesTheSecondsLeft()
        {
            StartLevel(() => Data.AvailableAutofireSecAmount = 15);
            Click("AutoFireButton");
            Engine.Run(5);
            Click("AutoFireButton");
            Assert.True(Shown("ShootButton"));
            // 15 minus the 5 seconds used leaves 10, which must survive a restart.
            Assert.Equal(10, Data.AvailableAutofireSecAmount);

            Restart(0);
            Assert.Equal(10, Data.AvailableAutofireSecAmount);
        }

        /// <summary>With gunmen in sight, the gun falls silent once auto-fire is turned off or runs out
        /// (after any reload under way).</summary>
        [Fact]
        public void AutoFireTurnedOffOrRunOutStopsTheGunWithEnemiesInSight()
        {
            // Only 3 seconds of auto-fire, so it runs out within the test.
            StartLevel(() => { Data.CurrentLevel = 9; Data.AvailableAutofireSecAmount = 3; });
            GunmenOnly();
            Arrive();
            Click("AutoFireButton");
            // Waits until auto-fire has actually shot before switching it off.
            WaitUntil(() => Clip < 20, 5);
            Click("AutoFireButton");
            AssertGunSilent();

            Click("AutoFireButton");
            // The seconds left run out within 3.2, bringing the shoot button back.
            Engine.Run(3.2f);
            Assert.True(Shown("ShootButton"));
            AssertGunSilent();
        }

        static void AssertGunSilent()
        {
            // 1.1 seconds lets a reload under way finish (the clip refills within 1.1 seconds in
            // ShootingTests); then the clip must hold steady for a full second.
            Engine.Run(1.1f);
            int clip = Clip;
            Engine.Run(1);
            Assert.Equal(clip, Clip);
        }

        [Fact]
        public void AutoFireRunningOutSpendsTheAllowanceAndDisablesItsButton()
        {
            StartLevel(() => Data.AvailableAutofireSecAmount = 3);
            Click("AutoFireButton");
            Engine.Run(3.2f);
            Assert.True(Shown("ShootButton"));
            // Running out leaves the button off, the fill empty and 0 seconds saved.
            Assert.False(Button("AutoFireButton").interactable);
            Assert.Equal(0, Fill("AutoFireFill"));

            Restart(0);
            Assert.Equal(0, Data.AvailableAutofireSecAmount);
        }
    }
}
