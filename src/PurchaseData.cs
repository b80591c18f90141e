using UnityEngine;

/// <summary>
/// The ammo packs on sale in the store, in the order their entries are listed.
/// </summary>
public class PurchaseData : ScriptableObject
{
    public AmmoPack[] ammoPacks;
}
