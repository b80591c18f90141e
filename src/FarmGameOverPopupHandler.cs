using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Popup shown when the cow dies on a farm: the coins, the farm's friends and the farm's icon;
/// continue after a rewarded ad, or quit to the main menu.
/// </summary>
public class FarmGameOverPopupHandler : MonoBehaviour
{
    public TextMeshProUGUI coinsText;
    public Image[] friendsImage;
    public GameObject[] farmIcons;

    int myCoinInt;

    // farmNumber is 1-based.
    public void UpdateUI(int coins, Sprite[] friends, int farmNumber)
    {
        DOTween.To(() => myCoinInt, x => myCoinInt = x, coins, 1f).OnUpdate(() =>
        {
            coinsText.text = myCoinInt.ToString("N0");
        }).SetUpdate(true);

        for (int i = 0; i < friends.Length; i++)
        {
            friendsImage[i].sprite = friends[i];
        }
        for (int i = 0; i < farmIcons.Length; i++)
        {
            farmIcons[i].SetActive(i == farmNumber - 1);
        }
    }

    public void ClickMe_Continue()
    {
        AdsManager.instance.ShowRewardedAd(AdsManager.AdsStates.FarmDefeat, GameManager.Instance.GetCoinsCollected());
    }

    public void ClickMe_Quit()
    {
        UIHandler.instance.DisableGamePopups(gameObject);
        UIHandler.instance.Load_Scene("UI");
    }
}
