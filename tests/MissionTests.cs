/*
 * Tests missions in play, the packing of a mission into one id, and how mission sets are read from
 * text assets. Farm1 gets past the tutorial onto farm 1. Counters pulls the "Counter: " values
 * from a screen dump in order, with "!" marking a completed mission. Saved parses the mission_data
 * JSON in PlayerPrefs, so assertions check what was stored, not only what is shown. Tests that
 * restart keep a temp prefs file; the rest start with null prefs.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;
using static MissionEnums;

// Missions in play, mission ids, and the rules they rest on.
public class MissionTests
{
    /// <summary>
    /// Read through GameController.Instance on every use, so after a restart it is the new
    /// controller.
    /// </summary>
    static MissionController Missions { get { return GameController.Instance.missionController; } }

    // Farm 1 after the tutorial, with set 0 (Kill 2 enemies, Break 1 crate, Collect the key) on the HUD.
    static void Farm1(string prefs = null)
    {
        // Null prefs by default start a fresh game with nothing saved.
        Host.Game.Start(prefs);
        Host.Game.Execute("DialogHandler.LoadUIScene");
        Host.Game.Execute("wait 2");
    }

    static string[] Counters(string screen)
    {
        // Substring(9) drops the nine-character "Counter: " prefix, and Trim removes a trailing
        // carriage return: "Counter: 2\r" gives "2".
        return screen.Split('\n').Where(l => l.StartsWith("Counter: ")).Select(l => l.Substring(9).Trim()).ToArray();
    }

    static OMissionData Saved(int set, int n)
    {
        // Parses the saved container on each call and picks the mission by set and position.
        return JsonUtility.FromJson<MissionContainer>(PlayerPrefs.GetString("mission_data")).missionSet[set].missions[n].missionData;
    }

    [Fact]
    public void MissionsCountDownPayTheDoubledRewardAndAreRestoredAfterARestart()
    {
        string prefs = Path.GetTempFileName();
        // The path is emptied so the game starts fresh and saves to it.
        File.Delete(prefs);
        Farm1(prefs);
        Assert.Equal(new[] { "2", "1", "1" }, Counters(Host.Game.Execute("show")));

        // No enemy near: a tap fires ahead, at the crate.
        foreach (string line in new[] { "ShootStick.OnPointerDown 0,0", "ShootStick.OnPointerUp 0,0", "wait 1" })
        {
            Host.Game.Execute(line);
        }
        string screen = Host.Game.Execute("show");
        // The shot breaks the crate, so the second mission completes while the kill count stays at
        // 2.
        Assert.Equal(new[] { "2", "!", "1" }, Counters(screen));
        Assert.Contains("messageText: Mission completed!", screen);

        // EnemyKilled counts a Wolf toward the enemy kill mission, though a direct Wolf update
        // does not match it (see the id test below).
        Host.Game.Execute("GameManager.EnemyKilled null Wolf");
        Assert.Equal(new[] { "1", "!", "1" }, Counters(Host.Game.Execute("show")));
        // The key stays hidden until the other two missions are done, even though the key mission
        // itself is still open.
        Assert.False(GameManager.Instance.keys[0].activeSelf);
        Host.Game.Execute("GameManager.EnemyKilled null Wolf");
        screen = Host.Game.Execute("show");
        Assert.Equal(new[] { "!", "!", "1" }, Counters(screen));
        Assert.Contains("All missions completed: the key has appeared!", screen);
        Assert.Contains("popUpTitleText: Collect Key", screen);
        Assert.True(GameManager.Instance.keys[0].activeSelf);

        // Tap the crate mission: the reward is paid once and the mission claimed; the ad doubles it.
        Host.Game.Execute("tap Mission(Clone) 2");
        // A second tap on the same mission is refused, so its reward of 50 is paid once.
        Assert.Contains("refused", Host.Game.Execute("tap Mission(Clone) 2"));
        Assert.Equal(50, GameController.Instance.userData.totalCoins);
        Assert.True(Saved(0, 1).claimed);
        Host.Game.Execute("wait 1.2");
        // After the 1.2-second count-up, the HUD coin text shows the 50 paid.
        Assert.Equal("50", UIHandler.instance.gameScreenHandler.gameCoinText.text);
        screen = Host.Game.Execute("show");
        Assert.Contains("popUpTitleText: Double your reward.", screen);
        Assert.Contains("rewardedText: Get <color=green>50 </color>bonus", screen);
        // Accepting the offer adds another 50, taking 50 to 100.
        Host.Game.Execute("RewardScreenHandler.ClickME_Reward");
        Host.Game.Execute("wait 2");
        Assert.Equal(100, GameController.Instance.userData.totalCoins);
        Assert.Contains("rewardText: 100", Host.Game.Execute("show"));
        // The screen closes itself and gives the sticks back.
        Host.Game.Execute("wait 2");
        Assert.True(UIHandler.instance.joystickCanvas.activeSelf);
        Assert.Empty(Engine.Errors);

        // The restart reloads farm 1 from the same prefs: counters, the claim, the coins and the
        // shown key all come from the save.
        Host.Game.Start(prefs);
        Host.Game.Execute("UIHandler.Load_Scene Farm 1");
        Host.Game.Execute("wait 2");
        Assert.Equal(new[] { "!", "!", "1" }, Counters(Host.Game.Execute("show")));
        Assert.True(Saved(0, 1).claimed);
        Assert.Equal(100, GameController.Instance.userData.totalCoins);
        Assert.True(GameManager.Instance.keys[0].activeSelf);
        File.Delete(prefs);
    }

    [Fact]
    public void EncodeMissionPacksTypePrimarySecondaryAndTerritoryIntoOneId()
    {
        OMission mission = new OMission();
        mission.missionData = OMissionData.GetMissionData(MissionTypes.Collect, PrimaryParam.Brown_Bear, SecondaryParam.GrenadeLauncher, Territory.Land);
        // EncodeMission also stores the packed value on the mission's id, which the next assertion
        // reads.
        Assert.Equal(0x010C0600u, MissionEncoder.EncodeMission(mission));
        Assert.Equal(0x010C0600u, mission.id);
    }

    [Fact]
    public void AnUpdateCountsOnlyForTheMissionWithTheSameId()
    {
        Farm1();
        // The HUD's siblings: the set's three missions, then two that hold none.
        Assert.Equal("Break 1 crate", Missions.GetMission(1).missionData.Description);
        Assert.Null(Missions.GetMission(3));
        // A Wolf update has a different primary parameter from the Kill Enemy mission, so its id
        // does not match.
        Missions.UpdateMission(MissionTypes.Kill, PrimaryParam.Wolf, SecondaryParam.Any);
        // Same type and parameters but Water territory, so the id still differs from the Land
        // mission.
        Missions.UpdateMission(OMission.GetMission(OMissionData.GetMissionData(MissionTypes.Kill, PrimaryParam.Enemy, SecondaryParam.Any, Territory.Water)));
        Assert.Equal(0, Saved(0, 0).currentValue);
        // Only an exact match counts, moving the saved value from 0 to 1.
        Missions.UpdateMission(MissionTypes.Kill, PrimaryParam.Enemy, SecondaryParam.Any);
        Assert.Equal(1, Saved(0, 0).currentValue);
    }

    [Fact]
    public void OvershootCompletesAndStopsCountingAndOverrideReplacesTheValue()
    {
        Farm1();
        // Adding 5 to a target of 2 completes the mission at once. The next update adds nothing,
        // since a completed mission stops counting.
        Missions.UpdateMission(MissionTypes.Kill, PrimaryParam.Enemy, SecondaryParam.Any, 5);
        Missions.UpdateMission(MissionTypes.Kill, PrimaryParam.Enemy, SecondaryParam.Any);
        Assert.True(Saved(0, 0).completed);
        Assert.Equal(5, Saved(0, 0).currentValue);
        Assert.Equal(new[] { "!", "1", "1" }, Counters(Host.Game.Execute("show")));

        // 0.25 is added, the override sets the value to 0.5, and the last 0.25 brings it to 0.75.
        // That is below 1 crate, so the mission stays open.
        Missions.UpdateMission(MissionTypes.Destroy, PrimaryParam.Crate, SecondaryParam.Any, 0.25f);
        Missions.UpdateMission(MissionTypes.Destroy, PrimaryParam.Crate, SecondaryParam.Any, 0.5f, true);
        Missions.UpdateMission(MissionTypes.Destroy, PrimaryParam.Crate, SecondaryParam.Any, 0.25f);
        // The icon's punch tween ends after a coin pickup that matches no mission.
        Missions.UpdateMission(MissionTypes.Collect, PrimaryParam.Coin, SecondaryParam.Any);
        Assert.Equal(0.75f, Saved(0, 1).currentValue);
        Assert.False(Saved(0, 1).completed);
        // The wait lets the tween run out, and no errors follow.
        Host.Game.Execute("wait 1");
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void NothingCountsInTheTutorialOrInAPen()
    {
        Host.Game.Start(null);
        Missions.UpdateMission(MissionTypes.Kill, PrimaryParam.Enemy, SecondaryParam.Any);
        // During the tutorial the update changes nothing, and no mission data is saved.
        Assert.Equal("", PlayerPrefs.GetString("mission_data"));

        Farm1();
        Missions.UpdateMission(MissionTypes.Kill, PrimaryParam.Enemy, SecondaryParam.Any);
        Host.Game.Execute("UIHandler.Load_Scene Pen 0");
        Host.Game.Execute("wait 1");
        Assert.True(GameManager.Instance.isPen);
        // Inside a pen the update is ignored, so the count stays at the 1 from farm 1.
        Missions.UpdateMission(MissionTypes.Kill, PrimaryParam.Enemy, SecondaryParam.Any);
        Assert.Equal(1, Saved(0, 0).currentValue);
    }

    [Fact]
    public void APenDoneClearsTheKeyAndTheFarmShowsTheNextSetEvenWhenNoFarmBuiltTheMissionsThisRun()
    {
        string prefs = Path.GetTempFileName();
        File.Delete(prefs);
        Farm1(prefs);
        // Adding 2 completes set 0's kill mission.
        Missions.UpdateMission(MissionTypes.Kill, PrimaryParam.Enemy, SecondaryParam.Any, 2);
        GameController.Instance.userData.keyCollected = true;
        GameController.Instance.userData.Save();

        // The restart goes straight to the pen, so no farm scene has loaded the missions this run.
        Host.Game.Start(prefs);
        Host.Game.Execute("UIHandler.Load_Scene Pen 0");
        Host.Game.Execute("wait 1");
        // Pressing Done in the pen clears the saved key. Back on the farm the HUD shows the
        // counters 3, 1, 1.
        Host.Game.Execute("PenHUD.OnDoneClick");
        Host.Game.Execute("wait 2");
        Assert.Empty(Engine.Errors);
        Assert.False(GameController.Instance.userData.keyCollected);
        Assert.Equal(0, Saved(0, 0).currentValue);
        Assert.Equal(new[] { "3", "1", "1" }, Counters(Host.Game.Execute("show")));
        File.Delete(prefs);
    }

    [Fact]
    public void EndClosesASetAndEntriesWithUnknownNamesAreSkipped()
    {
        Host.Game.Start(null);
        // Set one holds Kill, then Fly, an unknown type that is dropped. Set two holds Travel,
        // whose parameter Nowhere is unknown.
        TextAsset a = new TextAsset("{\"Missions\":[{\"Type\":\"Kill\",\"Count\":2,\"Parameter\":\"Enemy\",\"Parameter2\":\"Any\",\"Territory\":\"Land\"},"
            + "{\"Type\":\"Fly\",\"Count\":3,\"Parameter\":\"Enemy\",\"Parameter2\":\"Any\",\"Territory\":\"Land\"},{\"Type\":\"End\"},"
            + "{\"Type\":\"Travel\",\"Count\":9,\"Parameter\":\"Nowhere\",\"Parameter2\":\"Any\",\"Territory\":\"Land\"},{\"Type\":\"End\"}]}");
        TextAsset b = new TextAsset("{\"Missions\":[{\"Type\":\"Destroy\",\"Count\":1,\"Parameter\":\"Crate\",\"Parameter2\":\"Any\",\"Territory\":\"Water\"},{\"Type\":\"End\"}]}");
        // The container always yields ten sets here, whatever number of Ends the files hold.
        MissionSet[] sets = new MissionContainer(new[] { a, b }).missionSet;
        Assert.Equal(10, sets.Length);
        Assert.Equal(MissionTypes.Kill, sets[0].missions.Single().missionData.missionType);
        // An unknown parameter keeps the mission with Any, unencoded.
        OMission travel = sets[1].missions.Single();
        Assert.Equal(PrimaryParam.Any, travel.missionData.primaryParam);
        Assert.Equal(0u, travel.id);
        // The third set comes from the second file's single Destroy Crate Water mission.
        Assert.Equal(0x03240901u, sets[2].missions.Single().id);
        // Building the container also saves the mission data to prefs.
        Assert.NotEqual("", PlayerPrefs.GetString("mission_data"));

        // A file with no End carries its set into the next file; Ends that fill every set leave later files out.
        Host.Game.Start(null);
        TextAsset open = new TextAsset("{\"Missions\":[{\"Type\":\"Kill\",\"Count\":2,\"Parameter\":\"Enemy\",\"Parameter2\":\"Any\",\"Territory\":\"Land\"}]}");
        // With no End in the first file, its Kill shares set 0 with the second file's Destroy,
        // giving two missions.
        Assert.Equal(2, new MissionContainer(new[] { open, b }).missionSet[0].missions.Count);
        Host.Game.Start(null);
        // Ten Ends close all ten sets empty, so the second file is never read and the last set
        // stays empty.
        TextAsset full = new TextAsset("{\"Missions\":[" + string.Join(",", Enumerable.Repeat("{\"Type\":\"End\"}", 10)) + "]}");
        Assert.Empty(new MissionContainer(new[] { full, b }).missionSet[9].missions);
    }
}
