using System;

/// <summary>
/// The saved state of a gun; weaponLevel (0-based) indexes weaponUpgrades.
/// </summary>
[Serializable]
public class WeaponInfo
{
    public string weaponName;
    public int weaponLevel;
    public bool equipped;
}
