/*
 * Drives enemy behaviour through the shared gameplay harness: each test starts a level, advances
 * simulated time and asserts on enemy positions, counts and health and on the player's health.
 * Gunmen should spread over three waypoints, be replaced or reused at full health when killed, and
 * hold fire behind cover. The bat carrier closes in, strikes on a timer that a hit holds back, and
 * follows the player.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class EnemyTests : Gameplay
    {
        /// <summary>Each gunman stands by a waypoint (15, 20, 25), no two by one.</summary>
        static void AssertGunmenAtSeparateWaypoints()
        {
            float[] z = Enemies().Where(e => !e.GetComponent<EnemyController>().hasBat).Select(e => e.transform.position.z).ToArray();
            // Maps z to a waypoint by truncating toward zero: 19.3 gives (19.3 - 12.5) / 5 = 1.36,
            // so 20; 12 gives -0.1, so 15; 27.5 and up gives 30 or more, clamped to 25, which the
            // 1.05 range then rejects.
            float[] nearest = z.Select(v => Mathf.Clamp(5f * (int)((v - 12.5f) / 5) + 15, 15f, 25f)).ToArray();
            Assert.All(z.Zip(nearest), p => Assert.InRange(p.First - p.Second, -1.05f, 1.05f));
            // As many distinct waypoints as gunmen means no waypoint holds two.
            Assert.Equal(nearest.Length, nearest.Distinct().Count());
        }

        /// <summary>The wave's gunmen take separate waypoints and shoot the player; a killed
        /// gunman falls, another comes at once, and the body is gone a few seconds later.</summary>
        [Fact]
        public void GunmenHoldSeparateWaypointsShootThePlayerAndAKilledOneIsReplaced()
        {
            StartLevel();
            Arrive();
            Engine.Run(10);
            Stand();
            AssertGunmenAtSeparateWaypoints();
            Assert.True(Player.Health < 100);

            int count = Enemies().Count;
            bool batman = Kill().GetComponent<EnemyController>().hasBat;
            // Kill returns the fallen enemy; a gunman's replacement comes at once, raising the
            // count by one, while a bat carrier gets none.
            Assert.Equal(batman ? count : count + 1, Enemies().Count);
            Engine.Run(3.1f);
            // 3.1 seconds on, the body must be gone.
            Assert.Equal(batman ? count - 1 : count, Enemies().Count);
            Assert.DoesNotContain(Enemies(), e => e.isDead);
            Stand();
            AssertGunmenAtSeparateWaypoints();
        }

        [Fact]
        public void GunmenBehindCoverHoldTheirFire()
        {
            StartLevel();
            GunmenOnly();
            // The crate at z 10 is nearer than the waypoints at 15 to 25; full health after ten
            // seconds means no shot came through it.
            Find("WoodenCrate").transform.position = new Vector3(0, 0, 10);
            Arrive();
            Engine.Run(10);
            Assert.Equal(100, Player.Health);
        }

        [Fact]
        public void ANewcomerTakesAFallenBodyOfItsKindAtFullHealth()
        {
            StartLevel();
            Arrive();
            int reused = 0;
            for (int i = 0; i < 4; i++)
            {
                // Inactive enemy objects before this kill are the bodies a newcomer could reuse.
                GameObject[] idle = Engine.Objects.Where(go => !go.activeSelf && go.GetComponent<EnemyController>() != null).ToArray();
                Kill();
                // Enemies beyond z 33 count as the newcomers.
                foreach (EnemyDamageController e in Enemies().Where(e => e.transform.position.z > 33))
                {
                    Assert.Equal(100, e.health);
                    // A newcomer not taken from the idle set may not share a name with any idle
                    // object, so no new one is made while a body of its kind waits.
                    if (idle.Contains(e.gameObject)) reused++;
                    else Assert.DoesNotContain(idle, go => go.name == e.name);
                }
                Engine.Run(3.1f);
            }
            Assert.True(reused > 0);
        }

        /// <summary>Three gunmen hold the three waypoints; the first to fall is replaced at its waypoint;
        /// when the second falls, the first body comes back and takes only the waypoint left free.</summary>
        [Fact]
        public void AReusedGunmanTakesNoWaypointThatAnotherHolds()
        {
            StartLevel();
            GunmenOnly();
            Arrive();
            var gunmen = Enemies();
            gunmen[0].TakeDamage(1000);
            Engine.Run(3.1f);
            gunmen[1].TakeDamage(1000);
            Engine.Frame();

            Assert.True(gunmen[0].gameObject.activeSelf);
            var held = Enemies().Where(e => !e.isDead).Select(e => Field<Vector3>(e.GetComponent<EnemyController>(), "destination"));
            Assert.Equal(3, held.Distinct().Count());
            // Three distinct claimed destinations and three set waypointTaken flags mean the
            // returning body took only the free waypoint.
            Assert.Equal(3, Field<bool[]>(SpawnManager.instance, "waypointTaken").Count(taken => taken));
        }

        [Fact]
        public void ABatmanRunsToThePlayerStrikesEverySecondAndAHitHoldsItsStrike()
        {
            StartLevel();
            // Enemy type 1 is the bat carrier in these tests.
            GameObject bat = Object.Instantiate(global::Enemies.Instant.getEnemy(1).enemyPrefab, new Vector3(0, 0, 15), Quaternion.identity);
            WaitUntil(() => Player.Health < 100, 10);
            Assert.InRange(bat.transform.position.z, 1, 2.5f);
            Engine.Run(2.5f);
            // At one strike a second, the first strike and two more fit in, so 100 down to 94
            // means 2 a strike.
            Assert.Equal(94, Player.Health);

            for (int i = 0; i < 4; i++)
            {
                Fire(1, Bone(bat.transform, "Body"));
                Engine.Run(0.7f);
            }
            // Four hits over 2.8 seconds span two strike intervals, yet health stays 94: each hit
            // holds the strike back.
            Assert.Equal(94, Player.Health);
            // Body shots take 20 each: 100 - 4 × 20.
            Assert.Equal(20, bat.GetComponent<EnemyDamageController>().health);
        }

        [Fact]
        public void ABatmanFollowsThePlayerWhoRunsOnOutOfItsReach()
        {
            StartLevel();
            GameObject bat = Object.Instantiate(global::Enemies.Instant.getEnemy(1).enemyPrefab, new Vector3(0, 0, 15), Quaternion.identity);
            WaitUntil(() => Player.Health < 100, 10);
            Click("GotItButton");
            Engine.Run(5);
            Assert.InRange(Vector3.Distance(bat.transform.position, Player.transform.position), 0, 2);
        }
    }
}
