using System.Collections;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Helpers shared by the menus and the play scenes, most of them extension methods.
/// </summary>
public static class BattleCowExt
{
    /// <summary>
    /// Counts the label from one number to another over a second of unscaled time.
    /// </summary>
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
    /// Lists the ammo packs under the parent: one entry per pack ("AmmoPack i", an icon button
    /// with a label child) that buys the pack when pressed. Existing entries are refreshed.
    /// </summary>
    public static void InitStore(this Transform ammoParent, PurchaseData data)
    {
        if (ammoParent == null || data == null || data.ammoPacks == null)
        {
            return;
        }
        AmmoData buyer = new AmmoData(data, null);
        for (int i = 0; i < data.ammoPacks.Length; i++)
        {
            Transform entry = FindChild(ammoParent, "AmmoPack " + i);
            if (entry == null)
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
                entry = entryObject.transform;
            }
            AmmoPack pack = data.ammoPacks[i];
            entry.GetComponent<Image>().sprite = pack.icon;
            entry.GetChild(0).GetComponent<TextMeshProUGUI>().text = pack.ammo.ToString("N0") + " ammo for " + pack.price.ToString("N0") + " coins";
        }
    }

    static Transform FindChild(Transform parent, string childName)
    {
        for (int i = 0; i < parent.childCount; i++)
        {
            if (parent.GetChild(i).name == childName)
            {
                return parent.GetChild(i);
            }
        }
        return null;
    }

    /// <summary>
    /// COINS: an upgrade of the weapon for price; when the coins reach, they are taken and saved.
    /// Refused at the last tier. AMMO: whether the ammo covers one shot of the weapon; nothing is
    /// taken. A refusal is told in the message popup.
    /// </summary>
    public static bool CanPurchase(GameController.PurchaseType type, Weapon weapon, int price)
    {
        UserData user = GameController.Instance.userData;
        GameController.Instance.purchaseType = type;
        if (type == GameController.PurchaseType.AMMO)
        {
            int conversion = weapon.weaponDetails.weaponUpgrades[0].conversion;
            if (conversion <= 0 || user.totalAmmo >= conversion)
            {
                return true;
            }
            ShowMessage("Not enough ammo", "Buy ammo to use the " + weapon.weaponInfo.weaponName + ".");
            return false;
        }
        if (price <= 0 || weapon.weaponInfo.weaponLevel >= weapon.weaponDetails.weaponUpgrades.Length - 1)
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

    /// <summary>
    /// Shows the saved coins and ammo on the menu header and the HUD.
    /// </summary>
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

    /// <summary>
    /// Turns toward the yaw (radians) a step per frame, faster with a higher speed.
    /// </summary>
    public static void Rotate(this Transform transform, float yaw, float speed)
    {
        transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(0, yaw * Mathf.Rad2Deg, 0), Time.deltaTime * speed);
    }

    /// <summary>
    /// Turns to the yaw (radians) over duration seconds, then calls onComplete if given.
    /// </summary>
    public static void Rotate(this Transform transform, float yaw, float duration, UnityAction onComplete)
    {
        transform.DORotateQuaternion(Quaternion.Euler(0, yaw * Mathf.Rad2Deg, 0), duration).OnComplete(() =>
        {
            if (onComplete != null)
            {
                onComplete();
            }
        });
    }
}
