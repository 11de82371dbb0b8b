/*
 * Opens native popups (a dialog, a message window and a rate prompt) and reports each one's close
 * result in a native message box. It also opens the store rating page and shows a loading
 * indicator that is hidden again after two seconds.
 */
using UnityEngine;


public class AppRatingController : MonoBehaviour
{	
	string message = "If you enjoy using Google Earth, please take a moment to rate it. Thanks for your support!";
	/// <summary>
	/// Shared by the rate prompt and OpenRatingPage, so changing it moves both targets.
	/// </summary>
	string storeLink = "market://details?id=com.unionassets.android.plugin.preview";

	private void DialogPopUp(){
		PopUpDialog d = PopUpDialog.Create ("Dialog Titile", "Dialog message");
		d.OnComplete += OnDialogClose;
	}

	void MessagePopUp(){
		Analytics w = Analytics.Create ("Message Titile", "Message message");
		w.OnComplete += OnMessageClose;
	}

	private void RateDialogPopUp(){
		AndroidRateUsPopUp w = AndroidRateUsPopUp.Create ("Rate Us", message, storeLink);
		w.OnComplete += OnRatePopUpClose;
	}

	void OpenRatingPage(){
		NativeAppBridge.OpenAppRatingPage(storeLink);
	}

	void OnDialogClose(AndroidDialogResult result) {
		NativeMessageBridge.showMessage("Result", result.ToString() + " button pressed");
	}

	void OnMessageClose(AndroidDialogResult result) {
		NativeMessageBridge.showMessage("Result", "Message Closed");
	}

	void OnRatePopUpClose(AndroidDialogResult result) {
		NativeMessageBridge.showMessage("Result", result.ToString() + " button pressed");
	}

	void HidePreloader() {
		NativeAppBridge.HidePreloader();
	}

	void ShowPreloader() {

		// Invoke finds the method by its string name, so renaming HidePreloader silently stops the
		// hide. Scheduling the hide before showing still leaves it two seconds after this call.
		Invoke("HidePreloader", 2f);

		NativeAppBridge.ShowPreloader ("Loading", "Wait 2 seconds please");


	}
}
