using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The host boots scene 0, whose GameLoader fills GameController and hands on to the first scene.
public class BootTests
{
    [Fact]
    public void FirstLaunchOpensTheTutorialAndLaterLaunchesTheMenuWithSavedTotals()
    {
        string prefs = Path.GetTempFileName();
        File.Delete(prefs);
        Host.Game.Start(prefs);
        Assert.True(GameController.Instance.isTutorial);
        Assert.Contains("scene: tutorial", Host.Game.Execute("show"));
        Assert.Equal(4, GameController.Instance.missionFile.Length);
        Host.Game.Execute("DialogHandler.LoadUIScene");
        GameController.Instance.userData.UpdateCoins(1234);
        GameController.Instance.userData.UpdateAmmo(56);

        Host.Game.Start(prefs);
        Host.Game.Execute("wait 3");
        string screen = Host.Game.Execute("show");
        Assert.False(GameController.Instance.isTutorial);
        Assert.Contains("scene: UI", screen);
        Assert.Contains(": 1,234", screen);
        Assert.Contains(": 56", screen);
        File.Delete(prefs);
    }

    // Typed lines are taps: a method wired to buttons runs only through one that is shown and enabled, a
    // service's answer never runs and `tap` presses a button by name.
    [Fact]
    public void TypedLinesAreTapsThatAButtonOffOrAServiceAnswerRefuses()
    {
        Host.Game.Start(null);
        foreach (string line in new[] { "DialogHandler.ScreenClick", "DialogHandler.ScreenClick", "DialogHandler.ScreenClick" })
        {
            Host.Game.Execute(line);
        }
        Assert.Contains("refused", Host.Game.Execute("DialogHandler.ScreenClick"));
        Assert.Contains("scene_3_Text: Hold the left stick", Host.Game.Execute("show"));
        Assert.Contains("refused", Host.Game.Execute("InAppManager.OnProductPurchased " + InAppManager.KeyProduct));
        Assert.False(GameController.Instance.userData.keyCollected);

        Host.Game.Execute("tap SkipButton");
        Host.Game.Execute("wait 2");
        Assert.Contains("scene: Farm 1", Host.Game.Execute("show"));
    }
}
