using System;
using UnityEngine;

/// <summary>
/// One upgrade tier. conversion is the ammo one shot costs (0: the gun needs no ammo); a price of
/// 0 or less marks the last tier.
/// </summary>
[Serializable]
public class WeaponUpgrade
{
    public int conversion;
    public float damage;
    public float fireRate;
    public int price;
    public AnimationClip fireAnimation;
}
