using System.IO;
using Xunit;

namespace Tests
{
    public class ProgressTests : Game
    {
        // Job 1: what is saved to playerinfo.dat is what the next start of the game loads.
        [Fact]
        public void SavedProgressIsLoadedOnTheNextStart()
        {
            Start(0);
            Data.TotalCash = 1234;
            Data.TotalGold = 56;
            Data.GunUnlocked(2);
            Data.SelectedWeapon = 2;
            Data.SetWeaponUpdateStats(0);
            Data.SetWeaponPower(2);
            Data.AvailableGernadeAmount = 7;
            Data.AvailableHealthkitAmount = 8;
            Data.AvailableAutofireSecAmount = 90;
            Data.TutorialLevel = 3;
            Data.VolumeState = false;
            Data.SensitivityState = 2;
            Data.UpdatePlayerData(3, 0, true);
            Data.SaveData();
            Assert.True(File.Exists(dataPath + "/playerinfo.dat"));

            Restart(0);

            Assert.Equal("1234", Text("CashText"));
            Assert.Equal("56", Text("GoldText"));
            Assert.True(Shown("SideACR"));
            Assert.True(Data.IsWeaponUnlocked(2));
            Assert.Equal(1, Data.GetSelectiveWeaponStats(2).firePowerLevel);
            Assert.Equal(0.525f, Data.GetWeaponPower(2), 3);
            Assert.Equal((7, 8, 90), (Data.AvailableGernadeAmount, Data.AvailableHealthkitAmount, Data.AvailableAutofireSecAmount));
            Assert.Equal((3, false, 2), (Data.TutorialLevel, Data.VolumeState, Data.SensitivityState));
            Assert.Equal(3, Data.GetLevelStars(0));
            Assert.Equal(1, Data.GetUnlockedLevels(0));
        }
    }
}
