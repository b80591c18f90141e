using System.Collections;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Helpers shared by the menus and the play scenes, most of them extension methods.
/// </summary>
public static class BattleCowExt
{
    // Counts the label from one number to another over a second of unscaled time.
    public static IEnumerator CountTo(int from, int to, TextMeshProUGUI label)
    {
        for (float t = 0; t < 1; t += Time.unscaledDeltaTime)
        {
            label.text = ((int)(from + (to - from) * t)).ToString("N0");
            yield return null;
        }
        label.text = to.ToString("N0");
    }

    /// <summary>
    /// Lists the ammo packs under the parent: child i (an icon button with a label child) buys
    /// pack i when pressed. Entries made before are refreshed.
    /// </summary>
    public static void InitStore(this Transform ammoParent, PurchaseData data)
    {
        AmmoData buyer = new AmmoData(data, null);
        for (int i = 0; i < data.ammoPacks.Length; i++)
        {
            if (i == ammoParent.childCount)
            {
                GameObject entryObject = new GameObject("AmmoPack " + i);
                entryObject.AddComponent<Image>();
                int index = i;
                entryObject.AddComponent<Button>().onClick.AddListener(() =>
                {
                    if (!buyer.BuyAmmo(index))
                    {
                        ShowMessage("Not enough coins", "Collect more coins to buy this pack.");
                    }
                });
                GameObject label = new GameObject("Label");
                label.AddComponent<TextMeshProUGUI>();
                label.transform.SetParent(entryObject.transform);
                entryObject.transform.SetParent(ammoParent);
                entryObject.transform.localScale = Vector3.one;
            }
            Transform entry = ammoParent.GetChild(i);
            AmmoPack pack = data.ammoPacks[i];
            entry.GetComponent<Image>().sprite = pack.icon;
            entry.GetChild(0).GetComponent<TextMeshProUGUI>().text = pack.ammo.ToString("N0") + " ammo for " + pack.price.ToString("N0") + " coins";
        }
    }

    /// <summary>
    /// COINS: an upgrade of the weapon for price; when the coins reach, they are taken and saved.
    /// Refused at the last tier (price 0). AMMO: whether the ammo covers one shot of the weapon;
    /// nothing is taken. A refusal is told in the message popup.
    /// </summary>
    public static bool CanPurchase(GameController.PurchaseType type, Weapon weapon, int price)
    {
        UserData user = GameController.Instance.userData;
        if (type == GameController.PurchaseType.AMMO)
        {
            if (user.totalAmmo >= weapon.weaponDetails.weaponUpgrades[0].conversion)
            {
                return true;
            }
            ShowMessage("Not enough ammo", "Buy ammo to use the " + weapon.weaponInfo.weaponName + ".");
            return false;
        }
        if (price <= 0)
        {
            ShowMessage("Fully upgraded", "The " + weapon.weaponInfo.weaponName + " is at its last level.");
            return false;
        }
        if (user.totalCoins < price)
        {
            ShowMessage("Not enough coins", "This upgrade costs " + price.ToString("N0") + " coins.");
            return false;
        }
        user.UpdateCoins(-price);
        UpdateHeaderUI();
        return true;
    }

    // Shows the saved coins and ammo on the menu header and the HUD.
    public static void UpdateHeaderUI()
    {
        UserData user = GameController.Instance.userData;
        UIHandler.instance.mainMenuHandler.UpdateHeaderText(user.totalCoins, user.totalAmmo);
        UIHandler.instance.gameScreenHandler.UpdateGameCoinsAndAmmoData(user.totalCoins, user.totalAmmo);
    }

    public static void ShowMessage(string title, string body)
    {
        PopupHandler popup = UIHandler.instance.popupHandler;
        popup.gameObject.SetActive(true);
        popup.UpdateUI(title, body);
    }

    /// <summary>
    /// Makes the component the single instance that survives scene loads. A second copy (the boot
    /// scene loaded again) gives way to the first: it destroys itself and false comes back.
    /// </summary>
    public static bool KeepSingle<T>(T component, ref T instance) where T : MonoBehaviour
    {
        if (instance != null && instance != component)
        {
            Object.Destroy(component.gameObject);
            return false;
        }
        instance = component;
        Object.DontDestroyOnLoad(component.gameObject);
        return true;
    }

    public static TransformSnapshot CopyTransform(this Transform transform)
    {
        return new TransformSnapshot { position = transform.position, rotation = transform.rotation, localScale = transform.localScale };
    }

    public static void PasteTransform(this Transform transform, TransformSnapshot snapshot)
    {
        transform.position = snapshot.position;
        transform.rotation = snapshot.rotation;
        transform.localScale = snapshot.localScale;
    }

    public static IEnumerator SetActive(this GameObject gameObject, bool active, float delay)
    {
        yield return new WaitForSeconds(delay);
        gameObject.SetActive(active);
    }

    // Turns toward the yaw (radians) a step per frame, faster with a higher speed.
    public static void Rotate(this Transform transform, float yaw, float speed)
    {
        transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(0, yaw * Mathf.Rad2Deg, 0), Time.deltaTime * speed);
    }

    // Turns to the yaw (radians) over duration seconds, then calls onComplete if given.
    public static void Rotate(this Transform transform, float yaw, float duration, TweenCallback onComplete)
    {
        transform.DORotateQuaternion(Quaternion.Euler(0, yaw * Mathf.Rad2Deg, 0), duration).OnComplete(onComplete);
    }
}
