using System;
using Const;
using UnityEngine;

/// <summary>
/// Farm and pen progress, saved as JSON in PlayerPrefs. Farm indices are 0-based here; pens are
/// rescued in order, so the first PenToOpen entries of a farm are the rescued ones.
/// </summary>
[Serializable]
public class GameData
{
    public FarmData[] farmData;

    public GameData(int farmCount, int pensPerFarm)
    {
        string json = PlayerPrefs.GetString(PrefKeys.GameData, null);
        if (!string.IsNullOrEmpty(json))
        {
            farmData = JsonUtility.FromJson<GameData>(json).farmData;
            return;
        }
        farmData = new FarmData[farmCount];
        for (int f = 0; f < farmCount; f++)
        {
            farmData[f] = new FarmData { penData = new PenData[pensPerFarm] };
            for (int p = 0; p < pensPerFarm; p++)
            {
                farmData[f].penData[p] = new PenData();
            }
        }
    }

    // Pens rescued across all farms.
    public int totalPensUnlocked
    {
        get
        {
            int total = 0;
            for (int f = 0; f < farmData.Length; f++)
            {
                total += PenToOpen(f);
            }
            return total;
        }
    }

    // How many pens of the farm (0-based) are rescued, which is also the next pen to play.
    public int PenToOpen(int farmIndex)
    {
        int rescued = 0;
        foreach (PenData pen in farmData[farmIndex].penData)
        {
            if (!pen.locked)
            {
                rescued++;
            }
        }
        return rescued;
    }

    // The 1-based farm being played: the first one not completed, or the last.
    public int GetCurrentFarm()
    {
        for (int f = 0; f < farmData.Length; f++)
        {
            if (!farmData[f].completed)
            {
                return f + 1;
            }
        }
        return farmData.Length;
    }

    public void Save()
    {
        PlayerPrefs.SetString(PrefKeys.GameData, JsonUtility.ToJson(this));
        PlayerPrefs.Save();
    }
}
