// Stand-ins for Unity Ads (UnityEngine.Advertisements) and Unity IAP (UnityEngine.Purchasing).
// The ad stand-in plays no ad and reports it watched to the end, one frame later. The store answers
// unpaid (PaymentDeclined) unless a test sets Engine.StorePays; it knows only the products registered
// with Engine.RegisterProduct. No network, no device store.
using System.Collections.Generic;
using UnityEngine.Purchasing;

namespace UnityEngine.Advertisements
{
    /// <summary>
    /// Unity Ads can also end a show as SKIPPED or UNKNOWN; only COMPLETED exists here.
    /// </summary>
    public enum UnityAdsShowCompletionState
    {
        COMPLETED
    }

    public interface IUnityAdsShowListener
    {
        void OnUnityAdsShowComplete(string placementId, UnityAdsShowCompletionState showCompletionState);
    }

    public static class Advertisement
    {
        public static void Show(string placementId, IUnityAdsShowListener showListener)
        {
            UnityStandIn.Engine.After(0f, () => showListener.OnUnityAdsShowComplete(placementId, UnityAdsShowCompletionState.COMPLETED),
                showListener as Object);
        }
    }
}

namespace UnityEngine.Purchasing
{
    public enum PurchaseFailureReason
    {
        PaymentDeclined,
        ProductUnavailable
    }

    public class Product
    {
        public string id;
        public string localizedPriceString;
    }

    /// <summary>
    /// Unity IAP's listener instead gets an extension provider with OnInitialized, also hears of
    /// failed initialisation, and delivers a successful buy to ProcessPurchase; here success has
    /// its own callback.
    /// </summary>
    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller);
        void OnPurchaseSucceeded(Product product);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public interface IStoreController
    {
        Product WithID(string productId);
        void InitiatePurchase(string productId);
    }

    public static class UnityPurchasing
    {
        internal static readonly Dictionary<string, Product> products = new Dictionary<string, Product>();

        /// <summary>
        /// Unity IAP's Initialize also takes a ConfigurationBuilder; this one takes only the
        /// listener and never fails to initialise.
        /// </summary>
        public static void Initialize(IStoreListener listener)
        {
            UnityStandIn.Engine.After(0f, () => listener.OnInitialized(new StoreController(listener)), listener as Object);
        }

        sealed class StoreController : IStoreController
        {
            readonly IStoreListener listener;

            public StoreController(IStoreListener listener)
            {
                this.listener = listener;
            }

            public Product WithID(string productId)
            {
                return productId != null && products.TryGetValue(productId, out Product product) ? product : null;
            }

            // Answers next frame: unknown id → ProductUnavailable; unpaid → PaymentDeclined; else succeeded.
            public void InitiatePurchase(string productId)
            {
                Product product = WithID(productId);
                bool pays = UnityStandIn.Engine.StorePays;
                UnityStandIn.Engine.After(0f, () =>
                {
                    if (product == null)
                    {
                        listener.OnPurchaseFailed(new Product { id = productId }, PurchaseFailureReason.ProductUnavailable);
                    }
                    else if (!pays)
                    {
                        listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    }
                    else
                    {
                        listener.OnPurchaseSucceeded(product);
                    }
                }, listener as Object);
            }
        }
    }
}

namespace UnityStandIn
{
    public static partial class Engine
    {
        // Only tests set this; the store then completes purchases.
        public static bool StorePays;

        public static void RegisterProduct(string productId, string localizedPrice)
        {
            UnityPurchasing.products[productId] = new Product { id = productId, localizedPriceString = localizedPrice };
        }

        internal static void ResetServices()
        {
            StorePays = false;
            UnityPurchasing.products.Clear();
        }
    }
}
