/*
 * Builds the objects of the first scene from what Assets.Make has already produced. These are the
 * GameLoader with its inspector values, the UIHandler tree (menu, HUD, popups, joysticks), and the
 * audio, ads, purchase and loading-screen objects. Each builder first sets the fields the game
 * indexes or wires to buttons, then calls Fill so every field still empty gets a blank child. Fill
 * skips fields that are already set, so the explicit assignments must come first. Fill calls with
 * a filter place chosen fields under a sub-panel, and a final unfiltered Fill puts the rest under
 * the handler's own object.
 */
using UnityEngine;
using UnityEngine.UI;
using static Host.Build;

namespace Host
{
    // Build index 0: GameLoader with its inspector values, and the objects that live on through every scene
    // (UI root with menu, HUD, popups and joysticks; sound, ads, store, loading screen).
    public static class Boot
    {
        public static void Build()
        {
            GameLoader loader = Obj("GameLoader").AddComponent<GameLoader>();
            // Farms come first, then pens. Four farms and 20 pens give 24 entries: farm f sits at
            // index f and pen p at index 4 + p.
            GameStats[] stats = new GameStats[Assets.Farms.Length + Assets.Pens.Length];
            Assets.Farms.CopyTo(stats, 0);
            Assets.Pens.CopyTo(stats, Assets.Farms.Length);
            loader.weapons = Assets.Weapons;
            loader.stats = stats;
            loader.missionIcons = Assets.MissionIcons;
            loader.actionIcons = Assets.ActionIcons;
            // normalMask covers every layer except "Icon". The pen-entry mask of -1 has all bits
            // set, so it covers every layer.
            loader.normalMask = ~LayerMask.GetMask("Icon");
            loader.penEnterMask = -1;
            loader.purchaseInfo = Assets.Store;
            loader.missionFile = Assets.MissionFiles;

            GameObject root = Ui("UIHandler");
            UIHandler ui = root.AddComponent<UIHandler>();
            // The camera, canvas, loader and joystick canvas are children of the UIHandler root.
            // The loader and the joystick canvas start hidden.
            ui.camera = New<Camera>("UICamera", root.transform);
            ui.canvasObject = Ui("Canvas", root.transform);
            New<Image>("Fade", ui.canvasObject.transform);
            ui.loader = Ui("Loader", root.transform, false);
            World.Label(ui.loader, "Loading...");
            ui.joystickCanvas = Ui("JoystickCanvas", root.transform, false);
            New<MoveStick>("MoveStick", ui.joystickCanvas.transform);
            New<ShootStick>("ShootStick", ui.joystickCanvas.transform);
            // Menu.Build must run before the popup handler is set up, because the popup's 3D
            // object list reads the menu's player and farm-icons objects.
            ui.mainMenuHandler = Menu.Build(root.transform);
            ui.gameScreenHandler = Screens(root.transform);
            ui.popupHandler = Obj("Popup", root.transform, false).AddComponent<PopupHandler>();
            ui.popupHandler._3dObjects = new[] { ui.mainMenuHandler.playerGO, ui.mainMenuHandler.farmIconsPanelGO };
            // Only the popup handler's fields that are still empty get blanks here.
            Fill(ui.popupHandler);

            New<AudioManager>("AudioManager");
            New<AdsManager>("AdsManager");
            New<InAppManager>("InAppManager");
            // The loading cow keeps its hidden, labelled loading screen as its own child.
            LoadingCow cow = Obj("LoadingCow").AddComponent<LoadingCow>();
            cow.loadingScreen = Ui("LoadingScreen", cow.transform, false);
            World.Label(cow.loadingScreen, "Loading...");
        }

        // The HUD and its popups; every popup starts hidden, each handler on its own panel.
        static GameScreenHandler Screens(Transform parent)
        {
            GameScreenHandler s = Ui("GameScreen", parent, false).AddComponent<GameScreenHandler>();
            s.hudPanelGO = Ui("HUD", s.transform);
            // HUD fields are those whose names start with "game" or contain "HealthSlider", and
            // they go under the HUD panel. Every other empty field waits for the closing Fill,
            // which places it under the GameScreen object.
            Fill(s, s.hudPanelGO.transform, f => f.Name.StartsWith("game") || f.Name.Contains("HealthSlider"));
            s.inGamePopups = Ui("Popups", s.transform, false);
            Transform popups = s.inGamePopups.transform;
            s.popUpTitleText = Text(popups, "popUpTitleText");

            s.farmGameOverPanel = Panel(popups, "FarmGameOver", "The cow is down!");
            s.farmGameOverPopupHandler = s.farmGameOverPanel.AddComponent<FarmGameOverPopupHandler>();
            // The five friend slots match the five friends per farm, and the four farm icons match
            // the four farms.
            s.farmGameOverPopupHandler.friendsImage = Many<Image>(s.farmGameOverPanel.transform, "Friend", 5);
            s.farmGameOverPopupHandler.farmIcons = Objs(s.farmGameOverPanel.transform, "FarmIcon", 4);
            Fill(s.farmGameOverPopupHandler);
            s.farmCompletePanel = Panel(popups, "FarmComplete", "Farm complete!");
            s.friendsRescuedPanel = Panel(popups, "FriendsRescued", "Friend rescued!");
            s.friendRescuedPopupHandler = s.friendsRescuedPanel.AddComponent<FriendRescuedPopupHandler>();
            s.friendRescuedPopupHandler.friendsImage = Many<Image>(s.friendsRescuedPanel.transform, "Friend", 5);
            Fill(s.friendRescuedPopupHandler);
            s.keySpawnedPanel = Panel(popups, "KeySpawned", "The key has appeared: collect it!");
            s.keySpawnedPanel.AddComponent<KeySpawnedPopupHandler>();
            s.farmUnlockedPanel = Panel(popups, "FarmUnlocked", "Every pen of this farm is rescued: the next farm is open.");
            s.penEnterPop = Ui("PenEnter", popups, false);
            s.penEnterPopupHandler = PenEnter(s.penEnterPop);
            s.penOverPop = Panel(popups, "PenOver", "The cow is down!");
            s.penOverPopupHandler = Fill(s.penOverPop.AddComponent<PenOverPopupHandler>());
            s.rewardedPopup = Panel(popups, "Rewarded", "Mission reward");
            s.rewardScreenHandler = Fill(s.rewardedPopup.AddComponent<RewardScreenHandler>());
            // OnClick reaches the button's object, so this call follows the Fill that gives the
            // reward handler's empty fields their blank objects.
            OnClick(s.rewardScreenHandler.bonusButton, s.rewardScreenHandler, "ClickME_Reward");
            s.farmEnterGO = Panel(popups, "FarmEnter", "Welcome to the water world!");
            s.pauseGO = Panel(popups, "Pause", "Paused");
            s.pauseGO.AddComponent<PausePopupHandler>();
            // The last Fill completes the screen handler and leaves alone everything set above.
            return Fill(s);
        }

        /// <summary>
        /// Makes a hidden object with one label; it is used for every popup that only shows text.
        /// </summary>
        public static GameObject Panel(Transform parent, string name, string text)
        {
            GameObject panel = Ui(name, parent, false);
            World.Label(panel, text);
            return panel;
        }

        // The pen-entry popup (also the gun switch): tabs three levels under the bottom bar, the pen panel with
        // its preview slots and key price, the gun panel with the gun browser, the ammo store panel.
        static PenEnterPopupHandler PenEnter(GameObject go)
        {
            PenEnterPopupHandler p = go.AddComponent<PenEnterPopupHandler>();
            Transform tabs = Ui("Tabs", Ui("Row", Ui("Bottom", go.transform).transform).transform).transform;
            p.penButtonGO = Ui("PenButton", tabs);
            // The pen tab sits under PenButton, while the gun and ammo tabs sit directly under
            // Tabs.
            p.penPanelTransform = Tab(p.penButtonGO.transform, "Pen");
            p.gunPanelTransform = Tab(tabs, "Guns");
            p.buyBulletsTransform = Tab(tabs, "Ammo");
            p.playPanelScreen = Ui("PenPanel", go.transform);
            p.allMissionsCompleteScreen = Panel(p.playPanelScreen.transform, "MissionsComplete", "All missions done: the key opens the pen.");
            p.missionsPendingScreen = Panel(p.playPanelScreen.transform, "MissionsPending", "Finish the missions or buy the key.");
            // Tab was called without a target, so the three tabs are wired here, each to the
            // method that opens its panel.
            OnClick(p.penPanelTransform.GetComponent<Button>(), p, "OpenPenPanel");
            OnClick(p.gunPanelTransform.GetComponent<Button>(), p, "OpenGunChangePanel");
            OnClick(p.buyBulletsTransform.GetComponent<Button>(), p, "OpenBuyBulletsPanel");
            p.playButton = OnClick(Button(p.playPanelScreen.transform, "Play"), p, "ClickMe_Play_Button");
            // Transform fields and keyPriceText that are still unset go under PenPanel. The three
            // tab transforms are already set, so this Fill leaves them alone.
            Fill(p, p.playPanelScreen.transform, f => f.FieldType == typeof(Transform) || f.Name == "keyPriceText");
            p.changeGunPanelScreen = Ui("GunPanel", go.transform, false);
            p.equipButtonImg = OnClick(Button(p.changeGunPanelScreen.transform, "Equip"), p, "SelectGuns").GetComponent<Image>();
            p.leftHand = Menu.Hand(p.changeGunPanelScreen.transform, "LeftHand");
            p.rightHand = Menu.Hand(p.changeGunPanelScreen.transform, "RightHand");
            // Fields starting with "guns", plus playerAnimator, go under the gun panel next to the
            // two hands.
            Fill(p, p.changeGunPanelScreen.transform, f => f.Name.StartsWith("guns") || f.Name == "playerAnimator");
            p.buyBulletPanelScreen = Ui("AmmoPanel", go.transform, false);
            p.ammoParent = Ui("AmmoStore", p.buyBulletPanelScreen.transform).transform;
            // Whatever is still empty lands directly under the popup's own object.
            Fill(p);
            return p;
        }
    }
}
