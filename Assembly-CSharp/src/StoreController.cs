/*
 * Runs a static Android in-app billing flow. init registers four test product ids, subscribes the
 * purchase, consume and setup handlers, then loads the store. Readiness arrives through a chain of
 * callbacks: when billing setup finishes, product details are requested, and when that request
 * finishes, storeReady is set, which IsStoreReady reports. purchase and consume forward a product
 * id to the manager, and their results come back through the handlers, which log each outcome to
 * Analytics.
 */
using UnityEngine;

public class StoreController : MonoBehaviour
{
    public const string TestPurchasedProductId = "android.test.purchased";
    public const string TestCanceledProductId = "android.test.canceled";
    public const string TestRefundedProductId = "android.test.refunded";
    public const string TestItemUnavailableProductId = "android.test.item_unavailable";
    /// <summary>
    /// Set only in OnRetrieveProductsFinised when that result's IsEmpty is true; nothing here sets
    /// it back to false.
    /// </summary>
    private static bool storeReady;

    public static bool IsStoreReady
    {
        get
        {
            return storeReady;
        }
    }

    /// <summary>
    /// Products are added before LoadStore so they are registered when loading starts; calling init
    /// twice would add each handler again and deliver every purchase and consume event twice.
    /// </summary>
    public static void init()
    {
        MonoSingleton<AndroidInAppPurchaseManager>.LegacyInstance.AddProduct(TestPurchasedProductId);
        MonoSingleton<AndroidInAppPurchaseManager>.LegacyInstance.AddProduct(TestCanceledProductId);
        MonoSingleton<AndroidInAppPurchaseManager>.LegacyInstance.AddProduct(TestRefundedProductId);
        MonoSingleton<AndroidInAppPurchaseManager>.LegacyInstance.AddProduct(TestItemUnavailableProductId);
        AndroidInAppPurchaseManager.ActionProductPurchased += OnProductPurchased;
        AndroidInAppPurchaseManager.ActionProductConsumed += OnProductConsumed;
        AndroidInAppPurchaseManager.ActionBillingSetupFinished += OnBillingConnected;
        MonoSingleton<AndroidInAppPurchaseManager>.Instance.LoadStore();
    }

    public static void purchase(string a)
    {
        MonoSingleton<AndroidInAppPurchaseManager>.Instance.Purchase(a);
    }

    public static void consume(string a)
    {
        MonoSingleton<AndroidInAppPurchaseManager>.Instance.Consume(a);
    }

    private static void OnProductPurchased(StatusEntry a)
    {
        // The IsEmpty branch is the one logged as a purchase and passed on to processing; any
        // other result is logged with its Status and Label.
        if (a.IsEmpty)
        {
            Analytics.Create("Product Purchased", a.Detail.bbi + "\n Full Response: " + a.Detail.bbn);
            OnProcessingPurchasedProduct(a.Detail);
        }
        else
        {
            Analytics.Create("Product Purchase Failed", a.Status.ToString() + " " + a.Label);
        }
    }

    private static void OnProductConsumed(StatusEntry a)
    {
        if (a.IsEmpty)
        {
            Analytics.Create("Product Consumed", a.Detail.bbi + "\n Full Response: " + a.Detail.bbn);
            OnProcessingConsumeProduct(a.Detail);
        }
        else
        {
            Analytics.Create("Product Cousume Failed", a.Status.ToString() + " " + a.Label);
        }
    }

    private static void OnRetrieveProductsFinised(StatusEntry a)
    {
        // Detaching first makes this handler run once for each subscription made in
        // OnBillingConnected.
        AndroidInAppPurchaseManager.ActionRetrieveProducsFinished -= OnRetrieveProductsFinised;
        if (a.IsEmpty)
        {
            storeReady = true;
            Analytics.Create("Success", "Billing init complete inventory contains: " + MonoSingleton<AndroidInAppPurchaseManager>.LegacyInstance.Inventory.lkg.Count + " products");
        }
        else
        {
            Analytics.Create("Connection Responce", a.Status.ToString() + " " + a.Label);
        }
    }

    private static void OnProcessingPurchasedProduct(DetailData a)
    {
    }

    private static void OnProcessingConsumeProduct(DetailData a)
    {
    }

    private static void OnBillingConnected(StatusEntry a)
    {
        // Detaching itself stops a later setup event from requesting product details again; the
        // status is logged below whether or not IsEmpty is true.
        AndroidInAppPurchaseManager.ActionBillingSetupFinished -= OnBillingConnected;
        if (a.IsEmpty)
        {
            MonoSingleton<AndroidInAppPurchaseManager>.Instance.RetrieveProducDetails();
            AndroidInAppPurchaseManager.ActionRetrieveProducsFinished += OnRetrieveProductsFinised;
        }
        Analytics.Create("Connection Responce", a.Status.ToString() + " " + a.Label);
    }
}
