using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The persistent UI root: main menu, HUD with its popups, joysticks, message popup and loader.
/// Its Open_* wrappers forward to GameScreenHandler and hide the joysticks while a popup is up.
/// </summary>
public class UIHandler : MonoBehaviour
{
    public static UIHandler instance;

    public Camera camera;
    public GameObject canvasObject;
    public GameObject loader;
    public GameObject joystickCanvas;
    public MainMenuHandler mainMenuHandler;
    public GameScreenHandler gameScreenHandler;
    public PopupHandler popupHandler;

    void Awake()
    {
        BattleCowExt.KeepSingle(this, ref instance);
    }

    public void Open_Farm_Enter_Screen(string title)
    {
        joystickCanvas.SetActive(false);
        gameScreenHandler.OpenFarmEnterScreen(title);
    }

    public void Open_Farm_Gameover_Screen(string title, int coins, Sprite[] friends, int farmNumber)
    {
        joystickCanvas.SetActive(false);
        gameScreenHandler.OpenFarmGameOverPopUp(title, coins, friends, farmNumber);
    }

    public void Open_Farm_Unlocked_Screen(string title)
    {
        joystickCanvas.SetActive(false);
        gameScreenHandler.OpenFarmUnlockedScreen(title);
    }

    public void Open_Friend_Rescued_Screen(string title, Sprite friend, int coins, Sprite[] friends)
    {
        joystickCanvas.SetActive(false);
        gameScreenHandler.OpenFriendsRescuedScreen(title, friend, coins, friends);
    }

    public void Open_Key_Spawned_Screen(string title)
    {
        joystickCanvas.SetActive(false);
        gameScreenHandler.OpenKeySpawnedScreen(title);
    }

    public void Open_Gun_Switch_Screen(string title)
    {
        joystickCanvas.SetActive(false);
        gameScreenHandler.OpenGunSwitchScreen(title, GameController.Instance.userData.keyCollected);
    }

    public void Open_Pen_Enter_Screen(string title, bool keyCollected, GameObject friend, GameObject boss, GameObject minion)
    {
        joystickCanvas.SetActive(false);
        gameScreenHandler.OpenPenEnterScreen(title, keyCollected, friend, boss, minion);
    }

    public void Open_Pen_Over_Screen(string title, int coins, GameObject friend, GameObject boss, GameObject minion)
    {
        joystickCanvas.SetActive(false);
        gameScreenHandler.OpenPenOverScreen(title, coins, friend, boss, minion);
    }

    public void Open_Rewarded_Ads_Screen(string title, int reward, bool missionsCompleted)
    {
        joystickCanvas.SetActive(false);
        gameScreenHandler.OpenRewardedAdsScreen(title, reward, missionsCompleted);
    }

    // The pause button: the game stops until PausePopupHandler resumes it.
    public void Open_Pause_Screen(string title)
    {
        joystickCanvas.SetActive(false);
        gameScreenHandler.OpenPauseScreen(title);
        Time.timeScale = 0;
    }

    // Shows the HUD screen, whose popups can then open (also over the menu and the tutorial).
    public void Open_Game_Screen()
    {
        gameScreenHandler.gameObject.SetActive(true);
        gameScreenHandler.hudPanelGO.SetActive(true);
    }

    /// <summary>
    /// Hides the given panel and the popup root, and puts the camera back on the normal mask that
    /// the pen previews changed.
    /// </summary>
    public void DisableGamePopups(GameObject popup = null)
    {
        if (popup != null)
        {
            popup.SetActive(false);
        }
        gameScreenHandler.inGamePopups.SetActive(false);
        camera.cullingMask = GameController.Instance.normalMask;
    }

    public void Game_Loader_State(bool state)
    {
        loader.SetActive(state);
    }

    /// <summary>
    /// Leaving a scene resumes normal time. "UI" shows the main menu; any other scene shows the
    /// HUD behind the loader, which that scene's GameManager (or the tutorial) hides.
    /// </summary>
    public void Load_Scene(string sceneName)
    {
        bool menu = sceneName == "UI";
        Time.timeScale = 1;
        joystickCanvas.SetActive(false);
        gameScreenHandler.gameObject.SetActive(!menu);
        mainMenuHandler.gameObject.SetActive(menu);
        Game_Loader_State(!menu);
        SceneManager.LoadScene(sceneName);
    }

    public void UnPauseGame()
    {
        Time.timeScale = 1;
    }

    public void DisableAllHandlers()
    {
        mainMenuHandler.gameObject.SetActive(false);
        gameScreenHandler.gameObject.SetActive(false);
        popupHandler.gameObject.SetActive(false);
    }
}
