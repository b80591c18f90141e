using System;
using UnityEngine;

/// <summary>
/// What a gun is. gunNumber is 1-based and matches the gun's place in the weapon list.
/// </summary>
[Serializable]
public class WeaponDetails
{
    public int gunNumber;
    public Sprite weaponImage;
    public string gunDescription;
    public AnimatorOverrideController controller;
    public WeaponUpgrade[] weaponUpgrades;
}
