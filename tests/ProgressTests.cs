/*
 * Checks that what Data.SaveData writes to playerinfo.dat under dataPath is what Data holds after
 * Restart(0), and that a truncated save gives way to defaults. Both tests start the game with
 * Start(0) before touching Data.
 */
using System.IO;
using Xunit;

namespace Tests
{
    public class ProgressTests : Game
    {
        // What is saved to playerinfo.dat is what the next start of the game loads.
        [Fact]
        public void SavedProgressIsLoadedOnTheNextStart()
        {
            Start(0);
            Data.TotalCash = 1234;
            Data.TotalGold = 56;
            Data.GunUnlocked(2);
            Data.SelectedWeapon = 2;
            Data.SetWeaponUpdateStats(0, 2);
            Data.SetWeaponPower(2);
            Data.AvailableGernadeAmount = 7;
            Data.AvailableHealthkitAmount = 8;
            Data.AvailableAutofireSecAmount = 90;
            Data.TutorialLevel = 3;
            Data.VolumeState = false;
            Data.SensitivityState = 2;
            // Three stars and a win on each of levels 0 to 3, from which four unlocked levels and
            // two chapters are expected.
            for (int level = 0; level < 4; level++)
            {
                Data.CurrentLevel = level;
                Data.UpdatePlayerData(3, 0, true);
            }
            Data.SaveData();
            Assert.True(File.Exists(dataPath + "/playerinfo.dat"));

            Restart(0);

            Assert.Equal("1234", Text("CashText"));
            Assert.Equal("56", Text("GoldText"));
            Assert.True(Shown("SideACR"));
            Assert.True(Data.IsWeaponUnlocked(2));
            // SetWeaponUpdateStats(0, 2) must load back as fire power level 1 on weapon 2.
            Assert.Equal(1, Data.GetSelectiveWeaponStats(2).firePowerLevel);
            Assert.Equal(0.525f, Data.GetWeaponPower(2), 3);
            Assert.Equal((7, 8, 90), (Data.AvailableGernadeAmount, Data.AvailableHealthkitAmount, Data.AvailableAutofireSecAmount));
            Assert.Equal((3, false, 2), (Data.TutorialLevel, Data.VolumeState, Data.SensitivityState));
            Assert.Equal(3, Data.GetLevelStars(0));
            Assert.Equal((4, 2), (Data.GetUnlockedLevels(0), Data.UnlockedChapters));
        }

        // A save cut short can't be read: the game starts from the defaults and saves over it.
        [Fact]
        public void AnUnreadableSaveStartsFromTheDefaults()
        {
            Start(0);
            Data.TotalGold = 56;
            Data.SaveData();
            byte[] save = File.ReadAllBytes(dataPath + "/playerinfo.dat");
            // Keeps only the first half of the bytes, so the next start cannot read the save.
            File.WriteAllBytes(dataPath + "/playerinfo.dat", save[..(save.Length / 2)]);

            Restart(0);
            Assert.Equal("0", Text("GoldText"));
            // The save made after the failed load must be readable on the next start.
            Data.TotalGold = 7;
            Data.SaveData();
            Restart(0);
            Assert.Equal(7, Data.TotalGold);
        }
    }
}
