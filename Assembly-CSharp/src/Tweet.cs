/*
 * Plain data classes: Tweet is a field bag with no logic, and TweetPayload stores the JSON
 * serialization of the dictionary it is built from, along with its text and geo entries as
 * strings.
 */
using System;


public class Tweet{
    public string Id;
    public string UserId;
    public string CreatedAt;
    public string Text;
    public string Source;
    public string ReplyToId;
    public string ReplyToUserId;
    public string ReplyToScreenName;
    public string Location;
    public string Place;
    public string Language;
    public int RetweetCount;
    public int FavoriteCount;
}


public class TweetPayload{
    private string _json;
    private string _text;
    private string _geo;

    public TweetPayload(System.Collections.IDictionary dict){
        _json = ANMiniJSON.Json.Serialize(dict);
        // If the dictionary returns null for a missing key, Convert.ToString turns it into an
        // empty string.
        _text = System.Convert.ToString(dict["text"]);
        _geo= System.Convert.ToString(dict["geo"]);
    }
    public string Json{
        get{return _json;}
    }
    public string Text{
        get{return _text;}
    }
    public string Geo{
        get{return _geo;}
    }
}
