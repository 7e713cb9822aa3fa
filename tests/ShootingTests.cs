/*
 * Checks shooting: fire rate, kills and effects, aiming by drag under the sensitivity setting,
 * reloading, what a bullet hits with no enemy in line, walls blocking shots, and auto-fire waiting
 * for an enemy in sight. Tests run simulated time and assert on the clip, enemy health and shown
 * effects.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class ShootingTests : Gameplay
    {
        /// <summary>The crosshair reddens on an enemy; holding shoot fires 15 a second from the
        /// clip; five body shots kill; the barrel behind is spared.</summary>
        [Fact]
        public void HoldingShootOnAnEnemyInSightFiresAtTheFireRateAndKillsIt()
        {
            StartLevel();
            Arrive();
            // A red crosshair marks an enemy in sight.
            WaitUntil(() => Find("CrosshairLine1").GetComponent<UnityEngine.UI.Image>().color == Color.red);
            EnemyDamageController enemy = InSight();

            UI.OnShootDown();
            Engine.Run(1);
            UI.OnShootUp();

            // One second at 15 shots a second must spend 12 to 15 of the 20 rounds.
            Assert.InRange(20 - Clip, 12, 15);
            Assert.True(enemy.isDead);
            Assert.True(AnyShown("BloodEffect(Clone)"));
            Assert.True(AnyShown("FloatingText(Clone)"));
            Assert.True(AnyShown("BulletShell(Clone)"));
            Assert.True(Find("ExplosiveBarrel").GetComponent<MeshRenderer>().enabled);
        }

        /// <summary>A drag up on the pad lifts the sight onto the nearest helmet; the helmet
        /// takes the first shot, head shots kill, the medal comes only with the killing one.</summary>
        [Fact]
        public void ADragUpAimsAtAHelmetThatTakesTheFirstShotAndHeadShotsKillWithTheMedal()
        {
            StartLevel();
            GunmenOnly();
            Arrive();
            EnemyDamageController enemy = Enemies().OrderBy(e => e.transform.position.z).First();
            // The head is taken as 1.75 above the enemy's position.
            Vector3 eye = Camera.main.transform.position, head = enemy.transform.position + new Vector3(0, 1.75f, 0);
            // Turns the pitch to the head into drag units at 0.02 degrees each: a head 1 higher
            // and 20 further than the eye is atan2(1, 20) ≈ 2.86 degrees, a drag of about 143.
            Drag(0, System.MathF.Atan2(head.y - eye.y, head.z - eye.z) * Mathf.Rad2Deg / 0.02f);

            Fire(1);
            Assert.False(Bone(enemy, "Helmet").activeSelf);
            // The helmet takes the first shot whole.
            Assert.Equal(100, enemy.health);

            Fire(1);
            // Head shots take 40 each: 100, 60, 20, then dead.
            Assert.Equal(60, enemy.health);
            Fire(1);
            Assert.Equal(20, enemy.health);
            Assert.False(Shown("HeadshotMedal"));

            Fire(1);
            Assert.True(enemy.isDead);
            Assert.True(Shown("HeadshotMedal"));
            Engine.Run(0.6f);
            Assert.False(Shown("HeadshotMedal"));
        }

        [Fact]
        public void AtHighSensitivityADragTurnsTheViewThreeTimesAsFarAsAtLow()
        {
            StartLevel(() => Data.SensitivityState = 2);
            Drag(50, 100);
            Vector3 forward = Camera.main.transform.forward;
            Assert.Equal(6, System.MathF.Asin(forward.y) * Mathf.Rad2Deg, 1);
            // A drag of (50, 100) gives 3 degrees of yaw and 6 of pitch, 0.06 a unit, three times
            // the 0.02 used for the helmet shot.
            Assert.Equal(3, System.MathF.Atan2(forward.x, forward.z) * Mathf.Rad2Deg, 1);
        }

        [Fact]
        public void AnEmptyClipOrTheReloadButtonRefillsTheClipAfterTheReloadTime()
        {
            StartLevel();

            Fire(20);
            UI.OnShootDown();
            // Holding shoot on an empty clip starts the reload; by 1.1 seconds the clip is full.
            Engine.Run(0.5f);
            UI.OnShootUp();
            Assert.Equal("0", Text("ClipSizeText"));
            Engine.Run(0.6f);
            Assert.Equal("20", Text("ClipSizeText"));

            Fire(5);
            Click("ReloadButton");
            Engine.Run(0.5f);
            // Five shots leave 15, still shown 0.5 seconds into the reload.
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
            // With no enemy in line, the first shot hits the barrel and hides it; no wood is
            // marked yet.
            Assert.False(barrel.GetComponent<MeshRenderer>().enabled);
            Assert.True(AnyShown("Explosion(Clone)"));
            Assert.False(AnyShown("WoodImpact(Clone)"));

            Fire(1);
            // With the barrel gone, the next shot marks wood.
            Assert.True(AnyShown("WoodImpact(Clone)"));

            // Aiming high and far puts the shot on concrete.
            Camera.main.transform.LookAt(new Vector3(0, 3, 60));
            Fire(1);
            Assert.True(AnyShown("ConcreteImpact(Clone)"));
        }

        [Fact]
        public void AWallStopsTheBulletsMeantForAnEnemyBehindIt()
        {
            StartLevel();
            GunmenOnly();
            // The wall at z 10 stands before the gunmen; three body shots must leave the target at
            // 100.
            Find("Wall").transform.position = new Vector3(0, 0, 10);
            Arrive();
            EnemyDamageController enemy = Enemies()[0];
            Fire(3, Bone(enemy, "Body"));
            Assert.Equal(100, enemy.health);
            Assert.True(AnyShown("ConcreteImpact(Clone)"));
        }

        [Fact]
        public void AutoFireShootsOnlyWhileAnEnemyIsInSight()
        {
            StartLevel(() => Data.AvailableAutofireSecAmount = 60);
            Click("AutoFireButton");
            Assert.False(Shown("ShootButton"));
            Engine.Run(1);
            // No enemy is in sight yet, so the clip stays at 20.
            Assert.Equal(20, Clip);

            Click("GotItButton");
            WaitUntil(() => Clip < 20, 10);

            // Aims away; after 1.2 seconds for any reload the clip must stay put.
            Camera.main.transform.LookAt(new Vector3(10, 2, 60));
            Engine.Run(1.2f);
            int clip = Clip;
            Engine.Run(1);
            Assert.Equal(clip, Clip);
        }
    }
}
