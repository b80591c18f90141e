/*
 * One shop offer: ammo amount sold for price coins, with icon.
 */
using System;
using UnityEngine;

[Serializable]
public class AmmoPack
{
    public int ammo;
    public int price;
    public Sprite icon;
}
