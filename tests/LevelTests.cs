using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class LevelTests : Gameplay
    {
        /// <summary>An unlocked mission's button starts it (later ones can't be clicked): the
        /// level, barrel and gun for the saved progress, the objective, then the run to position and
        /// the first wave.</summary>
        [Fact]
        public void StartingALevelShowsItsObjectiveThenRunsToPositionAndSpawnsTheWave()
        {
            Start(0);
            for (int won = 0; won < 3; won++)
            {
                Data.CurrentLevel = won;
                Data.UpdatePlayerData(3, 0, true);
            }
            Data.SelectedWeapon = 1;
            Data.TutorialLevel = 1;
            Start(0);
            Assert.False(Find("Mission5Button").GetComponent<UnityEngine.UI.Button>().interactable);
            Click("Mission4Button");
            Engine.Run(0.1f);

            Assert.True(Shown("Level4(Clone)"));
            Assert.True(Shown("Barrel4(Clone)"));
            Assert.True(Shown("M4Image"));
            Assert.Same(Find("M4").GetComponent<WeaponController>(), WeaponController.instance);
            Assert.Equal("Mission 4: kill 10 enemies.", Text("DialogText"));

            Click("GotItButton");
            Engine.Run(5);

            Assert.False(Shown("DialogPanel"));
            Assert.Equal(5f, GameObject.FindGameObjectWithTag("PlayerHolder").transform.position.z, 1);
            Assert.Equal(3, Engine.Objects.Count(go => go.activeInHierarchy && go.GetComponent<EnemyController>() != null));
        }

        /// <summary>First mission on a fresh save: a drag on the pad passes "Drag to aim", held
        /// fire passes "Hold to shoot", then the mission's objective shows.</summary>
        [Fact]
        public void TheTutorialIsPassedByADragThenHeldFireBeforeTheObjective()
        {
            Start(0);
            Click("Mission1Button");
            Engine.Run(0.1f);
            Assert.True(Shown("AimTutorial"));

            Drag(40, 20);
            Assert.False(Shown("AimTutorial"));
            Assert.True(Shown("ShootTutorial"));

            UI.OnShootDown();
            Engine.Run(1.5f);
            UI.OnShootUp();
            Assert.False(Shown("TutorialPanel"));
            Assert.Equal("Mission 1: kill 5 enemies.", Text("DialogText"));
            Assert.True(Shown("DialogPanel"));
        }
    }
}
