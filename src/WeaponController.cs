/*
 * Holds the weapons through WeaponData and tells registered IWeaponHandler objects when weapons
 * are initialized, equipped or switched. Spending ammo charges the equipped weapon's first-upgrade
 * conversion against the user's total ammo. When the remaining total can no longer cover one more
 * charge, the weapon at index 0 is equipped.
 */
using System.Collections.Generic;
using UnityEngine;


public class WeaponController
{
    private WeaponData weaponData;
    private List<IWeaponHandler> weaponHandler;


    public WeaponController(Weapon[] _weapons)
    {
        weaponData = new WeaponData(_weapons);
    }

    public void Register(IWeaponHandler handler)
    {
        // Wraps the single handler in a list and adds it without clearing earlier handlers.
        List<IWeaponHandler> list = new List<IWeaponHandler>();
        list.Add(handler);
        Register(list, false);
    }

    public void Register(List<IWeaponHandler> handlers, bool clearPrevious)
    {
        if (weaponHandler == null || clearPrevious)
            weaponHandler = new List<IWeaponHandler>();

        foreach (IWeaponHandler nextHandler in handlers)
        {
            // Duplicates are skipped, but every registered handler, old and new, is notified again
            // below.
            if (!weaponHandler.Contains(nextHandler))
                weaponHandler.Add(nextHandler);
        }

        foreach (IWeaponHandler h in weaponHandler)
        {
            if (h != null)
            {
                h.OnWeaponsInitialized(weaponData.EquippedWeapon);
                h.OnWeaponEquipped(weaponData.EquippedWeapon);
            }
        }
    }
    public Weapon[] GetWeapons()
    {
        return weaponData.weapons;
    }

    public Weapon GetEquippedWeapon()
    {
        return weaponData.EquippedWeapon;
    }

    public void SpendAmmo()
    {
        if (GameController.Instance.isTutorial)
        {
            return;
        }
        GameController.Instance.userData.UpdateAmmo(-weaponData.EquippedWeapon.weaponDetails.weaponUpgrades[0].conversion);
        GameManager.Instance._HUDController.UpdateBullets(weaponData.EquippedWeapon);
        GameManager.Instance._HUDController.UpdateAmmo();

        // If 5 remain after a spend and conversion is 10, this is true and the default weapon is
        // equipped.
        if (GameController.Instance.userData.totalAmmo < weaponData.EquippedWeapon.weaponDetails.weaponUpgrades[0].conversion)
        {
            SwitchToDefault();
        }
    }

    public void SwitchWeapon(int gunNumber)
    {
        // gunNumber is 1-based while EquippedWeaponIndex is 0-based. oldIndex keeps the previous
        // weapon in the same 1-based form for GetWeapon. For example, with index 2 equipped,
        // SwitchWeapon(1) gives oldIndex 3 and a new index of 0.
        int oldIndex = weaponData.EquippedWeaponIndex + 1;
        weaponData.EquippedWeaponIndex = gunNumber - 1;
        weaponData.EquippedWeapon.weaponInfo.equipped = true;
        weaponData.GetWeapon(oldIndex).weaponInfo.equipped = false;
        weaponData.UpdateWeapons();
        // The bullet pool is deleted on every switch, before any handler hears of the new weapon.
        BulletPool.DeletePool();
        if (weaponHandler != null)
        {
            foreach (IWeaponHandler h in weaponHandler)
            {
                // Handlers hear initialize, then switched with the old weapon, then equipped, in
                // that order.
                h.OnWeaponsInitialized(weaponData.EquippedWeapon);
                h.OnWeaponSwitched(weaponData.GetWeapon(oldIndex));
                h.OnWeaponEquipped(weaponData.EquippedWeapon);
            }
        }
    }

    public void SaveWeaponData()
    {
        weaponData.UpdateWeapons();
    }

    public void SwitchToDefault()
    {
        // Index 0 is the default. If it is already equipped nothing happens; otherwise
        // SwitchWeapon(1) selects it.
        if (weaponData.EquippedWeaponIndex == 0)
        {
            return;
        }
        SwitchWeapon(1);
    }
}
