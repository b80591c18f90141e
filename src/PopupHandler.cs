/*
 * Shows a title-and-body popup. While the guns tab is the open menu tab, it hides the listed 3D
 * objects for as long as the popup is up. On cancel it closes the popup held by UIHandler and
 * shows the objects again if the guns tab is still open.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PopupHandler : MonoBehaviour
{
    public TextMeshProUGUI titleText;
    public TextMeshProUGUI bodyText;
    public GameObject[] _3dObjects;

    public void UpdateUI(string _title, string _body)
    {
        titleText.text = _title;
        bodyText.text = _body;

        if (GameController.Instance.popUpOpened == GameController.PopUp.GUNS)
        {
            foreach (var item in _3dObjects)
            {
                item.SetActive(false);
            }
        }
    }

    /// <summary>
    /// The objects are shown again only when popUpOpened is GUNS at cancel time.
    /// </summary>
    public void ClickMe_Cancel()
    {
        Debug.LogError("Implement this " + GameController.Instance.popUpOpened);

        UIHandler.instance.popupHandler.gameObject.SetActive(false);

        if (GameController.Instance.popUpOpened == GameController.PopUp.GUNS)
        {
            foreach (var item in _3dObjects)
            {
                item.SetActive(true);
            }
        }
    }
}
