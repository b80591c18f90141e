using UnityEngine;

/// <summary>
/// The main menu scene's mission prefabs and store data, beside GunsUI.
/// </summary>
public class UIManager : MonoBehaviour
{
    public GameObject missionObj;
    public GameObject missionKeyObj;
    public GameObject rescueDuckObject;
    public GameObject rescueTextObject;
    public GameObject missionsParent;
    public PurchaseData purchaseData;
    public GameObject bulletsPanel;

    public GameObject GetBulletsPanel()
    {
        return bulletsPanel;
    }
}
