using UnityEngine;

/// <summary>
/// Tuning shared by farms and pens; a scene's GameManager holds its own FarmStats or PenStats.
/// </summary>
public class GameStats : ScriptableObject
{
    public float cowHealth = 100;
    public int enemyAtOnce = 3;
    public GameObject playerPowerEffect;
}
