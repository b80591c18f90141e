using UnityEngine;

/// <summary>
/// Buys ammo packs from PurchaseData with coins. Given a panel, it lists the packs there.
/// </summary>
public class AmmoData
{
    PurchaseData data;

    public AmmoData(PurchaseData data, GameObject bulletsPanel)
    {
        this.data = data;
        if (bulletsPanel != null)
        {
            bulletsPanel.transform.InitStore(data);
        }
    }

    /// <summary>
    /// Takes the pack's price in coins and adds its ammo, both saved; false when the coins do not
    /// reach.
    /// </summary>
    public bool BuyAmmo(int index)
    {
        AmmoPack pack = data.ammoPacks[index];
        UserData user = GameController.Instance.userData;
        if (user.totalCoins < pack.price)
        {
            return false;
        }
        user.UpdateCoins(-pack.price);
        user.UpdateAmmo(pack.ammo);
        BattleCowExt.UpdateHeaderUI();
        return true;
    }
}
