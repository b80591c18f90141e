/*
 * Builds the tutorial scene. It lays out the cow, barrel, grass and the enemy position ahead, then
 * the TutorialUI banner. DialogHandler is then wired to its TutorialManager and to every world
 * object above. Per-step panels are created and assigned by field name from Steps, followed by the
 * sticks, gun panel, skip button and popups. Fill on the handler comes last, after all explicit
 * assignments.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;
using static Host.Build;

namespace Host
{
    // "tutorial": the cow on open ground, the barrel ahead with its trigger, the grass, the tutorial's own
    // sticks, gun slot and coin/ammo banner, and DialogHandler with one panel (dialog and text) per step.
    public static class Tutorial
    {
        // TutorialManager.dialogs, by the order DialogHandler shows them.
        static readonly string[] Dialogs =
        {
            "Our friends have been taken! Only you can bring them home.",
            "Coins and ammo are shown up here. Enemies and crates drop them.",
            "Hold the left stick to walk. Keep walking for 3 seconds.",
            "Walk to the barrel.",
            "Shoot the barrel: tap the right stick.",
            "Tap the gun slot to change your gun.",
            "Your gun is ready. More guns wait in the menu.",
            "An enemy! Tap the right stick to shoot it.",
            "Here comes another one. Shoot it!",
            "Well done! Every enemy drops coins.",
            "Walk into the grass to heal.",
            "Finish the missions to get each pen's key.",
        };

        /// <summary>
        /// These are field-name suffixes for scene_X_ fields. There are twelve, as many as Dialogs,
        /// with "8_A" included and 10 absent.
        /// </summary>
        static readonly string[] Steps = { "1", "2", "3", "4", "5", "6", "7", "8", "8_A", "9", "11", "12" };

        public static void Build()
        {
            World.Ground();
            // The true argument sets isTutorial on the cow.
            PlayerController cow = World.Cow(Vector3.zero, World.Bullets(), true);
            World.MainCamera(cow.transform);
            World.Coins();
            // The barrel is 26 units ahead of the cow and drops no coins and 10 ammo. Its 5×2×5
            // vicinity trigger shares its position.
            Destructible barrel = World.Breakable("Barrel", Destructible.DestructibleType.BARREL, new Vector3(0, 0, 26), 0, 10);
            World.Trigger("BarrelVicinity", "BarrelVicinity", new Vector3(0, 1, 26), new Vector3(5, 2, 5));
            GameObject grass = World.Trigger("Grass", "Grass", new Vector3(6, 0.5f, 22), new Vector3(3, 1, 3));
            grass.AddComponent<GrassPatch>();

            TutorialUI banner = Ui("TutorialUI").AddComponent<TutorialUI>();
            // Nothing reads healthBoxCollider: no blank collider is made for it.
            Fill(banner, null, f => f.Name != "healthBoxCollider");

            DialogHandler d = Ui("Tutorial").AddComponent<DialogHandler>();
            Transform t = d.transform;
            d.tManager = Obj("TutorialManager").AddComponent<TutorialManager>();
            d.tManager.dialogs = Dialogs;
            d.startPos = cow.transform;
            // The barrel is both the barrel reference and the walk target.
            d.barrelTransform = d.targetPos = barrel.transform;
            d.grassTransform = grass.transform;
            d.grassCollider = grass.GetComponent<BoxCollider>();
            d.enemies = Assets.TutorialEnemy;
            // The enemy spawn spot is at z = 40, beyond the barrel.
            d.pos_1 = World.At("EnemyPos1", new Vector3(0, 0, 40)).transform;
            d._animSpeed = 0.3f;
            d.blackOverlay = new Color(0, 0, 0, 0.8f);
            d.transparentOverlay = new Color(0, 0, 0, 0);

            d.mainBG = New<Image>("TapOverlay", t);
            // A full tap overlay calls ScreenClick through a recorded Wiring.
            d.screenClickButton = OnClick(d.mainBG.gameObject.AddComponent<Button>(), d, "ScreenClick");
            d.tapToContinueGO = Boot.Panel(t, "TapToContinue", "Tap to continue");
            d.scene_Panel = Ui("Scenes", t);
            d.scene_0_cow = Ui("scene_0_cow", d.scene_Panel.transform);
            d.scene_0_Text = New<Image>("scene_0_Text", d.scene_0_cow.transform);
            World.Label(d.scene_0_Text.gameObject, "Welcome to the farm, cow!");
            foreach (string step in Steps)
            {
                // Each step panel starts hidden. Its dialog panel, text and optional arrow are
                // assigned by name. For step "8_A" the fields set are scene_8_A_panel,
                // scene_8_A_dialogPanel and scene_8_A_Text.
                GameObject panel = Ui("scene_" + step + "_panel", d.scene_Panel.transform, false);
                GameObject dialog = Ui("scene_" + step + "_dialogPanel", panel.transform);
                Engine.Set(d, panel.name, panel);
                Engine.Set(d, dialog.name, dialog);
                Engine.Set(d, "scene_" + step + "_Text", Text(dialog.transform, "scene_" + step + "_Text"));
                // GetField with no flags finds public fields only. An arrow is made only for steps
                // whose handler declares a public scene_X_arrow field.
                if (typeof(DialogHandler).GetField("scene_" + step + "_arrow") != null)
                {
                    Engine.Set(d, "scene_" + step + "_arrow", Ui("scene_" + step + "_arrow", panel.transform).transform);
                }
            }
            d.scene_11_mission_button = Button(t, "MissionButton", "Missions").gameObject;

            d.main_joystick_panel = Ui("Joysticks", t);
            d.left_joystick_panel = New<MoveStick>("MoveStick", d.main_joystick_panel.transform).gameObject;
            d.right_joystick_panel = New<ShootStick>("ShootStick", d.main_joystick_panel.transform).gameObject;
            d.power_button = Button(d.main_joystick_panel.transform, "PowerButton", "Power").gameObject;

            // The gun panel starts hidden. Its GunSwitch gets one slot and the shared gun sprites.
            d.gunPanelGO = Ui("GunPanel", t, false);
            GunSwitch guns = d.gunPanelGO.AddComponent<GunSwitch>();
            guns.gunSlots = new[] { GunSlot(d.gunPanelGO.transform, "GunSlot") };
            guns.gunSprites = Assets.GunSprites;
            Fill(guns);

            d.allSetPopup = Boot.Panel(t, "AllSet", "All set! Now save your friends.");
            // Skip calls LoadUIScene on the handler.
            d.skipButton = OnClick(Button(t, "SkipButton", "Skip"), d, "LoadUIScene").gameObject;
            Fill(d);
        }
    }
}
