/*
 * Runs a weapon shop screen that shows one weapon at a time and lets the player switch, upgrade,
 * equip it and buy ammo. The same stats go to a main panel, to optional "change_" mirror panels
 * and to a description popup. Start loads the weapons array, shows the first weapon and turns on
 * its models under the hand transforms. IncreaseWeaponButton moves the index cursor with
 * wraparound, swaps the active hand models and sets the animator's "Gun" parameter for a short
 * time. Every refresh reads its table stats from weaponUpgrades[upgradeIndex], so upgradeIndex is
 * reloaded from the selected weapon's level whenever Start, IncreaseWeaponButton or
 * UpgradeWeaponButton changes the selection or the level.
 */
using UnityEngine;
using UnityEngine.UI;
using DG;
using DG.Tweening;
using TMPro;

/// <summary>
/// Fields prefixed change_ feed a second copy of the panel, and most are null-checked before use.
/// The four pairs of change_ sliders are used without a check in UpdateGuns, so they must be
/// assigned.
/// </summary>
public class GunsUI : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI gunNameText, change_gunNameText;

    //Damage Panel//
    [Header("Damage Panel")]
    [SerializeField]
    private Slider damageIncrementalSlider;
    [Header("Damage Panel")]
    [SerializeField]
    private Slider change_damageIncrementalSlider;
    [SerializeField]
    private Slider damageActualSlider, change_damageActualSlider;
    [SerializeField]
    private TextMeshProUGUI damageAmountText, change_damageAmountText;
    [SerializeField]
    private TextMeshProUGUI gunLevelUpdateText, change_gunLevelUpdateText;


    //Bullets Per Shot Panel//
    [Header("Bullets Per Shot Panel")]
    [SerializeField]
    private Slider bulletsPerShotIncrementalSlider;
    [Header("Bullets Per Shot Panel")]
    [SerializeField]
    private Slider change_bulletsPerShotIncrementalSlider;
    [SerializeField]
    private Slider bulletsPerShotActualSlider, change_bulletsPerShotActualSlider;
    [SerializeField]
    private TextMeshProUGUI bulletsPerShotAmountText, change_bulletsPerShotAmountText;


    //Reload Panel//
    [Header("Reload Panel")]
    [SerializeField]
    private Slider reloadIncrementalSlider;
    [Header("Reload Panel")]
    [SerializeField]
    private Slider change_reloadIncrementalSlider;
    [SerializeField]
    private Slider reloadActualSlider, change_reloadActualSlider;
    [SerializeField]
    private TextMeshProUGUI reloadAmountText, change_reloadAmountText;

    [Header("Upgrade Cost")]
    [SerializeField]
    private TextMeshProUGUI upgradeButtonCostText;
    [Header("Upgrade Cost")]
    [SerializeField]
    private TextMeshProUGUI change_upgradeButtonCostText;
    [SerializeField]
    private Button upgradeButton,change_upgradeButton;

    [Header("Guns Glow")]
    public Image gunsGlow_1, gunsGlow_2;
    public Image gunsHighlighter_1, gunsHighlighter_2;
    public Image equipButtonImg;
    public Image change_equipButtonImg;
    public Sprite equipSelectedImg, equipNonSelectedImg;
    public TextMeshProUGUI  equippedText;
    public TextMeshProUGUI equippedButtonText;
    int gunsSelectedIndex;

    //description popup //
    [Header("Guns Description")]
    public TextMeshProUGUI desc_gunNameText;
    public TextMeshProUGUI desc_gunDescText;
    public TextMeshProUGUI desc_gunLevelText;

    public TextMeshProUGUI desc_initialDamageText;
    public TextMeshProUGUI desc_upgradedDamageText;

    public TextMeshProUGUI desc_initialBulletsPerShotText;
    public TextMeshProUGUI desc_upgradedBulletsPerShotText;

    public TextMeshProUGUI desc_initialReloadTimeText;
    public TextMeshProUGUI desc_upgradedReloadTimeText;

    public TextMeshProUGUI desc_upgradedCostText; 
    public Button desc_upgradeButton;

    public Image desc_gunImage;


    [Header("General")]
    public GameObject popUp;
    public GameObject popUpAmmo;

    // Conversion panel
    [Header("Conversion Panel")]
    public Slider conversionSlider;
    public TextMeshProUGUI conversionText;
    public TextMeshProUGUI change_conversionText;
    public TextMeshProUGUI desc_conversionText;

    public TextMeshProUGUI bulletsPerShotText;
    public TextMeshProUGUI change_bulletsPerShotText;

    public Transform leftHand;
    public Transform rightHand;

    public Transform change_leftHand;
    public Transform change_rightHand;

    public Animator playerAnimator;
    public Animator change_playerAnimator;

    /// <summary>
    /// index selects the entry in weapons. It is also the child index under each hand transform and
    /// the value sent to the animator. upgradeIndex selects the row of weaponUpgrades used for the
    /// displayed stats.
    /// </summary>
    int index, upgradeIndex;
    bool selected;

    int currentCost;

    /// <summary>
    /// Start replaces this with the weapon controller's array when that controller exists;
    /// otherwise the inspector array is used. It is fetched again after an upgrade and in
    /// ReplaceGun.
    /// </summary>
    public Weapon[] weapons;

    private UIManager uIManager;

    AmmoData ammoData;

    [SerializeField]
    private GameObject _bulletsData, _changeBulletsData;
    [SerializeField]
    private PurchaseData _data;

    private void Start()
    {
        if (GameController.Instance.weaponController != null)
        {
            weapons = GameController.Instance.weaponController.GetWeapons();
        }

        index = 0;
        // weaponLevel doubles as a zero-based row into weaponUpgrades: level 0 reads row 0 and is
        // shown as "Level 1".
        upgradeIndex = weapons[index].weaponInfo.weaponLevel;
        gunsSelectedIndex = 0;
        UpdateGuns();
        UpdateGunSlots();

        uIManager = GetComponent<UIManager>();


        // Each hand transform holds one child model per weapon, in the same order as the weapons
        // array, so child 0 here is the model for weapons[0].
        leftHand.GetChild(index).gameObject.SetActive(true);

        if(change_leftHand != null)
        {
            change_leftHand.GetChild(index).gameObject.SetActive(true);
        }

        rightHand.GetChild(index).gameObject.SetActive(true);

        if (change_rightHand != null)
        {
            change_rightHand.GetChild(index).gameObject.SetActive(true);
        }

        // Sets the animator's Gun parameter back to -1 after half a second. IncreaseWeaponButton
        // cancels this pending call before it schedules its own.
        Invoke("ResetAnim", 0.5f);

        // In the scene named "UI", ammo data comes from the UIManager on this object; in other
        // scenes it comes from the serialized fields.
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "UI")
            ammoData = new AmmoData(uIManager.purchaseData, uIManager.GetBulletsPanel());
        else
        {
            ammoData = new AmmoData(_data, _bulletsData);
            ammoData = new AmmoData(_data, _changeBulletsData);
        }
    }

    /// <summary>
    /// The parameter hides the index field, so buying ammo never moves the gun cursor. If BuyAmmo
    /// returns false, the popup is shown instead.
    /// </summary>
    public void BuyAmmoPack(int index)
    {
        if (!ammoData.BuyAmmo(index))
            popUp.SetActive(true);
    }

    /// <summary>
    /// Refreshes every label and slider from the given weapon. Damage and fire rate come from row
    /// upgradeIndex and the row after it. Reload is worked out from weaponLevel, and the ammo
    /// conversion comes from row 0.
    /// </summary>
    private void UpdateGuns(Weapon weapon)
    {
        gunNameText.text = weapon.weaponInfo.weaponName;
        // The coin HUD is refreshed only when a GameManager exists in the scene.
        if(GameManager.Instance != null)
        {
            GameManager.Instance._HUDController.UpdateCoins();
        }

        if(change_gunNameText != null)
        {
            change_gunNameText.text = gunNameText.text;
        }

        if(desc_gunNameText != null)
        {
            desc_gunNameText.text = gunNameText.text;
        }

        if (desc_gunDescText != null)
        {
            desc_gunDescText.text = weapon.weaponDetails.gunDescription;
        }

        if(desc_gunImage != null)
        {
            desc_gunImage.sprite = weapon.weaponDetails.weaponImage;
        }

        // The level is shown one-based, so weaponLevel 2 shows "Level 3", and the popup shows
        // "Level 3 upgrade".
        if(gunLevelUpdateText != null)
            gunLevelUpdateText.text = "Level " + (weapon.weaponInfo.weaponLevel + 1).ToString();
        if(change_gunLevelUpdateText != null)
        {
            change_gunLevelUpdateText.text = gunLevelUpdateText.text;
        }
        if (desc_gunLevelText != null)
            desc_gunLevelText.text = gunLevelUpdateText.text + " upgrade";
        // The conversion rate is always read from the first upgrade row, whatever the level.
        // SetUpdate(true) runs the tween on unscaled time, so it still animates while
        // Time.timeScale is 0.
        conversionSlider.DOValue(weapon.weaponDetails.weaponUpgrades[0].conversion, 0.2f).SetUpdate(true);
        bulletsPerShotText.text = weapon.weaponDetails.weaponUpgrades[0].conversion.ToString("N0") + " ammo units";
        if(change_bulletsPerShotText!=null)
        {
            change_bulletsPerShotText.text = weapon.weaponDetails.weaponUpgrades[0].conversion.ToString("N0") + " ammo units";
        }
        if(desc_conversionText!=null)
        {
            desc_conversionText.text = weapon.weaponDetails.weaponUpgrades[0].conversion.ToString("N0");
        }

        // With a positive rate, the label shows how many units the player's total ammo buys. For
        // example, total 50 with rate 100 shows "0", and total 300 with rate 100 shows "3". A rate
        // of zero or less shows "infinite", clears the ammo-units labels and never divides.
        if (weapon.weaponDetails.weaponUpgrades[0].conversion > 0)
        {
            if (GameController.Instance.userData.totalAmmo / weapon.weaponDetails.weaponUpgrades[0].conversion < 1)
            {
                conversionText.text = "0";
                if(change_conversionText!=null)
                {
                    change_conversionText.text = "0";
                }
            }else if(GameController.Instance.userData.totalAmmo / weapon.weaponDetails.weaponUpgrades[0].conversion >= 1)
            {
                conversionText.text = (GameController.Instance.userData.totalAmmo / weapon.weaponDetails.weaponUpgrades[0].conversion).ToString("N0");
                if (change_conversionText != null)
                {
                    change_conversionText.text = (GameController.Instance.userData.totalAmmo / weapon.weaponDetails.weaponUpgrades[0].conversion).ToString("N0");
                }
            }

        }else
        {
            conversionText.text = "infinite";
            if (change_conversionText != null)
            {
                change_conversionText.text = "infinite";
            }
            bulletsPerShotText.text = string.Empty;
            if (change_bulletsPerShotText != null)
            {
                change_bulletsPerShotText.text = string.Empty;
            }
        }
            //Damage Panel//
            damageActualSlider.DOValue(weapon.weaponDetails.weaponUpgrades[upgradeIndex].damage, 0.2f).SetUpdate(true);
            // The clamped index used below picks the next row, or the same row at the last one.
            // With 4 rows and upgradeIndex 3 it stays 3, so the Incremental slider equals the
            // Actual slider.
            change_damageActualSlider.DOValue(weapon.weaponDetails.weaponUpgrades[upgradeIndex].damage, 0.2f).SetUpdate(true);
            damageIncrementalSlider.DOValue(weapon.weaponDetails.weaponUpgrades[upgradeIndex < weapon.weaponDetails.weaponUpgrades.Length - 1 ? upgradeIndex + 1 : upgradeIndex].damage, 0.2f).SetUpdate(true);
            change_damageIncrementalSlider.DOValue(weapon.weaponDetails.weaponUpgrades[upgradeIndex < weapon.weaponDetails.weaponUpgrades.Length - 1 ? upgradeIndex + 1 : upgradeIndex].damage, 0.2f).SetUpdate(true);

            if(desc_initialDamageText!=null)
        {
            desc_initialDamageText.text = weapon.weaponDetails.weaponUpgrades[upgradeIndex].damage.ToString("0.0");
        }

        // The upgrade delta is shown only below level 5, a cutoff coded here apart from
        // weaponUpgrades.Length. From level 5 on, the delta text is blank.
        if(weapon.weaponInfo.weaponLevel < 5)
        {
            if (desc_upgradedDamageText != null)
            {
                // The delta is the next row's damage minus the current row's. For example, 12 then
                // 15 gives "+3.0".
                desc_upgradedDamageText.text = "+"+(weapon.weaponDetails.weaponUpgrades[upgradeIndex < weapon.weaponDetails.weaponUpgrades.Length - 1 ? upgradeIndex + 1 : upgradeIndex].damage - weapon.weaponDetails.weaponUpgrades[upgradeIndex].damage).ToString("0.0");
            }
        }else
        {
            if (desc_upgradedDamageText != null)
            {
                desc_upgradedDamageText.text = string.Empty;
            }
        }
        damageAmountText.text = weapon.weaponDetails.weaponUpgrades[upgradeIndex].damage.ToString();
        if (change_damageAmountText != null)
        {
            change_damageAmountText.text = weapon.weaponDetails.weaponUpgrades[upgradeIndex].damage.ToString();
        }
        //Bullets Per Shot Panel//
        bulletsPerShotActualSlider.DOValue(weapon.weaponDetails.weaponUpgrades[upgradeIndex].fireRate, 0.2f).SetUpdate(true);
        change_bulletsPerShotActualSlider.DOValue(weapon.weaponDetails.weaponUpgrades[upgradeIndex].fireRate, 0.2f).SetUpdate(true);
        bulletsPerShotIncrementalSlider.DOValue(weapon.weaponDetails.weaponUpgrades[upgradeIndex < weapon.weaponDetails.weaponUpgrades.Length - 1 ? upgradeIndex + 1 : upgradeIndex].fireRate, 0.2f).SetUpdate(true);
        change_bulletsPerShotIncrementalSlider.DOValue(weapon.weaponDetails.weaponUpgrades[upgradeIndex < weapon.weaponDetails.weaponUpgrades.Length - 1 ? upgradeIndex + 1 : upgradeIndex].fireRate, 0.2f).SetUpdate(true);

        if(desc_initialBulletsPerShotText!=null)
        {
            desc_initialBulletsPerShotText.text = weapon.weaponDetails.weaponUpgrades[upgradeIndex].fireRate.ToString();
        }

        if (weapon.weaponInfo.weaponLevel < 5)
        {
            if (desc_upgradedBulletsPerShotText != null)
            {
                desc_upgradedBulletsPerShotText.text = "+"+(weapon.weaponDetails.weaponUpgrades[upgradeIndex < weapon.weaponDetails.weaponUpgrades.Length - 1 ? upgradeIndex + 1 : upgradeIndex].fireRate - weapon.weaponDetails.weaponUpgrades[upgradeIndex].fireRate).ToString("0.0");
            }
        }else
        {
            if (desc_upgradedBulletsPerShotText != null)
            {
                desc_upgradedBulletsPerShotText.text = string.Empty;
            }
        }
        bulletsPerShotAmountText.text = weapon.weaponDetails.weaponUpgrades[upgradeIndex].fireRate.ToString();
        if (change_bulletsPerShotAmountText != null)
        {
            change_bulletsPerShotAmountText.text = weapon.weaponDetails.weaponUpgrades[upgradeIndex].fireRate.ToString();
        }
        

        //Reload Panel//
        reloadActualSlider.DOValue((weapon.weaponInfo.weaponLevel + 1f) / 6, 0.2f).SetUpdate(true);
        change_reloadActualSlider.DOValue((weapon.weaponInfo.weaponLevel + 1f) / 6, 0.2f).SetUpdate(true);
        
        reloadIncrementalSlider.DOValue((weapon.weaponInfo.weaponLevel + 2f) / 6, 0.2f).SetUpdate(true);
        change_reloadIncrementalSlider.DOValue((weapon.weaponInfo.weaponLevel + 2f) / 6, 0.2f).SetUpdate(true);

        if(desc_initialReloadTimeText!=null)
        {
            // "##,##" rounds to a whole number with group separators: level 0 gives 16.67, shown
            // as "17%", and level 2 gives "50%". The value is never 0 here, so the pattern never
            // yields an empty string.
            desc_initialReloadTimeText.text = (((weapon.weaponInfo.weaponLevel + 1f) / 6) * 100).ToString("##,##")+"%";
        }
        if (weapon.weaponInfo.weaponLevel < 5)
        {
            if (desc_upgradedReloadTimeText != null)
            {
                // The two terms always differ by 100/6, so every level below 5 shows "+17".
                desc_upgradedReloadTimeText.text = "+"+ ((((weapon.weaponInfo.weaponLevel + 2f) / 6) * 100) - ((weapon.weaponInfo.weaponLevel + 1f) / 6) * 100).ToString("N0");
            }
        }else
        {
            if (desc_upgradedReloadTimeText != null)
            {
                desc_upgradedReloadTimeText.text = string.Empty;
            }
        }
        reloadAmountText.text = (((weapon.weaponInfo.weaponLevel + 1f) / 6)*100).ToString("##,##")+"%";
        if (change_reloadAmountText != null)
        {
            change_reloadAmountText.text = (((weapon.weaponInfo.weaponLevel + 1f) / 6) * 100).ToString("##,##") + "%";
        }


        // The price at row upgradeIndex is the cost of the next upgrade. A price of 2500 shows
        // "2,500", and a price of zero or less shows "Full".
        if (upgradeButtonCostText!=null)
            upgradeButtonCostText.text = weapon.weaponDetails.weaponUpgrades[upgradeIndex].price > 0 ? weapon.weaponDetails.weaponUpgrades[upgradeIndex].price.ToString("##,##") : "Full";
        if(change_upgradeButtonCostText!=null)
        {
            change_upgradeButtonCostText.text = weapon.weaponDetails.weaponUpgrades[upgradeIndex].price > 0 ? weapon.weaponDetails.weaponUpgrades[upgradeIndex].price.ToString("##,##") : "Full";
        }
        if (desc_upgradedCostText != null)
        {
            desc_upgradedCostText.text = upgradeButtonCostText.text;
        }

        // The button's label is found with GetComponentInChildren, so equipButtonImg must carry a
        // Button and a child text. An equipped weapon shows "EQUIPPED" and the button cannot be
        // pressed.
        if (weapon.weaponInfo.equipped)
        {
            equipButtonImg.GetComponentInChildren<TextMeshProUGUI>().text = "EQUIPPED";
            equipButtonImg.GetComponent<Button>().interactable = false;
            if (change_equipButtonImg != null)
            {
                change_equipButtonImg.GetComponentInChildren<TextMeshProUGUI>().text = "EQUIPPED";
            }
            if (change_equipButtonImg != null)
            {
                change_equipButtonImg.GetComponent<Button>().interactable = false;
            }
        }
        else
        {
            equipButtonImg.GetComponentInChildren<TextMeshProUGUI>().text = "EQUIP";
            equipButtonImg.GetComponent<Button>().interactable = true;
            if (change_equipButtonImg != null)
            {
                change_equipButtonImg.GetComponentInChildren<TextMeshProUGUI>().text = "EQUIP";
            }

            if (change_equipButtonImg != null)
            {
                change_equipButtonImg.GetComponent<Button>().interactable = true;
            }
        }

    }

    private void UpdateGuns()
    {
        UpdateGuns(weapons[index]);
    }

    /// <summary>
    /// Runs on every enable, including once before Start. On the first enable it therefore reads
    /// weapons and upgradeIndex as they stand before Start assigns them.
    /// </summary>
    private void OnEnable()
    {
        UpdateGuns();

    }

    /// <summary>
    /// Moves the cursor and refreshes the panels. upgradeIndex is left unchanged, so the stats
    /// shown come from whatever row was last set.
    /// </summary>
    public void UpdateGuns(int _index)
    {
        index = _index;
        UpdateGuns(weapons[index]);
    }

    private void UpdateGunSlots()
    {
    }

    /// <summary>
    /// Switches to the next or previous gun
    /// </summary>
    /// <param name="_index">true for the next gun, false for the previous gun</param>
    public void IncreaseWeaponButton(bool _index)
    {
        // CancelInvoke stops any pending ResetAnim, so a quick series of swipes leaves only the
        // newest reset scheduled.
        CancelInvoke();
        AudioManager.instance.PlaySound("GunSwipe");
        // Both upgrade buttons are re-enabled on every switch. Only UpgradeWeaponButton disables
        // them, once a weapon reaches its last row.
        upgradeButton.interactable = true;
        desc_upgradeButton.interactable = true;
        // The current weapon's models are hidden before index changes, while it still points at
        // them.
        leftHand.GetChild(index).gameObject.SetActive(false);

        if (change_leftHand != null)
        {
            change_leftHand.GetChild(index).gameObject.SetActive(false);
        }

        rightHand.GetChild(index).gameObject.SetActive(false);

        if (change_rightHand != null)
        {
            change_rightHand.GetChild(index).gameObject.SetActive(false);
        }

        if (_index)
        {
            index++;
        }
        else
        {
            index--;
        }

        // The index wraps around: with 4 weapons, next from 3 gives 0 and previous from 0 gives 3.
        if (index >= weapons.Length)
        {
            index = 0;
        }
        else if (index < 0)
        {
            index = weapons.Length - 1;
        }

        leftHand.GetChild(index).gameObject.SetActive(true);

        if (change_leftHand != null)
        {
            change_leftHand.GetChild(index).gameObject.SetActive(true);
        }

        rightHand.GetChild(index).gameObject.SetActive(true);

        if (change_rightHand != null)
        {
            change_rightHand.GetChild(index).gameObject.SetActive(true);
        }

        // The new index is held in Gun for 0.5 seconds, and then ResetAnim sets it back to -1.
        playerAnimator.SetInteger("Gun", index);
        if (change_playerAnimator != null)
        {
            change_playerAnimator.SetInteger("Gun", index);
        }
        Invoke("ResetAnim", 0.5f);

        // upgradeIndex must follow the new weapon's level before the refresh, or the stat rows
        // would come from the previous weapon.
        upgradeIndex = weapons[index].weaponInfo.weaponLevel;

        UpdateGuns();
    }

    private void ResetAnim()
    {
        playerAnimator.SetInteger("Gun", -1);
        if (change_playerAnimator != null)
        {
            change_playerAnimator.SetInteger("Gun", -1);
        }
    }

    /// <summary>
    /// A successful purchase raises the level, saves, reports the new level to the mission
    /// controller, fetches the weapons again and reloads upgradeIndex. For example, with 6 rows a
    /// step from level 4 to 5 makes upgradeIndex 5, which is not below 5, so both upgrade buttons
    /// are disabled. A failed check records COINS as the purchase type and opens the popup.
    /// </summary>
    public void UpgradeWeaponButton()
    {
        if (CanPurchase(GameController.PurchaseType.COINS))
        {
            weapons[index].weaponInfo.weaponLevel++;
            GameController.Instance.weaponController.SaveWeaponData();
            // The mission key combines the Upgrade type, the Weapon parameter, the weapon's
            // gunNumber cast to a secondary parameter, and the Land territory.
            GameController.Instance.missionController.UpdateMission(OMission.GetMission(OMissionData.GetMissionData(MissionEnums.MissionTypes.Upgrade, MissionEnums.PrimaryParam.Weapon,
                (MissionEnums.SecondaryParam)weapons[index].weaponDetails.gunNumber, MissionEnums.Territory.Land)), weapons[index].weaponInfo.weaponLevel, true);
            weapons = GameController.Instance.weaponController.GetWeapons();

            upgradeIndex = weapons[index].weaponInfo.weaponLevel;

            if (upgradeIndex < weapons[index].weaponDetails.weaponUpgrades.Length - 1)
            {
                upgradeButton.interactable = true;
                desc_upgradeButton.interactable = true;
            }
            else
            {
                upgradeButton.interactable = false;
                desc_upgradeButton.interactable = false;
            }

            UpdateGuns();
        }
        else
        {
            GameController.Instance.purchaseType = GameController.PurchaseType.COINS;
            popUp.SetActive(true);
        }
    }

    /// <summary>
    /// Equips the weapon by its gunNumber after an AMMO purchase check. If the check fails, nothing
    /// changes and no popup appears.
    /// </summary>
    public void SelectGuns()
    {
        if (CanPurchase(GameController.PurchaseType.AMMO))
        {
            GameController.Instance.weaponController.SwitchWeapon(weapons[index].weaponDetails.gunNumber);

            UpdateGuns();
        }
    }


    /// <summary>
    /// Fetches the weapons again before selecting, so the equip check and the refresh use the
    /// controller's current data.
    /// </summary>
    public void ReplaceGun(int slot)
    {
        weapons = GameController.Instance.weaponController.GetWeapons();

        SelectGuns();

        UpdateGunSlots();
        UpdateGuns();
    }

    /// <summary>
    /// The price passed is read from the row at the weapon's own weaponLevel, not from
    /// upgradeIndex. The same price is passed for both COINS and AMMO checks.
    /// </summary>
    private bool CanPurchase(GameController.PurchaseType type)
    {
        return BattleCowExt.CanPurchase(type, weapons[index], weapons[index].weaponDetails.weaponUpgrades[weapons[index].weaponInfo.weaponLevel].price);
    }
}
