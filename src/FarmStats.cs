using UnityEngine;

/// <summary>
/// farmFriends are the animals rescued from the farm's pens, in pen order; each has a
/// SpriteRenderer child used as its picture.
/// </summary>
public class FarmStats : GameStats
{
    public GameObject[] farmFriends;
}
