/*
 * A pen-scene HUD that fills stars as missions complete and shows a completion screen when all are
 * done. Done saves the pen's progress into its farm's data and loads that farm's scene. The action
 * button moves the player onto or off the stone it touches.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PenHUD : HUDController
{
    public GameObject missionCompleteScreen;
    public UnityEngine.UI.Image[] stars;

    public override void OnMissionComplete(int missionsCompleted)
    {
        base.OnMissionComplete(missionsCompleted);
        // missionsCompleted counts from 1: the first completed mission fills stars[0] and child 0
        // of the completion screen.
        stars[missionsCompleted - 1].sprite = filledStar;
        missionCompleteScreen.transform.GetChild(missionsCompleted - 1).GetComponent<UnityEngine.UI.Image>().sprite = filledStar;
    }

    public override void OnAllMissionsCompleted()
    {
        base.OnAllMissionsCompleted();

        missionCompleteScreen.SetActive(true);
    }

    public override void OnDoneClick()
    {
        GameController.Instance.missionController.ResetMissions();
        // currentPen is a flat index with five pens per farm, e.g. 9 gives farm 1, pen 4.
        int farmIndex = GameController.Instance.currentPen / 5;
        int penIndex = GameController.Instance.currentPen - (farmIndex*5);
        Debug.Log("Farm index " + farmIndex + " pen index " + penIndex);
        // Only pen index 4 of a farm marks the whole farm completed. Index 0 is excluded
        // explicitly.
        if (penIndex != 0 && (penIndex % 4 == 0))
        {
            GameController.Instance.gameData.farmData[farmIndex].completed = true;
        }
        GameController.Instance.gameData.farmData[farmIndex].penData[penIndex].locked = false;
        GameController.Instance.gameData.farmData[farmIndex].penData[penIndex].stars = 3;
        GameController.Instance.gameData.farmData[farmIndex].penData[penIndex].index = PlayerPrefs.GetInt("PEN_E");
        GameController.Instance.gameData.Save();
        LoadingCow.instance.EnableLoading();
        // Farm scenes are named from 1, so farm index 1 loads "Farm 2".
        SceneManager.LoadScene("Farm " + (farmIndex+1));
    }

    public override void OnActionButton()
    {
        // Toggles the state: while on a stone, the player goes to the bridge; otherwise the player
        // goes onto the stone it touches.
        if (StoneController.Instance.isOnStone)
        {
            Debug.Log("Jumping off stone " + StoneController.Instance.bridge.name + " -- " + StoneController.Instance.bridge.tag);
            GameManager.Instance._Player.transform.position = StoneController.Instance.bridge.position;
            // The player's parent object, not the player itself, is taken off the stone so the
            // player stops riding it.
            GameManager.Instance._Player.transform.parent.SetParent(null);
            GameController.Instance.Action = GameController.Actions.NONE;
            StoneController.Instance.currentStoneInContact.cowOnBoard = false;
            StoneController.Instance.isOnStone = false;

        }

        else
        {
            GameManager.Instance._Player.transform.position = StoneController.Instance.currentStoneInContact.transform.position;
            // The player's parent is put under the stone so the player moves along with it.
            GameManager.Instance._Player.transform.parent.SetParent(StoneController.Instance.currentStoneInContact.transform);
            GameController.Instance.Action = GameController.Actions.NONE;
            StoneController.Instance.currentStoneInContact.cowOnBoard = true;
            StoneController.Instance.isOnStone = true;

        }
    }
}
