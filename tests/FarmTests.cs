/*
 * Drives the game through typed lines on Host.Game and checks farm play: pens and missions
 * restored from saved data, the move, shoot and camera sticks, enemies, breakables and pickups,
 * the gun switch, the power move, pause and pooled effects. Farm restarts the host, opens the
 * menu, writes pen and farm-completion data into the saved GameData and only then loads a farm, so
 * each test begins from fresh state. An optional callback runs after that save and before the load
 * to seed more saved data. Do, Shoot and Walk turn actions into sequences of typed lines separated
 * by waits, while Counters and Live read results back from the shown screen and from the engine's
 * transforms.
 */
using System;
using System.Linq;
using ParagonAI;
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;
using UnityStandIn;
using Xunit;

// Farm play, the camera stick, pooled effects and timers.
public class FarmTests
{
    /// <summary>
    /// Reads the player from whichever GameManager instance is current at each use, so it still
    /// finds the cow after a scene is reloaded.
    /// </summary>
    static PlayerController Cow { get { return GameManager.Instance._Player; } }

    // Farm n after the tutorial, the first `rescued` pens of farm 1 saved as rescued (so set `rescued` is shown).
    static void Farm(int rescued = 0, int n = 1, Action before = null)
    {
        Host.Game.Start(null);
        // Leaves the tutorial for the menu before the saved data is changed, as the boot test does
        // after a first launch.
        Do("DialogHandler.LoadUIScene");
        GameData data = GameController.Instance.gameData;
        for (int i = 0; i < rescued; i++)
        {
            // Each rescued pen is replaced by unlocked, three-star PenData carrying its own index.
            // For example, Farm(2) rewrites pens 0 and 1, which the start test then expects as
            // "Rescued pen(Clone)" with three friends each.
            data.farmData[0].penData[i] = new PenData { locked = false, stars = 3, index = i };
        }
        // Farm 1 counts as completed only when a later farm is asked for, as Farm(5, 2) does.
        data.farmData[0].completed = n > 1;
        // The save comes before the callback and the load, so the farm reads these values and the
        // callback can add more saved data on top, such as missions.
        data.Save();
        before?.Invoke();
        // The one-second wait lets the loaded farm set itself up before the caller reads anything.
        Do("UIHandler.Load_Scene Farm " + n, "wait 1");
    }

    static string Do(params string[] lines)
    {
        // Runs each line in order and joins the replies, so a "show" anywhere in the list returns
        // its screen text inside the result.
        return string.Concat(lines.Select(Host.Game.Execute));
    }

    static string[] Counters()
    {
        // Keeps each shown line that starts with "Counter: " and drops those nine characters,
        // giving the mission counters in screen order. For example, "Counter: 300" gives "300"; a
        // finished mission reads "!".
        return Do("show").Split('\n').Where(l => l.StartsWith("Counter: ")).Select(l => l.Substring(9).Trim()).ToArray();
    }

    static void Shoot(string at = "0,0", float after = 2.4f)
    {
        // Presses the shoot stick at the origin, drags to `at`, holds for 0.2 s and releases
        // there. It then waits `after` seconds (2.4 by default) so the shot and its results can
        // play out.
        Do("ShootStick.OnPointerDown 0,0", "ShootStick.OnDrag " + at, "wait 0.2", "ShootStick.OnPointerUp " + at, "wait " + after);
    }

    static void Walk(string to, float seconds)
    {
        // Holds the move stick dragged to `to` for `seconds`, releases it and waits another half
        // second.
        Do("MoveStick.OnPointerDown 0,0", "MoveStick.OnDrag " + to, "wait " + seconds, "MoveStick.OnPointerUp " + to, "wait 0.5");
    }

    static int Live(string name)
    {
        // Counts the transforms the engine finds whose names start with `name`. The power test
        // compares this with FindAll<Transform>(true), which also counts inactive pooled copies.
        return Engine.FindAll<Transform>().Count(t => t.name.StartsWith(name));
    }

    [Fact]
    public void FarmStartShowsTheNextPensMissionsAndRestoresRescuedPensWithFriends()
    {
        Farm(2);
        FarmManager farm = (FarmManager)GameManager.Instance;
        Assert.Equal(new[] { "4", "300", "1" }, Counters());
        for (int i = 0; i < 5; i++)
        {
            Transform pen = farm.penParent.GetChild(i);
            Assert.Equal(i < 2 ? "Rescued pen(Clone)" : "Pen " + i, pen.name);
            Assert.Equal(i < 2 ? 3 : 0, pen.GetComponentsInChildren<Transform>().Count(t => t.name == "Friend " + i + "(Clone)"));
        }
        // Only pens 2, 3 and 4 remain locked, and the entry barrier stays up while farm 1 is
        // unfinished.
        Assert.Equal(new[] { 2, 3, 4 }, farm.lockedPenIndices);
        Assert.True(farm.farmEntryStop.activeSelf);
        Assert.False(farm.keys[0].activeSelf);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void FiveRescuedPensCompleteTheFarmAndTakeTheBarrierAway()
    {
        Farm(5);
        FarmManager farm = (FarmManager)GameManager.Instance;
        // With all five pens rescued, a two-second wait brings up the Farm Completed popup. The
        // barrier is then gone, the key indicator targets the barrier's transform, and no mission
        // counters remain.
        Do("wait 2");
        Assert.Contains("popUpTitleText: Farm Completed", Do("show"));
        Assert.False(farm.farmEntryStop.activeSelf);
        Assert.Same(farm.farmEntryStop.transform, farm.keyTargetedObject);
        Assert.Empty(Counters());
    }

    // With the key taken the keys stay away and the indicator points at the first locked pen.
    [Fact]
    public void KeysShowAtTheStartOnlyWhileAllMissionsAreDoneAndTheKeyIsNotTaken()
    {
        // After Farm's save and before the load, marks missions 0 and 1 of set 0 complete in the
        // saved mission data.
        Farm(0, 1, () =>
        {
            MissionContainer saved = JsonUtility.FromJson<MissionContainer>(PlayerPrefs.GetString("mission_data"));
            saved.missionSet[0].missions[0].missionData.completed = saved.missionSet[0].missions[1].missionData.completed = true;
            saved.SaveMissions();
        });
        Assert.True(GameManager.Instance.keys[0].activeSelf);
        Assert.Contains("popUpTitleText: Collect Key", Do("show"));
        GameController.Instance.userData.keyCollected = true;
        // Taking the key and reloading the same farm checks the other side of the start rule.
        Do("UIHandler.Load_Scene Farm 1", "wait 1");
        Assert.False(GameManager.Instance.keys[0].activeSelf);
        Assert.Equal("Pen 0", GameManager.Instance.keyTargetedObject.name);
        // A cow with no indicator assigned still plays.
        Cow.targetIndicator = null;
        // Half a second of play with the indicator set to null must log no error.
        Do("wait 0.5");
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Farm2sFirstEntryShowsTheEnterPopupAndClosingItBuildsTheMissions()
    {
        Farm(5, 2);
        Assert.Contains("FarmEnter label: Welcome to the water world!", Do("show"));
        Assert.Empty(Counters());
        // Closing the enter popup builds farm 2's missions, which then appear as three counters.
        Do("GameScreenHandler.ClickMe_CloseFarmEnter");
        Assert.Equal(new[] { "4", "1", "1" }, Counters());
        // The set completes in play (the crate on the water shot from the shore, four kills); the key appears.
        Shoot("61,-79");
        // Reports four Wolf kills directly through GameManager.EnemyKilled with a null first
        // argument.
        Do(Enumerable.Repeat("GameManager.EnemyKilled null Wolf", 4).ToArray());
        Assert.Equal(new[] { "!", "!", "1" }, Counters());
        Assert.True(GameManager.Instance.keys[0].activeSelf);
        Do("UIHandler.Load_Scene Farm 2", "wait 1");
        // After a reload, the enter popup no longer shows and the three counters are back at once.
        Assert.DoesNotContain("FarmEnter", Do("show"));
        Assert.Equal(3, Counters().Length);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TheMoveStickWalksTheCowThatWayAndCountsTravel()
    {
        Farm(2);
        Walk("100,0", 1);
        Vector3 at = Cow.transform.position;
        // One second at full right moves x to between 4 and 6, keeps z near 0 and gives a heading
        // of 90 degrees.
        Assert.InRange(at.x, 4f, 6f);
        Assert.InRange(at.z, -0.1f, 0.1f);
        Assert.Equal(90f, Cow.transform.eulerAngles.y, 1);
        // Counter 1 starts at 300 with two pens rescued and falls by about 50 during that walk.
        int left = int.Parse(Counters()[1]);
        Assert.InRange(left, 240, 260);
        Do("wait 1");
        // After the release, the cow stays within 0.01 of where it stopped and the counter keeps
        // its value, so travel is counted only while moving.
        Assert.True(Vector3.Distance(at, Cow.transform.position) < 0.01f);
        Assert.Equal(left, int.Parse(Counters()[1]));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ATapShootsTheClosestEnemyDeadWhichCountsDropsCoinsAndTheNextComes()
    {
        Farm();
        Walk("-100,0", 0.5f);
        // Walking left and then waiting seven seconds brings the Bobcat in; a Shoot with a
        // one-second tail kills it.
        Do("wait 7");
        BaseScript bobcat = BaseScript.enemies.Single(e => e.type == BaseScript.EnemyType.Bobcat);
        Shoot("0,0", 1f);
        // Unity's overloaded == makes a destroyed object compare equal to null, so this checks
        // that the Bobcat was destroyed.
        Assert.True(bobcat == null);
        Assert.Equal("1", Counters()[0]);
        Assert.Equal(3, Engine.FindAll<CollectibleMagnet>().Count(m => !m.isAmmo));
        // Right after the kill, one enemy and one death effect remain; a second later the next
        // enemy raises the count to two.
        Assert.Equal((1, 1), (BaseScript.enemies.Count, Live("Enemy death")));
        Do("wait 1");
        Assert.Equal(2, BaseScript.enemies.Count);
        // The wolf comes from its diagonal to stand beside the cow, and shots kill it there too.
        BaseScript wolf = BaseScript.enemies[0];
        Do("wait 9");
        // After nine seconds the wolf stands 1 to 1.6 units from the cow, and two default shots
        // kill it.
        Assert.InRange(Vector3.Distance(wolf.transform.position, Cow.transform.position), 1f, 1.6f);
        Shoot();
        Shoot();
        Assert.True(wolf == null);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void BreakablesBreakAndDropPickupsThatRaiseAndSaveTheTotalsAndCountMissions()
    {
        Farm(3);
        // Enemies are held so that only the breakables take the shots.
        GameManager.Instance._AIController.HoldEnemies(true);
        Assert.Equal(new[] { "3", "1", "20", "1" }, Counters());
        DamageStages house = Engine.FindAll<DamageStages>()[0];
        Shoot("100,0");
        Shoot("100,0");
        // Each shot to the right moves the house one stage on, from its first active model to its
        // second and then its third.
        Assert.Equal(new[] { false, true, false }, house.houses.Select(h => h.activeSelf));
        Shoot("100,0");
        Assert.Equal(new[] { false, false, true }, house.houses.Select(h => h.activeSelf));
        Shoot("-100,0", 1f);
        // The left shot swaps the Chest for a Broken Chest, which is gone 1.5 s later; the pickups
        // on the ground then sum to 70 in value.
        Assert.Equal((0, 1), (Engine.FindAll<Destructible>().Count(d => d.name == "Chest"), Live("Broken Chest")));
        Do("wait 1.5");
        Assert.Equal(0, Live("Broken Chest"));
        Assert.Equal(70, Engine.FindAll<CollectibleMagnet>().Sum(m => m.collectibleValue));

        Shoot("0,100");
        Assert.Empty(Engine.FindAll<Destructible>());
        Assert.Equal("2", Counters()[0]);
        // The upward shot breaks the last destructible and counter 0 reaches 2, leaving twelve
        // pickups. Walking up for 1.2 s collects six of them, which brings coins and ammo to 10
        // each, saved at once under user_data.
        Assert.Equal(12, Engine.FindAll<CollectibleMagnet>().Count);
        Walk("0,100", 1.2f);
        Assert.Equal(6, Engine.FindAll<CollectibleMagnet>().Count);
        Assert.Equal((10, 10), (GameController.Instance.userData.totalCoins, GameController.Instance.userData.totalAmmo));
        Assert.Contains("\"totalCoins\":10,\"totalAmmo\":10", PlayerPrefs.GetString("user_data"));
        Do("wait 1");
        // The game screen texts and counter 2 catch up one second later.
        Assert.Contains("gameCoinText: 10\ngameAmmoText: 10", Do("show"));
        Assert.Equal("10", Counters()[2]);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TheGunSwitchPausesEquipsResumesAndReloadsSpendAmmoUntilTheDefaultGun()
    {
        // Seeds 12 ammo and 40 coins before the farm loads; the HUD tuple below confirms both.
        Farm(0, 1, () => { GameController.Instance.userData.UpdateAmmo(12); GameController.Instance.userData.UpdateCoins(40); });
        Do("HUDController.SwitchWeapon 0");
        // Opening the gun switch sets the time scale to 0; closing it restores 1 and the joystick
        // canvas.
        Assert.Equal(0, Time.timeScale);
        Assert.Contains("popUpTitleText: Change Gun", Do("show"));
        // Steps the gun choice forward once, selects it and closes, which equips the Uzi and saves
        // index 1 in weapon_data.
        Do("PenEnterPopupHandler.IncreaseWeaponButton true", "PenEnterPopupHandler.SelectGuns", "PenEnterPopupHandler.ClickMe_Close");
        HUDController hud = GameManager.Instance._HUDController;
        Assert.Equal(1, Time.timeScale);
        Assert.True(UIHandler.instance.joystickCanvas.activeSelf);
        Assert.Equal("Uzi", GameController.Instance.weaponController.GetEquippedWeapon().weaponInfo.weaponName);
        Assert.Contains("\"EquippedWeaponIndex\":1", PlayerPrefs.GetString("weapon_data"));
        Assert.Equal(("40", "12", "2", "Gun 1"), (hud.coinsText.text, hud.ammoText.text, hud.bulletsText.text, hud.gunIcon.overrideSprite.name));
        Shoot();
        // Each Shoot spends 5 ammo (12 to 7 to 2) and one of the two shown bullets. Once the
        // bullets run out, the HUD falls back to "infinite" and Gun 0.
        Assert.Equal(7, GameController.Instance.userData.totalAmmo);
        Assert.Equal("1", hud.bulletsText.text);
        Shoot();
        Assert.Equal(2, GameController.Instance.userData.totalAmmo);
        Assert.Equal(("infinite", "Gun 0"), (hud.bulletsText.text, hud.gunIcon.overrideSprite.name));
        Assert.Equal(1, GameController.Instance.weaponController.GetEquippedWeapon().weaponDetails.gunNumber);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void PowerShakesTheCameraHurtsEnemiesNearWithPooledEffectsAndCountsUse()
    {
        Farm(3);
        Do("wait 16");
        Do("PlayerController.PowerAnimation");
        Assert.False(GameManager.Instance.powerButton.interactable);
        Do("wait 0.6");
        // After the power move, the button is disabled at once; 0.6 s later the camera has shaken
        // once, one Earthquake is live, no enemies remain and two death effects play.
        Assert.Equal(1, GameObject.FindGameObjectWithTag("MainCamera").GetComponent<EZCameraShake.CameraShaker>().shakeCount);
        Assert.Equal(1, Live("Earthquake"));
        Assert.Empty(BaseScript.enemies);
        Assert.Equal(2, Live("Enemy death"));
        Do("wait 1");
        Assert.Equal(0, Live("Enemy death"));
        // The death effects are pooled: a second later none are active, yet counting inactive ones
        // finds five.
        Assert.Equal(5, Engine.FindAll<Transform>(true).Count(t => t.name.StartsWith("Enemy death")));
        Do("wait 1");
        Assert.Equal(0, Live("Earthquake"));
        // Using the power finishes the mission shown at counter 1.
        Assert.Equal("!", Counters()[1]);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void PauseStopsTheGameResumeRunsOnAndExitLoadsTheMenu()
    {
        Farm();
        Do("UIHandler.Open_Pause_Screen Paused");
        Vector3 enemy = BaseScript.enemies[0].transform.position;
        Assert.Contains("Pause label: Paused", Do("wait 1", "show"));
        // While paused, an enemy's position stays the same over a second; Resume moves it again
        // and brings back the joystick canvas.
        Assert.Equal(enemy, BaseScript.enemies[0].transform.position);
        Do("PausePopupHandler.ClickMe_Resume", "wait 1");
        Assert.NotEqual(enemy, BaseScript.enemies[0].transform.position);
        Assert.True(UIHandler.instance.joystickCanvas.activeSelf);
        // Exit from the pause screen loads the menu with the time scale back at 1.
        Do("UIHandler.Open_Pause_Screen Paused", "PausePopupHandler.ClickMe_Exit", "wait 1");
        Assert.Contains("scene: UI", Do("show"));
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void TheCameraStickTurnsTheCowAndAimWithClampedAxes()
    {
        Farm();
        Assert.Equal("EventSystem", Engine.FindAll<UnityEngine.EventSystems.StandaloneInputModule>().Single().name);
        Transform knob = Engine.FindAll<JoystickCam>()[0].transform.GetChild(0);
        Do("JoystickCam.OnPointerDown 500,200", "JoystickCam.OnDrag 800,200", "wait 1");
        // A 300 px drag right from 500,200 moves the knob only 100 px, to 600,200, sets
        // HorizontalCam to 1 and turns both the cow and its aim to 270 degrees.
        Assert.Equal(new Vector3(600, 200, 0), knob.position);
        Assert.Equal((1f, 0f), (CrossPlatformInputManager.GetAxis("HorizontalCam"), CrossPlatformInputManager.GetAxis("VerticalCam")));
        Assert.Equal(270f, Cow.transform.eulerAngles.y, 1);
        Assert.Equal(270f, Cow.aimTransform.eulerAngles.y, 1);
        Do("JoystickCam.OnDrag 500,120", "wait 1");
        // Dragging 80 px down gives VerticalCam -0.8, so 100 px is a full axis (80 / 100 = 0.8);
        // the cow then faces +z.
        Assert.Equal(-0.8f, CrossPlatformInputManager.GetAxis("VerticalCam"), 3);
        Assert.True(Cow.transform.forward.z > 0.999f);
        Do("JoystickCam.OnDrag 600,300", "wait 1");
        // A drag 100 px right and 100 px up from the press point turns the cow to 225 degrees.
        Assert.Equal(225f, Cow.transform.eulerAngles.y, 1);
        Do("JoystickCam.OnPointerUp 600,300", "wait 1");
        // Release fades the knob to alpha 0.5 and returns both axes to 0.
        Assert.Equal(0.5f, knob.GetComponent<UnityEngine.UI.Image>().color.a);
        Assert.Equal((0f, 0f), (CrossPlatformInputManager.GetAxis("HorizontalCam"), CrossPlatformInputManager.GetAxis("VerticalCam")));
        Assert.Empty(Engine.Errors);
    }
}
