/// <summary>
/// Wraps six plus-button operations as static calls that pass the operation name and an argument
/// array, with the button id first, to one shared helper.
/// </summary>
public class ActivityBridge
{
	/// <summary>
	/// Every call below passes this class name to AndroidBridge.CallStatic, so changing it affects
	/// all six operations.
	/// </summary>
	private const string PlusButtonControllerClass = "com.androidnative.gms.plus.controllers.AN_PlusButtonController";

	public static void createPlusButton(int buttonId, string url, int size, int annotation)
	{
		CallActivityFunction("createPlusButton", new object[]{ buttonId, url, size, annotation });
	}
	public static void setGravity(int buttonId, int gravity)
	{
		CallActivityFunction("setGravity", new object[]{ buttonId, gravity });
	}
	public static void setPosition(int buttonId, int x, int y)
	{
		CallActivityFunction("setPosition", new object[]{ buttonId, x, y });
	}
	public static void show(int buttonId)
	{
		CallActivityFunction("show", new object[]{ buttonId });
	}
	public static void hide(int buttonId)
	{
		CallActivityFunction("hide", new object[]{ buttonId });
	}
	public static void refresh(int buttonId)
	{
		CallActivityFunction("refresh", new object[]{ buttonId });
	}
	/// <summary>
	/// Callers pass a ready object[], which binds directly to params, so the array reaches
	/// CallStatic unwrapped.
	/// </summary>
	private static void CallActivityFunction(string methodName, params object[] args)
	{
		AndroidBridge.CallStatic(PlusButtonControllerClass, methodName, args);
	}
}
