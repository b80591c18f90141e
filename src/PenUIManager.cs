/*
 * Drives a menu and end-of-round UI: it copies the player's coin and ammo totals from
 * GameController.Instance.userData into text labels, switches between paired screens, and
 * highlights tabs. Each tab method tweens its buttons' heights with DOTween, swaps their sprites
 * and recolours each button's label, so one button gets the selected look and the others the
 * non-selected look. Every tween is created with SetUpdate(true), so it runs on unscaled time and
 * still plays while Time.timeScale is zero. Start fills the labels once; UpdatePenDefeatCoinsUI
 * animates a coin counter and then refreshes them. RespawnRewardedAds picks the ad state from the
 * active scene's name.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;

public class PenUIManager : MonoBehaviour
{
    /// <summary>
    /// Shared by the mid tabs, the bottom tabs and the change-gun buttons, so changing these
    /// recolours every tab label at once.
    /// </summary>
    [SerializeField]
    Color selectedColor;
    [SerializeField]
    Color nonSelectedColor;
    [SerializeField]
    GameObject CompletedPenScreen;
    [SerializeField]
    GameObject IncompletedPenScreen;
    [SerializeField]
    Button playButton;

    #region Top Panel
    [Header("Top Panel")]
    public TextMeshProUGUI coinsText;
    public TextMeshProUGUI ammoText;
    /// <summary>
    /// The change_ labels are optional, and UpdateCoinsAndAmmo null-checks them; coinsText and
    /// ammoText have no such check and must be assigned.
    /// </summary>
    public TextMeshProUGUI change_coinsText;
    public TextMeshProUGUI change_ammoText;
    public TextMeshProUGUI penOverCoinsText;
    #endregion

    #region Mid Panel
    [Header("Mid Panel")]
    [SerializeField]
    Sprite selectedImage;
    [Header("Mid Panel")]
    [SerializeField]
    Sprite nonSelectedImage;
    [Space]
    [SerializeField]
    float selectedInt;
    [SerializeField]
    float nonSelectedInt;
    [SerializeField]
    float animTimer;

    [Space]
    [SerializeField]
    RectTransform cowPanelButtonTransform;
    [SerializeField]
    RectTransform bulletsPanelButtonTransform;
    #endregion

    #region Bottom Panel
    [Header("Bottom Panel")]
    [SerializeField]
    Sprite selectedImage_Bottom;
    [Header("Bottom Panel")]
    [SerializeField]
    Sprite nonSelectedImage_Bottom;
    [Space]
    [SerializeField]
    float selectedInt_Bottom;
    [SerializeField]
    float nonSelectedInt_Bottom;
    [SerializeField]
    float animTimer_Bottom;

    [Space]
    [SerializeField]
    RectTransform gunPanelButtonTransform_Bottom;
    [SerializeField]
    RectTransform storePanelButtonTransform_Bottom;
    [SerializeField]
    RectTransform missionsPanelButtonTransform_Bottom;

    [Space]
    [SerializeField]
    RectTransform changeGunStorePanelButtonTransform_Bottom;
    [SerializeField]
    RectTransform changeGunMissionsPanelButtonTransform_Bottom;
    #endregion

    [Space]
    [SerializeField]
    GameObject changeGunScreen;
    [SerializeField]
    GameObject changeGunBulletsScreen;

    #region Functions
    private void Start()
    {
        // Shows the saved totals as soon as the object starts. The overlay counter is set to "+0"
        // so it holds a known value before UpdatePenDefeatCoinsUI tweens it.
        UpdateCoinsAndAmmo();

        penOverCoinsText.text = "+0";
    }

    public void OpenChangeGunScreen()
    {
        // The new widths come from the gun and store bottom buttons' current sizeDelta.x, not from
        // these buttons' own widths. Only the heights follow the selected and non-selected values.
        changeGunStorePanelButtonTransform_Bottom.DOSizeDelta(new Vector2(gunPanelButtonTransform_Bottom.sizeDelta.x, selectedInt_Bottom), animTimer_Bottom).SetUpdate(true);
        changeGunMissionsPanelButtonTransform_Bottom.DOSizeDelta(new Vector2(storePanelButtonTransform_Bottom.sizeDelta.x, nonSelectedInt_Bottom), animTimer_Bottom).SetUpdate(true);

        changeGunStorePanelButtonTransform_Bottom.GetComponent<Image>().sprite = selectedImage_Bottom;
        changeGunMissionsPanelButtonTransform_Bottom.GetComponent<Image>().sprite = nonSelectedImage_Bottom;

        changeGunStorePanelButtonTransform_Bottom.GetComponentInChildren<TextMeshProUGUI>().color = selectedColor;
        changeGunMissionsPanelButtonTransform_Bottom.GetComponentInChildren<TextMeshProUGUI>().color = nonSelectedColor;

        // Exactly one of the two change-gun screens is left active; OpenChangeGunBulletsScreen
        // sets the opposite pair.
        changeGunScreen.SetActive(true);
        changeGunBulletsScreen.SetActive(false);
    }

    public void OpenChangeGunBulletsScreen()
    {
        changeGunMissionsPanelButtonTransform_Bottom.DOSizeDelta(new Vector2(gunPanelButtonTransform_Bottom.sizeDelta.x, selectedInt_Bottom), animTimer_Bottom).SetUpdate(true);
        changeGunStorePanelButtonTransform_Bottom.DOSizeDelta(new Vector2(storePanelButtonTransform_Bottom.sizeDelta.x, nonSelectedInt_Bottom), animTimer_Bottom).SetUpdate(true);

        changeGunMissionsPanelButtonTransform_Bottom.GetComponent<Image>().sprite = selectedImage_Bottom;
        changeGunStorePanelButtonTransform_Bottom.GetComponent<Image>().sprite = nonSelectedImage_Bottom;

        changeGunMissionsPanelButtonTransform_Bottom.GetComponentInChildren<TextMeshProUGUI>().color = selectedColor;
        changeGunStorePanelButtonTransform_Bottom.GetComponentInChildren<TextMeshProUGUI>().color = nonSelectedColor;

        changeGunScreen.SetActive(false);
        changeGunBulletsScreen.SetActive(true);
    }

    public void OpenPenCompleteScreen()
    {
        CompletedPenScreen.SetActive(true);
        IncompletedPenScreen.SetActive(false);

        // Play is clickable only while the completed screen is shown; OpenPenInCompleteScreen
        // reverses both the screens and this flag.
        playButton.interactable = true;
    }

    public void OpenPenInCompleteScreen()
    {
        CompletedPenScreen.SetActive(false);
        IncompletedPenScreen.SetActive(true);

        playButton.interactable = false;
    }

    public void UpdateCoinsAndAmmo()
    {
        // The "N0" format adds group separators for the current culture and drops decimals, so
        // 12345 becomes "12,345" under a culture that uses commas.
        coinsText.text = GameController.Instance.userData.totalCoins.ToString("N0");
        if (change_coinsText != null)
        {
            change_coinsText.text = GameController.Instance.userData.totalCoins.ToString("N0");
        }
        ammoText.text = GameController.Instance.userData.totalAmmo.ToString("N0");
        if (change_ammoText != null)
        {
            change_ammoText.text = GameController.Instance.userData.totalAmmo.ToString("N0");
        }
    }

    /// <summary>
    /// This holds the last value shown by the coin counter. It is not reset in this class, so a
    /// second call to UpdatePenDefeatCoinsUI counts up or down from where the previous call ended,
    /// not from zero.
    /// </summary>
    int tempCoinInt = 0;

    public void UpdatePenDefeatCoinsUI()
    {
        // DOTween.To steps tempCoinInt from its current value to totalCoins over one second, and
        // OnUpdate writes each intermediate value with a "+" prefix. For example, going from 0 to
        // 500, the label passes through values between "+0" and "+500".
        DOTween.To(() => tempCoinInt, x => tempCoinInt = x, GameController.Instance.userData.totalCoins, 1).SetUpdate(true).OnUpdate(() => {
            penOverCoinsText.text = "+" + tempCoinInt.ToString("N0");
        });

        // This refreshes the totals at once, without waiting for the counter tween to finish.
        UpdateCoinsAndAmmo();
    }

    public void OpenCoinTab()
    {
        // The current width is read back into the target, so only the height animates. Calling
        // this during a running tween starts a second tween on the same size.
        cowPanelButtonTransform.DOSizeDelta(new Vector2(cowPanelButtonTransform.sizeDelta.x, selectedInt), animTimer).SetUpdate(true);
        bulletsPanelButtonTransform.DOSizeDelta(new Vector2(bulletsPanelButtonTransform.sizeDelta.x, nonSelectedInt), animTimer).SetUpdate(true);

        cowPanelButtonTransform.GetComponent<Image>().sprite = selectedImage;
        bulletsPanelButtonTransform.GetComponent<Image>().sprite = nonSelectedImage;

        // GetComponentInChildren finds the first TextMeshProUGUI on the button or its children. If
        // a button has several, only that first one is recoloured.
        cowPanelButtonTransform.GetComponentInChildren<TextMeshProUGUI>().color = selectedColor;
        bulletsPanelButtonTransform.GetComponentInChildren<TextMeshProUGUI>().color = nonSelectedColor;
    }

    public void OpenBulletsTab()
    {
        // This mirrors OpenCoinTab, with the selected and non-selected values swapped between the
        // two mid buttons.
        cowPanelButtonTransform.DOSizeDelta(new Vector2(cowPanelButtonTransform.sizeDelta.x, nonSelectedInt), animTimer).SetUpdate(true);
        bulletsPanelButtonTransform.DOSizeDelta(new Vector2(bulletsPanelButtonTransform.sizeDelta.x, selectedInt), animTimer).SetUpdate(true);

        cowPanelButtonTransform.GetComponent<Image>().sprite = nonSelectedImage;
        bulletsPanelButtonTransform.GetComponent<Image>().sprite = selectedImage;

        cowPanelButtonTransform.GetComponentInChildren<TextMeshProUGUI>().color = nonSelectedColor;
        bulletsPanelButtonTransform.GetComponentInChildren<TextMeshProUGUI>().color = selectedColor;
    }

    public void OpenGunsTab()
    {
        // The three bottom buttons behave as one group. Each of OpenGunsTab, OpenStoreTab and
        // OpenMissionsTab sets all three, so the last call decides which single button looks
        // selected.
        gunPanelButtonTransform_Bottom.DOSizeDelta(new Vector2(gunPanelButtonTransform_Bottom.sizeDelta.x, selectedInt_Bottom), animTimer_Bottom).SetUpdate(true);
        storePanelButtonTransform_Bottom.DOSizeDelta(new Vector2(storePanelButtonTransform_Bottom.sizeDelta.x, nonSelectedInt_Bottom), animTimer_Bottom).SetUpdate(true);
        missionsPanelButtonTransform_Bottom.DOSizeDelta(new Vector2(missionsPanelButtonTransform_Bottom.sizeDelta.x, nonSelectedInt_Bottom), animTimer_Bottom).SetUpdate(true);

        gunPanelButtonTransform_Bottom.GetComponent<Image>().sprite = selectedImage_Bottom;
        storePanelButtonTransform_Bottom.GetComponent<Image>().sprite = nonSelectedImage_Bottom;
        missionsPanelButtonTransform_Bottom.GetComponent<Image>().sprite = nonSelectedImage_Bottom;

        gunPanelButtonTransform_Bottom.GetComponentInChildren<TextMeshProUGUI>().color = selectedColor;
        storePanelButtonTransform_Bottom.GetComponentInChildren<TextMeshProUGUI>().color = nonSelectedColor;
        missionsPanelButtonTransform_Bottom.GetComponentInChildren<TextMeshProUGUI>().color = nonSelectedColor;
    }

    public void OpenStoreTab()
    {
        gunPanelButtonTransform_Bottom.DOSizeDelta(new Vector2(gunPanelButtonTransform_Bottom.sizeDelta.x, nonSelectedInt_Bottom), animTimer_Bottom).SetUpdate(true);
        storePanelButtonTransform_Bottom.DOSizeDelta(new Vector2(storePanelButtonTransform_Bottom.sizeDelta.x, selectedInt_Bottom), animTimer_Bottom).SetUpdate(true);
        missionsPanelButtonTransform_Bottom.DOSizeDelta(new Vector2(missionsPanelButtonTransform_Bottom.sizeDelta.x, nonSelectedInt_Bottom), animTimer_Bottom).SetUpdate(true);

        gunPanelButtonTransform_Bottom.GetComponent<Image>().sprite = nonSelectedImage_Bottom;
        storePanelButtonTransform_Bottom.GetComponent<Image>().sprite = selectedImage_Bottom;
        missionsPanelButtonTransform_Bottom.GetComponent<Image>().sprite = nonSelectedImage_Bottom;

        gunPanelButtonTransform_Bottom.GetComponentInChildren<TextMeshProUGUI>().color = nonSelectedColor;
        storePanelButtonTransform_Bottom.GetComponentInChildren<TextMeshProUGUI>().color = selectedColor;
        missionsPanelButtonTransform_Bottom.GetComponentInChildren<TextMeshProUGUI>().color = nonSelectedColor;
    }

    public void OpenMissionsTab()
    {
        gunPanelButtonTransform_Bottom.DOSizeDelta(new Vector2(gunPanelButtonTransform_Bottom.sizeDelta.x, nonSelectedInt_Bottom), animTimer_Bottom).SetUpdate(true);
        storePanelButtonTransform_Bottom.DOSizeDelta(new Vector2(storePanelButtonTransform_Bottom.sizeDelta.x, nonSelectedInt_Bottom), animTimer_Bottom).SetUpdate(true);
        missionsPanelButtonTransform_Bottom.DOSizeDelta(new Vector2(missionsPanelButtonTransform_Bottom.sizeDelta.x, selectedInt_Bottom), animTimer_Bottom).SetUpdate(true);

        gunPanelButtonTransform_Bottom.GetComponent<Image>().sprite = nonSelectedImage_Bottom;
        storePanelButtonTransform_Bottom.GetComponent<Image>().sprite = nonSelectedImage_Bottom;
        missionsPanelButtonTransform_Bottom.GetComponent<Image>().sprite = selectedImage_Bottom;

        gunPanelButtonTransform_Bottom.GetComponentInChildren<TextMeshProUGUI>().color = nonSelectedColor;
        storePanelButtonTransform_Bottom.GetComponentInChildren<TextMeshProUGUI>().color = nonSelectedColor;
        missionsPanelButtonTransform_Bottom.GetComponentInChildren<TextMeshProUGUI>().color = selectedColor;
    }

    public void RespawnRewardedAds()
    {
        // The scene name must match one of four exact strings, including the space and the digit.
        // Any other scene, including a differently cased name, falls to the else branch. Both
        // branches pass 0 as the second argument.
        if ((SceneManager.GetActiveScene().name == "Farm 1") || (SceneManager.GetActiveScene().name == "Farm 2") || (SceneManager.GetActiveScene().name == "Farm 3") || (SceneManager.GetActiveScene().name == "Farm 4"))
        {
            AdsManager.instance.ShowRewardedAd(AdsManager.AdsStates.FarmDefeat, 0);
        }
        else
        {
            AdsManager.instance.ShowRewardedAd(AdsManager.AdsStates.PenDefeat, 0);
        }
    }
    #endregion
}
