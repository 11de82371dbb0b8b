/*
 * Asks MessageBridge for the advertising ID, then parses the reply into an AdvertisingIdResult and
 * raises the static ActionAdvertisingIdLoaded event. The reply is split on '|' into the ID and a
 * limit-tracking flag. The object is kept across scene loads.
 */
using UnityEngine;
using System;

public class GooglePlayUtils : MonoSingleton<GooglePlayUtils>  {
	
	//--------------------------------------
	//  EVENTS
	//--------------------------------------

	
	public static Action<AdvertisingIdResult> ActionAdvertisingIdLoaded =  delegate {};

	
	//--------------------------------------
	//  INITIALIZATION
	//--------------------------------------
	
	void Awake() {
		DontDestroyOnLoad(gameObject);
	}

	
	//--------------------------------------
	//  PUBLIC METHODS
	//--------------------------------------

	public void GetAdvertisingId() {
		MessageBridge.GetAdvertisingId();
	}
	
	private void OnAdvertisingIdLoaded(string data) {
		// Indexing the string "|" at 0 gives the character '|'.
		string[] storeData = data.Split("|"[0]);

        AdvertisingIdResult result;

		string advId = storeData[0];
        // Convert.ToBoolean throws on text other than true or false.
        bool isLimitAdTracking = Convert.ToBoolean(storeData[1]);
	

		// An empty ID gives a failed result, and the parsed flag is then dropped.
		if(advId != null && advId.Length > 0) {
			result =  new AdvertisingIdResult(true);
            result.AdvertisingId = advId;
            result.IsLimitAdTracking = isLimitAdTracking;
		} else  {
			result =  new AdvertisingIdResult(false);
		}

		ActionAdvertisingIdLoaded (result);

	}

	
	
}
