/*
 * Shows the reward popup after a friend is rescued, and its button records the pen as cleared and
 * goes back to the farm scene. UpdateUI sets the images and counts the coin text up to the reward.
 * FriendRescuedButton splits the global pen number into a farm index and a pen index within that
 * farm. It then unlocks that pen with three stars, saves, closes the popup and loads the matching
 * farm scene.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

public class FriendRescuedPopupHandler : MonoBehaviour
{
    public Image rightFriendImage;
    public Image[] friendsImage;
    public TextMeshProUGUI rewardText;

    /// <summary>
    /// Value the tween animates; nothing resets it, so a second UpdateUI counts from the last shown
    /// reward rather than from zero.
    /// </summary>
    int myCoinInt;

    public void UpdateUI(Sprite _currentRescuedFriendSprite, int _rewardedCoins, Sprite[] _friendsSprite)
    {
        rightFriendImage.sprite = _currentRescuedFriendSprite;
        // Counts from the current value to the reward over one second, rewriting the text with
        // thousands separators each step; SetUpdate(true) runs it on unscaled time so it still
        // moves while the game is paused.
        DOTween.To(() => myCoinInt, x => myCoinInt = x, _rewardedCoins, 1f).OnUpdate(() =>
         {
             rewardText.text = myCoinInt.ToString("N0");
         }).SetUpdate(true);

        // The loop follows the sprite array, so friendsImage needs at least as many slots; any
        // extra slots keep their old sprites.
        for (int i = 0; i < _friendsSprite.Length; i++)
        {
            friendsImage[i].sprite = _friendsSprite[i];
        }
    }

    public void FriendRescuedButton()
    {

        Debug.LogError("Implement this finction");

        GameController.Instance.missionController.ResetMissions();

        UIHandler.instance.joystickCanvas.SetActive(false);

        // currentPen numbers pens across all farms, five per farm: pen 12 gives farm index 12 / 5
        // = 2 and pen index 12 - 10 = 2.
        int _myFarmInt = GameController.Instance.currentPen / 5;
        int _myPenInt = GameController.Instance.currentPen - (_myFarmInt * 5);

        Debug.Log("Farm index " + _myFarmInt + " pen index " + _myPenInt);


        // Pen index 4 is the last of a farm's five, so clearing it marks the farm completed; index
        // 0 is excluded because 0 % 4 is also 0.
        if (_myPenInt != 0 && _myPenInt % 4 == 0)
        {
            GameController.Instance.gameData.farmData[_myFarmInt].completed = true;
        }

        GameController.Instance.gameData.farmData[_myFarmInt].penData[_myPenInt].locked = false;
        GameController.Instance.gameData.farmData[_myFarmInt].penData[_myPenInt].stars = 3;
        GameController.Instance.gameData.farmData[_myFarmInt].penData[_myPenInt].index = PlayerPrefs.GetInt("PEN_E");
        GameController.Instance.gameData.Save();
        UIHandler.instance.DisableGamePopups(this.gameObject);
        // Farm scenes are numbered from one, so farm index 2 loads "Farm 3".
        UIHandler.instance.Load_Scene("Farm " + (_myFarmInt + 1));
        PlayerPrefs.SetInt("ShowNewMissions", 0);
    }
}
