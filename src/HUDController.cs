/*
 * A base HUD that shows coins, ammo and bullets and reacts to mission and weapon events. Mission
 * hooks and the action button are empty virtual methods that scene HUDs such as FarmHUD and PenHUD
 * override. Weapon callbacks refresh the gun slot, icon and bullet count. Coin and ammo totals are
 * pushed to the game screen handler, not written here.
 */
using UnityEngine;
using TMPro;


using UnityEngine.UI;
 

public class HUDController : MonoBehaviour, IMissionHandler, IWeaponHandler
{
    public Sprite filledStar;

    public GameObject missionObject;
    public GameObject missionKeyObject;
    public GameObject rescueTextObject;
    public GameObject rescueDuckObject;

    public Transform missionParent;

    public GameObject[] gunSlots;

    public TextMeshProUGUI coinsText;
    public TextMeshProUGUI ammoText; 
    public TextMeshProUGUI bulletsText; 

    public GameObject loading;
    /// <summary>
    /// Starts true; FarmHUD sets it true again once all missions are completed.
    /// </summary>
    public bool canProceed = true;


    public Slider reloadSlider;

    public Slider healthSlider;
    public Transform coinImgTransform;
    public Image gunIcon; 

    public Animator notEnoughAmmo;

    public Sprite[] gunSprites;

    public GameObject joystickCanvasGO;

    int totalCoinsVariable;
    Vector3 totalCoinsInitialSize;

    int totalAmmoVariable;
    [Header("Health Bar Slider")]
    public RectTransform sliderParent;
    public  GameObject healthBarSlider;

    public Image actionButton;

    public virtual void OnDoneClick()
    {

    }

    public virtual  void OnMissionComplete(int missionsCompleted)
    {
 
    }

    public virtual void OnAllMissionsCompleted()
    {

    }

    public void OnWeaponsInitialized(Weapon equipped)
    {
        UpdateSlot(equipped);
        coinsText.text = GameController.Instance.userData.totalCoins.ToString("N0");
        ammoText.text = GameController.Instance.userData.totalAmmo.ToString("N0");

        UpdateBullets(equipped);
    }

    public void OnWeaponEquipped(Weapon equipped)
    {
        gunIcon.overrideSprite = gunSprites[equipped.weaponDetails.gunNumber - 1];
        UpdateBullets(equipped);
    }

    public void OnWeaponSwitched(Weapon switchedWeapon)
    {
    }

    public virtual void OnActionButton()
    {

    }

    /// <summary>
    /// Pauses the game and sets the player to idle before opening the gun-switch screen, so the
    /// player stays still behind it.
    /// </summary>
    public void SwitchWeapon(int slot)
    {
        FindObjectOfType<PauseManager>().PauseGame();
        GameManager.Instance._Player._Locomotion2.Idle();
        UIHandler.instance.Open_Gun_Switch_Screen("Change Gun");
    }


    void UpdateSlot(Weapon weapon)
    {
        gunSlots[0].SetActive(true);
        // As in GunSwitch, only slot 0 is shown, and the Image is found at child 1, then its child
        // 0.
        gunSlots[0].transform.GetChild(1).GetChild(0).GetComponent<Image>().sprite = weapon.weaponDetails.weaponImage;
    }

    public void UpdateCoins()
    {
        // UpdateCoins and UpdateAmmo both send the current coin and ammo totals together.
        UIHandler.instance.gameScreenHandler.UpdateGameCoinsAndAmmoData(GameController.Instance.userData.totalCoins, GameController.Instance.userData.totalAmmo);
    }

    private void Start()
    {
        // Records the coin icon's starting scale and the coin total when the scene begins.
        totalCoinsInitialSize = coinImgTransform.localScale;
        totalCoinsVariable = GameController.Instance.userData.totalCoins;
    }
    public void UpdateAmmo()
    {
        UIHandler.instance.gameScreenHandler.UpdateGameCoinsAndAmmoData(GameController.Instance.userData.totalCoins, GameController.Instance.userData.totalAmmo);
    }

    public void UpdateBullets(Weapon weapon)
    {
        int bullets=0;
        try 
        {
           // Whole bullets come from integer division, e.g. 95 ammo at a conversion of 10 gives 9.
           // The first upgrade entry must exist.
           bullets= GameController.Instance.userData.totalAmmo / weapon.weaponDetails.weaponUpgrades[0].conversion;
            bulletsText.text = bullets.ToString("N0");
        }
        catch (System.DivideByZeroException)
        {
             // A conversion of 0 throws on division, and the weapon is then shown as needing no
             // ammo.
             bulletsText.text = "infinite";
        }
        
    }
}
