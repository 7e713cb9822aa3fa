/*
 * Checks how enemy damage shows and what follows the player's death: the health bar and hurt
 * panels, the revive offer paid with gold or a video, giving up, and the offline case. Each test
 * runs simulated time and asserts on shown objects, the time scale and gold.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class PlayerDamageTests : Gameplay
    {
        static Image HealthBar { get { return Find("HealthBar").GetComponent<Image>(); } }

        /// <summary>Enemy fire drains the health bar; at 0 time stops and the revive offer
        /// shows the gold; OK spends 10 gold and the player fights on at full health.</summary>
        [Fact]
        public void EnemyFireDrainsTheHealthBarAndDeathOffersARevive()
        {
            StartLevel(() => Data.TotalGold = 25);
            Arrive();
            WaitUntil(() => Player.Health < 100, 5);
            // The bar fill tracks health: 73 health is a 0.73 fill.
            Assert.Equal(Player.Health / 100, HealthBar.fillAmount, 2);
            Assert.Equal(Color.red, HealthBar.color);
            Assert.True(Shown("PlayerHurtPanel"));

            WaitUntil(() => Player.IsDead, 300);
            // A second after death, time is stopped at scale 0.
            Engine.Run(1);
            Assert.Equal(0, Time.timeScale);
            Assert.True(Shown("FreeHealthPanel"));
            Assert.True(Shown("BloodEffect"));
            Assert.Equal("25", Text("FreeHealthGoldText"));

            Click("FreeHealthOkButton");
            Engine.Run(2.5f);
            // Reviving with OK costs 10 gold: 25 becomes 15.
            Assert.Equal(15, Data.TotalGold);
            Assert.False(Shown("FreeHealthPanel"));
            Assert.Equal(1, Time.timeScale);
            Assert.False(Player.IsDead);
            Assert.True(Player.Health > 80 && HealthBar.fillAmount > 0.8f);
        }

        [Theory]
        [InlineData(6, "HurtRight")]
        [InlineData(-6, "HurtLeft")]
        public void AStrikeShowsTheSideItCameFrom(float x, string side)
        {
            StartLevel();
            // An enemy spawned at x 6 strikes from the right and lights only HurtRight; at -6 only
            // HurtLeft.
            Object.Instantiate(global::Enemies.Instant.getEnemy(1).enemyPrefab, new Vector3(x, 0, 0), Quaternion.identity);
            WaitUntil(() => Player.Health < 100, 10);
            Assert.True(Shown(side));
            Assert.False(Shown(side == "HurtRight" ? "HurtLeft" : "HurtRight"));
        }

        [Fact]
        public void WithLessThan10GoldOnlyGivingUpIsOfferedAndItFailsTheLevel()
        {
            StartLevel(() => Data.TotalGold = 9);
            Die();
            // 9 gold is below the 10 a revive costs, so OK is hidden.
            Assert.False(Shown("FreeHealthOkButton"));

            string log = Logged(() => Click("FreeHealthCancelButton"));
            Assert.Contains("Analytics: LevelFail 1", log);
            Engine.Run(1.2f);
            Assert.True(Shown("LevelFailedPanel"));
            Assert.True(Shown("RetryButton"));
            Assert.Equal(1, Time.timeScale);
            // Giving up costs no gold and unlocks no level.
            Assert.Equal(9, Data.TotalGold);
            Assert.Equal(0, Data.GetUnlockedLevels(0));
        }

        [Fact]
        public void AWatchedVideoRevivesThePlayerForFree()
        {
            StartLevel(() => Data.TotalGold = 25);
            Die();
            Click("FreeHealthVideoButton");
            Engine.Run(0.1f);
            Assert.False(Shown("FreeHealthPanel"));
            Assert.False(Player.IsDead);
            Assert.Equal(1, Time.timeScale);
            // The video revive leaves the 25 gold untouched.
            Assert.Equal(25, Data.TotalGold);
        }

        [Fact]
        public void OfflineTheReviveVideoSaysThereIsNoInternet()
        {
            // Set before the level starts so the game sees no connection throughout.
            Application.internetReachability = NetworkReachability.NotReachable;
            StartLevel();
            Die();
            Click("FreeHealthVideoButton");
            Assert.True(Shown("NoInternetText"));
            Assert.False(Shown("VideoNotReadyText"));
            Assert.True(Player.IsDead);
            Assert.True(Shown("FreeHealthPanel"));
        }
    }
}
