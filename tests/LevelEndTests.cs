/*
 * Plays levels to their end through the gameplay harness and asserts on the completion panel,
 * stars, coin and gold rewards, saved progress, pause, restart and quit. Saved values are read
 * after Restart(0), which starts the game again so they come from the save; analytics and ad calls
 * are checked in the captured log.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class LevelEndTests : Gameplay
    {
        /// <summary>
        /// Counts how many of the three star images are shown.
        /// </summary>
        static int StarsShown() { return new[] { "Star1", "Star2", "Star3" }.Count(Shown); }

        /// <summary>Level 0 played to its objective: five kills, the first by the head.</summary>
        static void Complete()
        {
            StartLevel();
            Arrive();
            for (int i = 0; i < 5; i++) Kill(head: i == 0);
        }

        /// <summary>The fifth kill completes level 0; stars, 155 coins (100 + 5 a kill + 10 a
        /// headshot + 20) and stars + 1 gold are counted and saved with the progress.</summary>
        [Fact]
        public void KillingTheObjectiveCompletesTheLevelWithStarsRewardsAndSavedProgress()
        {
            Complete();
            // The first kill is a headshot, so the health target alone decides: 3 stars at health
            // 40 or more, else 2.
            int stars = Player.Health >= 40 ? 3 : 2;
            Assert.True(Shown("LevelCompletePanel"));
            WaitUntil(() => Shown("LevelCompleteButtons"), 15);
            Assert.Equal(stars, StarsShown());
            Assert.Equal("155", Text("CoinsText"));
            // Gold is one more than the stars.
            Assert.Equal((stars + 1).ToString(), Text("GoldText"));

            Click("ContinueButton");
            Engine.Run(1.5f);
            Restart(0);
            Assert.Equal(1, Data.GetUnlockedLevels(0));
            Assert.Equal(stars, Data.GetLevelStars(0));
            Assert.Equal(stars + 1, Data.TotalGold);
            Assert.Equal(155, Data.TotalCash);
        }

        /// <summary>
        /// Stars are 1, plus one for a headshot final kill, plus one for health kept at 40 or more:
        /// (false, true) gives 2.
        /// </summary>
        [Theory]
        [InlineData(true, true, 3)]
        [InlineData(false, true, 2)]
        [InlineData(true, false, 2)]
        [InlineData(false, false, 1)]
        public void StarsCountTheHeadshotAndHealthTargets(bool headshot, bool healthy, int stars)
        {
            StartLevel();
            Arrive();
            for (int i = 0; i < 4; i++) Kill();
            // A health kit keeps the player healthy; otherwise enemy fire is awaited, up to 120
            // seconds, until health drops below 40.
            if (healthy) Click("HealthKitButton");
            else WaitUntil(() => Player.Health < 40, 120);
            Kill(head: headshot);
            WaitUntil(() => Shown("LevelCompleteButtons"), 15);
            Assert.Equal(stars, StarsShown());
            Assert.Equal(stars, Data.GetLevelStars(0));
        }

        /// <summary>The wave's two gunmen stay two, each fallen one replaced by a gunman, so level 3's
        /// ten kills are reached (a health kit before each); after the win the fight is over.</summary>
        [Fact]
        public void GunmenReplacementsCarryALevelToItsObjectiveAndNoDamageFollowsTheWin()
        {
            // CurrentLevel 2 is the third level; ten kits allow one before each of its ten kills.
            StartLevel(() => { Data.CurrentLevel = 2; Data.AvailableHealthkitAmount = 10; });
            Arrive();
            for (int i = 0; i < 10; i++)
            {
                Click("HealthKitButton");
                Kill();
                Assert.Equal(2, Enemies().Count(e => !e.isDead && !e.GetComponent<EnemyController>().hasBat));
            }
            Assert.True(Shown("LevelCompletePanel"));
            float health = Player.Health;
            // Thirty more seconds after the win must bring no damage and no revive offer.
            Engine.Run(30);
            Assert.Equal(health, Player.Health);
            Assert.False(Shown("FreeHealthPanel"));
        }

        [Fact]
        public void TheDoubleRewardVideoDoublesTheLevelReward()
        {
            Complete();
            WaitUntil(() => Shown("LevelCompleteButtons"), 15);
            int gold = Data.TotalGold;

            Click("DoubleRewardButton");
            Engine.Run(3);
            Assert.False(Shown("DoubleRewardButton"));
            // 310 is the 155 coins doubled, shown and saved.
            Assert.Equal("310", Text("CoinsText"));
            Assert.Equal((2 * gold).ToString(), Text("GoldText"));
            Assert.Equal((310, 2 * gold), (Data.TotalCash, Data.TotalGold));
        }

        /// <summary>Pause stops the level once the menu has faded in, whole though a shot lands
        /// meanwhile; resume lets it run.</summary>
        [Fact]
        public void PauseFreezesTheLevelAndResumeLetsItRunAgain()
        {
            StartLevel();
            Arrive();
            Click("PauseButton");
            // A hit landing while the pause menu fades in must not stop the level from pausing.
            UI.OnPlayerDamage(1);
            Engine.Run(0.5f);
            // After 0.5 seconds the menu is fully faded in and time is stopped.
            Assert.Equal(1, Find("PausePanel").GetComponent<CanvasGroup>().alpha, 2);
            Assert.Equal(0, Time.timeScale);
            float health = Player.Health;
            Engine.Run(3);
            Assert.Equal(health, Player.Health);

            Click("ResumeButton");
            // Time resumes at once; the panel hides within 0.5 seconds and enemy fire resumes.
            Assert.Equal(1, Time.timeScale);
            Engine.Run(0.5f);
            Assert.False(Shown("PausePanel"));
            WaitUntil(() => Player.Health < health, 5);
        }

        [Fact]
        public void RestartPlaysTheLevelAgainFromItsStart()
        {
            StartLevel();
            Arrive();
            // Three shots leave the clip short of 20, so the restart's refill shows.
            Fire(3);
            Click("PauseButton");
            Engine.Run(0.5f);
            Click("RestartButton");
            Engine.Run(1.5f);

            // Restart loads scene 2 again with a full clip, no enemies and the player back at z 0.
            Assert.Equal(2, Engine.activeScene);
            Assert.Equal(1, Time.timeScale);
            Assert.True(Shown("DialogPanel"));
            Assert.Empty(Enemies());
            Assert.Equal(20, Clip);
            Assert.Equal(0, GameObject.FindGameObjectWithTag("PlayerHolder").transform.position.z);
        }

        [Fact]
        public void ThePauseMenuLeadsBackToTheMenusAndLogsTheQuit()
        {
            StartLevel();
            Arrive();
            string log = Logged(() =>
            {
                Click("PauseButton");
                Engine.Run(0.5f);
                Click("MenuButton");
                Engine.Run(1.5f);
            });
            Assert.Equal(0, Engine.activeScene);
            Assert.Equal(1, Time.timeScale);
            // Level 0 is logged as 1; the quit must also show an interstitial.
            Assert.Contains("Analytics: LevelQuit 1", log);
            Assert.Contains("Ad: interstitial 6", log);
        }

        /// <summary>Completing logs the analytics event at once and shows an interstitial
        /// once the rewards are counted.</summary>
        [Fact]
        public void LevelCompleteLogsItsEventAndShowsAnInterstitialAfterTheRewards()
        {
            string log = Logged(Complete);
            Assert.Contains("Analytics: LevelComplete 1", log);
            // The interstitial must not be in the log captured up to the fifth kill.
            Assert.DoesNotContain("Ad: interstitial 2", log);

            log = Logged(() => WaitUntil(() => Shown("LevelCompleteButtons"), 15));
            Assert.Contains("Ad: interstitial 2", log);
        }
    }
}
