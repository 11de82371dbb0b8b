/*
 * Shows a native two-button dialog through NativeMessageBridge from a new GameObject, then turns
 * the string reply into a dispatched result and destroys that GameObject.
 */
using UnityEngine;

public class PopUpDialog : BaseAndroidPopup {

	public string PrimaryLabel;
	public string SecondaryLabel;

	public static PopUpDialog Create(string message, string aCallBack)
	{
		return Create(message, aCallBack, "Yes", "No");
	}

	public static PopUpDialog Create(string aMessage, string aCallBack, string aPrimaryLabel, string aSecondaryLabel){
		var androidPopUp = new GameObject("AndroidPopUp").AddComponent<PopUpDialog>();
		androidPopUp.yesButtonTitle = aMessage;
		androidPopUp.noButtonTitle = aCallBack;
		androidPopUp.PrimaryLabel = aPrimaryLabel;
		androidPopUp.SecondaryLabel = aSecondaryLabel;
		androidPopUp.init();
		
		return androidPopUp;
	}

	public void init()
	{
		NativeMessageBridge.showDialog(yesButtonTitle, noButtonTitle, PrimaryLabel, SecondaryLabel);
	}

	/// <summary>
	/// "0" dispatches Yes and "1" dispatches No; any other number dispatches nothing but still
	/// destroys the GameObject, while non-numeric text throws before Destroy is reached.
	/// </summary>
	public void onPopUpCallBack(string aString){
		var anInt = System.Convert.ToInt16(aString);
		switch (anInt) {
		case 0:
			DispatchAction(AndroidDialogResult.Yes);
			break;
		case 1:
			DispatchAction(AndroidDialogResult.No);
			break;
		}
		Destroy(this.gameObject); 
	}
}
