/*
 * Tests the main menu scene and the tutorial's gun slot by sending text commands to the running
 * game through Host.Game.Execute and searching the text it returns, mostly "show" dumps of label
 * values. The constructor starts the game on a fresh prefs file and leaves the tutorial, so any
 * later Host.Game.Start with the same path comes up in the menu. Menu seeds coins, ammo and
 * optional game data, saves, and restarts so the header shows the new totals. Restarting again
 * with the prefs path checks what was persisted, and Dispose deletes the file.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;

// The main menu ("UI", opened after the tutorial) and the tutorial's gun slot.
public class MenuTests : IDisposable
{
    /// <summary>
    /// GetTempFileName creates an empty file; only its path is kept, because the constructor
    /// deletes it before the first start.
    /// </summary>
    readonly string prefs = Path.GetTempFileName();

    // The tutorial is ended once, so each restart with these prefs opens the menu.
    public MenuTests()
    {
        // With the file gone the game starts with no saved state, as on a first launch, and writes
        // its saves to this path.
        File.Delete(prefs);
        Host.Game.Start(prefs);
        Host.Game.Execute("DialogHandler.LoadUIScene");
    }

    public void Dispose()
    {
        // The game may have written saves to this path during the test, so it is removed here.
        File.Delete(prefs);
    }

    /// <summary>
    /// Both properties go through GameController.Instance on every read, so after a restart they
    /// reach the new instance's data rather than a stale one.
    /// </summary>
    static UserData User => GameController.Instance.userData;
    static Weapon[] Guns => GameController.Instance.weaponController.GetWeapons();

    // Gives the user coins and ammo, then launches again into the menu and lets the header count up.
    void Menu(int coins, int ammo, Action<GameData> progress = null)
    {
        // UpdateCoins adds to the total: the login test's 1500 plus 500 reads 2000. On a fresh
        // save, Menu(350, 10) therefore leaves 350 coins.
        User.UpdateCoins(coins);
        User.UpdateAmmo(ammo);
        // The callback edits game data, for example unlocking pens or completing a farm, before
        // the save, so the restart loads that progress.
        progress?.Invoke(GameController.Instance.gameData);
        GameController.Instance.gameData.Save();
        Host.Game.Start(prefs);
        Host.Game.Execute("wait 1.2");
    }

    /// <summary>
    /// Each command runs in order and the outputs are joined, so one assertion can search "refused"
    /// replies and "show" dumps from several steps at once.
    /// </summary>
    static string Do(params string[] lines) => string.Concat(lines.Select(Host.Game.Execute));

    /// <summary>
    /// First throws if no transform has the name; when several share it, the first one found is
    /// used.
    /// </summary>
    static GameObject Named(string name) => Engine.FindAll<Transform>().First(t => t.name == name).gameObject;

    [Fact]
    public void LoginUpdateCountsTheHeaderUpToTheSavedTotals()
    {
        Menu(0, 0);
        // German groups digits with a dot; the header counts on from what it shows.
        CultureInfo culture = CultureInfo.CurrentCulture;
        // The old culture is kept and restored in the finally block, so later tests format numbers
        // as before.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            User.UpdateCoins(1500);
            User.UpdateAmmo(30);
            // The header starts at the 0 seeded by Menu(0, 0), so 0.3 seconds into counting toward
            // 1500 it must not show the final value yet.
            string early = Do("LoginHandler.UpdateData", "wait 0.3", "show");
            Assert.DoesNotContain("coinsText: 1.500", early);
            // Another second, 1.3 seconds in all, lets the count finish.
            string screen = Do("wait 1", "show");
            Assert.Contains("playerNameText: Player", screen);
            Assert.Contains("coinsText: 1.500", screen);
            Assert.Contains("ammoText: 30", screen);
            User.UpdateCoins(500);
            // 1500 plus 500 gives 2000, counted on from the 1.500 already shown.
            Assert.Contains("coinsText: 2.000", Do("LoginHandler.UpdateData", "wait 1.2", "show"));
            Assert.Empty(Engine.Errors);
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
    }

    [Fact]
    public void GunBrowserWrapsBothWaysAndAnUpgradeTakesItsPriceAndIsSaved()
    {
        Menu(350, 10);
        // Browsing back from the first gun wraps around to the last one.
        Assert.Contains("gunsNameText: M249", Do("MainMenuHandler.IncreaseWeaponButton false", "show"));
        // From the M249, the first forward step wraps back to the first gun and the second lands
        // on the Uzi, which is Guns[1] below.
        string uzi = Do("MainMenuHandler.IncreaseWeaponButton true", "MainMenuHandler.IncreaseWeaponButton true", "wait 0.5", "show");
        foreach (string s in new[] { "gunsNameText: Uzi", "gunsLevelNumberText: Level 1", "gunsShotsAvailableText: 2", "gunsDamageSliderText: 45", "gunsReloadSpeedSliderText: 17%", "gunsUpgradeCostButtonText: 200" })
        {
            Assert.Contains(s, uzi);
        }
        // The Uzi's price of 200 is taken from 350, leaving 150.
        string upgraded = Do("MainMenuHandler.UpgradeWeaponButton", "wait 1.2", "show");
        Assert.Contains("gunsLevelNumberText: Level 2", upgraded);
        Assert.Contains("coinsHeaderText: 150", upgraded);
        Assert.Empty(Engine.Errors);
        // The restart reloads from prefs, so the stored level 1, shown as "Level 2", and the 150
        // coins must have been saved.
        Host.Game.Start(prefs);
        Assert.Equal(1, Guns[1].weaponInfo.weaponLevel);
        Assert.Equal(150, User.totalCoins);
    }

    // GunsUI's upgrade: too few coins take nothing and show the popup; with its price paid it refreshes the
    // header and counts the Upgrade mission of the farm's next set.
    [Fact]
    public void AGunsUIUpgradeNeedsItsPriceShowsOnTheHeaderAndCountsTheUpgradeMission()
    {
        // 150 coins is below the Uzi's upgrade price of 200. Unlocking the first pen is the
        // progress saved before the restart.
        Menu(150, 0, d => d.farmData[0].penData[0].locked = false);
        Assert.Contains("titleText: Not enough coins", Do("GunsUI.IncreaseWeaponButton true", "GunsUI.UpgradeWeaponButton", "show"));
        Assert.Equal(150, User.totalCoins);
        Assert.Equal(0, Guns[1].weaponInfo.weaponLevel);

        // 150 plus 200 gives 350, and after the 200 upgrade 150 remains, which the header shows
        // below.
        User.UpdateCoins(200);
        string screen = Do("GunsUI.UpgradeWeaponButton", "wait 1.2", "MainMenuHandler.OpenMissionsPanel", "MissionUI.MissionButtons 1", "show");
        Assert.Contains("coinsHeaderText: 150", screen);
        // A "!" counter marks a completed mission.
        Assert.Contains("Counter: !", screen);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TheLastTierTurnsTheUpgradeOffAndTakesNoMore()
    {
        // 5000 coins cover four upgrades; their prices sum to 3000, leaving the 2000 asserted
        // below.
        Menu(5000, 0);
        Do("MainMenuHandler.IncreaseWeaponButton true");
        // Four upgrades take the Uzi from level 0 to 4, the last tier.
        for (int i = 0; i < 4; i++)
        {
            Do("MainMenuHandler.UpgradeWeaponButton");
        }
        Assert.False(UIHandler.instance.mainMenuHandler.gunsUpgradeButton.interactable);
        Assert.Equal(2000, User.totalCoins);
        // A fifth press is refused, and the cost label reads Full instead of a price.
        string screen = Do("MainMenuHandler.UpgradeWeaponButton", "show");
        Assert.Contains("refused", screen);
        Assert.Contains("gunsUpgradeCostButtonText: Full", screen);
        Assert.Equal(2000, User.totalCoins);
        Assert.Equal(4, Guns[1].weaponInfo.weaponLevel);

        // Browsed back to, the last tier stays off; the menu opens again on the first gun, in hand.
        Assert.Contains("refused", Do("MainMenuHandler.IncreaseWeaponButton true", "MainMenuHandler.IncreaseWeaponButton false", "MainMenuHandler.UpgradeWeaponButton"));
        // Browsing away and back keeps the Uzi at level 4 and the upgrade refused.
        Assert.Equal(4, Guns[1].weaponInfo.weaponLevel);
        MainMenuHandler menu = UIHandler.instance.mainMenuHandler;
        // Loading a farm and returning to the menu scene resets the browser to the first gun.
        Do("UIHandler.Load_Scene Farm 1", "wait 1", "UIHandler.Load_Scene UI", "wait 1");
        Assert.Equal(("PeaShooter", "20"), (menu.gunsNameText.text, menu.gunsDamageSliderText.text));
        // The first gun sits in the left hand while the right hand's second child stays off.
        Assert.True(menu.leftHand.GetChild(0).gameObject.activeSelf && !menu.rightHand.GetChild(1).gameObject.activeSelf);
    }

    [Fact]
    public void TheChosenGunIsEquippedShownAndSaved()
    {
        Menu(0, 10);
        // Browsing forward once selects the Uzi, and ReplaceGun makes it the equipped gun, which
        // the equip button's label reports.
        Assert.Contains("equipButtonImg label: EQUIPPED", Do("GunsUI.IncreaseWeaponButton true", "GunsUI.ReplaceGun 0", "show"));
        Assert.Equal("Uzi", GameController.Instance.weaponController.GetEquippedWeapon().weaponInfo.weaponName);
        Assert.Empty(Engine.Errors);
        // After the restart the equipped flags come from prefs: the Uzi is on and the first gun is
        // off.
        Host.Game.Start(prefs);
        Assert.True(Guns[1].weaponInfo.equipped);
        Assert.False(Guns[0].weaponInfo.equipped);
    }

    [Fact]
    public void AGunTheAmmoCannotFeedIsNotEquipped()
    {
        Menu(0, 10);
        // Browsing back wraps to the M249; with 10 ammo it is refused, and the first gun stays
        // equipped.
        Assert.Contains("titleText: Not enough ammo", Do("GunsUI.IncreaseWeaponButton false", "GunsUI.SelectGuns", "show"));
        Assert.True(Guns[0].weaponInfo.equipped);
    }

    // The tutorial's gun slot (GunSwitch) equips through the pen-enter popup and shows the gun.
    [Fact]
    public void TheTutorialsGunSlotEquipsAndShowsTheGun()
    {
        // Starting with null prefs runs the tutorial from the beginning.
        Host.Game.Start(null);
        User.UpdateAmmo(40);
        // The tutorial's gun slot opens the pen-enter popup, where the Uzi is browsed to and
        // selected.
        Do("DialogHandler.Load_Scene_6", "GunSwitch.SwitchGun 0", "PenEnterPopupHandler.IncreaseWeaponButton true", "PenEnterPopupHandler.SelectGuns");
        GunSwitch slot = Engine.FindAll<GunSwitch>(true)[0];
        // The slot's icon uses sprite 1, matching the Uzi's index in Guns.
        Assert.Same(Host.Assets.GunSprites[1], slot.gunIcon.overrideSprite);
        Assert.Equal("8", slot.ammoUnitText.text);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AnAmmoPackTakesItsCoinsAndAddsItsAmmoAndTooFewCoinsShowThePopup()
    {
        // From 300 coins, pack 0 costs 50 and pack 1 costs 200, leaving 50, too few for pack 2.
        Menu(300, 0);
        string store = Do("MainMenuHandler.OpenBulletsPanel", "show");
        Assert.Contains("Label: 100 ammo for 50 coins", store);
        Assert.Contains("Label: 1,500 ammo for 500 coins", store);
        Assert.Contains("ammoHeaderText: 100", Do("GunsUI.BuyAmmoPack 0", "wait 1.2", "show"));
        // The store's own entries are pressed by name.
        Assert.Contains("ammoHeaderText: 600", Do("tap AmmoPack 1", "wait 1.2", "show"));
        Assert.Contains("popUp label: Not enough coins", Do("GunsUI.BuyAmmoPack 2", "show"));
        Assert.Empty(Engine.Errors);
        // The restart shows both purchases were saved: 300 − 50 − 200 = 50 coins and 100 + 500 =
        // 600 ammo.
        Host.Game.Start(prefs);
        Assert.Equal(50, User.totalCoins);
        Assert.Equal(600, User.totalAmmo);
    }

    [Fact]
    public void TabsSwitchPanelsAndTheMissionListShowsTheCurrentFarmsSet()
    {
        Menu(0, 0);
        MainMenuHandler m = UIHandler.instance.mainMenuHandler;
        Do("MainMenuHandler.OpenBulletsPanel");
        Assert.True(m.storePanel.activeSelf && !m.playPanel.activeSelf && !m.missionPanel.activeSelf);
        // Each panel records which popup is open: the store sets STORE, the missions panel
        // CHARACTERS, the play panel GUNS.
        Assert.Equal(GameController.PopUp.STORE, GameController.Instance.popUpOpened);
        // A region tab lists that farm's set.
        string list = Do("MainMenuHandler.OpenMissionsPanel", "MissionUI.Farm1Button", "show");
        Assert.Equal(GameController.PopUp.CHARACTERS, GameController.Instance.popUpOpened);
        // With no farm completed, only the Farm 1 tab can be pressed.
        Assert.Equal(new[] { true, false, false, false }, Tabs());
        // Removing carriage returns lets the multi-line substring match dumps with either line
        // ending. 2, 1, 1 are farm 1's first set.
        Assert.Contains("Counter: 2\nCounter: 1\nCounter: 1", list.Replace("\r", ""));
        Do("MainMenuHandler.OpenPlayPanel");
        Assert.True(m.playPanel.activeSelf && !m.missionPanel.activeSelf);
        Assert.Equal(GameController.PopUp.GUNS, GameController.Instance.popUpOpened);
        Assert.Empty(Engine.Errors);

        // Farm 1 completed: on farm 2 two tabs open; farm 1's lists its last set (Kill 5, golden chest, power, key).
        Menu(0, 0, d => { foreach (PenData pen in d.farmData[0].penData) pen.locked = false; d.farmData[0].completed = true; });
        // MissionButtons 2 selects the second farm's tab, whose set reads 4, 1, 1.
        list = Do("MainMenuHandler.OpenMissionsPanel", "MissionUI.MissionButtons 2", "show");
        Assert.Contains("Counter: 4\nCounter: 1\nCounter: 1", list.Replace("\r", ""));
        Assert.Equal(new[] { true, true, false, false }, Tabs());
        Assert.Contains("Counter: 5\nCounter: 1\nCounter: 1\nCounter: 1", Do("MissionUI.MissionButtons 1", "show").Replace("\r", ""));
    }

    /// <summary>
    /// Reads the Farm 1 to Farm 4 buttons by name, in that order; Named throws if one is missing.
    /// </summary>
    static bool[] Tabs() => new[] { 1, 2, 3, 4 }.Select(f => Named("Farm " + f).GetComponent<Button>().interactable).ToArray();

    [Fact]
    public void PenUIManagerTabsAndScreensSwitch()
    {
        Menu(420, 0);
        // A tab's label color comes from the first TextMeshProUGUI under the object with that
        // name.
        Color label(string tab) => Named(tab).GetComponentInChildren<TextMeshProUGUI>().color;
        Do("PenUIManager.OpenBulletsTab", "PenUIManager.OpenStoreTab");
        Assert.Equal(Color.white, label("Bullets"));
        Assert.NotEqual(Color.white, label("Coins"));
        // The completed-pen screen and the change-gun-bullets screen are shown together. After the
        // count-up, the defeat coins text reads the 420 coins given.
        string screen = Do("PenUIManager.OpenPenCompleteScreen", "PenUIManager.OpenChangeGunBulletsScreen", "PenUIManager.UpdatePenDefeatCoinsUI", "wait 1.2", "show");
        Assert.Contains("CompletedPenScreen label", screen);
        Assert.DoesNotContain("IncompletedPenScreen label", screen);
        Assert.Contains("changeGunBulletsScreen label", screen);
        Assert.Contains("penOverCoinsText: +420", screen);
        // Opening the incomplete screen and the plain change-gun screen hides the bullets variant.
        screen = Do("PenUIManager.OpenPenInCompleteScreen", "PenUIManager.OpenChangeGunScreen", "show");
        Assert.Contains("IncompletedPenScreen label", screen);
        Assert.DoesNotContain("changeGunBulletsScreen label", screen);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void PlayShowsTheLoaderHidesTheModelsAndLoadsTheCurrentFarm()
    {
        // With the first farm completed, Play should load Farm 2.
        Menu(0, 0, d => d.farmData[0].completed = true);
        MainMenuHandler m = UIHandler.instance.mainMenuHandler;
        // Called directly rather than as a command, so the loader and hidden models can be checked
        // before any time passes.
        m.OnPlayClicked();
        Assert.True(UIHandler.instance.loader.activeSelf);
        Assert.False(m.playerGO.activeSelf || m.farmIconsPanelGO.activeSelf);
        Assert.Contains("scene: Farm 2", Do("wait 1", "show"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void OpenFarmSavesTheIndexAndLoadsThatFarm()
    {
        Menu(0, 0);
        Do("SceneSelect.OpenFarm 3");
        // The index is stored as given: 3 saves 3 and loads the scene named Farm 3.
        Assert.Equal(3, PlayerPrefs.GetInt("FarmIndex"));
        Assert.Contains("scene: Farm 3", Do("wait 1", "show"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TheTouchMaskPassesOnlyOpaquePixelsAndReportsAnUnreadableTexture()
    {
        Menu(0, 0);
        // The point is checked against the mask's own image, and the trailing null is passed as
        // the camera. The first point passes and the second does not.
        Assert.Contains("returned True", Do("AlphaButtonClickMask.IsRaycastLocationValid -25,0 null"));
        Assert.Contains("returned False", Do("AlphaButtonClickMask.IsRaycastLocationValid 25,10 null"));
        Assert.Empty(Engine.Errors);

        Texture2D locked = new Texture2D(4, 4) { name = "Locked" };
        // The second argument of Apply makes the texture no longer readable, so the mask cannot
        // sample its pixels.
        locked.Apply(false, true);
        GameObject icon = new GameObject("Locked icon");
        icon.AddComponent<Image>().sprite = Sprite.Create(locked, new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
        icon.AddComponent<AlphaButtonClickMask>();
        StringWriter log = new StringWriter();
        TextWriter stderr = Console.Error;
        // The mask's messages go to Console.Error, so it is captured here and restored in the
        // finally block so later output is not lost.
        Console.SetError(log);
        try
        {
            // A short wait lets the new component run and log.
            Do("wait 0.1");
        }
        finally
        {
            Console.SetError(stderr);
        }
        Assert.Contains("'Locked' is not readable", log.ToString());
        Assert.Contains("This script need an Image", log.ToString());
    }
}
