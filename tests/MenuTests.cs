using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class MenuTests : Game
    {
        static string Sprite(string name) { return Find(name).GetComponent<Image>().sprite.name; }

        static float Alpha(string name) { return Find(name).GetComponent<CanvasGroup>().alpha; }

        static float Turned(float from, float to) { return ((to - from) % 360 + 540) % 360 - 180; }

        // Sound switched off, sensitivity set high, the panel closed.
        [Fact]
        public void SettingsSwitchSoundAndSetSensitivity()
        {
            Start(0);
            Click("SettingsButton");
            Engine.Run(0.5f);
            Assert.Equal(1f, Alpha("SettingsPanel"));
            Assert.Equal("sound_on", Sprite("SoundButton"));
            Assert.Equal("sensitivity_selected", Sprite("SensitivityLowButton"));

            Click("SoundButton");
            Click("SensitivityHighButton");
            Assert.Equal("sound_off", Sprite("SoundButton"));
            Assert.Equal(0f, AudioListener.volume);
            Assert.Equal("sensitivity_selected", Sprite("SensitivityHighButton"));
            Assert.Equal("sensitivity_unselected", Sprite("SensitivityLowButton"));
            Assert.Equal((false, 2), (Data.VolumeState, Data.SensitivityState));

            Click("SettingsCloseButton");
            Engine.Run(0.5f);
            Assert.False(Shown("SettingsPanel"));
        }

        // Settings saved when the panel closes are there after a restart.
        [Fact]
        public void SettingsSavedOnExitSurviveARestart()
        {
            Start(0);
            Click("SettingsButton");
            Engine.Run(0.1f);
            Click("SoundButton");
            Click("SensitivityMediumButton");
            Click("SettingsCloseButton");

            Restart(0);
            Click("SettingsButton");
            Engine.Run(0.1f);

            Assert.Equal("sound_off", Sprite("SoundButton"));
            Assert.Equal(0f, AudioListener.volume);
            Assert.Equal("sensitivity_selected", Sprite("SensitivityMediumButton"));
            Assert.Equal("sensitivity_unselected", Sprite("SensitivityLowButton"));
        }

        // The top bar's store and exit panels, the weapon and mission panels in
        // turn, and a rewarded video that pays the gold it offered.
        [Fact]
        public void MenusOpenAndCloseTheirPanelsAndAVideoPaysTheGoldOffered()
        {
            Start(0);
            Click("StoreButton");
            Engine.Run(0.5f);
            Click("StoreBackButton");
            Engine.Run(0.5f);
            Assert.False(Shown("StorePanel"));

            Click("ExitButton");
            Engine.Run(0.5f);
            Assert.Equal("Do you want to exit?", Text("ExitQuestionText"));
            Click("CancelExitButton");
            Engine.Run(0.5f);
            Assert.False(Shown("ExitPanel"));

            Click("WeaponSelectionButton");
            Engine.Run(0.5f);
            Assert.False(Shown("MissionSelectionPanel"));
            Click("WeaponBackButton");
            Engine.Run(0.5f);
            Assert.True(Shown("MissionSelectionPanel"));
            Assert.False(Shown("WeaponSelectionPanel"));

            Click("FreeGoldButton");
            Assert.Equal("5", Text("RewardedGoldAmountText"));
            Click("WatchRewardedVideoButton");
            Engine.Frame();
            Assert.Equal(5, Data.TotalGold);
            Assert.Equal("5", Text("GoldText"));
            Assert.False(Shown("RewardedVideoPanel"));
        }

        // A video watched after the menus are left and loaded again pays its gold once.
        [Fact]
        public void AVideoAfterTheMenusAreLoadedAgainPaysOnce()
        {
            Start(0);
            Click("FreeGoldButton");
            Click("WatchRewardedVideoButton");
            Engine.Frame();
            Start(0);

            Click("FreeGoldButton");
            Click("WatchRewardedVideoButton");
            Engine.Frame();

            Assert.Equal(10, Data.TotalGold);
            Assert.Equal("10", Text("GoldText"));
        }

        // Confirming the exit quits the application, and what the screens changed (a gun bought
        // and equipped, video gold) is saved as the app leaves, after a level too (whose return
        // to the menus brings another DataManager).
        [Fact]
        public void ConfirmingExitQuitsAndKeepsWhatTheScreensChanged()
        {
            bool quit = false;
            Action onQuit = () => quit = true;
            Application.quitting += onQuit;
            try
            {
                Start(2);
                OpenMenu("WeaponSelectionButton", 0, 20);
                Click("NextWeaponButton");
                Click("BuyButton");
                Click("EquipButton");
                Click("FreeGoldButton");
                Click("WatchRewardedVideoButton");
                Engine.Frame();
                Click("ExitButton");
                Click("ConfirmExitButton");
                Assert.True(quit);
            }
            finally { Application.quitting -= onQuit; }

            Restart(0);
            Assert.True(Shown("SideM4"));
            Assert.Equal("5", Text("GoldText"));
        }

        // With no network the gold video says so and pays nothing (its panel closes after its
        // pop-out), and the wheel's video says so too.
        [Fact]
        public void VideosOfflineShowTheOfflineMessageAndGoldIsNotPaid()
        {
            Application.internetReachability = NetworkReachability.NotReachable;
            Start(0);
            Click("FreeGoldButton");
            Click("WatchRewardedVideoButton");

            Assert.True(Shown("OfflineMessage"));
            Assert.False(Shown("VideoNotReadyMessage"));
            Assert.Equal(0, Data.TotalGold);
            Click("CloseRewardedVideoButton");
            Engine.Run(0.5f);
            Assert.True(Shown("RewardedVideoPanel"));
            Engine.Run(0.6f);
            Assert.False(Shown("RewardedVideoPanel"));

            Click("NegativeFeedbackOkButton");
            Click("SpinButton");
            Engine.Run(1.5f);
            Click("WatchVideoButton");
            Assert.True(Shown("OfflineMessage"));
        }

        // The sidebar's links open their addresses.
        [Fact]
        public void SidebarLinksOpenTheirAddresses()
        {
            Start(0);
            TextWriter console = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            try
            {
                Click("RateUsButton");
                Click("MoreFunButton");
                Click("PrivacyPolicyButton");
            }
            finally { Console.SetOut(console); }

            foreach (string page in new[] { "rate-us", "more-games", "privacy-policy" })
                Assert.Contains("OpenURL: https://example.com/" + page + Environment.NewLine, output.ToString());
        }

        // The gun model spins when idle, stays still under a still finger, turns with a
        // swipe either way and spins again once released; the glow turns and pulses between 0.5 and 1.
        [Fact]
        public void ShowcaseSpinsWhenIdleTurnsWithASwipeAndTheGlowPulses()
        {
            Start(0);
            Transform model = Find("WeaponShowcase").transform, glow = Find("PlaylandGlow").transform;
            float y = model.eulerAngles.y;
            Engine.Run(1f);
            Assert.Equal(50f, Turned(y, model.eulerAngles.y), 0);
            Assert.Equal(20f, glow.eulerAngles.z, 0);

            y = model.eulerAngles.y;
            Engine.Touch(100, 100);
            Engine.Run(0.5f);
            Assert.Equal(y, model.eulerAngles.y, 1);
            Engine.Touch(160, 100);
            Engine.Run(0.2f);
            Assert.Equal(-10f, Turned(y, model.eulerAngles.y), 0);
            Engine.Touch(100, 100);
            Engine.Run(0.2f);
            Assert.Equal(0f, Turned(y, model.eulerAngles.y), 0);
            Engine.Release();
            y = model.eulerAngles.y;
            Engine.Run(1f);
            Assert.Equal(50f, Turned(y, model.eulerAngles.y), 0);

            float low = 1, high = 0;
            for (int frame = 0; frame < 120; frame++)
            {
                Engine.Frame();
                low = Mathf.Min(low, Alpha("PlaylandGlow"));
                high = Mathf.Max(high, Alpha("PlaylandGlow"));
            }
            Assert.InRange(low, 0.45f, 0.5f);
            Assert.Equal(1f, high);
        }
    }
}
