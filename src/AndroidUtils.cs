/*
 * Wraps the current Android activity for the game. Awake fetches it from UnityPlayer once, and the
 * other methods call into it through the Java bridge, so they need Awake to have run. Toasts are
 * shown through runOnUiThread, and the URL lookups return null after logging any exception.
 */
using UnityEngine;
using System;

public class AndroidUtils : SingletonBehavior<AndroidUtils> {
	
	protected AndroidJavaObject _currentActivity;
	
	protected override void Awake() {
		base.Awake();
		AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		_currentActivity = player.GetStatic<AndroidJavaObject>("currentActivity");
	}

	public void Toast(string text) {
		var toaster = new ToastMessage(text,_currentActivity);
		// Android widgets must be created on the UI thread, so the popup is posted there rather
		// than run on Unity's thread.
		onUIThread(toaster.Popup);
	}
	
	public void Minimize() {
		// moveTaskToBack(true) sends the whole task to the background; its bool result is ignored.
		_currentActivity.Call<bool>("moveTaskToBack",true);		
	}

	public string GetURL() {
		Debug.Log("Android: GetURL...");
		try {
			// Calls a method of this name on the activity's Java class; if the call throws, null
			// is returned instead.
			return _currentActivity.Call<string>("GetURL");
		} catch (Exception e) {
			Debug.LogException(e);
			return null;
		}
	}

	public string PopNewIntentURL() {
		try {
			return _currentActivity.Call<string>("PopNewIntentURL");
		} catch (Exception e) {
			Debug.LogException(e);
			return null;
		}
	}

	protected void onUIThread(Action task) {		
		// Wraps the delegate in a Java Runnable so the activity can run it on its UI thread.
		_currentActivity.Call("runOnUiThread",new AndroidJavaRunnable(task.Invoke));	
	}

	protected class ToastMessage {
		public string Text;
		AndroidJavaObject _activity;
		public ToastMessage(string text, AndroidJavaObject currentActivity) {
			Text = text;
			_activity = currentActivity;
		}

		public void Popup() {
			var context = _activity.Call<AndroidJavaObject>("getApplicationContext");
			var toast = new AndroidJavaClass("android.widget.Toast");
			var msg = new AndroidJavaObject("java.lang.String",Text);
			var length = toast.GetStatic<int>("LENGTH_SHORT");
			var javaToast = toast.CallStatic<AndroidJavaObject>("makeText",context,msg,length);
			javaToast.Call("show");
		}
	}
}
