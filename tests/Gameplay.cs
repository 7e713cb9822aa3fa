// What the gameplay tests share: level 0 past its tutorial, the enemies, the aim (the player
// drags the camera) and the shoot button held.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

namespace Tests
{
    public abstract class Gameplay : Game
    {
        protected static GameUIManager UI { get { return GameUIManager.instance; } }

        protected static PlayerHealth Player { get { return PlayerHealth.instance; } }

        protected static int Clip { get { return int.Parse(Text("ClipSizeText")); } }

        /// <summary>Level 0 with the tutorial done (its mission dialog shows); setup runs on the
        /// saved data before the scene loads.</summary>
        protected static void StartLevel(Action setup = null)
        {
            Start(0);
            Data.TutorialLevel = 1;
            setup?.Invoke();
            Start(2);
        }

        /// <summary>Got it: the player runs to position; the wave comes and stands.</summary>
        protected static void Arrive()
        {
            Click("GotItButton");
            Stand();
        }

        /// <summary>Waits until every enemy stands: gunmen at waypoints, batmen at the player.</summary>
        protected static void Stand()
        {
            WaitUntil(() => Enemies().Count > 0 && Enemies().All(e =>
                e.transform.position.z < 30 && e.GetComponent<NavMeshAgent>().speed == 0));
        }

        protected static void WaitUntil(Func<bool> condition, float seconds = 60)
        {
            for (float t = 0; t < seconds && !condition(); t += 0.1f) Engine.Run(0.1f);
            Assert.True(condition(), "waited " + seconds + " s in vain");
        }

        protected static List<EnemyDamageController> Enemies()
        {
            return Engine.Objects.Where(go => go.activeInHierarchy)
                .Select(go => go.GetComponent<EnemyDamageController>()).Where(e => e != null).ToList();
        }

        protected static bool AnyShown(string name)
        {
            return Engine.Objects.Any(go => go.name == name && go.activeInHierarchy);
        }

        /// <summary>The enemy under the crosshair, or null.</summary>
        protected static EnemyDamageController InSight()
        {
            Transform cam = Camera.main.transform;
            return Physics.Raycast(cam.position, cam.forward, out RaycastHit hit, 100, LayerMask.GetMask("Target"))
                ? hit.transform.root.GetComponent<EnemyDamageController>() : null;
        }

        protected static GameObject Bone(Component enemy, string name)
        {
            return enemy.GetComponentsInChildren<Transform>(true).First(t => t.name == name).gameObject;
        }

        /// <summary>A finger dragged that many pixels on the touch pad, then lifted.</summary>
        protected static void Drag(float right, float up)
        {
            Engine.Touch(960, 540);
            Engine.Frame();
            Engine.Touch(960 + right, 540 + up);
            Engine.Frame();
            Engine.Release();
        }

        /// <summary>The level's waves made of gunmen alone, as a scene could set them.</summary>
        protected static void GunmenOnly() { Host.Build.Set(SpawnManager.instance, "enemyIds", new[] { 0 }); }

        protected static void AimAt(GameObject bone)
        {
            Camera.main.transform.LookAt(bone.transform.TransformPoint(bone.GetComponent<Collider>().center));
        }

        /// <summary>Holds the shoot button (aiming at bone, if given) until the clip shows that many
        /// shots fewer.</summary>
        protected static void Fire(int shots, GameObject bone = null)
        {
            int left = Clip - shots;
            UI.OnShootDown();
            for (int i = 0; i < 600 && Clip > left; i++)
            {
                if (bone != null) AimAt(bone);
                Engine.Frame();
            }
            UI.OnShootUp();
        }

        /// <summary>Once no body lies in the way, holds fire on the nearest enemy (in the body or the
        /// head), or on whoever steps in front of it, until that one is dead; returns it.</summary>
        protected static EnemyDamageController Kill(bool head = false)
        {
            WaitUntil(() => Enemies().Count > 0 && !Enemies().Any(e => e.isDead));
            Vector3 eye = Camera.main.transform.position;
            EnemyDamageController enemy = Enemies().OrderBy(e => Vector3.Distance(e.transform.position, eye)).First();
            UI.OnShootDown();
            for (int i = 0; i < 600 && !enemy.isDead; i++)
            {
                EnemyDamageController inFront = InSight();
                if (inFront != null) enemy = inFront;
                AimAt(Bone(enemy, head ? "Head" : "Body"));
                Engine.Frame();
            }
            UI.OnShootUp();
            Assert.True(enemy.isDead);
            return enemy;
        }

        /// <summary>Waits for the enemies to bring the player down.</summary>
        protected static void Die()
        {
            Arrive();
            WaitUntil(() => Player.IsDead, 300);
        }

        /// <summary>What the game prints (logs, ads, analytics) while play runs.</summary>
        protected static string Logged(Action play)
        {
            System.IO.TextWriter console = Console.Out;
            System.IO.StringWriter log = new System.IO.StringWriter();
            Console.SetOut(log);
            try { play(); }
            finally { Console.SetOut(console); }
            return log.ToString();
        }
    }
}
