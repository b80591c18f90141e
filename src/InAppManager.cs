using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// The store: the key's price, and buying it. Every outcome goes to the registered purchase
/// listeners; this manager is one of them and shows the outcome in the message popup.
/// </summary>
public class InAppManager : MonoBehaviour, IStoreListener, IPurchaseListener
{
    public const string KeyProduct = "ralnelor.meltavex.battlecowunleashed.key";

    public static InAppManager instance;

    public string key_price = "";

    IStoreController controller;
    List<IPurchaseListener> listeners = new List<IPurchaseListener>();

    void Awake()
    {
        if (BattleCowExt.KeepSingle(this, ref instance))
        {
            AddListener(this);
            UnityPurchasing.Initialize(this);
        }
    }

    public void AddListener(IPurchaseListener listener)
    {
        if (!listeners.Contains(listener))
        {
            listeners.Add(listener);
        }
    }

    public void BuyProduct(string productId)
    {
        if (controller == null)
        {
            Failed("The store is not ready yet.");
            return;
        }
        controller.InitiatePurchase(productId);
    }

    public void OnInitialized(IStoreController storeController)
    {
        controller = storeController;
        Product key = controller.WithID(KeyProduct);
        if (key != null)
        {
            key_price = key.localizedPriceString;
        }
    }

    /// <summary>
    /// A bought key counts as collected and saved; an open pen-enter popup then enables Play.
    /// </summary>
    public void OnPurchaseSucceeded(Product product)
    {
        if (product.id == KeyProduct)
        {
            GameController.Instance.userData.keyCollected = true;
            GameController.Instance.userData.Save();
            PenEnterPopupHandler pen = UIHandler.instance.gameScreenHandler.penEnterPopupHandler;
            pen.allMissionsCompleteScreen.SetActive(true);
            pen.missionsPendingScreen.SetActive(false);
            pen.playButton.interactable = true;
        }
        foreach (IPurchaseListener listener in listeners.ToArray())
        {
            listener.OnProductPurchased(product.id);
        }
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Failed(failureReason == PurchaseFailureReason.PaymentDeclined ? "The payment was declined." : "This product is not available.");
    }

    void Failed(string message)
    {
        foreach (IPurchaseListener listener in listeners.ToArray())
        {
            listener.OnProductFailed(message);
        }
    }

    public void OnProductPurchased(string productId)
    {
        BattleCowExt.ShowMessage("Purchase complete", productId == KeyProduct ? "The key is yours." : "Thank you!");
    }

    public void OnProductFailed(string message)
    {
        BattleCowExt.ShowMessage("Purchase failed", message);
    }
}
