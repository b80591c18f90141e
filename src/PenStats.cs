using UnityEngine;

/// <summary>
/// A pen's fight: how many enemies come, and the friend to rescue with the boss and a minion
/// (the last three also serve as the popups' previews).
/// </summary>
public class PenStats : GameStats
{
    public int enemyCount;
    public GameObject friend;
    public GameObject boss;
    public GameObject minion;
}
