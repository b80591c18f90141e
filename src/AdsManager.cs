using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Rewarded ads. The ad's placement is the state's name; a fully watched ad pays what the state
/// promises: the doubled mission reward, or the continue after a defeat.
/// </summary>
public class AdsManager : MonoBehaviour, IUnityAdsShowListener
{
    public enum AdsStates { MissionPopup, PenDefeat, FarmDefeat }

    public static AdsManager instance;

    AdsStates pendingState;
    int pendingAmount;

    void Awake()
    {
        BattleCowExt.KeepSingle(this, ref instance);
    }

    public void ShowRewardedAd(AdsStates state, int amount)
    {
        pendingState = state;
        pendingAmount = amount;
        Advertisement.Show(state.ToString(), this);
    }

    public void OnUnityAdsShowComplete(string placementId, UnityAdsShowCompletionState showCompletionState)
    {
        // A skipped or failed ad pays nothing and leaves the popup open.
        if (showCompletionState != UnityAdsShowCompletionState.COMPLETED)
        {
            return;
        }
        UserData user = GameController.Instance.userData;
        GameScreenHandler screens = UIHandler.instance.gameScreenHandler;
        switch (pendingState)
        {
            case AdsStates.MissionPopup:
                // The reward screen doubles the claimed reward; InGameUI's own screen pays the bonus.
                if (screens.rewardedPopup.activeInHierarchy)
                {
                    screens.rewardScreenHandler.DoubleRewardedCoins();
                }
                else
                {
                    user.UpdateCoins(pendingAmount);
                    FindObjectOfType<InGameUI>().CloseRewardedAdsScreen();
                }
                break;
            case AdsStates.PenDefeat:
            case AdsStates.FarmDefeat:
                user.UpdateCoins(pendingAmount);
                UIHandler.instance.DisableGamePopups(pendingState == AdsStates.PenDefeat ? screens.penOverPop : screens.farmGameOverPanel);
                UIHandler.instance.joystickCanvas.SetActive(true);
                FindObjectOfType<PlayerController>().Respawn();
                FindObjectOfType<InGameUI>().EnableEnemies();
                break;
        }
        screens.UpdateGameCoinsAndAmmoData(user.totalCoins, user.totalAmmo);
    }
}
