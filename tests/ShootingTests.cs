using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class ShootingTests : Gameplay
    {
        /// <summary>Job 10: the crosshair reddens on an enemy; holding shoot fires 15 a second from the
        /// clip; five body shots kill; the barrel behind is spared.</summary>
        [Fact]
        public void HoldingShootOnAnEnemyInSightFiresAtTheFireRateAndKillsIt()
        {
            StartLevel();
            Arrive();
            WaitUntil(() => Find("CrosshairLine1").GetComponent<UnityEngine.UI.Image>().color == Color.red);
            EnemyDamageController enemy = InSight();

            UI.OnShootDown();
            Engine.Run(1);
            UI.OnShootUp();

            Assert.InRange(20 - Clip, 12, 15);
            Assert.True(enemy.isDead);
            Assert.True(AnyShown("BloodEffect(Clone)"));
            Assert.True(AnyShown("FloatingText(Clone)"));
            Assert.True(AnyShown("BulletShell(Clone)"));
            Assert.True(Find("ExplosiveBarrel").GetComponent<MeshRenderer>().enabled);
        }

        [Fact]
        public void AHelmetTakesTheFirstHeadShotAndTheMedalComesOnlyWithTheKillingHeadshot()
        {
            StartLevel();
            Arrive();
            EnemyDamageController enemy = Enemies().Where(e => e.GetComponentInChildren<HelmetScript>() != null)
                .OrderBy(e => e.transform.position.z).First();
            GameObject head = Bone(enemy, "Head");

            Fire(1, head);
            Assert.False(Bone(enemy, "Helmet").activeSelf);
            Assert.Equal(100, enemy.health);

            Fire(1, head);
            Assert.Equal(60, enemy.health);
            Fire(1, head);
            Assert.Equal(20, enemy.health);
            Assert.False(Shown("HeadshotMedal"));

            Fire(1, head);
            Assert.True(enemy.isDead);
            Assert.True(Shown("HeadshotMedal"));
            Engine.Run(0.6f);
            Assert.False(Shown("HeadshotMedal"));
        }

        [Fact]
        public void AnEmptyClipOrTheReloadButtonRefillsTheClipAfterTheReloadTime()
        {
            StartLevel();

            Fire(20);
            UI.OnShootDown();
            Engine.Run(0.5f);
            UI.OnShootUp();
            Assert.Equal("0", Text("ClipSizeText"));
            Engine.Run(0.6f);
            Assert.Equal("20", Text("ClipSizeText"));

            Fire(5);
            Click("ReloadButton");
            Engine.Run(0.5f);
            Assert.Equal("15", Text("ClipSizeText"));
            Engine.Run(0.6f);
            Assert.Equal("20", Text("ClipSizeText"));
        }

        [Fact]
        public void ShotsWithNoEnemyInLineExplodeTheBarrelOnceThenMarkWoodAndConcrete()
        {
            StartLevel();
            GameObject barrel = Find("ExplosiveBarrel");

            Fire(1);
            Assert.False(barrel.GetComponent<MeshRenderer>().enabled);
            Assert.True(AnyShown("Explosion(Clone)"));
            Assert.False(AnyShown("WoodImpact(Clone)"));

            Fire(1);
            Assert.True(AnyShown("WoodImpact(Clone)"));

            Camera.main.transform.LookAt(new Vector3(0, 3, 60));
            Fire(1);
            Assert.True(AnyShown("ConcreteImpact(Clone)"));
        }

        [Fact]
        public void AutoFireShootsOnlyWhileAnEnemyIsInSight()
        {
            StartLevel(() => Data.AvailableAutofireSecAmount = 60);
            Click("AutoFireButton");
            Assert.False(Shown("ShootButton"));
            Engine.Run(1);
            Assert.Equal(20, Clip);

            Click("GotItButton");
            WaitUntil(() => Clip < 20, 10);

            Camera.main.transform.LookAt(new Vector3(10, 2, 60));
            Engine.Run(1.2f);
            int clip = Clip;
            Engine.Run(1);
            Assert.Equal(clip, Clip);
        }
    }
}
