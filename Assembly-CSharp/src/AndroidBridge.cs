/// <summary>
/// Calls static Java methods by class name from Unity. Each class name maps to one
/// AndroidJavaObject, built on first use and cached in a dictionary that both call paths share. The
/// void path returns at once when not on Android. On Android it packs the method and arguments into
/// a CallRequest, wraps that in a UiThreadInvoker, and posts it to the current activity's UI
/// thread, so the Java call runs after CallStatic returns. The generic path has no platform check
/// and runs the call synchronously on the caller's thread.
/// </summary>
public abstract class AndroidBridge {
	protected AndroidBridge ()
	{
	}
	
	private static System.Collections.Generic.Dictionary<string,UnityEngine.AndroidJavaObject> dict = new System.Collections.Generic.Dictionary<string, UnityEngine.AndroidJavaObject>();
	public static void CallStatic (string className, string methodName, params object[] param)
	{
		CallRequest pair = new CallRequest();
		pair.MethodName = methodName;
		pair.Arguments = param;
		if (UnityEngine.Application.platform != UnityEngine.RuntimePlatform.Android)
		{
			return;
		}
		try {
			UiThreadInvoker inner = new UiThreadInvoker();
			inner.CallData = pair;
			if(dict.ContainsKey(className))
				inner.TargetObject = dict[className];
			else
			{
				inner.TargetObject = new UnityEngine.AndroidJavaObject(className);
				dict.Add(className, inner.TargetObject);
			}
			UnityEngine.AndroidJavaClass uPlayer = new UnityEngine.AndroidJavaClass("com.unity3d.player.UnityPlayer");
			UnityEngine.AndroidJavaObject activity = uPlayer.GetStatic<UnityEngine.AndroidJavaObject>("currentActivity");
	        activity.Call("runOnUiThread", new UnityEngine.AndroidJavaRunnable(inner.RunStaticCall));
		} catch (System.Exception e) {
			
		}
		
	}
	
	public static ReturnType CallStatic<ReturnType> (string className, string methodName, params object[] param)
	{
		try {
			UnityEngine.AndroidJavaObject androidClass;
			if(dict.ContainsKey(className))
				androidClass = dict[className];
			else
			{
				androidClass = new UnityEngine.AndroidJavaObject(className);
				dict.Add(className, androidClass);
			}
			return androidClass.CallStatic<ReturnType>(methodName, param);
		} catch (System.Exception e) {
		}
		// Reached when any exception is caught, so a failed call gives, for example, 0 for int or
		// null for string.
		return default(ReturnType);
	}
	
	private sealed class CallRequest
	{
		public string MethodName;
		
		public object[] Arguments;
		
		public CallRequest ()
		{
		}
	}
	
	private sealed class UiThreadInvoker
	{
		public UnityEngine.AndroidJavaObject TargetObject;
		
		public CallRequest CallData;
		
		public UiThreadInvoker ()
		{
		}
		
		internal void RunStaticCall ()
		{
			this.TargetObject.CallStatic(this.CallData.MethodName, this.CallData.Arguments);
		}
	}
}
