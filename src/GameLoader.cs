/*
 * Runs once at startup. It creates fresh controllers, game data and user data, and hands them to
 * GameController.Instance along with the assets set in the inspector. It then picks the first
 * scene and loads it through UIHandler. Every field on GameController must be set before the load,
 * because the next scene reads them.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameLoader : MonoBehaviour
{
    public Weapon[] weapons;
    public GameStats[] stats;
    public Sprite[] missionIcons;
    public Sprite[] actionIcons;
    public LayerMask penEnterMask;
    public LayerMask normalMask;
    public PurchaseData purchaseInfo;
    public TextAsset[] missionFile;

    string sceneToLoad;

    private void Start()
    {
        WeaponController weaponController = new WeaponController(weapons);
        MissionController missionController = new MissionController();
        GameData gameData = new GameData(4, 5);
        UserData userData = new UserData(0, 0);

        GameController.Instance.weaponController = weaponController;
        GameController.Instance.missionController = missionController;
        GameController.Instance.gameData = gameData;
        GameController.Instance.userData = userData;
        GameController.Instance.stats = stats;
        GameController.Instance.missionIcons = missionIcons;
        GameController.Instance.actionIcons = actionIcons;
        GameController.Instance.normalMask = normalMask;
        GameController.Instance.penEnterMask = penEnterMask;
        GameController.Instance.purchaseData = purchaseInfo;
        GameController.Instance.missionFile = missionFile;

        // A level queued by PersistentData goes first; otherwise the first launch plays the
        // tutorial and later ones open the main menu.
        sceneToLoad = PersistentData.Instance.TakeNextLevel() ?? (PlayerPrefs.GetInt("Tutorial") == 1 ? "UI" : "tutorial");
        // The tutorial flag depends only on the chosen name, so a queued level called "tutorial"
        // also counts as the tutorial.
        GameController.Instance.isTutorial = sceneToLoad == "tutorial";
        LoadScene();
    }

    void LoadScene()
    {
        UIHandler.instance.Load_Scene(sceneToLoad);
    }
}
