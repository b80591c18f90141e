using System;
using Const;
using UnityEngine;

/// <summary>
/// The player's purse and key, saved as JSON in PlayerPrefs. The constructor's coins and ammo are
/// the starting values of a new player.
/// </summary>
[Serializable]
public class UserData
{
    public int totalCoins;
    public int totalAmmo;
    public string userName = "Player";
    public bool keyCollected;

    public UserData(int coins, int ammo)
    {
        totalCoins = coins;
        totalAmmo = ammo;
        string json = PlayerPrefs.GetString(PrefKeys.UserData, null);
        if (!string.IsNullOrEmpty(json))
        {
            UserData saved = JsonUtility.FromJson<UserData>(json);
            totalCoins = saved.totalCoins;
            totalAmmo = saved.totalAmmo;
            userName = saved.userName;
            keyCollected = saved.keyCollected;
        }
    }

    // Adds (or with a negative amount takes) coins, never below zero, and saves.
    public void UpdateCoins(int amount)
    {
        totalCoins = Math.Max(0, totalCoins + amount);
        Save();
    }

    public void UpdateAmmo(int amount)
    {
        totalAmmo = Math.Max(0, totalAmmo + amount);
        Save();
    }

    public void Save()
    {
        PlayerPrefs.SetString(PrefKeys.UserData, JsonUtility.ToJson(this));
        PlayerPrefs.Save();
    }
}
