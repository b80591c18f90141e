using System.Globalization;
using UnityEngine;
using TMPro;

public class LoginHandler : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI playerNameText;
    [SerializeField]
    private TextMeshProUGUI coinsText;
    [SerializeField]
    private TextMeshProUGUI ammoText;

    void Awake()
    {
        FacebookSDKInit();
    }

    void Start()
    {
        if(GameController.Instance.userData!= null)
        {
            playerNameText.text = GameController.Instance.userData.userName;
            coinsText.text = GameController.Instance.userData.totalCoins.ToString("N0");
            ammoText.text = GameController.Instance.userData.totalAmmo.ToString("N0");
        }
    }

    public void UpdateData()
    {
        UpdateData(GameController.Instance.userData.totalCoins, GameController.Instance.userData.totalAmmo);
    }

    /// <summary>
    /// Each counter starts from the number now displayed. The label holds N0 text, read back with
    /// the group separator of the same culture.
    /// </summary>
    public void UpdateData(int coins, int ammo)
    {
        StartCoroutine(BattleCowExt.CountTo(int.Parse(coinsText.text, NumberStyles.AllowThousands), coins, coinsText));
        StartCoroutine(BattleCowExt.CountTo(int.Parse(ammoText.text, NumberStyles.AllowThousands), ammo, ammoText));
    }

    void FacebookSDKInit()
    {

    }

    void InitCallback()
    {

    }

    /// <summary>
    /// Freezes the game by setting Time.timeScale to 0 while the game is hidden, and restores
    /// normal speed with 1 when it is shown again.
    /// </summary>
    void OnHideUnity(bool isGameShown)
    {
        if (!isGameShown)
        {
            // Pause the game - we will need to hide
            Time.timeScale = 0;
        }
        else
        {
            // Resume the game - we're getting focus again
            Time.timeScale = 1;
        }
    }

    public void FacebookLogin()
    {

    }


}
