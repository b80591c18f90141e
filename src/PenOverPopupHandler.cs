/*
 * Shows the defeat popup after a pen. UpdateUI counts the coin text up, replaces the friend, boss
 * and minion preview copies and switches the camera to the pen-enter culling mask. Quit closes the
 * popup and goes back to the current farm scene, and Continue asks for a rewarded ad with the
 * pen-defeat state. Both buttons set the camera back to the normal mask.
 */
using UnityEngine;
using DG.Tweening;
using TMPro;

public class PenOverPopupHandler : MonoBehaviour
{
    public Transform friendTransformParent;
    public TextMeshProUGUI coinsText;
    public Transform bossTransformParent, minionTransformParent;

    /// <summary>
    /// Tween value; nothing resets it, so a repeat call counts from the amount shown before.
    /// </summary>
    int myCoinInt;

    GameObject tempFriend;
    GameObject tempBoss;
    GameObject tempMinion;
    #region  BUTTON CALLS
    public void ClickMe_Quit()
    {
        Debug.LogError("Click me");
        UIHandler.instance.DisableGamePopups(this.gameObject);
        UIHandler.instance.joystickCanvas.SetActive(false);
        UIHandler.instance.Load_Scene("Farm " + GameController.Instance.gameData.GetCurrentFarm());
        UIHandler.instance.camera.cullingMask = GameController.Instance.normalMask;

    }

    /// <summary>
    /// This button does not close the popup or change the joystick itself; it only starts the ad
    /// and restores the mask.
    /// </summary>
    public void ClickMe_Continue()
    {
        Debug.LogError("Click me");
        AdsManager.instance.ShowRewardedAd(AdsManager.AdsStates.PenDefeat, 0);
        UIHandler.instance.camera.cullingMask = GameController.Instance.normalMask;
    }
    #endregion

    public void UpdateUI(int _coins, GameObject _friendsGO, GameObject _bossGO, GameObject _minionGO)
    {
        UIHandler.instance.camera.cullingMask = GameController.Instance.penEnterMask;
        // Runs over one second on unscaled time, so the count still animates while the game is
        // paused.
        DOTween.To(() => myCoinInt, x => myCoinInt = x, _coins, 1f).OnUpdate(() =>
         {
             coinsText.text = myCoinInt.ToString("N0");
         }).SetUpdate(true);

        // Destroy takes effect at the end of the frame, and only child 0 is removed, so each
        // parent is expected to hold one preview.
        if (friendTransformParent.childCount > 0)
        {
            Destroy(friendTransformParent.GetChild(0).gameObject);

        }

        if (bossTransformParent.childCount > 0)
        {
            Destroy(bossTransformParent.GetChild(0).gameObject);

        }

        if (minionTransformParent.childCount > 0)
        {
            Destroy(minionTransformParent.GetChild(0).gameObject);

        }

        // Unlike the pen-enter popup, the friend copy here goes on the Icon layer and is not
        // turned around.
        if (_friendsGO != null)
        {
            tempFriend = Instantiate(_friendsGO, friendTransformParent);
            tempFriend.layer = LayerMask.NameToLayer("Icon");
            tempFriend.transform.localPosition = Vector3.zero;
            // A copy carrying DisableAllScripts has DisableScripts called; a copy without one
            // keeps its scripts running.
            DisableAllScripts _disable = tempFriend.GetComponent<DisableAllScripts>();
            if (_disable != null)
            {
                _disable.DisableScripts();
            }
        }
        if (_bossGO != null)
        {
            tempBoss = Instantiate(_bossGO, bossTransformParent);
            tempBoss.layer = LayerMask.NameToLayer("Icon");
            tempBoss.transform.localPosition = Vector3.zero;
            DisableAllScripts _disable = tempBoss.GetComponent<DisableAllScripts>();
            if (_disable != null)
            {
                _disable.DisableScripts();
            }
        }

        if (_minionGO != null)
        {
            tempMinion = Instantiate(_minionGO, minionTransformParent);
            tempMinion.layer = LayerMask.NameToLayer("Icon");
            tempMinion.transform.localPosition = Vector3.zero;
            DisableAllScripts _disable = tempMinion.GetComponent<DisableAllScripts>();
            if (_disable != null)
            {
                _disable.DisableScripts();
            }
        }

        Debug.LogError("Disable all scripts");
    }
}
