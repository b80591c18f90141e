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

    // The guns' saved state (level, equipped) replaces the inspector's.
    public WeaponData(Weapon[] _weapons)
    {
        weapons = _weapons;
        string json = PlayerPrefs.GetString(PrefKeys.WeaponData, null);
        if (!string.IsNullOrEmpty(json))
        {
            WeaponData saved = JsonUtility.FromJson<WeaponData>(json);
            for (int i = 0; i < weapons.Length; i++)
            {
                weapons[i].weaponInfo = saved.weaponInfo[i];
            }
            EquippedWeaponIndex = saved.EquippedWeaponIndex;
        }
    }

    public Weapon GetWeapon(int gunNumber)
    {
        return weapons[gunNumber - 1];
    }

    // Saves every gun's level and the equipped gun.
    public void UpdateWeapons()
    {
        weaponInfo = Array.ConvertAll(weapons, w => w.weaponInfo);
        PlayerPrefs.SetString(PrefKeys.WeaponData, JsonUtility.ToJson(this));
        PlayerPrefs.Save();
    }
}
