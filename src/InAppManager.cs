using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// The store: the key's price, and buying it. The store's answer reaches the purchase listener,
/// which tells it in the message popup.
/// </summary>
public class InAppManager : MonoBehaviour, IStoreListener, IPurchaseListener
{
    public const string KeyProduct = "ralnelor.meltavex.battlecowunleashed.key";

    public static InAppManager instance;

    public string key_price;

    IStoreController controller;

    void Awake()
    {
        if (BattleCowExt.KeepSingle(this, ref instance))
        {
            UnityPurchasing.Initialize(this);
        }
    }

    public void BuyProduct(string productId)
    {
        controller.InitiatePurchase(productId);
    }

    public void OnInitialized(IStoreController storeController)
    {
        controller = storeController;
        key_price = controller.WithID(KeyProduct).localizedPriceString;
    }

    public void OnPurchaseSucceeded(Product product)
    {
        OnProductPurchased(product.id);
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        OnProductFailed(failureReason == PurchaseFailureReason.PaymentDeclined ? "The payment was declined." : "This product is not available.");
    }

    // The bought key counts as collected and saved; the open pen-enter popup then enables Play.
    public void OnProductPurchased(string productId)
    {
        GameController.Instance.userData.keyCollected = true;
        GameController.Instance.userData.Save();
        PenEnterPopupHandler pen = UIHandler.instance.gameScreenHandler.penEnterPopupHandler;
        pen.allMissionsCompleteScreen.SetActive(true);
        pen.missionsPendingScreen.SetActive(false);
        pen.playButton.interactable = true;
        BattleCowExt.ShowMessage("Purchase complete", "The key is yours.");
    }

    public void OnProductFailed(string message)
    {
        BattleCowExt.ShowMessage("Purchase failed", message);
    }
}
