using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shared state of the whole game. A plain class created on first access, so it outlives every
/// scene; GameLoader fills it in the boot scene.
/// </summary>
public class GameController
{
    public enum Actions { NONE, BOAT_IN, BOAT_OUT, STONE_IN, STONE_OUT }

    public enum PopUp { GUNS, STORE, CHARACTERS }

    public enum PurchaseType { COINS, AMMO }

    private static GameController _instance;
    public static GameController Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameController();
            }
            return _instance;
        }
    }

    public WeaponController weaponController;
    public MissionController missionController;
    public GameData gameData;
    public UserData userData;
    public GameStats[] stats;
    public Sprite[] missionIcons;
    public Sprite[] actionIcons;
    public LayerMask normalMask;
    public LayerMask penEnterMask;
    public PurchaseData purchaseData;
    public TextAsset[] missionFile;

    public bool isTutorial;
    public int currentPen;
    public int currentGun;
    public PopUp popUpOpened;
    public PurchaseType purchaseType;
    public string _rewardedMissionTitle;
    public int _rewardedMissionReward;
    public GrassPatch currentGrassMono;

    Actions action;

    // The HUD's action button shows while an action is pending, with the icon actionIcons[action - 1].
    public Actions Action
    {
        get { return action; }
        set
        {
            action = value;
            Image button = GameManager.Instance._HUDController.actionButton;
            button.gameObject.SetActive(value != Actions.NONE);
            if (value != Actions.NONE)
            {
                button.sprite = actionIcons[(int)value - 1];
            }
        }
    }
}
