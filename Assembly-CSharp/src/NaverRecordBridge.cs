/*
 * Connects Unity to a Java screen-recording manager through JNI. The constructor looks up the Java
 * class, stores the current Android activity and registers a proxy listener. startRecord and
 * stopRecord forward to the Java class's static methods. Java calls the listener back when
 * recording starts or fails, and it shows a toast on the UI thread.
 */
using UnityEngine;

public class NaverRecordBridge : IRecorder
{
        private AndroidJavaClass _recordManager;

        private AndroidJavaObject _activity;

        public void stopRecord()
        {
                _recordManager.CallStatic("stopRecord");
        }

        public void startRecord()
        {
                InstanceProvider.sharedInstance();
                _recordManager.CallStatic("startRecord", this._activity);
        }

        public NaverRecordBridge()
        {
                _recordManager = new AndroidJavaClass("com.naver.glink.android.sdk.PlugRecordManager");
                _activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
                // Registering here, before any startRecord call, lets the start and error
                // callbacks reach the proxy.
                _recordManager.CallStatic("setOnRecordManagerListener", new RecordManagerListener());
        }

        private static void showToast(string inString)
        {
                CallbackState state = new CallbackState();
                state.Message = inString;
                state.JavaTarget = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
                // Android toasts need the UI thread, but the listener may be called on another
                // thread, so the toast is posted as a runnable.
                state.JavaTarget.Call("runOnUiThread", new AndroidJavaRunnable(state.ShowToast));
        }

        /// <summary>
        /// AndroidJavaProxy routes each Java interface call to the method here with the same name,
        /// even if it is private.
        /// </summary>
        private class RecordManagerListener : AndroidJavaProxy
        {
                /// <summary>
                /// A finished recording shows no toast, and the path is ignored.
                /// </summary>
                private void onFinishRecord(string path)
                {
                }

                private void onErrorRecord()
                {
                        NaverRecordBridge.showToast("record error");
                }

                public RecordManagerListener()
                        : base("com.naver.glink.android.sdk.PlugRecordManager$OnRecordManagerListener")
                {
                }

                private void onStartRecord()
                {
                        NaverRecordBridge.showToast("start record");
                }
        }

        /// <summary>
        /// Holds the activity and message because the runnable takes no arguments.
        /// </summary>
        private sealed class CallbackState
        {
                internal AndroidJavaObject JavaTarget;

                internal string Message;

                internal void ShowToast()
                {
                        // Duration 1 is Toast.LENGTH_LONG.
                        AndroidJavaObject androidJavaObject = new AndroidJavaClass("android.widget.Toast").CallStatic<AndroidJavaObject>("makeText", JavaTarget, Message, 1);
                        androidJavaObject.Call("show");
                }
        }
}
