/*
 * Forwards notification requests to one fixed native Android class by passing a method name and an
 * argument array to AndroidBridge.CallStatic through a single private helper. Integer and boolean
 * values are sent as their ToString text. No state is kept between calls.
 */
using System.Xml.Serialization;

public class NativeMessageBridge2{
	
    private const string anroidNotifier = "com.androidnative.features.notifications.LocalNotificationManager";

	public static void ShowToastNotification(string message , int isLong) {
		CallActivityFunction ("ShowToastNotification", new object[]{message ,isLong.ToString()});
	}

    public static void ScheduleLocalNotification(NotificationInfo notif)
    {
        // Arguments are positional, so this order must match what the native method expects.
        CallActivityFunction("ScheduleLocalNotification", new object[] {
			notif.Title,
			notif.Message,
			notif.Time.ToString(),
			notif.Id.ToString(),
			notif.Icon,
			notif.Sound,
			notif.Vibration.ToString(),
			notif.ShowIfAppForeground.ToString(),
			notif.LargeIcon
		});
    }

    public static void requestCurrentAppLaunchNotificationId()
    {
        CallActivityFunction("requestCurrentAppLaunchNotificationId", new object[0]);
    }

	public static void HideAllNotifications() {
		// A string[] is taken as the params object[] itself through array covariance, so it
		// becomes the argument list, here empty.
		CallActivityFunction ("HideAllNotifications", new string[] {});
	}

	public static void GCMRgisterDevice (string projectId) {
		CallActivityFunction ("GCMRgisterDevice", new string[] {projectId});
	}
	public static void InitPushNotifications (string projectId, string puchNotifeID, bool showAlert, bool showBadge, bool showSound) {
		CallActivityFunction("InitPushNotifications", new string[] { 
				projectId,  
				puchNotifeID , 
				showAlert.ToString(), 
				showBadge.ToString(), 
				showSound.ToString()
			});
		}

    private static void CallActivityFunction(string methodName, params object[] args)
    {
        AndroidBridge.CallStatic(anroidNotifier, methodName, args);
    }

	//Notifiers
	public static void GCMLoadLastMessage() {
			// With no arguments given, params supplies an empty array.
			CallActivityFunction ("GCMLoadLastMessage");
	}

	public static void GCMRemoveLastMessageInfo () {
			CallActivityFunction ("GCMRemoveLastMessageInfo");
	}

	public static void CanselLocalNotification(int id) {
		// The native method name is passed exactly as written, starting lowercase unlike this
		// method's name.
		CallActivityFunction ("canselLocalNotification", new string[] { id.ToString() });
	}
}
