// The gameplay scene (build index 2), as its scene file would hold it: the HUD, the GameManager
// object with its pooler, and per level a level prefab (player, guns, destination, waypoints,
// spawn points, enemies, a wall and a crate) and a barrel prefab. Art and sound are placeholders.
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.UI;
using static Host.Build;

namespace Host
{
    /// <summary>
    /// Builds the gameplay scene in code: one manager object carries the level logic and the HUD
    /// wiring, and ten level prefabs and ten barrel prefabs are made up front. Build runs when
    /// Program.Start or a load command loads scene 2. It needs the Target, Enviroment and Player
    /// layers declared beforehand, because the builders look them up by name.
    /// </summary>
    public static class GameplayScene
    {
        /// <summary>
        /// Kill counts for the mission texts, one entry per level: index i belongs to level i + 1.
        /// Level 3 reads index 2, which is 10, and its objective becomes "Mission 3: kill 10
        /// enemies." In this file the array is read only when those texts are built, so it must
        /// keep exactly ten entries to match the ten-level loops.
        /// </summary>
        static readonly int[] killTargets = { 5, 5, 10, 10, 12, 12, 12, 15, 15, 18 };

        /// <summary>
        /// The order of steps matters. DataManager comes first, as in the selection scene, so
        /// scripts that wake afterwards find it. GameManager is added only after the ten level and
        /// barrel prefabs exist, so its two arrays are filled straight after it appears. The HUD
        /// script is added last and wired by Hud.
        /// </summary>
        public static void Build()
        {
            DataManager();
            GameObject canvas = UI("Canvas", null);
            // The components listed here exist from the start. GameManager and GameUIManager are
            // added further down, once the data they are given has been made.
            GameObject manager = Obj("GameManager", null, typeof(AudioSource), typeof(ObjectPooler),
                typeof(LevelManager), typeof(HitIndicatorController));
            Set<ObjectPooler>(manager, "itemsToPool", PoolItems());
            // Both arrays hold ten prefabs, with index i for level i + 1. Level and Barrel take
            // the 1-based number only to name the object, so Level(1) becomes "Level1".
            GameObject[] levels = new GameObject[10], barrels = new GameObject[10];
            for (int i = 0; i < 10; i++)
            {
                levels[i] = Level(i + 1);
                barrels[i] = Barrel(i + 1);
            }
            GameManager gameManager = manager.AddComponent<GameManager>();
            Set(gameManager, "levels", levels);
            Set(gameManager, "levelBarrel", barrels);
            // Hud receives the GameUIManager that has just been added, together with the canvas
            // that every HUD element hangs under.
            Hud(manager.AddComponent<GameUIManager>(), canvas);
        }

        static void Hud(GameUIManager ui, GameObject canvas)
        {
            GameObject dialog = Panel("DialogPanel", canvas, false);
            Set(ui, "dialougePanel", dialog);
            Set(ui, "dialougeText", Text("DialogText", dialog));
            // The lambda hides the dialog itself before it calls OnGotit, so the panel closes
            // whatever OnGotit does.
            On(Button("GotItButton", dialog), () => { dialog.SetActive(false); ui.OnGotit(); });
            string[] objectives = new string[10];
            // For example, i = 7 gives "Mission 8: kill 15 enemies.", taken from killTargets[7].
            for (int i = 0; i < 10; i++) objectives[i] = "Mission " + (i + 1) + ": kill " + killTargets[i] + " enemies.";
            Set(ui, "levelObjective", objectives);

            GameObject badge = Inactive(UI("ObjectiveCompleteBadge", canvas));
            Text("BadgeText", badge);
            Set(ui, "objectiveCompleteBadge", badge);
            // The shoot button gets no click listener here; only its GameObject is handed over.
            // The reload button calls ui.Reload directly.
            Set(ui, "shootButton", Button("ShootButton", canvas).gameObject);
            On(Button("ReloadButton", canvas), ui.Reload);
            GameObject crosshair = UI("Crosshair", canvas, typeof(Animator));
            Set(ui, "crosshair", crosshair);
            Image[] crosshairImages = new Image[4];
            // The four crosshair lines are named CrosshairLine1 to CrosshairLine4 and are kept in
            // that order in crosshairImages.
            for (int i = 0; i < 4; i++) crosshairImages[i] = Image("CrosshairLine" + (i + 1), crosshair);
            Set(ui, "crosshairImages", crosshairImages);
            Set(ui, "health_bar", Image("HealthBar", canvas));

            Button autoFire = Button("AutoFireButton", canvas);
            // The CanvasGroup is what makes Show print an alpha= value for this button.
            autoFire.gameObject.AddComponent<CanvasGroup>();
            // On returns the Button it wired, so one expression both adds the listener and hands
            // the button over.
            Set(ui, "autoFireButton", On(autoFire, ui.OnAutoFire));
            Set(ui, "autoFireButtonText", Text("AutoFireText", autoFire.gameObject, "AUTO"));
            Image("AutoFireFill", UI("AutoFireBar", autoFire.gameObject));
            Set(ui, "gernadeObj", PowerUp("GrenadeButton", canvas, ui.OnGernadeButton));
            Set(ui, "healthkitObj", PowerUp("HealthKitButton", canvas, ui.OnHealthkitButton));
            Set(ui, "canvas", canvas);

            GameObject hurt = Panel("PlayerHurtPanel", canvas, false, 0);
            // The two side images start inactive inside the hurt panel, which is itself created
            // with false, 0 like the other overlay panels.
            Inactive(Pic("HurtRight", hurt));
            Inactive(Pic("HurtLeft", hurt));
            Set(ui, "playerHurtPanel", hurt);
            GameObject[] weaponImages = new GameObject[3];
            string[] guns = { "G36", "M4", "ACR" };
            // The order G36, M4, ACR matches the gun children that Level creates and the gun order
            // in the selection scene. The HUD images all start inactive.
            for (int i = 0; i < 3; i++) weaponImages[i] = Inactive(Pic(guns[i] + "Image", canvas));
            Set(ui, "weapon_images", weaponImages);
            Set(ui, "txt_clip_size", Text("ClipSizeText", canvas));
            GameObject medal = Inactive(Pic("HeadshotMedal", canvas));
            Text("HeadshotText", medal, "HEADSHOT");
            Set(ui, "headshot_medal", medal);

            GameObject pause = Panel("PausePanel", canvas, false, 0);
            Set(ui, "pause_panel", pause);
            Set(ui, "pause_panel_button", On(Button("ResumeButton", pause), ui.Resume).gameObject);
            On(Button("RestartButton", pause), ui.Restart);
            On(Button("MenuButton", pause), ui.SelectionScene);
            // Exactly three objective backgrounds are passed, in order, as one array.
            Set(ui, "levelObjectives_bg", new[] { Image("ObjectiveBg1", pause), Image("ObjectiveBg2", pause), Image("ObjectiveBg3", pause) });

            GameObject complete = Panel("LevelCompletePanel", canvas, false, 0);
            Text("CompleteTitle", complete, "MISSION COMPLETE");
            GameObject stars = UI("Stars", complete);
            Image[] starImages = new Image[3];
            for (int i = 0; i < 3; i++)
            {
                // Each slot keeps its Image component but has it disabled instead of being made
                // inactive, so Show prints nothing for it until it is enabled. The matching Star
                // object beside it starts inactive and is never handed to the HUD script.
                starImages[i] = Pic("StarSlot" + (i + 1), stars).GetComponent<Image>();
                starImages[i].enabled = false;
                Inactive(Pic("Star" + (i + 1), stars));
            }
            Set(ui, "stars_images", starImages);
            Set(ui, "coins_text", Text("CoinsText", complete, "0"));
            Set(ui, "gold_text", Text("GoldText", complete, "0"));
            // The continue and double-reward buttons sit in a child that starts inactive, so the
            // panel can be shown before its buttons are.
            GameObject completeButtons = Inactive(UI("LevelCompleteButtons", complete));
            On(Button("ContinueButton", completeButtons), ui.LevelQuit);
            On(Button("DoubleRewardButton", completeButtons), ui.OnDoubleRewardVideo);
            Set(ui, "level_complete_panel", complete);
            Set(ui, "level_complete_button", completeButtons);

            GameObject failed = Panel("LevelFailedPanel", canvas, false, 0);
            Text("FailedTitle", failed, "MISSION FAILED");
            GameObject failedButtons = Inactive(UI("LevelFailedButtons", failed));
            On(Button("RetryButton", failedButtons), ui.Restart);
            On(Button("QuitButton", failedButtons), ui.LevelQuit);
            Set(ui, "level_failed_panel", failed);
            Set(ui, "level_failed_button", failedButtons);
            Set(ui, "blood_effect_image", Inactive(Pic("BloodEffect", canvas)));

            GameObject freeHealth = Panel("FreeHealthPanel", canvas, false);
            // The price shown in this title is fixed text here and is not read from any value.
            Text("FreeHealthTitle", freeHealth, "Continue for 10 gold?");
            Set(ui, "free_health_panel", freeHealth);
            Set(ui, "freeHealthOkButton", On(Button("FreeHealthOkButton", freeHealth), ui.OnFreeHealthOk).gameObject);
            On(Button("FreeHealthCancelButton", freeHealth), ui.OnFreeHealthCancel);
            On(Button("FreeHealthVideoButton", freeHealth), ui.OnShowRewardedVideo);
            Set(ui, "freeHealthGoldText", Text("FreeHealthGoldText", freeHealth));
            GameObject feedback = Inactive(UI("NegativeFeedbackPanel", canvas));
            // Both messages start inactive inside a panel that also starts inactive. Showing the
            // panel alone therefore displays neither message.
            Inactive(Text("NoInternetText", feedback, "No internet connection").gameObject);
            Inactive(Text("VideoNotReadyText", feedback, "Video not available, try later").gameObject);
            Set(ui, "negativeFeedbackPanel", feedback);
            GameObject loading = Panel("LoadingPanel", canvas, false, 0);
            Text("LoadingText", loading, "Loading...");
            Set(ui, "loading_panel", loading);

            ui.coinCollect = Clip("coinCollect");
            ui.starCollect = Clip("starCollect");
            ui.headShotSound = Clip("headShotSound");
            // The snapshots are plain objects that carry only their names.
            ui.paused = new AudioMixerSnapshot { name = "Paused" };
            ui.unpaused = new AudioMixerSnapshot { name = "Unpaused" };
            // The cast assumes UI objects carry a RectTransform, which is the same test Show
            // relies on to decide whether an object is UI. It throws if that ever stops holding.
            ui.pointer = (RectTransform)UI("Pointer", canvas).transform;
            ui.delayInGernadeThrow = 3;
            GameObject tutorial = Inactive(UI("TutorialPanel", canvas));
            Inactive(Text("AimTutorial", tutorial, "Drag to aim").gameObject);
            Inactive(Text("ShootTutorial", tutorial, "Hold to shoot").gameObject);
            ui.tutorialPanel = tutorial;
            ui.pauseButton = On(Button("PauseButton", canvas), ui.Pause).gameObject;
            // The touch pad is created under the canvas, but no reference to it is kept.
            UI("TouchPad", canvas, typeof(UnityStandardAssets.CrossPlatformInput.TouchPad));
        }

        /// <summary>An image showing a placeholder sprite of its own name.</summary>
        static GameObject Pic(string name, GameObject parent)
        {
            // The sprite has the same name as the object, so Show prints a Pic called
            // "BloodEffect" as [BloodEffect].
            Image image = Image(name, parent);
            image.sprite = Sprite(name);
            return image.gameObject;
        }

        /// <summary>A power-up button: child 0 the cooldown fill, child 1 the amount badge and its text.</summary>
        static GameObject PowerUp(string name, GameObject canvas, UnityAction click)
        {
            GameObject button = On(Button(name, canvas), click).gameObject;
            // The fill starts at 0, so Show prints this child with fill=0.00, because only amounts
            // below 1 are printed. The badge is made second, so child 0 is the fill and child 1 is
            // the badge.
            Image(name + "Fill", button).fillAmount = 0;
            Text(name + "Amount", Image(name + "Badge", button).gameObject);
            return button;
        }

        /// <summary>
        /// Builds the pool list: eight particle effects, the bullet shell, the floating text and
        /// the grenade. Each is tagged, turned into a prefab and pooled five at a time with
        /// expansion allowed.
        /// </summary>
        static List<ObjectPoolItem> PoolItems()
        {
            List<ObjectPoolItem> items = new List<ObjectPoolItem>();
            // Each effect's object name and its tag are the same string.
            foreach (string tag in new[] { "BloodEffect", "TracerParticle", "Decal_Zombie", "Explosion",
                "ConcreteImpact", "WoodImpact", "MetalImpact", "DirtImpact" })
                items.Add(Pooled(Effect(tag)));
            // The shell has no parent. It gets a Rigidbody and a drop sound on its BulletShells
            // component before it becomes a prefab.
            GameObject shell = Obj("BulletShell", null, typeof(AudioSource), typeof(Rigidbody), typeof(BulletShells));
            shell.GetComponent<BulletShells>().shellDropSound = Clip("shellDrop");
            items.Add(Pooled(Tagged(shell, "BulletShell")));
            // One floating-text object holds all three messages as children.
            GameObject text = UI("FloatingText", null);
            Text("KillText", text, "+1 KILL");
            Text("ComboText", text, "NICE!");
            Text("RewardText", text, "+5 COINS");
            items.Add(Pooled(Tagged(text, "FloatingText")));
            GameObject grenade = Obj("Gernade", null, typeof(MeshRenderer), typeof(GernadeExplosion));
            // The explosion child starts inactive inside the grenade object.
            Inactive(Obj("GrenadeExplosion", grenade, typeof(ParticleSystem)));
            items.Add(Pooled(Tagged(grenade, "Gernade")));
            return items;
        }

        /// <summary>
        /// Gives the object a ParticleSystem and uses one string as both its name and its tag.
        /// </summary>
        static GameObject Effect(string tag) { return Tagged(Obj(tag, null, typeof(ParticleSystem)), tag); }

        /// <summary>
        /// Returns the object it was given so calls can be chained.
        /// </summary>
        static GameObject Tagged(GameObject go, string tag)
        {
            go.tag = tag;
            return go;
        }

        static ObjectPoolItem Pooled(GameObject prefab)
        {
            // Every pooled item starts with 5 copies, and shouldExpand is true for each one.
            return new ObjectPoolItem { objectToPool = Engine.Prefab(prefab), amountToPool = 5, shouldExpand = true };
        }

        /// <summary>
        /// Builds one level prefab and returns it. PlayerHolder (an agent with a disabled Animator)
        /// holds Player, which holds MainCamera, then GunsParent, then the three guns. Along +z,
        /// the destination sits at 5, the waypoints at 15, 20 and 25, the spawns at 34, the crate
        /// at 40 and the wall at 60.
        /// </summary>
        static GameObject Level(int number)
        {
            GameObject level = Obj("Level" + number, null);
            GameObject holder = Tagged(Obj("PlayerHolder", level, typeof(NavMeshAgent), typeof(Animator)), "PlayerHolder");
            holder.GetComponent<Animator>().enabled = false;
            GameObject player = Tagged(Obj("Player", holder, typeof(BoxCollider), typeof(PlayerHealth)), "Player");
            // NameToLayer finds "Player" only because Program.Start declares layer 10 before any
            // scene is loaded.
            player.layer = LayerMask.NameToLayer("Player");
            // A collider centred at y 1 and 2 units tall spans y 0 to 2, so it stands on the
            // holder's origin.
            Box(player, new Vector3(0, 1, 0), new Vector3(1, 2, 1));
            GameObject camera = Tagged(Obj("MainCamera", player, typeof(Camera)), "MainCamera");
            camera.transform.localPosition = new Vector3(0, 1.2f, 0);
            GameObject guns = Tagged(Obj("GunsParent", camera), "GunsParent");
            foreach (string gun in new[] { "G36", "M4", "ACR" }) Gun(gun, guns);

            GameObject destination = Obj("Destination", level);
            destination.transform.localPosition = new Vector3(0, 0, 5);
            // The DestinationController sits on the holder and is given a one-element destination
            // array.
            Set(holder.AddComponent<DestinationController>(), "destinations", new[] { destination.transform });

            GameObject waypoints = Obj("Waypoints", level);
            Transform[] points = new Transform[3];
            for (int i = 0; i < 3; i++)
            {
                points[i] = Obj("Waypoint" + (i + 1), waypoints).transform;
                // The waypoints are placed 5 apart: i = 0, 1 and 2 give z = 15, 20 and 25.
                points[i].localPosition = new Vector3(0, 0, 15 + 5 * i);
            }
            GameObject spawnPoints = Obj("SpawnPoints", level);
            Transform left = Obj("SpawnLeft", spawnPoints).transform, right = Obj("SpawnRight", spawnPoints).transform;
            // The two spawn points are 2 apart at the same depth, z = 34.
            left.localPosition = new Vector3(-1, 0, 34);
            right.localPosition = new Vector3(1, 0, 34);

            GameObject enemies = Obj("Enemies", level, typeof(Enemies), typeof(SpwaningManager));
            // The enemyID values 0 and 1 are the ids that the spawner's enemyIds refer to.
            enemies.GetComponent<Enemies>().availableEnemies = new[]
            {
                new Enemy { enemyID = 0, enemyName = "Gunman", enemyPrefab = Enemy("GunEnemy", false) },
                new Enemy { enemyID = 1, enemyName = "Batman", enemyPrefab = Enemy("BatEnemy", true) },
            };
            // There is a single wave, with waveID 0, and both spawn points serve it.
            enemies.GetComponent<SpwaningManager>().spwaningPosition = new[] { new SpwaningPositions { waveID = 0, position = new[] { left, right } } };
            SpawnManager spawner = enemies.AddComponent<SpawnManager>();
            Set(spawner, "waypoints", points);
            // Spawn order is two Gunman enemies (id 0) and then one Batman (id 1), which is why
            // enemiesPerWave holds 3.
            Set(spawner, "enemyIds", new[] { 0, 0, 1 });
            Set(spawner, "enemiesPerWave", new[] { 3 });

            // Scenery centres each collider at half the object's height. The crate, 2 tall, gets a
            // centre of y 1. The wall, 4 tall, gets y 2.
            Scenery("WoodenCrate", "Wood", level, new Vector3(0, 0, 40), new Vector3(1.5f, 2, 1.5f));
            Scenery("Wall", "ConcreteWall", level, new Vector3(0, 0, 60), new Vector3(30, 4, 1));
            return Engine.Prefab(level);
        }

        static void Gun(string name, GameObject parent)
        {
            // Each gun starts inactive. WeaponController is added after the Animator and
            // WeaponAnimationController, and its effect points are children of the gun.
            GameObject gun = Inactive(Obj(name, parent, typeof(Animator), typeof(WeaponAnimationController)));
            WeaponController weapon = gun.AddComponent<WeaponController>();
            weapon.muzzleFlashPS = Obj("MuzzleFlash", gun, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
            weapon.pistolBulletTracer = Obj("PistolTracerPoint", gun).transform;
            weapon.riffelBulletTracer = Obj("RifleTracerPoint", gun).transform;
            weapon.shellEmitPoint = Obj("ShellEmitPoint", gun).transform;
            weapon.emitForce = 2;
        }

        /// <summary>
        /// Builds an enemy prefab. The bat flag decides whether a helmet is added and sets the
        /// attack distance: 2 for a bat enemy, 9 for a gunman.
        /// </summary>
        static GameObject Enemy(string name, bool bat)
        {
            GameObject enemy = Obj(name, null, typeof(NavMeshAgent), typeof(Animator), typeof(AudioSource),
                typeof(EnemyAudioController), typeof(EnemyDamageController), typeof(EnemyAnimatorController));
            // The agent's speed is set to 0 on the prefab.
            enemy.GetComponent<NavMeshAgent>().speed = 0;
            Animator animator = enemy.GetComponent<Animator>();
            // Each call passes a name, a handler name and a time. The two "hit" entries name a
            // start handler at 0 and an end handler at 0.3.
            animator.AddEvent("shoot", "Shoot", 0.5f);
            animator.AddEvent("reload", "ShootAgain", 2f);
            animator.AddEvent("attack", "HitPlayer", 1f);
            animator.AddEvent("hit", "EnemyHitAnimationStart", 0f);
            animator.AddEvent("hit", "EnemyHitAnimationEnd", 0.3f);
            Set<EnemyAudioController>(enemy, "gunShot", Clip("gunShot"));
            Set<EnemyAudioController>(enemy, "shout", Clip("shout"));

            // The body is tagged Target and the head is tagged Head, and both get EnemyBone. The
            // head box, centred at 1.75 and 0.5 tall, spans y 1.5 to 2.0, so it sits exactly on
            // top of the body box, which spans 0 to 1.5.
            Bone("Body", "Target", enemy, new Vector3(0, 0.75f, 0), new Vector3(1, 1.5f, 1)).AddComponent<EnemyBone>();
            Bone("Head", "Head", enemy, new Vector3(0, 1.75f, 0), new Vector3(0.5f, 0.5f, 0.5f)).AddComponent<EnemyBone>();
            // The helmet box, centred at 1.8 and 0.7 tall, spans y 1.45 to 2.15, which wholly
            // encloses the head box. Bat enemies have no helmet.
            if (!bat) Bone("Helmet", "Helmet", enemy, new Vector3(0, 1.8f, 0), new Vector3(0.7f, 0.7f, 0.7f)).AddComponent<HelmetScript>();
            GameObject rayTarget = Obj("RaycastTarget", enemy);
            // The raycast target is a bare child placed 0.1 above the enemy's origin.
            rayTarget.transform.localPosition = new Vector3(0, 0.1f, 0);

            EnemyController controller = enemy.AddComponent<EnemyController>();
            controller.hasBat = bat;
            controller.attackDistance = bat ? 2 : 9;
            Set(controller, "raycastTarget", rayTarget.transform);
            Set(controller, "muzzelFlash", Obj("MuzzleFlash", enemy, typeof(ParticleSystem)).GetComponent<ParticleSystem>());
            Set(controller, "shootDistance", 100f);
            return Engine.Prefab(enemy);
        }

        static GameObject Bone(string name, string tag, GameObject enemy, Vector3 center, Vector3 size)
        {
            GameObject bone = Tagged(Obj(name, enemy, typeof(BoxCollider)), tag);
            // Every bone goes on the Target layer, which Program.Start declares as 8.
            bone.layer = LayerMask.NameToLayer("Target");
            Box(bone, center, size);
            return bone;
        }

        static GameObject Barrel(int number)
        {
            GameObject root = Obj("Barrel" + number, null);
            // The barrel sits under its own root, 30 along z, so the root's origin stays at the
            // level's start.
            GameObject barrel = Tagged(Obj("ExplosiveBarrel", root, typeof(MeshRenderer), typeof(MeshCollider)), "ExplosiveBarrel");
            barrel.layer = LayerMask.NameToLayer("Enviroment");
            barrel.transform.localPosition = new Vector3(0, 0, 30);
            Box(barrel, new Vector3(0, 0.75f, 0), new Vector3(1, 1.5f, 1));
            return Engine.Prefab(root);
        }

        static void Scenery(string name, string tag, GameObject level, Vector3 position, Vector3 size)
        {
            GameObject go = Tagged(Obj(name, level, typeof(MeshRenderer), typeof(BoxCollider)), tag);
            // Scenery uses the "Enviroment" layer, declared as 9.
            go.layer = LayerMask.NameToLayer("Enviroment");
            go.transform.localPosition = position;
            Box(go, new Vector3(0, size.y / 2, 0), size);
        }

        static void Box(GameObject go, Vector3 center, Vector3 size)
        {
            // Every caller adds a BoxCollider or a MeshCollider first. On an object with no
            // Collider, c would be null and the next line would throw.
            Collider c = go.GetComponent<Collider>();
            c.center = center;
            c.size = size;
        }
    }
}
