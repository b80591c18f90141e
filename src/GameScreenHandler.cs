/*
 * Runs the in-game HUD and the in-game popups. The HUD has coin and ammo counters that count up or
 * down to new totals while their icons pulse, and two health sliders that move at different
 * speeds. The popups share one container, inGamePopups, and one title text. Each Open method hides
 * the panels listed in DisableAllScreens, shows its own panel, sets the title, passes its data to
 * that panel's handler and then shows the container. Awake hides the container, and OnEnable loads
 * the counters from GameController's user data.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GameScreenHandler : MonoBehaviour
{
    [Header("HUD Elements")]
    public Slider greenHealthSlider;
    public Slider redHealthSlider;
    public TextMeshProUGUI gameCoinText, gameAmmoText;
    public Transform gameCoinImage, gameAmmoImage;

    public GameObject hudPanelGO;

    public GameObject inGamePopups;

    public GameObject farmEnterGO;
    public GameObject pauseGO;

    [Header("Pop Title")]
    public TextMeshProUGUI popUpTitleText;

    [Header("Farm Game Over")]
    public GameObject farmGameOverPanel;
    public FarmGameOverPopupHandler farmGameOverPopupHandler;

    [Header("Farm Complete")]
    public GameObject farmCompletePanel;

    [Header("Friends Rescued")]
    public GameObject friendsRescuedPanel;
    public FriendRescuedPopupHandler friendRescuedPopupHandler;

    [Header("Key Spawned")]
    public GameObject keySpawnedPanel;

    [Header("Farm Unlocked")]
    public GameObject farmUnlockedPanel;

    [Header("Pen Enter Screen")]
    public GameObject penEnterPop;
    public PenEnterPopupHandler penEnterPopupHandler;

    [Header("Pen Over Screen")]
    public GameObject penOverPop;
    public PenOverPopupHandler penOverPopupHandler;

    [Header("Rewarded Screen")]
    public GameObject rewardedPopup;
    public RewardScreenHandler rewardScreenHandler;

    /// <summary>
    /// Values the counters show right now. The tweens start from them, so the first update counts
    /// up from 0.
    /// </summary>
    int myCoinInt, myAmmoInt;
    Vector3 coinsInitialSize, ammoInitialSize;
    /// <summary>
    /// Runs each time the HUD is enabled, so the counters animate from their last shown values to
    /// the stored totals. On the first activation Unity has already run Awake.
    /// </summary>
    private void OnEnable()
    {
        UpdateGameCoinsAndAmmoData(GameController.Instance.userData.totalCoins, GameController.Instance.userData.totalAmmo);
    }
    void Awake()
    {
        coinsInitialSize = gameCoinImage.localScale;
        ammoInitialSize = gameAmmoImage.localScale;
        // The HUD starts with no popup showing.
        PopupState(false);
    }
    void PopupState(bool _status)
    {
        inGamePopups.SetActive(_status);
    }
    /// <summary>
    /// Called first by every Open method, so only the panel it turns on afterwards stays visible.
    /// </summary>
    void DisableAllScreens()
    {
        farmGameOverPanel.SetActive(false);
        farmCompletePanel.SetActive(false);
        friendsRescuedPanel.SetActive(false);
        keySpawnedPanel.SetActive(false);
        farmUnlockedPanel.SetActive(false);
        penEnterPop.SetActive(false);
        penOverPop.SetActive(false);
        farmEnterGO.SetActive(false);
        pauseGO.SetActive(false);
    }
    /// <summary>
    /// Both counters tween over 1 s to the target. SetUpdate(true) puts the tweens on unscaled
    /// time, so they still run when Time.timeScale is 0. N0 adds group separators for the current
    /// culture and no decimals, so 1500 shows as "1,500" in an English culture.
    /// </summary>
    public void UpdateGameCoinsAndAmmoData(int _coins, int _ammo)
    {
        // The scale is reset first, so a pulse that starts while another is still running begins
        // from normal size.
        gameCoinImage.localScale = Vector3.one;
        gameAmmoImage.localScale = Vector3.one;

        DOTween.To(() => myCoinInt, x => myCoinInt = x, _coins, 1.0f).SetUpdate(true).OnUpdate(() =>
        {
            gameCoinText.text = myCoinInt.ToString("N0");
        });

        DOTween.To(() => myAmmoInt, x => myAmmoInt = x, _ammo, 1.0f).SetUpdate(true).OnUpdate(() =>
        {
            gameAmmoText.text = myAmmoInt.ToString("N0");
        });

        // Punches the scale by 0.2 on each axis over 0.1 s with vibrato 10, looped 3 times as a
        // yoyo. OnComplete then snaps it back to 1.
        gameCoinImage.DOPunchScale(new Vector3(0.2f, 0.2f, 0.2f), 0.1f, 10).SetLoops(3, LoopType.Yoyo).SetUpdate(true).OnComplete(() =>
        {
            gameCoinImage.localScale = Vector3.one;
        });

        gameAmmoImage.DOPunchScale(new Vector3(0.2f, 0.2f, 0.2f), 0.1f, 10).SetLoops(3, LoopType.Yoyo).SetUpdate(true).OnComplete(() =>
        {
            gameAmmoImage.localScale = Vector3.one;
        });
    }
    /// <summary>
    /// When _updateMaxHealth is true, both sliders jump to the new max and current health with no
    /// animation. The tweens below then target a value the sliders already hold. For a plain hit
    /// from 100 to 70, green reaches 70 at 0.2 s, and red waits 0.2 s and then takes until 0.9 s.
    /// </summary>
    public void UpdatePlayerHealth(float _health, float _maxHealth, bool _updateMaxHealth)
    {
        if (_updateMaxHealth)
        {
            greenHealthSlider.maxValue = redHealthSlider.maxValue = _maxHealth;
            greenHealthSlider.value = _health;
            redHealthSlider.value = _health;
        }

        greenHealthSlider.DOValue(_health, 0.2f).SetUpdate(true);
        redHealthSlider.DOValue(_health, 0.7f).SetDelay(0.2f).SetUpdate(true);
    }
    /// <summary>
    /// This is the pattern of every Open method: clear the panels, show one, set the shared title,
    /// fill that panel's handler, then show the container.
    /// </summary>
    public void OpenFarmGameOverPopUp(string _popupTitleText, int _coins, Sprite[] _friendsImages, int _currentFarmIndex)
    {
        DisableAllScreens();
        farmGameOverPanel.SetActive(true);
        popUpTitleText.text = _popupTitleText;
        farmGameOverPopupHandler.UpdateUI(_coins, _friendsImages, _currentFarmIndex);
        PopupState(true);
    }
    public void OpenFarmCompletePopUp(string _popupTitleText)
    {
        DisableAllScreens();
        farmCompletePanel.SetActive(true);
        popUpTitleText.text = _popupTitleText;
        PopupState(true);
    }
    public void OpenFriendsRescuedScreen(string _popupTitleText, Sprite _currentFriendSprite, int _rewardedCoins, Sprite[] _friendsSprite)
    {
        DisableAllScreens();
        friendsRescuedPanel.SetActive(true);
        popUpTitleText.text = _popupTitleText;
        friendRescuedPopupHandler.UpdateUI(_currentFriendSprite, _rewardedCoins, _friendsSprite);
        PopupState(true);
    }
    public void OpenKeySpawnedScreen(string _popupTitleText)
    {
        DisableAllScreens();
        keySpawnedPanel.SetActive(true);
        popUpTitleText.text = _popupTitleText;
        PopupState(true);
    }
    public void OpenFarmUnlockedScreen(string _popupTitleText)
    {
        DisableAllScreens();
        farmUnlockedPanel.SetActive(true);
        popUpTitleText.text = _popupTitleText;
        PopupState(true);
    }
    /// <summary>
    /// The pen button and play button are switched back on every time, because OpenGunSwitchScreen
    /// hides both on the same popup.
    /// </summary>
    public void OpenPenEnterScreen(string _popupTitleText, bool _isKeyCollected, GameObject _friendGO = null, GameObject _bossGO = null, GameObject _minionGO = null)
    {
        DisableAllScreens();
        penEnterPop.SetActive(true);
        popUpTitleText.text = _popupTitleText;
        penEnterPopupHandler.penButtonGO.SetActive(true);
        penEnterPopupHandler.playButton.gameObject.SetActive(true);
        penEnterPopupHandler.OpenPenPanel();
        penEnterPopupHandler.UpdateUI(_isKeyCollected, _friendGO, _bossGO, _minionGO);
        PopupState(true);
    }
    /// <summary>
    /// Reuses penEnterPop in gun-change mode. The pen button and play button are hidden, and
    /// OpenGunChangePanel runs after UpdateUI instead of OpenPenPanel before it.
    /// </summary>
    public void OpenGunSwitchScreen(string _popupTitleText, bool _isKeyCollected, GameObject _friendGO = null, GameObject _bossGO = null, GameObject _minionGO = null)
    {
        DisableAllScreens();
        penEnterPop.SetActive(true);
        popUpTitleText.text = _popupTitleText;
        penEnterPopupHandler.penButtonGO.SetActive(false);
        penEnterPopupHandler.UpdateUI(_isKeyCollected, _friendGO, _bossGO, _minionGO);
        penEnterPopupHandler.OpenGunChangePanel();
        penEnterPopupHandler.playButton.gameObject.SetActive(false);
        PopupState(true);
    }
    public void OpenPenOverScreen(string _popupTitleText, int _coins, GameObject _friendGO = null, GameObject _bossGO = null, GameObject _minionGO = null)
    {
        DisableAllScreens();
        penOverPop.SetActive(true);
        popUpTitleText.text = _popupTitleText;
        penOverPopupHandler.UpdateUI(_coins, _friendGO, _bossGO, _minionGO);
        PopupState(true);
    }
    /// <summary>
    /// missionsCompleted is passed straight to RewardScreenHandler.UpdateUI together with the coin
    /// amount.
    /// </summary>
    public void OpenRewardedAdsScreen(string _popupTitleText, int _rewardedCoins, bool missionsCompleted = false)
    {
        DisableAllScreens();
        rewardedPopup.SetActive(true);
        popUpTitleText.text = _popupTitleText;
        rewardScreenHandler.UpdateUI(_rewardedCoins, missionsCompleted);
        PopupState(true);
    }
    public void OpenFarmEnterScreen(string _popupTitleText)
    {
        DisableAllScreens();
        farmEnterGO.SetActive(true);
        popUpTitleText.text = _popupTitleText;
        PopupState(true);
    }
    public void OpenPauseScreen(string _popupTitleText)
    {
        DisableAllScreens();
        pauseGO.SetActive(true);
        popUpTitleText.text = _popupTitleText;
        PopupState(true);
    }

    // The farm-enter popup's close button: the farm then builds its missions.
    public void ClickMe_CloseFarmEnter()
    {
        // The popup is hidden and the joystick brought back before FarmManager is found.
        // FindObjectOfType searches the scene for an active FarmManager.
        UIHandler.instance.DisableGamePopups(farmEnterGO);
        UIHandler.instance.joystickCanvas.SetActive(true);
        FindObjectOfType<FarmManager>().CallBackFunction();
    }
}
