/// <summary>
/// Forwards purchase and new-user analytics events to a static Java statistics class through
/// Unity's Android bridge, creating a new class handle on each call and passing the arguments
/// through unchanged.
/// </summary>
public class NativeEventBridge : IAnalyticsService {
	public void sendPayUser( System.String userId , System.Double amount , System.String productCode , System.String currency , System.String market ) {
		UnityEngine.AndroidJavaClass statistics = new UnityEngine.AndroidJavaClass("com.naver.glink.android.sdk.Statistics");
		// Arguments are matched to the Java static method by their order and types, so this order
		// must match that method's parameter list.
		statistics.CallStatic("sendPayUser",userId,amount,productCode,currency,market);
	}
	public void sendNewUser( System.String userId , System.String market ) {
		UnityEngine.AndroidJavaClass statistics = new UnityEngine.AndroidJavaClass("com.naver.glink.android.sdk.Statistics");
		statistics.CallStatic("sendNewUser",userId,market);
	}
}
