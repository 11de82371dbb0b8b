using UnityEngine;

/// <summary>
/// Wraps the OneStore request adapter on the Android side.
/// </summary>
public class OneStoreIapBridge {
    private AndroidJavaClass unityPlayerClass;
    private AndroidJavaObject currentActivity;
    private AndroidJavaObject requestAdapter;

    private const string appId = "YOUR_ONESTORE_APP_ID";

    private bool isDebugMode;
    private bool isInitialized;

    /// <summary>
    /// Creates the request adapter on the current activity. Runs only once.
    /// </summary>
    public void InitIAP() {
        if (isInitialized) {
            return;
        }

        unityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        currentActivity = unityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity");
        if (currentActivity != null) {
            requestAdapter = new AndroidJavaObject("com.onestore.iap.unity.RequestAdapter", new object[] { "OneStoreIapManager", currentActivity, isDebugMode });
        }

        // Set even when no activity was found, so a later call never retries and the adapter stays
        // null.
        isInitialized = true;
    }

    /// <summary>
    /// Requests the payment page for the given product.
    /// </summary>
    /// <param name="productId">product id.</param>
    public void Purchase(string productId) {
        // Does nothing when InitIAP has not run or found no activity, and the caller gets no sign
        // that the request was dropped.
        if (requestAdapter != null) {
            requestAdapter.Call("requestPayment", new object[] { appId, productId, string.Empty, string.Empty, string.Empty });
        }
    }

    /// <summary>
    /// Requests verification of a purchase receipt.
    /// </summary>
    /// <param name="receipt">receipt data.</param>
    /// <param name="signature">receipt signature.</param>
    public void VerifyReceipt(string receipt, string signature) {
        // Skipped silently when the adapter was never created.
        if (requestAdapter != null) {
            requestAdapter.Call("verifyReceipt", new object[] { appId, receipt, signature });
        }
    }

    /// <summary>
    /// Native references are released only when the garbage collector finalizes this object, not at
    /// a fixed point.
    /// </summary>
    ~OneStoreIapBridge() {
        if (unityPlayerClass != null) {
            unityPlayerClass.Dispose();
        }
        if (currentActivity != null) {
            currentActivity.Dispose();
        }
        if (requestAdapter != null) {
            requestAdapter.Dispose();
        }
    }
}
