/*
 * Asks native Android code, via AndroidBridge, to check for an Android TV device by calling a
 * static method on a Java class by name.
 */
using UnityEngine;

public class AndroidTvBridge
{
	public static void AN_CheckForATVDevice()
	{
		CallActivityFunction("AN_CheckForATVDevice", new object[0]);
	}

	private static void CallActivityFunction(string methodName, params object[] args)
	{
		AndroidBridge.CallStatic("com.androidnative.features.AN_TV", methodName, args);
	}

	private const string CLASS_NAME = "com.androidnative.features.AN_TV";
}
