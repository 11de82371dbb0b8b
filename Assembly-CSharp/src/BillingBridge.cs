/// <summary>
/// Sends billing commands to static AN_-prefixed methods of one Java class through AndroidBridge's
/// void path: connecting with a Play Store key and a fake-store key, purchasing, subscribing,
/// consuming, and retrieving product details. Each call is posted to the UI thread and returns
/// nothing. None of these calls does anything when not running on Android.
/// </summary>
public class BillingBridge
{
	private const string CLASS_NAME = "com.androidnative.billing.core.BillingManager";

	public BillingBridge ()
	{
	}


	private static void CallActivityFunction (string methodName, params object[] args)
	{
		AndroidBridge.CallStatic (CLASS_NAME, methodName, args);
	}

    public static void Purchase(string skuId, string developerPayload) {
        CallActivityFunction("AN_Purchase", new object[] {
            skuId,
            developerPayload
        });
    }

    public static void Subscribe(string skuId, string developerPayload) {
        CallActivityFunction("AN_Subscribe", new object[] {
            skuId,
            developerPayload
        });
    }

	public static void RetrieveProducDetails ()
	{
		CallActivityFunction ("AN_RetrieveProducDetails");
	}


    public static void Consume(string SKU) {
        CallActivityFunction("AN_Consume", new object[] {SKU});
    }

    public static void Connect(string playStoreKey, string fakeStoreKey) {
        CallActivityFunction("AN_Connect", new object[] {playStoreKey, fakeStoreKey});
    }

}
