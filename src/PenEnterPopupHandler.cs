/*
 * Drives the popup shown on entering a pen, with tabs for playing, changing guns and buying
 * bullets. It shows whether the key is collected and previews the friend, boss and minion models.
 * UpdateUI replaces the previous preview copies and switches the camera to the pen-enter culling
 * mask. The gun tab keeps a cursor, index, into the weapon controller's weapon list and a second
 * one, upgradeIndex, into that weapon's upgrade table. IncreaseWeaponButton moves the cursor,
 * swaps the held gun models and redraws the stats, and SelectGuns equips the weapon under the
 * cursor. Play turns the current farm's next pen into a global pen number and loads that pen
 * scene.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

public class PenEnterPopupHandler : MonoBehaviour
{
    public Button playButton;
    /// <summary>
    /// Exactly one of these is shown, chosen by whether the key was collected.
    /// </summary>
    public GameObject allMissionsCompleteScreen, missionsPendingScreen;

    [Header("Missions Complete Screen")]
    public Transform friendParentTransform;
    public Transform bossParentTransform, minionParentTransform;

    [Header("Panel Screens")]
    public GameObject playPanelScreen;
    public GameObject changeGunPanelScreen;
    public GameObject buyBulletPanelScreen;
    /// <summary>
    /// Tab headers restyled by the Open*Panel methods: the active one takes selectedInt,
    /// selectedImage and selectedColor, and the other two take the non-selected values.
    /// </summary>
    public RectTransform penPanelTransform;
    public RectTransform gunPanelTransform;
    public RectTransform buyBulletsTransform;
    public Sprite selectedImage;
    public Sprite nonSelectedImage;
    /// <summary>
    /// Target heights for the tab headers' sizeDelta.y; animTimer is the tween length in seconds.
    /// </summary>
    public float selectedInt;
    public float nonSelectedInt;
    public float animTimer;
    public Color selectedColor;
    public Color nonSelectedColor;


    [Header("Pen -> Guns Panel")]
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
    public Image equipButtonImg;
    public GameObject penButtonGO;
    public TextMeshProUGUI keyPriceText;
    /// <summary>
    /// Position in the weapon list shown on the gun tab; nothing resets it, so reopening the tab
    /// shows the last weapon viewed.
    /// </summary>
    int index;
    /// <summary>
    /// Row of the shown weapon's upgrade table used for the stat bars; it is set from the weapon's
    /// level each time the shown weapon changes.
    /// </summary>
    int upgradeIndex;
    bool selected;
    int currentCost;


    [Header("Pen -> Cow Selection")]
    public Transform leftHand;
    public Transform rightHand;
    public Animator playerAnimator;

    [Header("Store -> Bullets")]
    public Transform ammoParent;
    GameObject tempFriend;
    GameObject tempBoss;
    GameObject tempMinions;



    /// <summary>
    /// Call with the key state and the prefabs to preview; a null prefab leaves its slot empty once
    /// the old copy is removed.
    /// </summary>
    public void UpdateUI(bool _isKeyCollected, GameObject _friendGO = null, GameObject _bossGO = null, GameObject _minionGO = null)
    {
        allMissionsCompleteScreen.SetActive(_isKeyCollected);
        missionsPendingScreen.SetActive(!_isKeyCollected);
        playButton.interactable = _isKeyCollected;
        // Shows the key price string held by InAppManager.
        keyPriceText.text = InAppManager.instance.key_price;
        // Switches the camera to the pen-enter mask; PenOverPopupHandler's buttons set the normal
        // mask back.
        UIHandler.instance.camera.cullingMask = GameController.Instance.penEnterMask;
        // Destroy takes effect at the end of the frame, so the old copy is still a child while the
        // new one is added; only child 0 is removed.
        if(friendParentTransform.childCount > 0)
        {
            Destroy(friendParentTransform.GetChild(0).gameObject);

        }

        if(bossParentTransform.childCount > 0)
        {
            Destroy(bossParentTransform.GetChild(0).gameObject);

        }

        if(minionParentTransform.childCount > 0)
        {
            Destroy(minionParentTransform.GetChild(0).gameObject);

        }

        if(_friendGO != null)
        {
            // Copies are centred on their parent; the friend is also turned 180 degrees about Y
            // and, unlike the boss and minion, keeps the prefab's layer.
            tempFriend = Instantiate(_friendGO, friendParentTransform);
            tempFriend.transform.localPosition = Vector3.zero;
            tempFriend.transform.localEulerAngles = new Vector3(0, 180, 0);
            // A copy carrying DisableAllScripts has DisableScripts called at once; a copy without
            // one keeps its scripts running.
            DisableAllScripts _disable = tempFriend.GetComponent<DisableAllScripts>();
            if(_disable != null)
            {
                _disable.DisableScripts();
            }
        }
        if(_bossGO != null)
        {
            tempBoss = Instantiate(_bossGO, bossParentTransform);
            // Only the copy's root object is moved to the Icon layer.
            tempBoss.layer = LayerMask.NameToLayer("Icon");
            tempBoss.transform.localPosition = Vector3.zero;
            DisableAllScripts _disable = tempBoss.GetComponent<DisableAllScripts>();
            if (_disable != null)
            {
                _disable.DisableScripts();
            }
        }

        if(_minionGO != null)
        {
            tempMinions = Instantiate(_minionGO, minionParentTransform);
            tempMinions.layer = LayerMask.NameToLayer("Icon");
            tempMinions.transform.localPosition = Vector3.zero;
            DisableAllScripts _disable = tempMinions.GetComponent<DisableAllScripts>();
            if (_disable != null)
            {
                _disable.DisableScripts();
            }
        }
        Debug.LogError("Disable all scripts");
        Debug.LogError("Pen Enter Status " + friendParentTransform.gameObject.activeInHierarchy);
        // The three parents are forced active once the previews are set, whatever their state
        // before.
        friendParentTransform.gameObject.SetActive(true);
        bossParentTransform.gameObject.SetActive(true);
        minionParentTransform.gameObject.SetActive(true);
        Debug.LogError("Pen Enter Status 2 " + friendParentTransform.gameObject.activeInHierarchy);
    }

    private void OnEnable()
    {
        // Rebuilt from the purchase data on every enable, not just the first.
        BattleCowExt.InitStore(ammoParent, GameController.Instance.purchaseData);
    }

    #region [    BUTTONS    ]

    public void ClickMe_Play_Button()
    {
        Debug.LogError("Click here");
        playPanelScreen.SetActive(true);
        changeGunPanelScreen.SetActive(false);
        buyBulletPanelScreen.SetActive(false);
        // Shows the loading overlay before the scene load starts.
        GameManager.Instance._HUDController.loading.SetActive(true);

        // PenToOpen takes a zero-based farm index, so farm 1 passes 0; the result is offset by
        // five pens per farm, e.g. farm 2 with pen 3 next gives 3 + 1 * 5 = 8 and loads "Pen 8".
        int _currentPenInt = GameController.Instance.gameData.PenToOpen((GameManager.Instance as FarmManager).currentFarm - 1);
        _currentPenInt += ((GameManager.Instance as FarmManager).currentFarm - 1) * 5;
        // Stored in GameController so the rescue popup can later split it back into farm and pen.
        GameController.Instance.currentPen = _currentPenInt;
        UIHandler.instance.Load_Scene("Pen " + _currentPenInt);
    }

    public void ClickMe_Continue_Button()
    {
        Debug.LogError("Continue Click here");
        Debug.LogError("Unpause game");
        // Closes the popup and returns the joystick without loading a scene.
        UIHandler.instance.DisableGamePopups(this.gameObject);
        UIHandler.instance.joystickCanvas.SetActive(true);
    }

    public void ClickMe_Purchase_Key_Button()
    {
        Debug.LogError("Purchase Key Click here");
        // Asks InAppManager to buy the key product; nothing here waits for or reacts to the
        // result.
        InAppManager.instance.BuyProduct("ralnelor.meltavex.battlecowunleashed.key");
    }

    /// <summary>
    /// The three Open*Panel methods differ only in which tab is active: it grows to selectedInt and
    /// takes the selected sprite and colour, the other two shrink to nonSelectedInt, and only its
    /// screen is shown.
    /// </summary>
    public void OpenPenPanel()
    {
        // SetUpdate(true) runs the size tweens on unscaled time, so the tabs animate even while
        // the game is paused.
        penPanelTransform.DOSizeDelta(new Vector2(penPanelTransform.sizeDelta.x, selectedInt), animTimer).SetUpdate(true);
        gunPanelTransform.DOSizeDelta(new Vector2(gunPanelTransform.sizeDelta.x, nonSelectedInt), animTimer).SetUpdate(true);
        buyBulletsTransform.DOSizeDelta(new Vector2(buyBulletsTransform.sizeDelta.x, nonSelectedInt), animTimer).SetUpdate(true);
        // Each tab needs an Image on itself and a TextMeshProUGUI below it; GetComponentInChildren
        // uses the first one found.
        penPanelTransform.GetComponent<Image>().sprite = selectedImage;
        gunPanelTransform.GetComponent<Image>().sprite = nonSelectedImage;
        buyBulletsTransform.GetComponent<Image>().sprite = nonSelectedImage;
        penPanelTransform.GetComponentInChildren<TextMeshProUGUI>().color = selectedColor;
        gunPanelTransform.GetComponentInChildren<TextMeshProUGUI>().color = nonSelectedColor;
        buyBulletsTransform.GetComponentInChildren<TextMeshProUGUI>().color = nonSelectedColor;
        playPanelScreen.SetActive(true);
        changeGunPanelScreen.SetActive(false);
        buyBulletPanelScreen.SetActive(false);
    }

    public void OpenGunChangePanel()
    {
        gunPanelTransform.DOSizeDelta(new Vector2(gunPanelTransform.sizeDelta.x, selectedInt), animTimer).SetUpdate(true);
        penPanelTransform.DOSizeDelta(new Vector2(penPanelTransform.sizeDelta.x, nonSelectedInt), animTimer).SetUpdate(true);
        buyBulletsTransform.DOSizeDelta(new Vector2(buyBulletsTransform.sizeDelta.x, nonSelectedInt), animTimer).SetUpdate(true);
        gunPanelTransform.GetComponent<Image>().sprite = selectedImage;
        penPanelTransform.GetComponent<Image>().sprite = nonSelectedImage;
        buyBulletsTransform.GetComponent<Image>().sprite = nonSelectedImage;
        gunPanelTransform.GetComponentInChildren<TextMeshProUGUI>().color = selectedColor;
        penPanelTransform.GetComponentInChildren<TextMeshProUGUI>().color = nonSelectedColor;
        buyBulletsTransform.GetComponentInChildren<TextMeshProUGUI>().color = nonSelectedColor;
        playPanelScreen.SetActive(false);
        changeGunPanelScreen.SetActive(true);
        buyBulletPanelScreen.SetActive(false);
        // The gun tab shows the tier of the gun it opens on.
        upgradeIndex = GameController.Instance.weaponController.GetWeapons()[index].weaponInfo.weaponLevel;
        // Redraws the stats for the weapon at index using the level just read.
        UpdateGuns();
    }

    public void OpenBuyBulletsPanel()
    {
        buyBulletsTransform.DOSizeDelta(new Vector2(buyBulletsTransform.sizeDelta.x, selectedInt), animTimer).SetUpdate(true);
        gunPanelTransform.DOSizeDelta(new Vector2(gunPanelTransform.sizeDelta.x, nonSelectedInt), animTimer).SetUpdate(true);
        penPanelTransform.DOSizeDelta(new Vector2(penPanelTransform.sizeDelta.x, nonSelectedInt), animTimer).SetUpdate(true);

        buyBulletsTransform.GetComponent<Image>().sprite = selectedImage;
        gunPanelTransform.GetComponent<Image>().sprite = nonSelectedImage;
        penPanelTransform.GetComponent<Image>().sprite = nonSelectedImage;
        buyBulletsTransform.GetComponentInChildren<TextMeshProUGUI>().color = selectedColor;
        gunPanelTransform.GetComponentInChildren<TextMeshProUGUI>().color = nonSelectedColor;
        penPanelTransform.GetComponentInChildren<TextMeshProUGUI>().color = nonSelectedColor;
        playPanelScreen.SetActive(false);
        changeGunPanelScreen.SetActive(false);
        buyBulletPanelScreen.SetActive(true);
    }
    #endregion


    /// <summary>
    /// Shows the weapon at the current index, which must lie within the weapon list;
    /// IncreaseWeaponButton keeps it there by wrapping.
    /// </summary>
    void UpdateGuns()
    {
        UpdateGuns(GameController.Instance.weaponController.GetWeapons()[index]);
    }

    public void DisableBottom()
    {
        // Hides the great-grandparent of the gun tab header, so this depends on the header staying
        // at that depth in the hierarchy.
        gunPanelTransform.transform.parent.parent.parent.gameObject.SetActive(false);
    }

    /// <summary>
    /// Shot counts always read upgrade row 0, while the damage and fire rate bars read
    /// upgradeIndex; the "after" bars preview the next row, held at the last row.
    /// </summary>
    private void UpdateGuns(Weapon weapon)
    {
        gunsNameText.text = weapon.weaponInfo.weaponName;
        gunsLevelNumberText.text = "Level " + (weapon.weaponInfo.weaponLevel + 1).ToString();
        // conversion is the ammo one shot costs: 250 total ammo at conversion 40 shows 6 shots,
        // and any total below 40 shows 0.
        gunsBulletsPerShotText.text = weapon.weaponDetails.weaponUpgrades[0].conversion.ToString("N0") + " ammo units";
        if (weapon.weaponDetails.weaponUpgrades[0].conversion > 0)
        {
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
            // A conversion of zero or less means the weapon needs no ammo, so shots read infinite
            // and the per-shot text is cleared.
            gunsShotsAvailableText.text = "infinite";
            gunsBulletsPerShotText.text = string.Empty;
        }

        // The damage bar is damage times fire rate for the row, e.g. damage 10 at fire rate 3
        // shows 30.
        gunsDamageActualSlider.DOValue(weapon.weaponDetails.weaponUpgrades[upgradeIndex].damage * weapon.weaponDetails.weaponUpgrades[upgradeIndex].fireRate, 0.2f).SetUpdate(true);
        // At the last row the index stays at upgradeIndex, so the after bar matches the current
        // one instead of reading past the table.
        gunsDamageAfterSlider.DOValue(weapon.weaponDetails.weaponUpgrades[upgradeIndex >= weapon.weaponDetails.weaponUpgrades.Length - 1 ? upgradeIndex : upgradeIndex + 1].damage * weapon.weaponDetails.weaponUpgrades[upgradeIndex >= weapon.weaponDetails.weaponUpgrades.Length - 1 ? upgradeIndex : upgradeIndex + 1].fireRate, 0.2f).SetUpdate(true);
        gunsDamageSliderText.text = (weapon.weaponDetails.weaponUpgrades[upgradeIndex].damage * weapon.weaponDetails.weaponUpgrades[upgradeIndex].fireRate).ToString("N0");

        gunsBulletsActualSlider.DOValue(weapon.weaponDetails.weaponUpgrades[upgradeIndex].fireRate, 0.2f).SetUpdate(true);
        gunsBulletsAfterSlider.DOValue(weapon.weaponDetails.weaponUpgrades[upgradeIndex >= weapon.weaponDetails.weaponUpgrades.Length - 1 ? upgradeIndex : upgradeIndex + 1].fireRate, 0.2f).SetUpdate(true);
        gunsBulletsPerShotSliderText.text = weapon.weaponDetails.weaponUpgrades[upgradeIndex].fireRate.ToString("N0");

        // The reload bars ignore the table and use the weapon level over six: level 2 fills (2 +
        // 1) / 6 = 0.5 now and 4 / 6 after, and the text reads 50%.
        gunsReloadActualSlider.DOValue((weapon.weaponInfo.weaponLevel + 1f) / 6, 0.2f).SetUpdate(true);
        gunsReloadAfterSlider.DOValue((weapon.weaponInfo.weaponLevel + 2f) / 6, 0.2f).SetUpdate(true);
        gunsReloadSpeedSliderText.text = (((weapon.weaponInfo.weaponLevel + 1f) / 6) * 100).ToString("##,##") + "%";
        // A price of zero or less at the current row shows "Full".
        gunsUpgradeCostButtonText.text = weapon.weaponDetails.weaponUpgrades[upgradeIndex].price > 0 ? weapon.weaponDetails.weaponUpgrades[upgradeIndex].price.ToString("##,##") : "Full";
        
        // The equip button is disabled for the weapon that is already equipped.
        if(weapon.weaponInfo.equipped)
        {
            equipButtonImg.GetComponentInChildren<TextMeshProUGUI>().text = "EQUIPPED";
            equipButtonImg.GetComponent<Button>().interactable = false;
        }
        else
        {
            
            equipButtonImg.GetComponentInChildren<TextMeshProUGUI>().text = "EQUIP";
            equipButtonImg.GetComponent<Button>().interactable = true;
        }
    }

    /// <summary>
    /// Switches only when CanPurchase allows the AMMO type at amount 0 for this weapon; otherwise
    /// the tap does nothing and the screen is not redrawn.
    /// </summary>
    public void SelectGuns()
    {
        if(BattleCowExt.CanPurchase(GameController.PurchaseType.AMMO, GameController.Instance.weaponController.GetWeapons()[index], 0))
        {
            // Switches by the weapon's gunNumber rather than by index, then redraws to show the
            // new equipped state.
            GameController.Instance.weaponController.SwitchWeapon(GameController.Instance.weaponController.GetWeapons()[index].weaponDetails.gunNumber);
            UpdateGuns();
        }
    }

    /// <summary>
    /// true steps forward and false steps back through the weapon list, wrapping at both ends: with
    /// four weapons, back from 0 gives 3 and forward from 3 gives 0.
    /// </summary>
    public void IncreaseWeaponButton(bool _index)
    {
        AudioManager.instance.PlaySound("GunSwipe");
        // Cancels a pending ResetAnim from an earlier tap, so a quick second tap gets its own full
        // half-second of the gun animation.
        CancelInvoke();
        gunsUpgradeButton.interactable = true;
        // The old weapon's models are hidden before index changes, so only one gun shows in each
        // hand.
        leftHand.GetChild(index).gameObject.SetActive(false);
        rightHand.GetChild(index).gameObject.SetActive(false);
        if (_index)
        {
            index++;
        }
        else
        {
            index--;
        }

        if (index >= GameController.Instance.weaponController.GetWeapons().Length)
        {
            index = 0;
        }
        else if (index < 0)
        {
            index = GameController.Instance.weaponController.GetWeapons().Length - 1;
        }
        leftHand.GetChild(index).gameObject.SetActive(true);
        rightHand.GetChild(index).gameObject.SetActive(true);
        // The animator's Gun integer takes the new index, and ResetAnim sets it back to -1 after
        // half a second.
        playerAnimator.SetInteger("Gun", index);
        Invoke("ResetAnim", .5f);
        // Starts the stat bars at the new weapon's current level.
        upgradeIndex = GameController.Instance.weaponController.GetWeapons()[index].weaponInfo.weaponLevel;

        UpdateGuns();
    }

    void ResetAnim()
    {
        playerAnimator.SetInteger("Gun", -1);
    }

    public void ClickMe_Close()
    {
        UIHandler.instance.DisableGamePopups(this.gameObject);
        // The gun switch paused the game.
        UIHandler.instance.UnPauseGame();
        // Outside the tutorial the sticks come back and the healing sound plays if the player is
        // standing in grass; in the tutorial (its own sticks) the dialog moves on instead.
        if (!GameController.Instance.isTutorial)
        {
            UIHandler.instance.joystickCanvas.SetActive(true);
            if (GameController.Instance.currentGrassMono != null && GameController.Instance.currentGrassMono.isPlayerInGrass)
            {
                AudioManager.instance.PlaySound("Healing");
            }
        }
        else
        {
            // A DialogHandler must be in the scene during the tutorial for this lookup to find
            // one.
            FindObjectOfType<DialogHandler>().Load_Scene_7();
        }
    }

}
