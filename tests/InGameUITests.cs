/*
 * Calls InGameUI's screen, animation-event and reward methods as typed lines and checks what each
 * one shows, hides, pauses or saves. Farm1 restarts the host, leaves the tutorial for the menu,
 * waits two seconds and returns the first InGameUI found; the tests then read its fields and the
 * shown screen text.
 */
using System.Linq;
using UnityEngine;
using UnityStandIn;
using Xunit;
using static MissionEnums;

// InGameUI's buttons and animation events in a farm.
public class InGameUITests
{
    static InGameUI Farm1()
    {
        Host.Game.Start(null);
        Host.Game.Execute("DialogHandler.LoadUIScene");
        Host.Game.Execute("wait 2");
        return Object.FindObjectOfType<InGameUI>();
    }

    [Fact]
    public void ScreensAndAnimationEventsShowHideHoldAndPause()
    {
        InGameUI ui = Farm1();
        // The start event fades blackBG to the given alpha, reaching 0.8 after a second; the end
        // event takes it back to 0 within 0.2 s.
        Host.Game.Execute("InGameUI.OnAnimationStart 0.8");
        Host.Game.Execute("wait 1");
        Assert.Equal(0.8f, ui.blackBG.color.a, 3);
        Host.Game.Execute("InGameUI.OnAnimationEnd");
        Host.Game.Execute("wait 0.2");
        Assert.Equal(0f, ui.blackBG.color.a, 3);
        // OnAnimationDone toggles mainCanvas, so the first call hides it and the second shows it
        // again.
        Host.Game.Execute("InGameUI.OnAnimationDone");
        Assert.False(ui.mainCanvas.activeSelf);
        Host.Game.Execute("InGameUI.OnAnimationDone");
        Assert.True(ui.mainCanvas.activeSelf);

        // Mission completion shows the key-spawned screen and hides the main canvas. The
        // farm-complete screen then holds the enemies, and the teleporter screen takes its place.
        Host.Game.Execute("InGameUI.OnMissionsCompleted");
        Assert.Contains("KeySpawnedScreen label", Host.Game.Execute("show"));
        Assert.False(ui.mainCanvas.activeSelf);
        Host.Game.Execute("InGameUI.FarmCompleteScreen");
        Assert.True(AIController.EnemiesHeld);
        Assert.Contains("FarmCompleteScreen label: Farm complete!", Host.Game.Execute("show"));
        Host.Game.Execute("InGameUI.OpenTeleporterScreen");
        string screen = Host.Game.Execute("show");
        Assert.Contains("TeleporterScreen label", screen);
        Assert.DoesNotContain("FarmCompleteScreen", screen);

        Host.Game.Execute("InGameUI.ShowFriendsOnGameOver");
        GameObject[] friends = ((FarmStats)GameManager.Instance.stats).farmFriends;
        // Copies each farm friend's sprite, in order, into the first game-over images.
        Assert.Equal(friends.Select(f => f.GetComponentInChildren<SpriteRenderer>().sprite), ui.gameover_friendsImage.Take(friends.Length).Select(i => i.sprite));
        Host.Game.Execute("InGameUI.OpenRewardedAdsScreen");
        // The rewarded-ads screen stops time; EnableEnemies releases the enemies and restores
        // scale 1, and closing the screen shows the main canvas again.
        Assert.Equal(0, Time.timeScale);
        Host.Game.Execute("InGameUI.EnableEnemies");
        Assert.False(AIController.EnemiesHeld);
        Assert.Equal(1, Time.timeScale);
        Host.Game.Execute("InGameUI.CloseRewardedAdsScreen");
        Assert.True(ui.mainCanvas.activeSelf);
        Assert.False(ui.rewardedAdsPopupScreen.activeSelf);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TheMissionAdPaysTheLastRewardAndCollectedCoinsAreCountedAndSaved()
    {
        InGameUI ui = Farm1();
        // After one crate is broken, the ads screen offers "Break 1 crate" for 50. Playing the ad
        // adds those 50 coins at once and closes the popup, and the game coin text shows 50 after
        // 1.2 s.
        GameController.Instance.missionController.UpdateMission(MissionTypes.Destroy, PrimaryParam.Crate, SecondaryParam.Any);
        Host.Game.Execute("InGameUI.OpenRewardedAdsScreen");
        string screen = Host.Game.Execute("show");
        Assert.Contains("missionTitleForAds: <sprite=0> Break 1 crate", screen);
        Assert.Contains("missionRewardedForAds: 50", screen);
        Host.Game.Execute("InGameUI.PlayMissionRewardedAds");
        Assert.Equal(50, GameController.Instance.userData.totalCoins);
        Assert.False(ui.rewardedAdsPopupScreen.activeSelf);
        Host.Game.Execute("wait 1.2");
        Assert.Equal("50", UIHandler.instance.gameScreenHandler.gameCoinText.text);
        Assert.Equal(1, Time.timeScale);

        // Adding 120 collected coins saves a total of 170 at once; the "+120" text and the game
        // coin text follow within two seconds.
        Host.Game.Execute("InGameUI.UpdatedCoinsCollected 120 0.5 RunCoins");
        Assert.Contains("\"totalCoins\":170", PlayerPrefs.GetString(Const.PrefKeys.UserData));
        Host.Game.Execute("wait 2");
        Assert.Equal("+120", ui.coinsText.text);
        Assert.Contains("gameCoinText: 170", Host.Game.Execute("show"));
        Assert.Empty(Engine.Errors);
    }
}
