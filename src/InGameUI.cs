/*
 * Runs the in-game overlays of farm and pen scenes: background fades, canvas toggling, game-over,
 * pen win, farm complete, teleporter and rewarded-ad popups. Most screens hide mainCanvas as they
 * open, and enemies are held while end screens play. Coin rewards are saved to user data and then
 * counted up on a text with a tween. Game flow is sent on to GameManager, PlayerController,
 * UIHandler and AdsManager.
 */
using UnityEngine.SceneManagement;
using UnityEngine;
using DG.Tweening;
using TMPro;
using System.Collections;
using UnityEngine.UI;

public class InGameUI : MonoBehaviour
{
    public TextMeshProUGUI coinsText;
    public GameObject mainCanvas;
    public Image blackBG;


    public Image[] gameover_friendsImage;
    public GameObject farmGameOverScreen;

    public GameObject penCompleteScreen;

    public Image[] farmcomplete_friendsImage;
    public GameObject farmCompleteScreen;

    public GameObject teleporterScreen;
    public GameObject keySpawnedScreen;

    public Transform friendTransformParent;
    [HideInInspector]
    public int coinsCollected;
    [SerializeField]
    private TextMeshProUGUI _penCompletedUIText;
    [Header("Rewarded Ads")]
    public GameObject rewardedAdsPopupScreen;
    public TextMeshProUGUI missionTitleForAds;
    public TextMeshProUGUI missionRewardedForAds;
    public Button missionRewardedAdsButton;


    [Header("Farm Icons On Farm Over")]
    public GameObject[] farmIcons;


    [Header("Friend Rescued")]
    public Image friendRescuedImage;
    public Image[] friendsImage;
    public TextMeshProUGUI friendRescuedText;

    bool tintState;
    int tempCoinInt;
    private void Start()
    {
        // tintState starts true, so the first OnAnimationDone hides the main canvas and the next
        // call shows it again.
        tintState = true;
        coinsText.text = "0";
    }

    public void OnAnimationStart(float alpha)
    {
        // The fade waits 0.3 seconds and then runs over 0.5 seconds to the given alpha;
        // OnAnimationEnd clears it in 0.1 seconds.
        blackBG.DOFade(alpha, 0.5f).SetDelay(0.3f);
    }

    public void OnAnimationEnd()
    {
        blackBG.DOFade(0, 0.1f);
    }

    public void OnAnimationDone()
    {
        mainCanvas.SetActive(!(tintState));
        tintState = !tintState;

    }
    public void OnGameOver()
    {
        Debug.LogWarning("game over");
        string name = SceneManager.GetActiveScene().name;
        // The region number is the second space-separated word of the scene name, e.g. "Farm 3"
        // gives 3. A name without an integer second word makes int.Parse throw.
        string[] regionName = name.Split(' ');
        GameObject[] friends = ((FarmStats)GameManager.Instance.stats).farmFriends;
        Sprite[] friendsGotSprites = new Sprite[friends.Length];
        for (int i = 0; i < friends.Length; i++)
        {
            // Each friend's picture is the sprite of the first SpriteRenderer found on it or its
            // children.
            friendsGotSprites[i] = friends[i].GetComponentInChildren<SpriteRenderer>().sprite;
        }
        // Enemies are held before the player's death coroutine starts.
        GameManager.Instance._AIController.HoldEnemies(true);

        StartCoroutine(FindObjectOfType<PlayerController>().Die(friendsGotSprites, int.Parse(regionName[1])));
    }
    public void UpdatedCoinsCollected(int _totalCoins, float _delay, TextMeshProUGUI _textmeshText)
    {
        Debug.LogError("initi " + GameController.Instance.userData.totalCoins);
        // The new total is saved right away, before the count-up animation plays.
        GameController.Instance.userData.UpdateCoins(_totalCoins);
        GameController.Instance.userData.Save();
        Debug.LogError("final " + GameController.Instance.userData.totalCoins);

        // SetUpdate(true) makes the tween ignore timeScale, so the count still runs while the game
        // is paused. It goes from the last shown value to the coins given.
        DOTween.To(() => tempCoinInt, x => tempCoinInt = x, _totalCoins, 1.0f).SetDelay(_delay).SetUpdate(true).
            OnUpdate(() =>
            {
                _textmeshText.text = "+" + tempCoinInt.ToString("N0");
            });

        // Needs a FarmHUD in the loaded scene to refresh the totals shown on the game screen.
        FindObjectOfType<FarmHUD>().UpdateCoins();
    }
    public void ShowFriendsOnGameOver()
    {
        GameObject[] friends = ((FarmStats)GameManager.Instance.stats).farmFriends;
        // gameover_friendsImage must have at least as many entries as there are farm friends.
        for (int i = 0; i < friends.Length; i++)
        {
            gameover_friendsImage[i].sprite = friends[i].GetComponentInChildren<SpriteRenderer>().sprite;
        }
    }

    public void OnMissionsCompleted()
    {
        keySpawnedScreen.SetActive(true);
        mainCanvas.SetActive(false);
    }

    public void OnPenCompleted()
    {
        mainCanvas.SetActive(false);
       
        GameManager.Instance._AIController.HoldEnemies(true);
        StartCoroutine(SlowMoBossDefeat());
      
    }
    IEnumerator SlowMoBossDefeat()
    {
        // HoldEnemies is called again here, so the hold is in place even when the coroutine is
        // started from somewhere else.
        GameManager.Instance._AIController.HoldEnemies(true);
        yield return new WaitForSeconds(1.5f);
        FindObjectOfType<PlayerController>().PowerAnimation();
        yield return new WaitForSeconds(1.0f);
        // Slow motion at a tenth of normal speed. fixedDeltaTime is scaled by the same factor, so
        // physics keeps stepping as often per frame. Because WaitForSeconds uses scaled time, the
        // next one-second wait takes about ten real seconds.
        Time.timeScale = 0.1f;
        Time.fixedDeltaTime = Time.timeScale * 0.02f; //Fixed Update
        yield return new WaitForSeconds(1.0f);
        // Restores normal speed and the 0.02 fixed step before the win screen appears.
        Time.timeScale = 1;
        Time.fixedDeltaTime = Time.timeScale * 0.02f; //Fixed Update
        yield return new WaitForSeconds(3.0f);
        ShowPenWinScreen();
    }

    void ShowPenWinScreen()
    {
        // The current scene's stats are read as PenStats, while the list of friends comes from
        // GameController's first stats entry read as FarmStats.
        GameObject friend = ((PenStats)GameManager.Instance.stats).friend;
        GameObject[] friends = ((FarmStats)GameController.Instance.stats[0]).farmFriends;
        Sprite[] friendsGotSprites = new Sprite[friends.Length];
        for (int i = 0; i < friends.Length; i++)
        {
            friendsGotSprites[i] = friends[i].GetComponentInChildren<SpriteRenderer>().sprite;
        }


        UIHandler.instance.Open_Friend_Rescued_Screen("Pen Fight", friend.GetComponentInChildren<SpriteRenderer>().sprite, GameManager.Instance.GetCoinsCollected(), friendsGotSprites);
        AudioManager.instance.PlaySound("Applause");
    }
    public void FarmCompleteScreen()
    {
        GameManager.Instance._AIController.HoldEnemies(true);

        mainCanvas.SetActive(false);
        farmCompleteScreen.SetActive(true);

        GameManager.Instance._AIController.HoldEnemies(true);
        Debug.LogWarning("Farm complete");
    }

    /// <summary>
    /// The ad is requested with the coins collected in this run, under the farm-defeat state.
    /// </summary>
    public void WatchRewardedVideoAds()
    { 
        AdsManager.instance.ShowRewardedAd(AdsManager.AdsStates.FarmDefeat, GameManager.Instance.GetCoinsCollected()); // From Farm HUD
    }

    public void OpenTeleporterScreen()
    {
        // Every other end screen is turned off, so only the teleporter screen stays visible.
        mainCanvas.SetActive(false);
        farmGameOverScreen.SetActive(false);
        penCompleteScreen.SetActive(false);
        farmCompleteScreen.SetActive(false);
        teleporterScreen.SetActive(true);
    }

    public void EnableEnemies()
    {
        GameManager.Instance._AIController.HoldEnemies(false);
        FindObjectOfType<PauseManager>().UnPauseGame();
    }

    public void OpenRewardedAdsScreen()
    {
        // The TextMeshPro sprite tag puts the first sprite of the sprite asset in front of the
        // mission title.
        missionTitleForAds.text = "<sprite=0> " + GameController.Instance._rewardedMissionTitle;
        missionRewardedForAds.text = GameController.Instance. _rewardedMissionReward.ToString("N0");
        mainCanvas.SetActive(false);
        rewardedAdsPopupScreen.SetActive(true);
         // The game is paused while the popup is open; CloseRewardedAdsScreen unpauses it and
         // shows the main canvas again.
         FindObjectOfType<PauseManager>().PauseGame();
    }
    public void CloseRewardedAdsScreen()
    {
        mainCanvas.SetActive(true);
        rewardedAdsPopupScreen.SetActive(false);
        FindObjectOfType<PauseManager>().UnPauseGame();
    }
    public void PlayMissionRewardedAds()
    {
        AdsManager.instance.ShowRewardedAd(AdsManager.AdsStates.MissionPopup, GameManager.Instance.missionPopUp.currentReward);

    }
}
