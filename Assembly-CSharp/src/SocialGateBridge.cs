/// <summary>
/// Forwards mail, share-intent, Instagram and Google+ requests from C# to static methods of one
/// Android Java class. Each public method passes a fixed Java method name and its own arguments, in
/// order, through CallActivityFunction to AndroidBridge.CallStatic. None of them returns a value.
/// </summary>
public class SocialGateBridge
{
	/// <summary>
	/// Every call targets this fully qualified Java class name.
	/// </summary>
	private const string SocialGateClassName = "com.androidnative.features.social.common.SocialGate";

	public static void SendMail(string caption, string message, string subject, string recipients)
	{
		CallActivityFunction("SendMail", caption, message, subject, recipients);
	}

	/// <summary>
	/// Arguments reach Java by position, so their order must match the Java method's parameter
	/// order.
	/// </summary>
	private static void CallActivityFunction(string methodName, params object[] args)
	{
		AndroidBridge.CallStatic(SocialGateClassName, methodName, args);
	}

	public static void StartGooglePlusShareIntent(string text, string imagePath)
	{
		CallActivityFunction("StartGooglePlusShare", text, imagePath);
	}

	public static void GetLaunchDeepLinkId()
	{
		CallActivityFunction("GetLaunchDeepLinkId");
	}

	/// <summary>
	/// The string array travels as one element of args, so Java receives two arguments.
	/// </summary>
	public static void GooglePlusShare(string message, string[] images)
	{
		CallActivityFunction("GooglePlusShare", message, images);
	}

	public static void InstagramPostImage(string imageData, string caption)
	{
		CallActivityFunction("InstagramPostImage", imageData, caption);
	}

	public static void StartShareIntent(string caption, string message, string subject, string filters)
	{
		CallActivityFunction("StartShareIntent", caption, message, subject, filters);
	}

	public static void SendMailWithImage(string caption, string message, string subject, string recipients, string imageData, bool flag = false)
	{
		CallActivityFunction("SendMailWithImage", caption, message, subject, recipients, imageData, flag);
	}

	/// <summary>
	/// Both C# overloads are named StartShareIntent, but this one, taking mediaData and a flag,
	/// calls the separately named Java method StartShareIntentMedia.
	/// </summary>
	public static void StartShareIntent(string caption, string message, string subject, string mediaData, string filters, bool flag = false)
	{
		CallActivityFunction("StartShareIntentMedia", caption, message, subject, mediaData, filters, flag);
	}
}
