/*
 * Drives the main menu. It shows animated coin and ammo header counters, and a bottom tab bar that
 * swaps the play, store and mission panels and records the open tab in GameController.popUpOpened.
 * The play tab browses guns. index picks the weapon both in weaponController.GetWeapons() and
 * among the children of both hands, and upgradeIndex picks the upgrade tier shown on the stat
 * sliders. UpgradeWeaponButton buys the next level through BattleCowExt.CanPurchase, saves it and
 * refreshes the sliders. OnPlayClicked hides the 3D models and loads the scene of the current
 * farm.
 */
using System;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainMenuHandler : MonoBehaviour
{
    [Header("Header Screen")]
    public TextMeshProUGUI coinsHeaderText;
    public TextMeshProUGUI ammoHeaderText;

    [Header("Panels")]
    public float animTimer_Bottom;
    public GameObject playPanel;
    public GameObject storePanel;
    public GameObject missionPanel;

    public RectTransform playBottomRectTransform;
    public RectTransform storeBottomRectTransform;
    public RectTransform missionBottomRectTransform;

    /// <summary>
    /// Target heights of the selected tab and the other tabs. Only the height changes; each tab
    /// keeps its width.
    /// </summary>
    public float selectedInt_Bottom, nonSelectedInt_Bottom;
    public Sprite selectedImage_Bottom, nonSelectedImage_Bottom;
    public Color selectedColor, nonSelectedColor;

    [Header("Guns -> Guns Panel")]
    public TextMeshProUGUI gunsNameText;
    public TextMeshProUGUI gunsLevelNumberText;
    public TextMeshProUGUI gunsShotsAvailableText;
    public TextMeshProUGUI gunsBulletsPerShotText;
    public TextMeshProUGUI gunsDamageSliderText;
    public TextMeshProUGUI gunsBulletsPerShotSliderText;
    public TextMeshProUGUI gunsReloadSpeedSliderText;

    public TextMeshProUGUI gunsUpgradeCostButtonText;
    public Button gunsUpgradeButton;

    public Slider gunsDamageActualSlider;
    public Slider gunsDamageAfterSlider;
    public Slider gunsBulletsActualSlider;
    public Slider gunsBulletsAfterSlider;
    public Slider gunsReloadActualSlider;
    public Slider gunsReloadAfterSlider;

    public GameObject upgradeText;

    /// <summary>
    /// Position in GetWeapons() and also the child index under leftHand and rightHand, so both
    /// hands' children must follow the weapon list's order.
    /// </summary>
    int index = 0;
    /// <summary>
    /// The upgrade tier shown on the sliders. It is set from weaponLevel when the menu opens, when
    /// switching guns and after an upgrade.
    /// </summary>
    int upgradeIndex = 0;
    bool selected = false;
    int currentCost;



    [Header("Guns -> Cow Selection")]
    public Transform leftHand;
    public Transform rightHand;
    public Animator playerAnimator;
    public AnimatorOverrideController animatorOverride;

    [Header("Store -> Bullets")]
    public Transform ammoParent;

    [Header("3D Models")]
    public GameObject playerGO;
    public GameObject farmIconsPanelGO;




    #region New
    int myCoinInt, myAmmoInt;
    private void OnEnable()
    {
        // Each time the menu opens, it returns to the first weapon, in both hands.
        leftHand.GetChild(index).gameObject.SetActive(false);
        // The models of the last viewed gun are turned off before index resets, or they would stay
        // visible next to gun 0.
        rightHand.GetChild(index).gameObject.SetActive(false);
        index = 0;
        leftHand.GetChild(index).gameObject.SetActive(true);
        rightHand.GetChild(index).gameObject.SetActive(true);
        // The sliders open on the tier that matches the gun's saved level.
        upgradeIndex = GameController.Instance.weaponController.GetWeapons()[index].weaponInfo.weaponLevel;
        upgradeText.SetActive(false);
        ResetAnim();

        UpdateHeaderText(GameController.Instance.userData.totalCoins, GameController.Instance.userData.totalAmmo);
        ModelState(true);
        UpdateGuns();

        // Fills the ammo store under ammoParent from GameController's purchase data.
        ammoParent.InitStore(GameController.Instance.purchaseData);

        // Marks the guns tab as open. PopupHandler reads this to decide whether to hide its 3D
        // objects.
        GameController.Instance.popUpOpened = GameController.PopUp.GUNS;
    }

    /// <summary>
    /// Same counting tween as the in-game HUD: 1 s on unscaled time from the last shown values,
    /// formatted with N0.
    /// </summary>
    public void UpdateHeaderText(int _coins, int _ammo)
    {

        DOTween.To(() => myCoinInt, x => myCoinInt = x, _coins, 1.0f).SetUpdate(true).OnUpdate(() =>
        {
            coinsHeaderText.text = myCoinInt.ToString("N0");
        });

        DOTween.To(() => myAmmoInt, x => myAmmoInt = x, _ammo, 1.0f).SetUpdate(true).OnUpdate(() =>
        {
            ammoHeaderText.text = myAmmoInt.ToString("N0");
        });
    }
    #endregion



    #region Guns
    /// <summary>
    /// true steps to the next gun and false to the previous one, wrapping at both ends. With 4
    /// weapons, index 3 + 1 = 4, and 4 ≥ 4 gives 0. Index 0 − 1 = −1 gives 3.
    /// </summary>
    public void IncreaseWeaponButton(bool _index)
    {
        AudioManager.instance.PlaySound("GunSwipe");

        // Cancels any pending Invoke calls on this component, then turns upgrading back on until
        // the new gun's tier is checked below.
        CancelInvoke();
        gunsUpgradeButton.interactable = true;

        leftHand.GetChild(index).gameObject.SetActive(false);
        rightHand.GetChild(index).gameObject.SetActive(false);

        // Read while index still points at the outgoing gun, so the override's "PistolReload" slot
        // gets the old gun's idle clip. The "PistolIdle" slot below gets the new gun's.
        animatorOverride["PistolReload"] = GameController.Instance.weaponController.GetWeapons()[index].weaponDetails.controller["PistolIdle"];

        if (_index)
            index += 1;
        else
            index -= 1;

        if (index >= GameController.Instance.weaponController.GetWeapons().Length)
            index = 0;
        else if (index < 0)
            index = GameController.Instance.weaponController.GetWeapons().Length - 1;

        leftHand.GetChild(index).gameObject.SetActive(true);
        rightHand.GetChild(index).gameObject.SetActive(true);

        // The override controller is assigned before the ChangeGun trigger is set.
        playerAnimator.runtimeAnimatorController = animatorOverride;
        playerAnimator.SetTrigger("ChangeGun");

        animatorOverride["PistolIdle"] = GameController.Instance.weaponController.GetWeapons()[index].weaponDetails.controller["PistolIdle"];

        // With 5 upgrade tiers, levels 0 to 3 keep the button interactable and level 4 disables
        // it.
        upgradeIndex = GameController.Instance.weaponController.GetWeapons()[index].weaponInfo.weaponLevel;
        // Upgrading stays possible only while the new gun has a higher tier.
        gunsUpgradeButton.interactable = upgradeIndex < GameController.Instance.weaponController.GetWeapons()[index].weaponDetails.weaponUpgrades.Length - 1;

        UpdateGuns();
    }
    void UpdateGuns()
    {
        // Refreshes the stats panel for the gun at index.
        UpdateGuns(GameController.Instance.weaponController.GetWeapons()[index]);
    }
    void UpdateGuns(Weapon weapon)
    {
        gunsNameText.text = weapon.weaponInfo.weaponName;
        // weaponLevel is 0-based, so level 0 shows as "Level 1".
        gunsLevelNumberText.text = "Level " + (weapon.weaponInfo.weaponLevel + 1);
        // Ammo cost per shot always comes from tier 0, whatever the gun's level.
        gunsBulletsPerShotText.text = weapon.weaponDetails.weaponUpgrades[0].conversion.ToString("N0") + " ammo units";

        if (weapon.weaponDetails.weaponUpgrades[0].conversion > 0)
        {
            // Shots available is totalAmmo divided by that cost. For example, 250 ammo at 50 per
            // shot gives "5", and a quotient below 1 shows "0".
            if (GameController.Instance.userData.totalAmmo / weapon.weaponDetails.weaponUpgrades[0].conversion < 1)
            {
                gunsShotsAvailableText.text = "0";
            }
            else if (GameController.Instance.userData.totalAmmo / weapon.weaponDetails.weaponUpgrades[0].conversion >= 1)
            {
                gunsShotsAvailableText.text = (GameController.Instance.userData.totalAmmo / weapon.weaponDetails.weaponUpgrades[0].conversion).ToString("N0");
            }
        }
        else
        {
            // A cost of 0 or less means the gun uses no ammo, so shots read "infinite" and the
            // cost text is cleared.
            gunsShotsAvailableText.text = "infinite";
            gunsBulletsPerShotText.text = string.Empty;
        }

        Debug.LogError("R : " + weapon.weaponDetails.weaponUpgrades[upgradeIndex].damage * weapon.weaponDetails.weaponUpgrades[upgradeIndex].fireRate);

        // The "actual" slider shows damage × fireRate at upgradeIndex. The "after" slider shows
        // the next tier, or the same tier at the last one. For example, tier 2 with damage 10 and
        // fireRate 3 shows 30.
        gunsDamageActualSlider.DOValue(weapon.weaponDetails.weaponUpgrades[upgradeIndex].damage * weapon.weaponDetails.weaponUpgrades[upgradeIndex].fireRate, 0.2f).SetUpdate(true);
        gunsDamageAfterSlider.DOValue(weapon.weaponDetails.weaponUpgrades[(upgradeIndex >= weapon.weaponDetails.weaponUpgrades.Length - 1) ? upgradeIndex : upgradeIndex + 1].damage * weapon.weaponDetails.weaponUpgrades[(upgradeIndex >= weapon.weaponDetails.weaponUpgrades.Length - 1) ? upgradeIndex : upgradeIndex + 1].fireRate, 0.2f).SetUpdate(true);
        gunsDamageSliderText.text = (weapon.weaponDetails.weaponUpgrades[upgradeIndex].damage * weapon.weaponDetails.weaponUpgrades[upgradeIndex].fireRate).ToString("N0");

        // Fire rate follows the same pattern: the current tier against the next tier, clamped at
        // the last one.
        gunsBulletsActualSlider.DOValue(weapon.weaponDetails.weaponUpgrades[upgradeIndex].fireRate, 0.2f).SetUpdate(true);
        gunsBulletsAfterSlider.DOValue(weapon.weaponDetails.weaponUpgrades[(upgradeIndex >= weapon.weaponDetails.weaponUpgrades.Length - 1) ? upgradeIndex : upgradeIndex + 1].fireRate, 0.2f).SetUpdate(true);
        gunsBulletsPerShotSliderText.text = weapon.weaponDetails.weaponUpgrades[upgradeIndex].fireRate.ToString("N0");

        // Reload is computed from weaponLevel alone, not from the upgrade data. Level 2 gives 3/6
        // = 0.5 actual and 4/6 after, and the text reads "50%".
        gunsReloadActualSlider.DOValue((weapon.weaponInfo.weaponLevel + 1f) / 6, 0.2f).SetUpdate(true);
        gunsReloadAfterSlider.DOValue((weapon.weaponInfo.weaponLevel + 2f) / 6, 0.2f).SetUpdate(true);
        gunsReloadSpeedSliderText.text = (((weapon.weaponInfo.weaponLevel + 1f) / 6) * 100).ToString("##,##") + "%";

        // The gun at index 0 shows no cost button and no upgrade text. Other guns show the current
        // tier's price, or "Full" when the price is 0 or less. "##,##" writes 1500 as "1,500" in
        // an English culture.
        if (index == 0)
        {
            gunsUpgradeCostButtonText.transform.parent.gameObject.SetActive(false);
            upgradeText.SetActive(false);
        }
        else
        {
            gunsUpgradeCostButtonText.transform.parent.gameObject.SetActive(true);
            upgradeText.SetActive(true);

            gunsUpgradeCostButtonText.text = weapon.weaponDetails.weaponUpgrades[upgradeIndex].price > 0 ? weapon.weaponDetails.weaponUpgrades[upgradeIndex].price.ToString("##,##") : "Full";
        }
    }
    void ResetAnim()
    {
    }
    /// <summary>
    /// The price is read from the tier at weaponLevel. BattleCowExt.CanPurchase decides whether the
    /// purchase goes ahead.
    /// </summary>
    public void UpgradeWeaponButton()
    {
        Weapon selectedWeapon = GameController.Instance.weaponController.GetWeapons()[index];
        if (BattleCowExt.CanPurchase(GameController.PurchaseType.COINS, selectedWeapon, selectedWeapon.weaponDetails.weaponUpgrades[selectedWeapon.weaponInfo.weaponLevel].price))
        {
            BattleCowExt.UpdateHeaderUI();

            // The level is raised on the stored weapon and saved before upgradeIndex is synced to
            // it.
            GameController.Instance.weaponController.GetWeapons()[index].weaponInfo.weaponLevel += 1;
            GameController.Instance.weaponController.SaveWeaponData();

            upgradeIndex = GameController.Instance.weaponController.GetWeapons()[index].weaponInfo.weaponLevel;

            // With 5 tiers, an upgrade from level 3 to 4 gives 4 < 4, which is false, so the
            // button turns off at the last tier.
            if (upgradeIndex < GameController.Instance.weaponController.GetWeapons()[index].weaponDetails.weaponUpgrades.Length - 1)
            {
                gunsUpgradeButton.interactable = true;
            }
            else
            {
                gunsUpgradeButton.interactable = false;
            }
            UpdateGuns();
        }
        else
        {
            Debug.LogError("No coins Left Popup");
        }
    }
    #endregion



    #region Panel Bottom
    /// <summary>
    /// Each tab method runs the same steps. It grows its own tab to selectedInt_Bottom and shrinks
    /// the others, swaps sprites and label colours, shows one panel and sets popUpOpened: GUNS
    /// here, STORE for bullets and CHARACTERS for missions.
    /// </summary>
    public void OpenPlayPanel()
    {
        playBottomRectTransform.DOSizeDelta(new Vector2(playBottomRectTransform.sizeDelta.x, selectedInt_Bottom), animTimer_Bottom);
        storeBottomRectTransform.DOSizeDelta(new Vector2(storeBottomRectTransform.sizeDelta.x, nonSelectedInt_Bottom), animTimer_Bottom);
        missionBottomRectTransform.DOSizeDelta(new Vector2(missionBottomRectTransform.sizeDelta.x, nonSelectedInt_Bottom), animTimer_Bottom);

        playBottomRectTransform.GetComponent<Image>().sprite = selectedImage_Bottom;
        storeBottomRectTransform.GetComponent<Image>().sprite = nonSelectedImage_Bottom;
        missionBottomRectTransform.GetComponent<Image>().sprite = nonSelectedImage_Bottom;

        playBottomRectTransform.GetComponentInChildren<TextMeshProUGUI>().color = selectedColor;
        storeBottomRectTransform.GetComponentInChildren<TextMeshProUGUI>().color = nonSelectedColor;
        missionBottomRectTransform.GetComponentInChildren<TextMeshProUGUI>().color = nonSelectedColor;

        playPanel.SetActive(true);
        storePanel.SetActive(false);
        missionPanel.SetActive(false);
        GameController.Instance.popUpOpened = GameController.PopUp.GUNS;
    }
    public void OpenBulletsPanel()
    {
        storeBottomRectTransform.DOSizeDelta(new Vector2(storeBottomRectTransform.sizeDelta.x, selectedInt_Bottom), animTimer_Bottom);
        playBottomRectTransform.DOSizeDelta(new Vector2(playBottomRectTransform.sizeDelta.x, nonSelectedInt_Bottom), animTimer_Bottom);
        missionBottomRectTransform.DOSizeDelta(new Vector2(missionBottomRectTransform.sizeDelta.x, nonSelectedInt_Bottom), animTimer_Bottom);

        storeBottomRectTransform.GetComponent<Image>().sprite = selectedImage_Bottom;
        playBottomRectTransform.GetComponent<Image>().sprite = nonSelectedImage_Bottom;
        missionBottomRectTransform.GetComponent<Image>().sprite = nonSelectedImage_Bottom;

        storeBottomRectTransform.GetComponentInChildren<TextMeshProUGUI>().color = selectedColor;
        playBottomRectTransform.GetComponentInChildren<TextMeshProUGUI>().color = nonSelectedColor;
        missionBottomRectTransform.GetComponentInChildren<TextMeshProUGUI>().color = nonSelectedColor;

        playPanel.SetActive(false);
        storePanel.SetActive(true);
        missionPanel.SetActive(false);

        GameController.Instance.popUpOpened = GameController.PopUp.STORE;
    }
    public void OpenMissionsPanel()
    {
        missionBottomRectTransform.DOSizeDelta(new Vector2(missionBottomRectTransform.sizeDelta.x, selectedInt_Bottom), animTimer_Bottom);
        storeBottomRectTransform.DOSizeDelta(new Vector2(storeBottomRectTransform.sizeDelta.x, nonSelectedInt_Bottom), animTimer_Bottom);
        playBottomRectTransform.DOSizeDelta(new Vector2(playBottomRectTransform.sizeDelta.x, nonSelectedInt_Bottom), animTimer_Bottom);

        missionBottomRectTransform.GetComponent<Image>().sprite = selectedImage_Bottom;
        storeBottomRectTransform.GetComponent<Image>().sprite = nonSelectedImage_Bottom;
        playBottomRectTransform.GetComponent<Image>().sprite = nonSelectedImage_Bottom;

        missionBottomRectTransform.GetComponentInChildren<TextMeshProUGUI>().color = selectedColor;
        storeBottomRectTransform.GetComponentInChildren<TextMeshProUGUI>().color = nonSelectedColor;
        playBottomRectTransform.GetComponentInChildren<TextMeshProUGUI>().color = nonSelectedColor;

        playPanel.SetActive(false);
        storePanel.SetActive(false);
        missionPanel.SetActive(true);

        GameController.Instance.popUpOpened = GameController.PopUp.CHARACTERS;
    }
    #endregion

    #region Play button Function
    /// <summary>
    /// The loader shows first and the 3D menu models hide before the scene load starts.
    /// </summary>
    public void OnPlayClicked()
    {
        UIHandler.instance.Game_Loader_State(true);

        ModelState(false);

        AudioManager.instance.PlaySound("PlayButton");

        // Only the scene named "tutorial" has its DialogHandler elements disabled.
        if (SceneManager.GetActiveScene().name == "tutorial")
        {
            UnityEngine.Object.FindObjectOfType<DialogHandler>().DisableAllElements();
        }

        // The scene name is "Farm " plus the current farm, so farm 2 loads "Farm 2".
        UIHandler.instance.Load_Scene("Farm " + GameController.Instance.gameData.GetCurrentFarm());
    }
    #endregion

    #region Miscellaneous
    /// <summary>
    /// The farm icons panel and the player model are always switched together. OnEnable shows them
    /// and OnPlayClicked hides them.
    /// </summary>
    public void ModelState(bool _state)
    {
        farmIconsPanelGO.SetActive(_state);
        playerGO.SetActive(_state);
    }
    #endregion
}
