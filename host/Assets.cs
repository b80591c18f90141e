/*
 * Builds the game's assets in memory and stores them in static fields: one Weapon per Guns row
 * with its animator override and upgrade tiers, four farms and twenty pens, ammo packs, blank
 * icons, mission text read from disk, and enemy, icon and pen prefabs. Make sets every field in
 * one pass and must run before anything reads them. Inside Make, farms are built before pens,
 * because each pen borrows its farm's power effect and one of its friends. Data and Clip are the
 * helpers Make uses for files and for animation clips that carry events.
 */
using System;
using System.IO;
using UnityEngine;
using static Host.Build;

namespace Host
{
    // The project's assets as the inspector holds them: guns with their upgrades and clips, farm and pen
    // stats, icons, store packs, mission files and the prefabs they name. Made afresh by Game.Start.
    public static class Assets
    {
        /// <summary>
        /// Holds one entry per Guns row, in the same order. Entry g gets gunNumber g + 1 and sprite
        /// GunSprites[g], and only entry 0 starts equipped.
        /// </summary>
        public static Weapon[] Weapons;
        public static FarmStats[] Farms;
        public static PenStats[] Pens;
        public static PurchaseData Store;
        public static Sprite[] MissionIcons, ActionIcons, GunSprites;
        public static TextAsset[] MissionFiles;
        public static TextAsset PenLayout;
        public static GameObject TutorialEnemy, RescuedPen, MissionIcon, KeyMissionIcon;
        public static GameObject[] FarmEnemies, Bosses, Minions;

        // name, ammo per shot, damage, bullets per shot, first upgrade price.
        static readonly (string name, int conversion, float damage, float fireRate, int price)[] Guns =
        {
            ("PeaShooter", 0, 20, 1, 100),
            ("Uzi", 5, 15, 3, 200),
            ("SOS", 10, 40, 2, 300),
            ("M249", 20, 25, 5, 400),
        };

        /// <summary>
        /// Sets the number of upgrade tiers per gun. Tier Tiers - 1 is the last one and is priced
        /// 0.
        /// </summary>
        const int Tiers = 5;

        public static void Make()
        {
            Weapons = new Weapon[Guns.Length];
            GunSprites = Blanks("Gun", Guns.Length);
            for (int g = 0; g < Guns.Length; g++)
            {
                var gun = Guns[g];
                AnimatorOverrideController controller = new AnimatorOverrideController { name = gun.name };
                controller["PistolIdle"] = new AnimationClip { name = gun.name + " idle" };
                // The Power clip raises Power at 0.5 s and PowerEnd at 1 s, both with argument 0.
                controller["Power"] = Clip(gun.name + " power", ("Power", 0.5f, 0), ("PowerEnd", 1f, 0));
                WeaponUpgrade[] upgrades = new WeaponUpgrade[Tiers];
                for (int t = 0; t < Tiers; t++)
                {
                    // Tier t multiplies damage by 1 + 0.25t, adds t / 2 bullets (integer division)
                    // and doubles the price at each tier. For the Uzi at t = 3 this gives damage
                    // 15 × 1.75 = 26.25, fireRate 3 + 1 = 4 and price 200 << 3 = 1600.
                    upgrades[t] = new WeaponUpgrade
                    {
                        conversion = gun.conversion,
                        damage = gun.damage * (1 + 0.25f * t),
                        fireRate = gun.fireRate + t / 2,
                        // The last tier has no price: "Full".
                        price = t < Tiers - 1 ? gun.price << t : 0,
                        // Two shots (one per hand), then the reload that spends one shot's ammo.
                        fireAnimation = Clip(gun.name + " fire " + t, ("FireNew", 0.1f, 0), ("FireNew", 0.2f, 1), ("Reload", 0.3f, 0)),
                    };
                }
                // For the Uzi the description reads "The Uzi: 3 bullets a shot, 5 ammo each." A
                // gun with conversion 0 ends in "no ammo needed." instead.
                Weapons[g] = new Weapon
                {
                    weaponDetails = new WeaponDetails
                    {
                        gunNumber = g + 1,
                        weaponImage = GunSprites[g],
                        gunDescription = "The " + gun.name + ": " + gun.fireRate + " bullets a shot" + (gun.conversion > 0 ? ", " + gun.conversion + " ammo each." : ", no ammo needed."),
                        controller = controller,
                        weaponUpgrades = upgrades,
                    },
                    weaponInfo = new WeaponInfo { weaponName = gun.name, equipped = g == 0 },
                };
            }

            // Builds four farms of five friends each. Friends are numbered across farms by f * 5 +
            // p, so the second farm (f = 1) holds Friend 5 to Friend 9.
            Farms = new FarmStats[4];
            for (int f = 0; f < Farms.Length; f++)
            {
                Farms[f] = ScriptableObject.CreateInstance<FarmStats>();
                Farms[f].name = "Farm " + (f + 1);
                Farms[f].cowHealth = 100;
                Farms[f].enemyAtOnce = 2;
                Farms[f].playerPowerEffect = World.Effect("Earthquake");
                Farms[f].farmFriends = new GameObject[5];
                for (int p = 0; p < 5; p++)
                {
                    Farms[f].farmFriends[p] = World.Friend("Friend " + (f * 5 + p));
                }
            }
            // Builds twenty pens, five per farm. Pen p takes farm p / 5's power effect and friend
            // p % 5, and gets enemyCount 2 + p / 5. Pen 7 therefore uses farm 1 and Friend 7, with
            // enemyCount 3, while pens 15 to 19 get 5.
            Pens = new PenStats[20];
            Bosses = new GameObject[Pens.Length];
            Minions = new GameObject[Pens.Length];
            for (int p = 0; p < Pens.Length; p++)
            {
                Pens[p] = ScriptableObject.CreateInstance<PenStats>();
                Pens[p].name = "Pen " + p;
                Pens[p].cowHealth = 100;
                Pens[p].enemyAtOnce = 2;
                Pens[p].enemyCount = 2 + p / 5;
                Pens[p].playerPowerEffect = Farms[p / 5].playerPowerEffect;
                Pens[p].friend = Farms[p / 5].farmFriends[p % 5];
                // Every pen gets its own boss and minion, and Bosses and Minions keep them at the
                // pen's index.
                Bosses[p] = World.Enemy("Boss " + p, ParagonAI.BaseScript.EnemyType.Lion, 120, 1.5f);
                Minions[p] = World.Enemy("Minion " + p, ParagonAI.BaseScript.EnemyType.Fox, 40);
                Pens[p].boss = Bosses[p];
                Pens[p].minion = Minions[p];
            }

            Store = ScriptableObject.CreateInstance<PurchaseData>();
            Store.ammoPacks = new[]
            {
                new AmmoPack { ammo = 100, price = 50, icon = Blank("Ammo pack 0") },
                new AmmoPack { ammo = 500, price = 200, icon = Blank("Ammo pack 1") },
                new AmmoPack { ammo = 1500, price = 500, icon = Blank("Ammo pack 2") },
            };
            // Makes 16 blank mission icons and 4 blank action icons, named "Mission icon 0",
            // "Action icon 0" and so on.
            MissionIcons = Blanks("Mission icon", 16);
            ActionIcons = Blanks("Action icon", 4);

            // Reads one mission file per farm, from Data/Missions/Farm1.json through Farm4.json.
            MissionFiles = new TextAsset[4];
            for (int f = 0; f < MissionFiles.Length; f++)
            {
                MissionFiles[f] = Data("Missions", "Farm" + (f + 1) + ".json");
            }
            PenLayout = Data("PenLayout.txt");

            TutorialEnemy = World.Enemy("Fox", ParagonAI.BaseScript.EnemyType.Fox, 30);
            FarmEnemies = new[]
            {
                World.Enemy("Wolf", ParagonAI.BaseScript.EnemyType.Wolf, 60),
                World.Enemy("Bobcat", ParagonAI.BaseScript.EnemyType.Bobcat, 40),
            };
            MissionIcon = Menu.MissionIcon("Mission");
            KeyMissionIcon = Menu.MissionIcon("Key mission");
            // The rescued pen: three walking paths for the friends placed in it.
            RescuedPen = UnityStandIn.Engine.Asset("Rescued pen");
            GetPathLists paths = RescuedPen.AddComponent<GetPathLists>();
            // Three child objects named "Path 0" to "Path 2" become the component's path list.
            paths.paths = Many<Transform>(RescuedPen.transform, "Path", 3);
        }

        // A text file that Game.csproj copies next to the binaries (src/Data).
        static TextAsset Data(params string[] path)
        {
            // Paths resolve under a Data folder beside the running binaries. For example,
            // Data("Missions", "Farm1.json") gives BaseDirectory/Data/Missions/Farm1.json.
            string file = Path.Combine(AppContext.BaseDirectory, "Data", Path.Combine(path));
            // A missing file still yields an asset, with empty text, and the logged error is the
            // only sign of it. The asset's name drops the folder and extension, for example
            // "Farm1".
            TextAsset asset = new TextAsset(File.Exists(file) ? File.ReadAllText(file) : "");
            asset.name = Path.GetFileNameWithoutExtension(file);
            if (!File.Exists(file))
            {
                Debug.LogError("Missing data file " + file);
            }
            return asset;
        }

        static AnimationClip Clip(string name, params (string function, float time, int arg)[] events)
        {
            // Each tuple becomes one AnimationEvent holding a function name, a time in seconds and
            // an int argument.
            AnimationEvent[] evs = Array.ConvertAll(events, e => new AnimationEvent { functionName = e.function, time = e.time, intParameter = e.arg });
            return new AnimationClip { name = name, events = evs };
        }
    }
}
