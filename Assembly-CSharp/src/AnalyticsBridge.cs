using UnityEngine;

public class AnalyticsBridge : MonoSingleton<AnalyticsBridge> {

	private bool trackingStarted = false;

	/// <summary>
	/// Sends the view without Analytics tracking activation.
	/// </summary>
	/// <remarks>
	/// Use this function to send the Analytics hit, manually start tracker activation (through <see cref="StartTracking"/> method) to achieve accurate results.
	/// </remarks>
	/// <param name="viewName">view name</param>
	public void SendView(string viewName) {
		AN_GoogleAnalyticsProxy.SendView(viewName);
	}

	public void SendEvent(string categoryId, string actionId, string labelId, long value, string warpingValue, string fadeValue) {
		AN_GoogleAnalyticsProxy.SendEvent(categoryId, actionId, labelId, value.ToString(), warpingValue, fadeValue);
	}

	public void SetKey(string key, string val) {
		AN_GoogleAnalyticsProxy.SetKey(key, val);
	}

	public void EnableAdvertisingIdCollection(bool val) {
		if (val) {
			// The proxy takes the flag as the text "true" or "false".
			AN_GoogleAnalyticsProxy.EnableAdvertisingIdCollection("true");
		} else {
			AN_GoogleAnalyticsProxy.EnableAdvertisingIdCollection("false");
		}
	}

	/// <summary>
	/// Sends the event.
	/// </summary>
	/// <param name="categoryId">Category identifier.</param>
	/// <param name="actionId">Action identifier.</param>
	/// <param name="labelId">Label identifier.</param>
	public void SendEvent(string categoryId, string actionId, string labelId, string warpingValue, string fadeValue) {
		// The literal text "null", not a null reference, fills the numeric value slot when no
		// value is given.
		AN_GoogleAnalyticsProxy.SendEvent(categoryId, actionId, labelId, "null", warpingValue, fadeValue);
	}

	/// <summary>
	/// Sends the event.
	/// </summary>
	/// <param name="categoryId">Category identifier.</param>
	/// <param name="actionId">Action identifier.</param>
	/// <param name="labelId">Label identifier.</param>
	public void SendEvent(string categoryId, string actionId, string labelId) {
		AN_GoogleAnalyticsProxy.SendEvent(categoryId, actionId, labelId, "null");
	}

	public void CreateItem(string orderId, string itemName, string itemCategory, string itemCode, float price, int count, string currency) {
		// price is formatted with the current culture, as in CreateTransaction; count is an int
		// and has no decimal separator.
		AN_GoogleAnalyticsProxy.CreateItem (orderId, itemName, itemCategory, itemCode, price.ToString (), count.ToString (), currency);
	}

	public void ClearKey(string key) {
		AN_GoogleAnalyticsProxy.ClearKey(key);
	}

	public void SetDryRun(bool val) {
		if (val) {
			AN_GoogleAnalyticsProxy.SetDryRun("true");
		} else {
			AN_GoogleAnalyticsProxy.SetDryRun("false");
		}
	}

	public void SendTiming(string timingCategory, long timingValue, string timingLabel, string variableName) {
		AN_GoogleAnalyticsProxy.SendTiming(timingCategory, timingValue.ToString(), timingLabel, variableName);
	}

	/// <summary>
	/// Sends the timing.
	/// </summary>
	/// <param name="categoryId">Timing category identifier.</param>
	/// <param name="value">Timing value (in milliseconds).</param>
	/// <param name="labelId">Label identifier.</param>
	public void SendTiming(string categoryId, long value, string labelId) {
		AN_GoogleAnalyticsProxy.SendTiming(categoryId, value.ToString (), labelId, "null");
	}

	/// <summary>
	/// Sends the timing.
	/// </summary>
	/// <param name="categoryId">Timing category identifier.</param>
	/// <param name="value">Timing value (in milliseconds).</param>
	public void SendTiming(string categoryId, long value) {
		AN_GoogleAnalyticsProxy.SendTiming(categoryId, value.ToString (), "null", "null");
	}

	public void SetTrackerID(string val) {
		AN_GoogleAnalyticsProxy.SetTrackerID(val);
	}

	/// <summary>
	/// Starts the analytics tracking.
	/// </summary>
	/// <remarks>
	/// <para>Based on Google Analytics SDK you need to manually control traker activation and deactivation. 
	/// When tracker is activated, its counting session time and sending hits. When it's deactivated Analytics stop all this activity.</para>
	/// 
	/// <para>Click <a href="https://developers.google.com/analytics/devguides/collection/android/v4/dev-guide#manage_session"> here </a>to learn more about </para>
	/// </remarks>
	public void StartTracking() {
		// Repeated calls are no-ops, so the proxy's tracking start runs at most once per instance;
		// the flag stays set for the instance's lifetime.
		if(trackingStarted) {
			return;
		}
		trackingStarted = true;
		AN_GoogleAnalyticsProxy.StartAnalyticsTracking();
	}

	/// <summary>
	/// Sends the view.
	/// </summary>
	public void SendView() {
		AN_GoogleAnalyticsProxy.SendView ();
	}

	/// <summary>
	/// Sends item info in case for manual start anaytics tracking
	/// </summary>
	/// <param name="orderId">Order identifier.</param>
	/// <param name="store">store name</param>
	/// <param name="total">total purchase revenue including tax and shipping</param>
	public void CreateTransaction(string orderId, string store, float total, float tax, float shipping, string currency) {
		// float.ToString() follows the current culture, so on some device locales amounts are sent
		// with a comma as the decimal separator, e.g. 1.5 becomes "1,5".
		AN_GoogleAnalyticsProxy.CreateTransaction (orderId, store, total.ToString(), tax.ToString (), shipping.ToString (), currency);
	}

	public void SetLogLevel(LogLevel val) {
		// Sends the enum's underlying number, so renumbering or reordering LogLevel members
		// changes the level the proxy receives.
		AN_GoogleAnalyticsProxy.SetLogLevel((int)val);
	}

	public void SendEvent(string categoryId, string actionId, string labelId, long value) {
		AN_GoogleAnalyticsProxy.SendEvent(categoryId, actionId, labelId, value.ToString());
	}

	void Awake() 
	{
		// Keeps this object, and the trackingStarted flag with it, alive across scene loads, so
		// StartTracking from a later scene doesn't start tracking again.
		DontDestroyOnLoad(gameObject);
	}
}
