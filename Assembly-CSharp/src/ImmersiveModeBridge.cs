/// <summary>
/// Asks a static Java method, reached through AndroidBridge, to turn on immersive mode, sending an
/// empty argument array.
/// </summary>
public class ImmersiveModeBridge
{
    private const string ClassName = "com.androidnative.features.ImmersiveMode";

    public static void enableImmersiveMode()
    {
        ImmersiveModeBridge.CallActivityFunction("enableImmersiveMode", new object[0]);
    }

    private static void CallActivityFunction(string a, params object[] b)
    {
        AndroidBridge.CallStatic("com.androidnative.features.ImmersiveMode", a, b);
    }
}
