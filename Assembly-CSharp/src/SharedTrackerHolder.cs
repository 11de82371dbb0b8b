/// <summary>
/// Gives callers one shared IAnalyticsService: the first call to sharedInstance creates a
/// NativeEventBridge and stores it in a private static field, and later calls return that same
/// object. It also exposes a set of string code constants.
/// </summary>
public class SharedTrackerHolder {
    private static IAnalyticsService sharedTracker;
    public const string NoneCode = "NONE";
    public const string WonCode = "WON";
    public const string DollarCode = "DOLLAR";
    public const string NoneStatus = "NONE";
    public const string OneCode = "ONE";
    public const string GoogleCode = "GOOGLE";
    public const string AppleCode = "APPLE";
    public SharedTrackerHolder() {
    }
    public static IAnalyticsService sharedInstance() {
        if (sharedTracker == null) {
            sharedTracker = new NativeEventBridge();
        }
        return sharedTracker;
    }
    static SharedTrackerHolder() {
    }
}
