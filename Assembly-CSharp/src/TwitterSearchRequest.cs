/*
 * Sends a tweet search to the 1.1 search endpoint as a Unity component and turns the JSON reply
 * into Tweet objects. Create puts the component on a new GameObject, Awake sets the URL, and
 * OnResult reads each "statuses" entry, stores each tweet and its author in StatusIndex, and
 * passes the list out through SendCompleteResult.
 */
using UnityEngine;
using System.Collections.Generic;
using ANMiniJSON;

public class TwitterSearchRequest : TW_APIRequest
{
	public static TwitterSearchRequest Create()
	{
		// Each call makes its own GameObject, so concurrent searches don't share state.
		return new GameObject( "TW_SearchTweetsRequest" ).AddComponent<TwitterSearchRequest>();
	}
	
	void Awake()
	{
		SetUrl( "https://api.twitter.com/1.1/search/tweets.json" );
	}
	
	protected override void OnResult( string _response )
	{
		List<Tweet> tweetList = new List<Tweet>();
		Dictionary<string, object> res = Json.Deserialize( _response ) as Dictionary<string, object>;
		// The reply must be a JSON object holding a "statuses" array.
		List<object> resultList = res[ "statuses" ] as List<object>;
		foreach( object entry in resultList )
		{
			Dictionary<string, object> e = entry as Dictionary<string, object>;
			Tweet tweet					= new Tweet();
			tweet.Id					= e["id_str"] as string; // ! not int
			tweet.CreatedAt				= e["created_at"] as string;
			tweet.Text				= e["text"] as string;
			tweet.Source				= e["source"] as string;
			tweet.ReplyToId				= e["in_reply_to_status_id"] as string;
			tweet.ReplyToUserId		= e["in_reply_to_user_id"] as string; // ! not int
			tweet.ReplyToScreenName					= e["in_reply_to_screen_name"] as string;
			tweet.Location				= e["geo"] as string;
			tweet.Place					= e["place"] as string;
			tweet.Language				= e["lang"] as string;
			// Convert.ToInt32 takes whatever numeric type the parser produced for these counts.
			tweet.RetweetCount			= System.Convert.ToInt32( e["retweet_count"] );
			tweet.FavoriteCount			= System.Convert.ToInt32( e["favorite_count"] );

			User user = new User( e["user"] as System.Collections.IDictionary );
			// The tweet keeps only the user's id; the full User object goes to StatusIndex.
			tweet.UserId					= user.Id;
			StatusIndex.AddTweet( tweet );
			StatusIndex.AddUser( user );

			tweetList.Add( tweet );
		}
		
		// The raw JSON travels with the parsed list, so callers can still read fields not copied
		// into Tweet.
		SearchResponse res2 = new SearchResponse( true, _response );
		res2.Tweets = tweetList;
		SendCompleteResult( res2 );
	}
}
