/*
 * Pairs a gun's details with the state that WeaponData saves and restores.
 */
using System;

[Serializable]
public class Weapon
{
    public WeaponDetails weaponDetails;
    public WeaponInfo weaponInfo;
}
