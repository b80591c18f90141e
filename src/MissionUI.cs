/*
 * Drives a row of four farm tabs on a missions screen and loads the mission set for a chosen farm.
 * On Start it reads the current farm from the game data once into currentFarm, then sets each
 * tab's Button interactable flag and its sprite (selected, unlocked or locked) from that number. A
 * tab click tweens the clicked tab's height up and the other three down, then swaps sprites based
 * on the clicked tab and the stored currentFarm. Separately, MissionButtons turns a farm number
 * and that farm's pen progress into one flat index and passes it, with objects taken from
 * UIManager, to the mission controller.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MissionUI : MonoBehaviour
{
    /// <summary>
    /// Height that a tab is tweened to when clicked; only sizeDelta.y changes, and the current
    /// width is passed back unchanged.
    /// </summary>
    [SerializeField] float selected;
    /// <summary>
    /// Height that the three tabs not clicked are tweened to on each click.
    /// </summary>
    [SerializeField] float nonSelected;
    /// <summary>
    /// Duration handed to every DOSizeDelta call, so all four tabs move over the same time span.
    /// </summary>
    [SerializeField] float animTimer;

    /// <summary>
    /// Each of the four tab RectTransforms must also carry a Button and an Image, since the methods
    /// look both up with GetComponent on every call.
    /// </summary>
    [SerializeField] RectTransform Farm_1_Button;
    [SerializeField] RectTransform Farm_2_Button;
    [SerializeField] RectTransform Farm_3_Button;
    [SerializeField] RectTransform Farm_4_Button;

    [SerializeField] Sprite selectedImg;
    [SerializeField] Sprite unlockedImg;
    [SerializeField] Sprite lockedImg;

    /// <summary>
    /// Written only in ResetFarmMissionButtons, which runs from Start, so it holds the game data
    /// value from that moment and tab clicks do not refresh it.
    /// </summary>
    int currentFarm;

    private void Start()
    {
        SetFarmMissionsButtons();
    }

    /// <summary>
    /// Puts all four tabs into the locked, non-clickable state before loading the farm number, so a
    /// currentFarm outside 1 to 4 leaves every tab locked.
    /// </summary>
    void ResetFarmMissionButtons()
    {
        // Chained assignment: false is assigned right to left, reaching all four interactable
        // flags in one statement.
        Farm_1_Button.GetComponent<Button>().interactable = Farm_2_Button.GetComponent<Button>().interactable = Farm_3_Button.GetComponent<Button>().interactable = Farm_4_Button.GetComponent<Button>().interactable = false;
        Farm_1_Button.GetComponent<Image>().sprite = Farm_2_Button.GetComponent<Image>().sprite = Farm_3_Button.GetComponent<Image>().sprite = Farm_4_Button.GetComponent<Image>().sprite = lockedImg;
        // This value decides every later state: the current farm, 1 to 4, so farm 2 opens tabs 1
        // and 2.
        currentFarm = GameController.Instance.gameData.GetCurrentFarm();
    }

    /// <summary>
    /// Sets which tabs can be clicked and how they look, from currentFarm.
    /// </summary>
    void SetFarmMissionsButtons()
    {
        // Must run first because it both locks everything and loads currentFarm, which the
        // branches below test.
        ResetFarmMissionButtons();
        // Tabs up to currentFarm become clickable and the rest stay locked, and every branch gives
        // tab 1 the selected sprite. Example: currentFarm 3 makes tabs 1 to 3 clickable with
        // sprites selected, unlocked, unlocked, and leaves tab 4 locked.
        if (currentFarm == 1)
        {
            Farm_1_Button.GetComponent<Button>().interactable = true;
            Farm_2_Button.GetComponent<Button>().interactable = Farm_3_Button.GetComponent<Button>().interactable = Farm_4_Button.GetComponent<Button>().interactable = false;

            Farm_1_Button.GetComponent<Image>().sprite = selectedImg;
            Farm_2_Button.GetComponent<Image>().sprite = Farm_3_Button.GetComponent<Image>().sprite = Farm_4_Button.GetComponent<Image>().sprite = lockedImg;
        }
        else if (currentFarm == 2)
        {
            Farm_1_Button.GetComponent<Button>().interactable = Farm_2_Button.GetComponent<Button>().interactable = true;
            Farm_3_Button.GetComponent<Button>().interactable = Farm_4_Button.GetComponent<Button>().interactable = false;

            Farm_1_Button.GetComponent<Image>().sprite = selectedImg;
            Farm_2_Button.GetComponent<Image>().sprite = unlockedImg;
            Farm_3_Button.GetComponent<Image>().sprite = Farm_4_Button.GetComponent<Image>().sprite = lockedImg;
        }
        else if (currentFarm == 3)
        {
            Farm_1_Button.GetComponent<Button>().interactable = Farm_2_Button.GetComponent<Button>().interactable = Farm_3_Button.GetComponent<Button>().interactable = true;
            Farm_4_Button.GetComponent<Button>().interactable = false;

            Farm_1_Button.GetComponent<Image>().sprite = selectedImg;
            Farm_2_Button.GetComponent<Image>().sprite = Farm_3_Button.GetComponent<Image>().sprite = unlockedImg;
            Farm_4_Button.GetComponent<Image>().sprite = lockedImg;
        }
        else if (currentFarm == 4)
        {
            Farm_1_Button.GetComponent<Button>().interactable = Farm_2_Button.GetComponent<Button>().interactable = Farm_3_Button.GetComponent<Button>().interactable = Farm_4_Button.GetComponent<Button>().interactable = true;

            Farm_1_Button.GetComponent<Image>().sprite = selectedImg;
            Farm_2_Button.GetComponent<Image>().sprite = Farm_3_Button.GetComponent<Image>().sprite = Farm_4_Button.GetComponent<Image>().sprite = unlockedImg;
        }
    }

    /// <summary>
    /// Starts four DOTween size tweens that run over animTimer and returns at once, without waiting
    /// for them to finish.
    /// </summary>
    public void Farm1Button()
    {
        Farm_1_Button.DOSizeDelta(new Vector2(Farm_1_Button.sizeDelta.x, selected), animTimer);
        Farm_2_Button.DOSizeDelta(new Vector2(Farm_2_Button.sizeDelta.x, nonSelected), animTimer);
        Farm_3_Button.DOSizeDelta(new Vector2(Farm_3_Button.sizeDelta.x, nonSelected), animTimer);
        Farm_4_Button.DOSizeDelta(new Vector2(Farm_4_Button.sizeDelta.x, nonSelected), animTimer);

        // The sprite swap happens immediately, while the size tweens are still moving.
        ResetFarmButtons(1);
        Debug.LogError("Button 1");
    }

    /// <summary>
    /// Same pattern as Farm1Button with tab 2 raised; Farm3Button and Farm4Button follow it for
    /// tabs 3 and 4.
    /// </summary>
    public void Farm2Button()
    {
        Farm_2_Button.DOSizeDelta(new Vector2(Farm_2_Button.sizeDelta.x, selected), animTimer);
        Farm_1_Button.DOSizeDelta(new Vector2(Farm_1_Button.sizeDelta.x, nonSelected), animTimer);
        Farm_3_Button.DOSizeDelta(new Vector2(Farm_3_Button.sizeDelta.x, nonSelected), animTimer);
        Farm_4_Button.DOSizeDelta(new Vector2(Farm_4_Button.sizeDelta.x, nonSelected), animTimer);

        ResetFarmButtons(2);
        Debug.LogError("Button 2");
    }

    public void Farm3Button()
    {
        Farm_3_Button.DOSizeDelta(new Vector2(Farm_3_Button.sizeDelta.x, selected), animTimer);
        Farm_1_Button.DOSizeDelta(new Vector2(Farm_1_Button.sizeDelta.x, nonSelected), animTimer);
        Farm_2_Button.DOSizeDelta(new Vector2(Farm_2_Button.sizeDelta.x, nonSelected), animTimer);
        Farm_4_Button.DOSizeDelta(new Vector2(Farm_4_Button.sizeDelta.x, nonSelected), animTimer);

        ResetFarmButtons(3);
        Debug.LogError("Button 3");
    }

    public void Farm4Button()
    {
        Farm_4_Button.DOSizeDelta(new Vector2(Farm_4_Button.sizeDelta.x, selected), animTimer);
        Farm_1_Button.DOSizeDelta(new Vector2(Farm_1_Button.sizeDelta.x, nonSelected), animTimer);
        Farm_3_Button.DOSizeDelta(new Vector2(Farm_3_Button.sizeDelta.x, nonSelected), animTimer);
        Farm_2_Button.DOSizeDelta(new Vector2(Farm_2_Button.sizeDelta.x, nonSelected), animTimer);

        ResetFarmButtons(4);
        Debug.LogError("Button 4");
    }

    /// <summary>
    /// Gives the tab numbered _farmNumber the selected sprite and marks other tabs unlocked. Which
    /// other tabs are touched depends on currentFarm, and any tab a branch does not name keeps the
    /// sprite it already had. Interactable flags are not changed here, so clickability stays as
    /// Start set it. A _farmNumber or currentFarm outside 1 to 4 matches no branch and changes
    /// nothing.
    /// </summary>
    void ResetFarmButtons(int _farmNumber)
    {
        if (_farmNumber == 1)
        {
            // Example: currentFarm 3 sets tab 1 selected and tabs 2 and 3 unlocked, while tab 4
            // keeps its previous sprite.
            if (currentFarm == 1)
            {
                Farm_1_Button.GetComponent<Image>().sprite = selectedImg;
            }
            else if (currentFarm == 2)
            {
                Farm_1_Button.GetComponent<Image>().sprite = selectedImg;
                Farm_2_Button.GetComponent<Image>().sprite = unlockedImg;
            }
            else if (currentFarm == 3)
            {
                Farm_1_Button.GetComponent<Image>().sprite = selectedImg;
                Farm_2_Button.GetComponent<Image>().sprite = unlockedImg;
                Farm_3_Button.GetComponent<Image>().sprite = unlockedImg;
            }
            else if (currentFarm == 4)
            {
                Farm_1_Button.GetComponent<Image>().sprite = selectedImg;
                Farm_2_Button.GetComponent<Image>().sprite = unlockedImg;
                Farm_3_Button.GetComponent<Image>().sprite = unlockedImg;
                Farm_4_Button.GetComponent<Image>().sprite = unlockedImg;
            }
        }
        else if (_farmNumber == 2)
        {
            // Every currentFarm here writes tab 2 selected, except currentFarm 1, which writes tab
            // 1 selected and tab 2 unlocked.
            if (currentFarm == 1)
            {
                Farm_1_Button.GetComponent<Image>().sprite = selectedImg;
                Farm_2_Button.GetComponent<Image>().sprite = unlockedImg;
            }
            else if (currentFarm == 2)
            {
                Farm_1_Button.GetComponent<Image>().sprite = unlockedImg;
                Farm_2_Button.GetComponent<Image>().sprite = selectedImg;
            }
            else if (currentFarm == 3)
            {
                Farm_1_Button.GetComponent<Image>().sprite = unlockedImg;
                Farm_2_Button.GetComponent<Image>().sprite = selectedImg;
                Farm_3_Button.GetComponent<Image>().sprite = unlockedImg;
            }
            else if (currentFarm == 4)
            {
                Farm_1_Button.GetComponent<Image>().sprite = unlockedImg;
                Farm_2_Button.GetComponent<Image>().sprite = selectedImg;
                Farm_3_Button.GetComponent<Image>().sprite = unlockedImg;
                Farm_4_Button.GetComponent<Image>().sprite = unlockedImg;
            }
        }
        else if (_farmNumber == 3)
        {
            // Every currentFarm here sets tabs 1 and 2 unlocked and tab 3 selected; only
            // currentFarm 4 also touches tab 4.
            if (currentFarm == 1)
            {
                Farm_1_Button.GetComponent<Image>().sprite = unlockedImg;
                Farm_2_Button.GetComponent<Image>().sprite = unlockedImg;
                Farm_3_Button.GetComponent<Image>().sprite = selectedImg;
            }
            else if (currentFarm == 2)
            {
                Farm_1_Button.GetComponent<Image>().sprite = unlockedImg;
                Farm_2_Button.GetComponent<Image>().sprite = unlockedImg;
                Farm_3_Button.GetComponent<Image>().sprite = selectedImg;
            }
            else if (currentFarm == 3)
            {
                Farm_1_Button.GetComponent<Image>().sprite = unlockedImg;
                Farm_2_Button.GetComponent<Image>().sprite = unlockedImg;
                Farm_3_Button.GetComponent<Image>().sprite = selectedImg;
            }
            else if (currentFarm == 4)
            {
                Farm_1_Button.GetComponent<Image>().sprite = unlockedImg;
                Farm_2_Button.GetComponent<Image>().sprite = unlockedImg;
                Farm_3_Button.GetComponent<Image>().sprite = selectedImg;
                Farm_4_Button.GetComponent<Image>().sprite = unlockedImg;
            }
        }
        else if (_farmNumber == 4)
        {
            // All four currentFarm cases write the same sprites: tab 4 selected and tabs 1 to 3
            // unlocked.
            if (currentFarm == 1)
            {
                Farm_1_Button.GetComponent<Image>().sprite = unlockedImg;
                Farm_2_Button.GetComponent<Image>().sprite = unlockedImg;
                Farm_3_Button.GetComponent<Image>().sprite = unlockedImg;
                Farm_4_Button.GetComponent<Image>().sprite = selectedImg;
            }
            else if (currentFarm == 2)
            {
                Farm_1_Button.GetComponent<Image>().sprite = unlockedImg;
                Farm_2_Button.GetComponent<Image>().sprite = unlockedImg;
                Farm_3_Button.GetComponent<Image>().sprite = unlockedImg;
                Farm_4_Button.GetComponent<Image>().sprite = selectedImg;
            }
            else if (currentFarm == 3)
            {
                Farm_1_Button.GetComponent<Image>().sprite = unlockedImg;
                Farm_2_Button.GetComponent<Image>().sprite = unlockedImg;
                Farm_3_Button.GetComponent<Image>().sprite = unlockedImg;
                Farm_4_Button.GetComponent<Image>().sprite = selectedImg;
            }
            else if (currentFarm == 4)
            {
                Farm_1_Button.GetComponent<Image>().sprite = unlockedImg;
                Farm_2_Button.GetComponent<Image>().sprite = unlockedImg;
                Farm_3_Button.GetComponent<Image>().sprite = unlockedImg;
                Farm_4_Button.GetComponent<Image>().sprite = selectedImg;
            }
        }
    }

    /// <summary>
    /// _number is the farm's 1-based number from the button. PenToOpen takes a 0-based index, so
    /// farm 1 becomes index 0. A completed farm (PenToOpen 5) shows its last set.
    /// </summary>
    public void MissionButtons(int _number)
    {
        // Looked up on each call with FindObjectOfType, which searches the loaded scene; if no
        // UIManager exists, manager is null and reading its fields throws.
        UIManager manager = FindObjectOfType<UIManager>();
        // The index is min(PenToOpen(_number - 1), 4) + (_number - 1) * 5, so each farm owns a
        // block of five consecutive indices. Example: _number 3 with PenToOpen(2) returning 2
        // gives 2 + 10 = 12; if PenToOpen(2) returns 7, the cap gives 4 + 10 = 14, the last slot
        // of that block.
        GameController.Instance.missionController.DisplayMissions(manager.missionObj, manager.missionKeyObj, manager.rescueDuckObject, manager.rescueTextObject, manager.missionsParent.transform, System.Math.Min(GameController.Instance.gameData.PenToOpen(_number - 1), 4) + (_number - 1) * 5, null);
    }
}
