/*
 * A weapon panel that shows the equipped gun's image, its icon and how many bullets the stored
 * ammo buys. It registers with the weapon controller in Start and then gets updates through the
 * IWeaponHandler callbacks. SwitchGun opens the gun-switch screen instead of changing the weapon
 * itself.
 */
using UnityEngine;
using TMPro;

public class GunSwitch : MonoBehaviour, IWeaponHandler
{
    public GameObject[] gunSlots;

    public GameObject equippedGun;

    public Animator cowAnimator;

    public TextMeshProUGUI ammoUnitText;

    public UnityEngine.UI.Image gunIcon;
    public Sprite[] gunSprites;

    public int defaultSlot;

    void Start()
    {
        if (GameManager.Instance)
        {
            // Destroy is deferred to the end of the frame, so the registration below still runs in
            // this call.
            Destroy(GetComponent<GunSwitch>());
        }

        GameController.Instance.weaponController.Register(this);
    }

    private void OnEnable()
    {
        UpdateSlot(GameController.Instance.weaponController.GetEquippedWeapon());
    }

    public void SwitchToDefault()
    {
        SwitchGun(defaultSlot);
    }

    public void SwitchGun(int slot)
    {
        // The chosen slot becomes the new default, so SwitchToDefault later reopens the screen for
        // this slot.
        defaultSlot = slot;
        UIHandler.instance.Open_Game_Screen();
        UIHandler.instance.Open_Gun_Switch_Screen("Change Gun");

        UIHandler.instance.gameScreenHandler.hudPanelGO.SetActive(false);

        // In the tutorial, the dialog's panel, glow and text animation are hidden so they don't
        // sit over the switch screen.
        if(GameController.Instance.isTutorial)
        {
            FindObjectOfType<DialogHandler>().scene_6_panel.SetActive(false);
            FindObjectOfType<DialogHandler>().glowAnim.gameObject.SetActive(false);
            FindObjectOfType<DialogHandler>().textAnim.StopPlayback();
        }
    }

    public void OnWeaponsInitialized(Weapon equipped)
    {
        UpdateSlot(equipped);
        ammoUnitText.text = GameController.Instance.userData.totalAmmo.ToString("N0");
        UpdateBullets(equipped);
    }

    void UpdateSlot(Weapon weapon)
    {
        gunSlots[0].SetActive(true);
        // Only slot 0 is used, and its second child's first child must carry an Image.
        gunSlots[0].transform.GetChild(1).GetChild(0).GetComponent<UnityEngine.UI.Image>().sprite = weapon.weaponDetails.weaponImage;
    }

    public void UpdateBullets(Weapon weapon)
    {
        int bullets = 0;

        try
        {
            // Integer division gives whole bullets: 250 ammo at a conversion of 10 shows 25. A
            // conversion of 0 throws and blanks the text.
            bullets = GameController.Instance.userData.totalAmmo / weapon.weaponDetails.weaponUpgrades[0].conversion;
            ammoUnitText.text = bullets.ToString("N0");
        }
        catch (System.DivideByZeroException)
        {
            ammoUnitText.text = "";
        }
    }

    public void OnWeaponEquipped(Weapon equipped)
    {
        // gunNumber counts from 1, so gun 1 uses gunSprites[0].
        gunIcon.overrideSprite = gunSprites[equipped.weaponDetails.gunNumber - 1];
        UpdateBullets(equipped);
    }

    public void OnWeaponSwitched(Weapon switchedWeapon)
    {
        UpdateSlot(switchedWeapon);
    }

}
