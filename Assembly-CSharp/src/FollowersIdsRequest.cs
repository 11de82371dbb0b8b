/*
 * Requests follower IDs: Create puts the component on a new GameObject, Awake sets the endpoint,
 * and OnResult turns the JSON "ids" array into strings for the completion result.
 */
using UnityEngine;
using ANMiniJSON;
using System;
using System.Collections.Generic;

public class FollowersIdsRequest : TW_APIRequest
{
	public static FollowersIdsRequest Create()
	{
		GameObject go = new GameObject("TW_FollowersIdsRequest");
		return go.AddComponent<FollowersIdsRequest>();
	}

	private void Awake()
	{
		SetUrl("https://api.twitter.com/1.1/followers/ids.json");
	}
	
	protected override void OnResult (string json)
	{
		var dict = Json.Deserialize(json) as Dictionary<string, object>;
		SearchResponse result = new SearchResponse(true, json);
		foreach (object id in (dict["ids"] as List<object>))
		{
			// Numeric JSON IDs become strings, e.g. 12345 becomes "12345".
			string idValue = Convert.ToString(id);
			result.Ids.Add(idValue);
		}
		
		SendCompleteResult(result);
	}
}
