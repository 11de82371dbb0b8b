/*
 * Forwards a turn request (title, message, data, recipient) to the Java class's static SendRequest
 * method through AndroidBridge's UI-thread call path.
 */
using UnityEngine;

public class AN_FBProxy : MonoBehaviour
{

	private const string CLASS_NAME = "com.androidnative.features.social.fb.FBExtended";

	public AN_FBProxy ()
	{
	}
	
	private static void CallActivityFunction (string methodName, params object[] args)
	{
        AndroidBridge.CallStatic(CLASS_NAME, methodName, args);
	}

	public static void SendTrunRequest (string title, string messgae, string data, string to)
	{
		CallActivityFunction ("SendRequest", new object[] { title, messgae, data, to });
	}
}
