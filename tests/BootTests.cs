using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// J2: the host boots scene 0, whose GameLoader fills GameController and hands on to the first scene.
public class BootTests
{
    [Fact]
    public void J2_FirstLaunchOpensTheTutorialAndLaterLaunchesTheMenuWithSavedTotals()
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
}
