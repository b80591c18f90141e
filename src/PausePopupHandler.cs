/*
 * Pause menu buttons: Exit loads the UI scene and closes the popup; Resume closes it, shows the
 * joystick and unpauses the game.
 */
using UnityEngine;

public class PausePopupHandler : MonoBehaviour
{
    public void ClickMe_Exit()
    {
        Debug.LogError("Implement this");
        UIHandler.instance.Load_Scene("UI");
        UIHandler.instance.DisableGamePopups(this.gameObject);
    }

    public void ClickMe_Resume()
    {

        Debug.LogError("Implement this");
        UIHandler.instance.DisableGamePopups(this.gameObject);
        UIHandler.instance.joystickCanvas.SetActive(true);
        UIHandler.instance.UnPauseGame();
    }
}
