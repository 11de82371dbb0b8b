/*
 * Holds one page of search results as public lists of tweets, users and ids, with a flag and
 * cursor for the next page that are fixed at construction.
 */
using System;
using System.Collections.Generic;

public class SearchResponse{
	private bool _hasNextPage;
	private String _nextCursor = string.Empty;
	
	public List<Tweet> Tweets = new List<Tweet>();
	public List<User> Users = new List<User>();
	public List<string> Ids = new List<string>();

	// property: more results available 
	public bool HasNextPage { get { return _hasNextPage; } }
	// property: cursor of the next page 
	public String NextCursor { get { return _nextCursor; } }

	/// <summary>
	/// Nothing checks that the cursor is empty when hasNextPage is false.
	/// </summary>
	public SearchResponse(bool hasNextPage,string nextCursor){
		_hasNextPage = hasNextPage;
		_nextCursor = nextCursor;
	}
} 
