/*
 * Shows a reward popup: UpdateUI stores a coin amount and animates the shown count up to it, while
 * DoubleRewardedCoins credits that amount once more, animates to twice it and then closes the
 * popup. ClickME_Reward passes the same amount to the ad manager, so both depend on UpdateUI
 * setting rewardedCoins first.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Purchasing;

public class RewardScreenHandler : MonoBehaviour
{
    public TextMeshProUGUI rewardText;
    public TextMeshProUGUI rewardedText;
    public Button bonusButton;
    private int myCoinInt;
    int rewardedCoins;

    bool mCompleted;

    public void UpdateUI(int _rewardedCoins, bool missionsCompleted = false)
    {
        bonusButton.interactable = true;
        mCompleted = missionsCompleted;
        rewardedCoins= _rewardedCoins;
        rewardedText.text = "Get <color=green>" + rewardedCoins.ToString("N0") + " </color>bonus by watching ad";
        // The tween starts from myCoinInt's current value, which nothing here resets;
        // SetUpdate(true) keeps it running while Time.timeScale is zero.
        DOTween.To(() => myCoinInt, x => myCoinInt = x, _rewardedCoins, 1).OnUpdate(() =>
        {
            rewardText.text = myCoinInt.ToString("N0");
        }).SetUpdate(true);
    }

    public void DoubleRewardedCoins()
    {
        bonusButton.interactable = false;
        GameController.Instance.userData.UpdateCoins(rewardedCoins);
        // With rewardedCoins at 500, the label counts to 1,000, printed as "1,000" by the N0
        // format, matching the extra 500 credited above.
        DOTween.To(() => myCoinInt, x => myCoinInt = x, rewardedCoins * 2, 1).OnUpdate(() =>
        {
            rewardText.text = myCoinInt.ToString("N0");
        }).SetUpdate(true).OnComplete(()=>
        {
            // Closes the popup two seconds after the count finishes.
            Invoke(nameof(ClickMe_Exit), 2);
        });

        UIHandler.instance.gameScreenHandler.UpdateGameCoinsAndAmmoData(GameController.Instance.userData.totalCoins, GameController.Instance.userData.totalAmmo);
    }

    private void OnEnable()
    {
        // OnEnable runs before UpdateUI when the popup is shown; UpdateUI then writes the new
        // rewardedCoins.
        rewardedText.text = "Get <color=green>" + rewardedCoins.ToString("N0") + " </color>bonus by watching ad";
    }


    public void ClickME_Reward()
    {
        AdsManager.instance.ShowRewardedAd(AdsManager.AdsStates.MissionPopup, rewardedCoins);
    }

    public void ClickMe_Exit()
    {
        UIHandler.instance.DisableGamePopups(gameObject);

        UIHandler.instance.joystickCanvas.SetActive(true);
    }
}
