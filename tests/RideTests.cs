/*
 * Tests riding stones and boats, the tutorial's steps, and loading a pen from bundles, by sending
 * stick and button commands to the running game. The checks are the player's transform, the
 * controller's current Action, and whether the HUD action button shows. Open leaves the tutorial
 * and loads a scene, returning the player. Walk presses the move stick at 100,100, drags it to a
 * point for a set time, releases it, and lets the player settle.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;

// Stones, boats, the tutorial, pen download.
public class RideTests
{
    /// <summary>
    /// Runs the commands in order and joins their outputs.
    /// </summary>
    static string Run(params string[] lines) => string.Concat(System.Array.ConvertAll(lines, Host.Game.Execute));

    // Past the tutorial, straight into a scene.
    static PlayerController Open(string scene)
    {
        Host.Game.Start(null);
        Run("DialogHandler.LoadUIScene", "wait 1", "UIHandler.Load_Scene " + scene, "wait 1");
        return GameManager.Instance._Player;
    }

    static void Walk(string to, float seconds)
    {
        Run("MoveStick.OnPointerDown 100,100", "MoveStick.OnDrag " + to, "wait " + seconds, "MoveStick.OnPointerUp " + to, "wait 0.3");
    }

    /// <summary>
    /// Visible only while an action, such as boarding or leaving, is on offer.
    /// </summary>
    static bool ActionShown => GameManager.Instance._HUDController.actionButton.gameObject.activeSelf;

    [Fact]
    public void TheCowRidesAStoneAndJumpsOffAtTheBridge()
    {
        Transform cow = Open("Pen 0").transform;
        StoneJumpTrigger stone = Object.FindObjectOfType<StoneJumpTrigger>();
        // Walking for 0.6 seconds reaches the stone trigger, which offers STONE_IN.
        Walk("0,100", 0.6f);
        Assert.Equal(GameController.Actions.STONE_IN, GameController.Instance.Action);
        Assert.True(ActionShown);

        Run("PenHUD.OnActionButton");
        // Boarding puts the cow under the stone, two levels up in the hierarchy, and hides the
        // button.
        Assert.Same(stone.transform, cow.parent.parent);
        Assert.False(ActionShown);
        // After eight seconds of riding the cow is past z 12, and the action offered becomes
        // STONE_OUT.
        Run("wait 8");
        Assert.True(cow.position.z > 12, "rode to " + cow.position);
        Assert.Equal(GameController.Actions.STONE_OUT, GameController.Instance.Action);

        // Jumping off removes the parent and lands the cow at x −4, z 16; height is left out of
        // the comparison.
        Run("PenHUD.OnActionButton", "wait 1");
        Assert.Null(cow.parent.parent);
        Assert.Equal(new Vector3(-4, 0, 16), new Vector3(cow.position.x, 0, cow.position.z));
        Assert.False(stone.cowOnBoard);
        Run("wait 4");
        // Four seconds later the cow is still at z 16, compared to one decimal place.
        Assert.Equal(16, cow.position.z, 1);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void SteppingOffAStoneUnboardedHidesTheActionButton()
    {
        Open("Pen 0");
        Walk("0,100", 0.6f);
        Assert.True(ActionShown);
        // Walking off the stone without boarding resets the Action to NONE.
        Walk("200,100", 1f);
        Assert.Equal(GameController.Actions.NONE, GameController.Instance.Action);
        Assert.False(ActionShown);
    }

    [Fact]
    public void TheCowJumpsAboardSteersTheBoatAndLeavesAtTheBridge()
    {
        PlayerController cow = Open("Farm 2");
        Transform boat = Object.FindObjectOfType<BoatJumpTrigger>().transform;
        Run("GameScreenHandler.ClickMe_CloseFarmEnter");
        Walk("200,0", 2.5f);
        Assert.Equal(GameController.Actions.BOAT_IN, GameController.Instance.Action);
        Assert.True(ActionShown);

        Run("FarmHUD.OnActionButton", "wait 0.3");
        // 0.3 seconds into the jump the cow is above 0.5, so it jumps rather than being placed on
        // board.
        Assert.True(cow.transform.position.y > 0.5f, "a real jump");
        Run("wait 2");
        Assert.True(cow.isOnBoat);
        Assert.Equal(boat.position.x, cow.transform.position.x, 2);

        // Steering on board carries the boat past z −22 with the cow at the same z.
        Walk("100,0", 3f);
        Assert.True(boat.position.z < -22, "boat at " + boat.position);
        Assert.Equal(boat.position.z, cow.transform.position.z, 1);
        Assert.Equal(GameController.Actions.BOAT_OUT, GameController.Instance.Action);

        Run("FarmHUD.OnActionButton", "wait 2");
        Assert.False(cow.isOnBoat);
        // Leaving at the bridge lands the cow at z −27 and clears the Action.
        Assert.Equal(-27, cow.transform.position.z, 1);
        Assert.Equal(GameController.Actions.NONE, GameController.Instance.Action);
        Assert.False(ActionShown);
        Assert.Empty(Engine.Errors);
    }

    /// <summary>
    /// The tutorial's step is DialogHandler's currentScene.
    /// </summary>
    static int Step => Object.FindObjectOfType<DialogHandler>().currentScene;

    [Fact]
    public void TheTutorialWalksStepsZeroToThirteenThenSavesAndLoadsTheFarm()
    {
        Host.Game.Start(null);
        Assert.Equal(0, Step);
        for (int i = 1; i <= 3; i++)
        {
            Run("DialogHandler.ScreenClick");
            Assert.Equal(i, Step);
        }
        // Holding the stick for 3.2 seconds advances to step 4; the under-three-seconds test below
        // stays on 3.
        Walk("100,200", 3.2f);
        Assert.Equal(4, Step);
        // Moving for two seconds without releasing reaches step 5.
        Run("MoveStick.OnPointerDown 100,100", "MoveStick.OnDrag 100,200", "wait 2");
        Assert.Equal(5, Step);
        // One shot advances to step 6 with ammo at 10.
        Run("ShootStick.OnPointerDown 500,100", "ShootStick.OnPointerUp 500,100", "wait 2");
        Assert.Equal(6, Step);
        Assert.Equal(10, GameController.Instance.userData.totalAmmo);
        Run("GunSwitch.SwitchGun 0");
        Assert.Contains("popUpTitleText: Change Gun", Run("show"));
        // Closing the change-gun popup and clicking the screen lands on step 8.
        Run("PenEnterPopupHandler.ClickMe_Close", "DialogHandler.ScreenClick");
        Assert.Equal(8, Step);
        // On step 8 the joystick canvas is hidden and one ShootStick exists.
        Assert.False(UIHandler.instance.joystickCanvas.activeSelf);
        Assert.Single(Engine.FindAll<ShootStick>());
        for (int i = 9; i <= 10; i++)
        {
            Run("ShootStick.OnPointerDown 500,100", "ShootStick.OnPointerUp 500,100", "wait 2");
            Assert.Equal(i, Step);
        }
        Run("DialogHandler.ScreenClick");
        Assert.Equal(11, Step);
        Run("MoveStick.OnPointerDown 100,100", "MoveStick.OnDrag 200,100", "wait 1.5");
        Assert.Equal(12, Step);
        Run("DialogHandler.ScreenClick");
        Assert.Equal(13, Step);
        Assert.Contains("All set!", Run("show"));

        // Finishing the tutorial saves Tutorial as 1 and loads Farm 1.
        Run("DialogHandler.LoadUISceneInvoke", "wait 2");
        Assert.Contains("scene: Farm 1", Run("show"));
        Assert.Equal(1, PlayerPrefs.GetInt("Tutorial"));
        Assert.False(GameController.Instance.isTutorial);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void HoldingTheMoveStickUnderThreeSecondsStaysOnStepThree()
    {
        Host.Game.Start(null);
        Run("DialogHandler.ScreenClick", "DialogHandler.ScreenClick", "DialogHandler.ScreenClick");
        // One second is short of the three needed, so the step stays at 3.
        Walk("100,200", 1f);
        Assert.Equal(3, Step);
    }

    [Fact]
    public void ThePenDownloadShowsProgressPlacesTheLayoutAndStartsThePenSystem()
    {
        Host.Game.Start(null);
        Run("UIHandler.Load_Scene Pen 0", "wait 1", "LoadPen.DownloadInitial", "wait 0.1");
        // 0.1 seconds into the download, progress reads 50.00%; a second later the pen panel
        // shows.
        Assert.Contains("progressText: Progress 50.00%", Run("show"));
        Run("wait 1");
        Assert.Contains("PenPanel label", Run("show"));

        LoadPen loader = Object.FindObjectOfType<LoadPen>();
        // The pen bundle places a rock at (10, 0, 6), two trees and a surface, and turns the pen
        // system on a second later.
        Run("LoadPen.DownloadPen", "wait 0.5");
        Transform[] placed = loader.GetComponentsInChildren<Transform>();
        Assert.Equal(new Vector3(10, 0, 6), System.Array.Find(placed, t => t.name.StartsWith("Rock")).position);
        Assert.Equal(2, System.Array.FindAll(placed, t => t.name.StartsWith("Tree")).Length);
        Assert.NotNull(Engine.FindAll<Transform>().Find(t => t.name.StartsWith("Surface")));
        Assert.False(loader.penSystem.activeSelf);
        Run("wait 1");
        Assert.True(loader.penSystem.activeSelf);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AMissingBundleIsReportedAndThePanelsStay()
    {
        // Engine.Reset clears the scene, so no bundle can be found. The loader is built by hand
        // with its progress text and both panels set.
        Engine.Reset();
        LoadPen loader = new GameObject("PenLoader").AddComponent<LoadPen>();
        loader.progressText = new GameObject("Progress").AddComponent<Text>();
        loader.initialPanel = new GameObject("InitialPanel");
        loader.penPanel = new GameObject("PenPanel");
        loader.penPanel.SetActive(false);
        // The failure message appears in the output, and the panels keep their starting states.
        Assert.Contains("Failed to load Asset Bundle", Run("LoadPen.DownloadInitial", "wait 1"));
        Assert.True(loader.initialPanel.activeSelf);
        Assert.False(loader.penPanel.activeSelf);
    }
}
