/*
 * Keeps static caches of tweets and users keyed by id, shared by every caller in the process.
 * Adding an id that is already stored is ignored, so the first object kept wins, and lookups
 * return null when the id is absent.
 */
using System.Collections.Generic;

/// this class holds tweet and user informations, indexed by their ids

public static class StatusIndex{
	private static Dictionary<string,Tweet> tweetDictionary = new Dictionary<string, Tweet>();
	private static Dictionary<string,User> userDictionary = new Dictionary<string, User>();

	public static void AddTweet(Tweet tweet){
		// A null Id makes ContainsKey throw an ArgumentNullException.
		if (!tweetDictionary.ContainsKey(tweet.Id))
			tweetDictionary.Add(tweet.Id,tweet);
	}
	public static Tweet GetTweetsById(string id){
		if (tweetDictionary.ContainsKey(id))
			return tweetDictionary[id];
		return null;
	}
	
	public static void AddUser(User user){
		// Users are keyed by idStr rather than by a field named Id.
		if (!userDictionary.ContainsKey(user.idStr))
			userDictionary.Add(user.idStr,user);
	}
	public static User GetUserById(string id){
		if (userDictionary.ContainsKey(id))
			return userDictionary[id];
		return null;
	}
}
