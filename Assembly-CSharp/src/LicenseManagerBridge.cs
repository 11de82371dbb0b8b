/// <summary>
/// Forwards a license request to a static Java method through AndroidBridge, passing the caller's
/// string along.
/// </summary>
public class LicenseManagerBridge
{
    private const string ClassName = "com.androidnative.licensing.LicenseManager";

    private static void CallActivityFunction(string a, params object[] b)
    {
        AndroidBridge.CallStatic("com.androidnative.licensing.LicenseManager", a, b);
    }

    public static void StartLicenseRequest(string data)
    {
        // A null data still yields a one-element argument array holding null.
        LicenseManagerBridge.CallActivityFunction("StartLicenseRequest", new object[]
        {
            data
        });
    }

    public LicenseManagerBridge()
    {
    }
}
