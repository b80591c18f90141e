/*
 * Registers everything the engine can load. Assets.Make runs first, because the bundles and scenes
 * read Assets. The key product gets its price, and the two download bundles are filled from the
 * pen layout. Each scene name gets a builder: Boot and Tutorial directly, "UI" through MainMenu,
 * and each farm and pen through Play with its own number.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;
using static Host.Build;

namespace Host
{
    // The build settings: scene 0 (boot), "tutorial", "UI", "Farm 1".."Farm 4", "Pen 0".."Pen 19"; plus the
    // store's key product and the two asset bundles the pen download asks for.
    public static class Scenes
    {
        /// <summary>
        /// These addresses are the keys under which RegisterBundles files each bundle's contents.
        /// </summary>
        const string EnvironmentBundle = "https://bundles.example/assetbundles/test/environment";
        const string PenBundle = "https://bundles.example/assetbundles/test/pen1";

        public static void RegisterAll()
        {
            Assets.Make();
            Engine.RegisterProduct(InAppManager.KeyProduct, "$0.99");
            RegisterBundles();
            Engine.RegisterScene("Boot", Boot.Build);
            Engine.RegisterScene("tutorial", Tutorial.Build);
            Engine.RegisterScene("UI", MainMenu);
            for (int f = 1; f <= 4; f++)
            {
                // The loop variable is copied because a for variable is shared by every iteration.
                // Without the copy, each lambda would see its final value, 5 here and 20 for pens.
                int farm = f;
                Engine.RegisterScene("Farm " + farm, () => Play.Farm(farm));
            }
            for (int p = 0; p < 20; p++)
            {
                int pen = p;
                Engine.RegisterScene("Pen " + pen, () => Play.Pen(pen));
            }
        }

        // "UI": the persistent menu shows over it; the scene holds the farm select, the pen screens' tabs and
        // totals (PenUIManager).
        static void MainMenu()
        {
            New<SceneSelect>("SceneSelect");
            PenUIManager pen = Ui("PenUI").AddComponent<PenUIManager>();
            string[] tabs = { "cowPanelButtonTransform", "Coins", "OpenCoinTab", "bulletsPanelButtonTransform", "Bullets", "OpenBulletsTab",
                "gunPanelButtonTransform_Bottom", "Guns", "OpenGunsTab", "storePanelButtonTransform_Bottom", "Store", "OpenStoreTab",
                "missionsPanelButtonTransform_Bottom", "Missions", "OpenMissionsTab", "changeGunStorePanelButtonTransform_Bottom", "Change gun", "OpenChangeGunScreen",
                "changeGunMissionsPanelButtonTransform_Bottom", "Gun ammo", "OpenChangeGunBulletsScreen" };
            // tabs holds triples of field, label and method, seven in all. The first sets
            // cowPanelButtonTransform to a tab labelled "Coins" that calls OpenCoinTab.
            for (int i = 0; i < tabs.Length; i += 3)
            {
                Engine.Set(pen, tabs[i], Tab(pen.transform, tabs[i + 1], pen, tabs[i + 2]));
            }
            foreach (string screen in new[] { "CompletedPenScreen", "IncompletedPenScreen", "changeGunScreen", "changeGunBulletsScreen" })
            {
                // The label drops "Screen": "changeGunScreen" is shown as "changeGun".
                Engine.Set(pen, screen, Boot.Panel(pen.transform, screen, screen.Replace("Screen", "")));
            }
            Engine.Set(pen, "selectedColor", Color.white);
            Engine.Set(pen, "nonSelectedColor", new Color(0.5f, 0.5f, 0.5f, 1f));
            Fill(pen);
            // playButton exists only after Fill. It is wired to the persistent menu's
            // OnPlayClicked, so UIHandler.instance must already be set when "UI" is built.
            OnClick(Get<Button>(pen, "playButton"), UIHandler.instance.mainMenuHandler, "OnPlayClicked");
        }

        // The environment bundle holds a prefab for every name in the pen layout; the pen bundle its "Surface".
        static void RegisterBundles()
        {
            Dictionary<string, Object> environment = new Dictionary<string, Object>();
            // Entries are separated by '~'. Blank pieces, such as after a trailing '~', are
            // skipped.
            foreach (string entry in Assets.PenLayout.text.Split('~'))
            {
                if (entry.Trim().Length > 0)
                {
                    string name = JsonUtility.FromJson<CommonObject>(entry).prefabName;
                    // A name listed twice gets only one asset. Its unit box is raised 0.5 so it
                    // rests on y = 0.
                    if (!environment.ContainsKey(name))
                    {
                        environment[name] = Engine.Asset(name);
                        World.Box((GameObject)environment[name], new Vector3(0, 0.5f, 0), Vector3.one);
                    }
                }
            }
            Engine.RegisterBundle(EnvironmentBundle, environment);
            Engine.RegisterBundle(PenBundle, new Dictionary<string, Object> { { "Surface", Engine.Asset("Surface") } });
        }
    }
}
