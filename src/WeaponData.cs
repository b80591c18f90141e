using System;
using Const;
using UnityEngine;

/// <summary>
/// The guns with their saved levels and the equipped one. EquippedWeaponIndex is 0-based;
/// GetWeapon takes the 1-based gun number.
/// </summary>
[Serializable]
public class WeaponData
{
    public WeaponInfo[] weaponInfo;
    public int EquippedWeaponIndex;

    public Weapon[] weapons { get; private set; }

    public Weapon EquippedWeapon { get { return weapons[EquippedWeaponIndex]; } }

    public WeaponData(Weapon[] _weapons)
    {
        weapons = _weapons;
        string json = PlayerPrefs.GetString(PrefKeys.WeaponData, null);
        WeaponData saved = string.IsNullOrEmpty(json) ? null : JsonUtility.FromJson<WeaponData>(json);
        if (saved != null && saved.weaponInfo != null && saved.weaponInfo.Length == weapons.Length)
        {
            for (int i = 0; i < weapons.Length; i++)
            {
                weapons[i].weaponInfo.weaponLevel = saved.weaponInfo[i].weaponLevel;
            }
            EquippedWeaponIndex = Math.Min(Math.Max(saved.EquippedWeaponIndex, 0), weapons.Length - 1);
        }
        else
        {
            EquippedWeaponIndex = Math.Max(Array.FindIndex(weapons, w => w.weaponInfo.equipped), 0);
        }
        for (int i = 0; i < weapons.Length; i++)
        {
            weapons[i].weaponInfo.equipped = i == EquippedWeaponIndex;
        }
    }

    public Weapon GetWeapon(int gunNumber)
    {
        return weapons[gunNumber - 1];
    }

    /// <summary>
    /// Saves every gun's level and the equipped gun.
    /// </summary>
    public void UpdateWeapons()
    {
        weaponInfo = Array.ConvertAll(weapons, w => w.weaponInfo);
        PlayerPrefs.SetString(PrefKeys.WeaponData, JsonUtility.ToJson(this));
        PlayerPrefs.Save();
    }
}
