/*
 * Builds the gameplay scenes. Farm and Pen each create their manager and pass it through Stage,
 * which makes the shared ground, cow, camera, pickups, AI controller and HUD canvas and stores
 * them on the manager. Stage then calls InGame, which adds the InGameUI canvas pointing back at
 * that HUD. After Stage returns, each entry places its own pieces: pens, key, breakables and a
 * house for a farm, or a boss, a moving stone and the pen loader for a pen. Fill is called on each
 * manager only after its explicit fields are set.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;
using static Host.Build;

namespace Host
{
    // "Farm 1".."Farm 4" and "Pen 0".."Pen 19": the cow on open ground with the camera, pickups, enemies and
    // spawn points, the scene's HUD (missions, gun slot, power, action button, camera stick), InGameUI's
    // screens, the mission popup and the scene's GameManager.
    public static class Play
    {
        /// <summary>
        /// n runs from 1 to 4 here, but Assets.Farms is indexed with n - 1: farm 1 reads Farms[0].
        /// currentFarm keeps the unshifted n. An n of 0 fails at the array read inside this call.
        /// </summary>
        public static void Farm(int n)
        {
            FarmManager farm = Obj("FarmManager").AddComponent<FarmManager>();
            Stage<FarmHUD>(farm, Assets.Farms[n - 1]);
            farm.currentFarm = n;
            farm.enemyPrefabs = Assets.FarmEnemies;
            // Four points, one at each corner (±20, 0, ±20) around the origin where the cow
            // starts.
            farm.spawnPoints = SpawnPoints(20);
            farm.rescuedPen = Assets.RescuedPen;
            farm.penParent = World.At("Pens", Vector3.zero).transform;
            // Five pens in a row at z = 20, x = -20, -10, 0, 10, 20, all parented to penParent.
            for (int i = 0; i < 5; i++)
            {
                // The entrance sits at the pen's position plus (0, 1, -2). Pen 0 at (-20, 0, 20)
                // gets its 3×2×1 "PenEntrance" trigger at (-20, 1, 18).
                GameObject pen = World.At("Pen " + i, new Vector3(-20 + 10 * i, 0, 20), farm.penParent);
                World.Trigger("Entrance", "PenEntrance", pen.transform.position + new Vector3(0, 1, -2), new Vector3(3, 2, 1), pen.transform);
            }
            farm.farmEntryStop = World.At("FarmEntryStop", new Vector3(0, 0, -30));
            // A solid box, not a trigger: 20 wide, 1 deep, raised 1 so its 2-unit height runs from
            // y = 0 to 2 across the entry at z = -30.
            World.Box(farm.farmEntryStop, new Vector3(0, 1, 0), new Vector3(20, 2, 1));
            GameObject key = World.Trigger("Key", "Key", new Vector3(8, 1, 8), new Vector3(1, 2, 1));
            // The key starts inactive and is the only entry in farm.keys.
            key.SetActive(false);
            farm.keys = new[] { key };

            // Breakable takes coins, then ammo. The crate drops 10 of each, and the chest 50 coins
            // and no ammo.
            World.Breakable("Crate", Destructible.DestructibleType.CRATE, new Vector3(0, 0, 6), 10, 10);
            World.Breakable("Chest", Destructible.DestructibleType.CHEST, new Vector3(-6, 0, 0), 50, 0);
            DamageStages house = World.At("House", new Vector3(6, 0, 0)).AddComponent<DamageStages>();
            World.Box(house.gameObject, new Vector3(0, 1.5f, 0), new Vector3(3, 3, 3));
            // Three health thresholds, one per Stage object below, in the same order. Only Stage 0
            // starts visible.
            house.healthStages = new float[] { 100, 50, 0 };
            house.houses = Objs(house.transform, "Stage", 3);
            house.houses[1].SetActive(false);
            house.houses[2].SetActive(false);
            house.gameObject.AddComponent<House>().coins = 20;
            World.Trigger("Grass", "Grass", new Vector3(-6, 0.5f, -6), new Vector3(3, 1, 3)).AddComponent<GrassPatch>();

            // Only farm 2 gets the boat, its bridge 17 units further along z, and the water crate.
            if (n == 2)
            {
                New<BoatController2>("BoatController");
                GameObject boat = World.Trigger("Boat", "Untagged", new Vector3(10, 0.5f, -10), new Vector3(3, 1, 3));
                // The boat's Rigidbody is kinematic, so gravity and collisions never move it.
                boat.AddComponent<Rigidbody>().isKinematic = true;
                boat.AddComponent<BoatJumpTrigger>();
                World.Trigger("Bridge", "Bridge", new Vector3(10, 0.5f, -27), new Vector3(4, 1, 6));
                // Farm 2's first set breaks a crate on the water, beside the boat's way to the bridge.
                World.Breakable("Water crate", Destructible.DestructibleType.WATER_CRATE, new Vector3(14, 0, -18), 10, 10);
            }
            // keyTargetedObject is left out of this Fill call.
            Fill(farm, null, f => f.Name != "keyTargetedObject");
        }

        /// <summary>
        /// Unlike Farm, p is used unshifted as the index into Pens, Minions and Bosses. Each pen
        /// spawns one minion type only.
        /// </summary>
        public static void Pen(int p)
        {
            PenManager pen = Obj("PenManager").AddComponent<PenManager>();
            Stage<PenHUD>(pen, Assets.Pens[p]);
            pen.enemyPrefabs = new[] { Assets.Minions[p] };
            pen.spawnPoints = SpawnPoints(20);
            // The boss is instantiated at (0, 0, 18), unparented, and tagged only after the copy
            // exists.
            GameObject boss = Object.Instantiate(Assets.Bosses[p], new Vector3(0, 0, 18), Quaternion.identity);
            boss.tag = "Boss";

            // A stone beside the cow that waits 5 s, then floats to a bridge and back; the cow rides it across.
            GameObject stone = World.Trigger("Stone", "Untagged", new Vector3(-4, 0.5f, 0), new Vector3(2, 1, 2));
            stone.AddComponent<Rigidbody>().isKinematic = true;
            stone.AddComponent<StoneJumpTrigger>();
            // With no parent, local z is world z. The stone is 2 units deep, so at z = 14 it spans
            // 13 to 15, meeting the bridge, which spans 14.5 to 17.5. A loop count of -1 repeats
            // the ride forever, and Yoyo plays it back to z = 0 on every other loop.
            stone.transform.DOLocalMoveZ(14, 5f).SetDelay(5f).SetLoops(-1, LoopType.Yoyo);
            World.Trigger("Bridge", "Bridge", new Vector3(-4, 0.5f, 16), new Vector3(4, 1, 3));

            LoadPen loader = Ui("PenLoader").AddComponent<LoadPen>();
            loader.penData = Assets.PenLayout;
            loader.initialPanel = Boot.Panel(loader.transform, "InitialPanel", "Download the pen");
            // initialPanel is switched on explicitly; penPanel is left in the state Boot.Panel
            // gives it.
            loader.initialPanel.SetActive(true);
            loader.penPanel = Boot.Panel(loader.transform, "PenPanel", "Download the pen's objects");
            // The third argument false creates the pen system inactive and without a parent.
            loader.penSystem = Obj("PenSystem", null, false);
            Fill(loader);
            Fill(pen, null, f => f.Name != "keyTargetedObject");
        }

        static Transform[] SpawnPoints(float d)
        {
            Vector3[] at = { new Vector3(d, 0, d), new Vector3(-d, 0, d), new Vector3(d, 0, -d), new Vector3(-d, 0, -d) };
            Transform[] points = new Transform[at.Length];
            for (int i = 0; i < at.Length; i++)
            {
                points[i] = World.At("SpawnPoint " + i, at[i]).transform;
            }
            return points;
        }

        // What farms and pens share; fills the GameManager's scene references.
        static H Stage<H>(GameManager manager, GameStats stats) where H : HUDController
        {
            // stats is assigned before anything else is built.
            manager.stats = stats;
            World.Ground();
            // The cow stands at the origin, and its bullets are pooled under the root that
            // World.Bullets returns.
            manager._Player = World.Cow(Vector3.zero, World.Bullets());
            World.MainCamera(manager._Player.transform);
            manager._CoinController = World.Coins();
            manager._AIController = Obj("AIController").AddComponent<AIController>();
            // Pooled by EnemyEffects, which hides it again: no self-destroy timer on it.
            manager._AIController.deathEffect = UnityStandIn.Engine.Asset("Enemy death");
            Obj("PauseManager").AddComponent<PauseManager>();

            GameObject canvas = Ui("HUD");
            // H is FarmHUD or PenHUD. The manager only sees it through its HUDController base.
            H hud = canvas.AddComponent<H>();
            manager._HUDController = hud;
            hud.gunSlots = new[] { GunSlot(canvas.transform, "GunSlot") };
            hud.missionObject = Assets.MissionIcon;
            hud.missionKeyObject = Assets.KeyMissionIcon;
            hud.missionParent = Ui("Missions", canvas.transform).transform;
            hud.gunSprites = Assets.GunSprites;
            hud.loading = Boot.Panel(canvas.transform, "Loading", "Loading...");
            hud.actionButton = New<Image>("ActionButton", canvas.transform, false);
            // OnClick records a Wiring on the button. Its Call finds the first public
            // OnActionButton taking no arguments.
            OnClick(hud.actionButton.gameObject.AddComponent<Button>(), hud, "OnActionButton");
            hud.joystickCanvasGO = Ui("Controls", canvas.transform);
            Transform controls = hud.joystickCanvasGO.transform;
            controls.gameObject.AddComponent<MobileControlRig>();
            // The power button calls PowerAnimation on the cow's PlayerController, not on the
            // manager. The power meter is a child of the button.
            manager.powerButton = OnClick(Button(controls, "PowerButton", "Power"), manager._Player, "PowerAnimation");
            manager.powerSlider = New<Image>("PowerMeter", manager.powerButton.transform);
            JoystickCam cam = Ui("CameraStick", controls).AddComponent<JoystickCam>();
            New<Image>("Knob", cam.transform);
            // The stick turns the cow's aim transform, which is child 1 of the rig, as World.Cow
            // builds it.
            cam.aim = manager._Player.aimTransform;
            cam.shootScale = new Vector3(1.2f, 1.2f, 1.2f);
            cam.alphaDefault = 0.5f;
            cam.alphaActive = 1f;
            Fill(cam);
            New<Joystick>("LegacyStick", controls);
            // Only a PenHUD gets stars: three on the HUD and three more as the first children of
            // the hidden complete screen.
            if (hud is PenHUD pen)
            {
                pen.stars = Many<Image>(canvas.transform, "Star", 3);
                // The complete screen's first three children are its stars, in the HUD stars' order.
                pen.missionCompleteScreen = Ui("MissionComplete", canvas.transform, false);
                Many<Image>(pen.missionCompleteScreen.transform, "Star", 3);
                World.Label(pen.missionCompleteScreen, "Pen complete!");
            }
            // Filled only after the pen-only fields are set.
            Fill(hud);

            manager.missionPopUp = Fill(Ui("MissionPopup", canvas.transform, false).AddComponent<MissionCompletionManager>());
            // InGame runs last, so its mainCanvas can point at the finished HUD canvas.
            InGame(canvas);
            return hud;
        }

        // InGameUI on its own canvas (it hides the HUD canvas), each screen hidden with its pictures and texts.
        static void InGame(GameObject hudCanvas)
        {
            InGameUI ui = Ui("InGameUI").AddComponent<InGameUI>();
            Transform t = ui.transform;
            ui.mainCanvas = hudCanvas;
            ui.coinsText = Text(t, "RunCoins");
            ui.farmGameOverScreen = Boot.Panel(t, "GameOverScreen", "Game over");
            // Five friend pictures sit under the game-over screen.
            ui.gameover_friendsImage = Many<Image>(ui.farmGameOverScreen.transform, "Friend", 5);
            ui.farmCompleteScreen = Boot.Panel(t, "FarmCompleteScreen", "Farm complete!");
            ui.penCompleteScreen = Boot.Panel(t, "PenCompleteScreen", "Pen complete!");
            ui.teleporterScreen = Boot.Panel(t, "TeleporterScreen", "Teleporter");
            ui.keySpawnedScreen = Boot.Panel(t, "KeySpawnedScreen", "The key has appeared!");
            ui.rewardedAdsPopupScreen = Boot.Panel(t, "RewardedAdsScreen", "Watch an ad to double the reward");
            // Fields whose names start with "mission" are filled first, under the ads screen,
            // because the next call reads missionRewardedAdsButton. The second Fill below covers
            // the rest.
            Fill(ui, ui.rewardedAdsPopupScreen.transform, f => f.Name.StartsWith("mission"));
            OnClick(ui.missionRewardedAdsButton, ui, "PlayMissionRewardedAds");
            Fill(ui);
        }
    }
}
