/// <summary>
/// Forwards toast messages to NativeMessageBridge2.ShowToastNotification, with the one-argument
/// overload passing duration 0, the ShortDuration value; MessageBus separately declares a
/// MessageReceived event carrying a string and a dictionary.
/// </summary>
public class NotificationRouter
{
    public const int ShortDuration = 0;

    public const int LongDuration = 1;

    public static void ShowToastNotification(string message)
    {
        ShowToastNotification(message, 0);
    }

    public static void ShowToastNotification(string message, int duration)
    {
        NativeMessageBridge2.ShowToastNotification(message, duration);
    }
}

public static class MessageBus
{
    public static event System.Action<string, System.Collections.Generic.Dictionary<string, object>> MessageReceived;
    
    public static void InitParse()
    {
    }
}
