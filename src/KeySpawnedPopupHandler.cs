/*
 * Closes the key notice popup and brings the on-screen joystick back.
 */
using UnityEngine;

public class KeySpawnedPopupHandler : MonoBehaviour
{
    public void ClickMe_OK()
    {
        Debug.LogError("Click Me");
        UIHandler.instance.DisableGamePopups(this.gameObject);
        UIHandler.instance.joystickCanvas.SetActive(true);
    }
}
