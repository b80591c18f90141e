using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;
using static Host.Build;

namespace Host
{
    // The main menu under the UI root (shown in "UI"): header, gun browser (MainMenuHandler and GunsUI with
    // UIManager beside it), ammo store, mission tabs, the three bottom tabs and the cow preview.
    public static class Menu
    {
        public static MainMenuHandler Build(Transform parent)
        {
            MainMenuHandler m = Ui("MainMenu", parent, false).AddComponent<MainMenuHandler>();
            Transform t = m.transform;
            LoginHandler login = Fill(Ui("Header", t).AddComponent<LoginHandler>());
            Fill(m, login.transform, f => f.Name.Contains("HeaderText"));

            m.playPanel = Ui("PlayPanel", t);
            m.gunsUpgradeButton = OnClick(Button(m.playPanel.transform, "gunsUpgradeButton", ""), m, "UpgradeWeaponButton");
            OnClick(Button(m.playPanel.transform, "PlayButton", "PLAY"), m, "OnPlayClicked");
            m.gunsUpgradeCostButtonText = Text(m.gunsUpgradeButton.transform, "gunsUpgradeCostButtonText");
            m.upgradeText = Ui("upgradeText", m.playPanel.transform);
            World.Label(m.upgradeText, "Upgrade");
            Fill(m, m.playPanel.transform, f => f.Name.StartsWith("guns"));
            m.storePanel = Ui("StorePanel", t, false);
            m.ammoParent = Ui("AmmoStore", m.storePanel.transform).transform;
            UIManager ui = Guns(t, m.playPanel.transform, m.ammoParent.gameObject);

            m.missionPanel = Ui("MissionPanel", t, false);
            ui.missionsParent = Ui("MissionList", m.missionPanel.transform);
            MissionUI missions = m.missionPanel.AddComponent<MissionUI>();
            foreach (int n in new[] { 1, 2, 3, 4 })
            {
                Button tab = Tab(m.missionPanel.transform, "Farm " + n).GetComponent<Button>();
                Engine.Set(missions, "Farm_" + n + "_Button", tab.transform);
                OnClick(tab, missions, "Farm" + n + "Button");
                OnClick(tab, missions, "MissionButtons", n);
            }
            Engine.Set(missions, "selected", 120f);
            Engine.Set(missions, "nonSelected", 100f);
            Engine.Set(missions, "animTimer", 0.2f);
            Fill(missions);

            m.playBottomRectTransform = Tab(t, "Play", m, "OpenPlayPanel");
            m.storeBottomRectTransform = Tab(t, "Store", m, "OpenBulletsPanel");
            m.missionBottomRectTransform = Tab(t, "Missions", m, "OpenMissionsPanel");
            m.selectedInt_Bottom = 120;
            m.nonSelectedInt_Bottom = 100;
            m.animTimer_Bottom = 0.2f;
            m.selectedColor = Color.white;
            m.nonSelectedColor = new Color(0.5f, 0.5f, 0.5f, 1f);

            m.playerGO = Obj("MenuCow", t);
            m.playerAnimator = m.playerGO.AddComponent<Animator>();
            m.leftHand = Hand(m.playerGO.transform, "LeftHand");
            m.rightHand = Hand(m.playerGO.transform, "RightHand");
            m.animatorOverride = new AnimatorOverrideController { name = "Menu cow" };
            m.farmIconsPanelGO = Ui("FarmIcons", t);
            FarmIcon(m.farmIconsPanelGO.transform);
            return Fill(m);
        }

        // GunsUI with UIManager on one object of the menu: its gun widgets and own cow preview on the play panel,
        // its "not enough" popups beside it; the optional change_ duplicate panel is left unassigned (its sliders are always written).
        static UIManager Guns(Transform parent, Transform panel, GameObject store)
        {
            GameObject go = Ui("GunsUI", parent);
            GunsUI g = go.AddComponent<GunsUI>();
            g.weapons = Assets.Weapons;
            g.equipButtonImg = OnClick(Button(panel, "equipButtonImg", "EQUIP"), g, "SelectGuns").GetComponent<Image>();
            g.popUp = Boot.Panel(go.transform, "popUp", "Not enough coins");
            GameObject cow = Obj("GunsCow", panel);
            g.playerAnimator = cow.AddComponent<Animator>();
            g.leftHand = Hand(cow.transform, "LeftHand");
            g.rightHand = Hand(cow.transform, "RightHand");
            Engine.Set(g, "_data", Assets.Store);
            Engine.Set(g, "_bulletsData", store);
            Fill(g, panel, f => !f.Name.StartsWith("change_") && !f.Name.StartsWith("_change") || f.FieldType == typeof(Slider));
            OnClick(Get<Button>(g, "upgradeButton"), g, "UpgradeWeaponButton");
            OnClick(g.desc_upgradeButton, g, "UpgradeWeaponButton");

            UIManager ui = go.AddComponent<UIManager>();
            ui.missionObj = Assets.MissionIcon;
            ui.missionKeyObj = Assets.KeyMissionIcon;
            ui.purchaseData = Assets.Store;
            ui.bulletsPanel = store;
            return Fill(ui, null, f => f.Name.StartsWith("rescue"));
        }

        // The farm icon: its touch mask lets taps through only on the picture's opaque left half.
        static void FarmIcon(Transform parent)
        {
            Texture2D picture = new Texture2D(8, 8) { name = "Farm icon" };
            for (int x = 0; x < 4; x++)
            {
                for (int y = 0; y < 8; y++)
                {
                    picture.SetPixel(x, y, Color.white);
                }
            }
            Image icon = New<Image>("FarmIcon", parent);
            icon.sprite = Sprite.Create(picture, new Rect(0, 0, 8, 8), new Vector2(0.5f, 0.5f));
            icon.gameObject.AddComponent<AlphaButtonClickMask>();
        }

        // A hand holding one model per gun, in weapon order; the first is shown.
        public static Transform Hand(Transform parent, string name)
        {
            Transform hand = Obj(name, parent).transform;
            for (int i = 0; i < Assets.Weapons.Length; i++)
            {
                Obj(Assets.Weapons[i].weaponInfo.weaponName, hand, i == 0);
            }
            return hand;
        }

        // A mission icon prefab as MissionController reads it: a button whose child 0 is the icon Image and
        // whose child 0.0.0 is the counter text.
        public static GameObject MissionIcon(string name)
        {
            GameObject icon = Engine.Asset(name);
            icon.AddComponent<RectTransform>();
            icon.AddComponent<Button>();
            Image img = New<Image>("Icon", icon.transform);
            Text(Ui("Badge", img.transform).transform, "Counter");
            return icon;
        }
    }
}
