// Stand-in for Stan's Assets Android Native / Mobile Social plug-ins and their shared code (SA_Singleton = MonoSingleton,
// SA.Common.Models.Result, ANMiniJSON, AdMob controller, popups, address book, manifest templates, analytics proxy, example UI).
// The parts whose signatures use the project's own classes (billing, Play services) are in InProject/.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    static T _instance;
    public static bool IsMissing => _instance == null;
    public static T LegacyInstance => Instance;
    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<T>();
                // Stan's singletons live on across scene loads (DontDestroyOnLoad), keeping their subscribers.
                if (_instance == null) { _instance = new GameObject(typeof(T).Name).AddComponent<T>(); DontDestroyOnLoad(_instance.gameObject); }
            }
            return _instance;
        }
    }
}

namespace SA.Common.Models
{
    public class Error
    {
        public readonly int Code;
        public readonly string Message;
        public Error(int code, string message) { Code = code; Message = message; }
    }

    public class Result
    {
        protected Error _Error;
        public Result() { }
        public Result(Error error) { _Error = error; }
        public Error Error => _Error;
        public bool IsSucceeded => _Error == null;
    }
}

namespace ANMiniJSON
{
    // Parses to Dictionary<string, object> / List<object> / string / long / double / bool, as MiniJSON does.
    public static class Json
    {
        public static object Deserialize(string json)
        {
            if (json == null) return null;
            try { return Convert(Newtonsoft.Json.Linq.JToken.Parse(json)); }
            catch (Newtonsoft.Json.JsonException) { return null; }
        }

        static object Convert(Newtonsoft.Json.Linq.JToken t)
        {
            Newtonsoft.Json.Linq.JObject o = t as Newtonsoft.Json.Linq.JObject;
            if (o != null)
            {
                Dictionary<string, object> d = new Dictionary<string, object>();
                foreach (KeyValuePair<string, Newtonsoft.Json.Linq.JToken> p in o) d[p.Key] = Convert(p.Value);
                return d;
            }
            Newtonsoft.Json.Linq.JArray a = t as Newtonsoft.Json.Linq.JArray;
            if (a != null)
            {
                List<object> l = new List<object>();
                foreach (Newtonsoft.Json.Linq.JToken e in a) l.Add(Convert(e));
                return l;
            }
            // A string that looks like an ISO date comes back here as a DateTime, because
            // JToken.Parse turns dates into DateTime by default; MiniJSON keeps every JSON string
            // as a string.
            return ((Newtonsoft.Json.Linq.JValue)t).Value;
        }

        public static string Serialize(object obj) => Newtonsoft.Json.JsonConvert.SerializeObject(obj);
    }
}

// Enums of the plug-in that the project's renamed classes use only by value: Google+ button size and annotation (Alignment, Phase),
// image source (Priority), turn-based match status and turn (Grade, Heading), room status (Choice), participant status (Day).
public enum Alignment { }
public enum Phase { }
public enum Priority { }
public enum Grade { }
public enum Heading { }
public enum Choice { None }
public enum Day { }

// Results and records of the Play services and billing.
public enum ErrorCode { cga = 0, car = 1 }
public enum Pattern2 { None }

public class DetailData
{
    public string SKU = "", orderId = "", token = "", signature = "", originalJson = "";
    public long time;
    public string bbi => SKU;
    public string bbn => originalJson;
}

public class GoogleProductTemplate
{
    public string SKU = "", LocalizedPrice = "";
}

public class AndroidInventory
{
    public readonly List<GoogleProductTemplate> lkg = new List<GoogleProductTemplate>();
    public readonly List<DetailData> Purchases = new List<DetailData>();
    public bool IsProductPurchased(string sku) => GetPurchaseDetails(sku) != null;
    public DetailData GetPurchaseDetails(string sku) => Purchases.Find(p => p.SKU == sku);
    public GoogleProductTemplate GetProductDetails(string sku) => lkg.Find(p => p.SKU == sku);
}

public class PlayerInfo
{
    public string playerId = "", name = "";
    public Texture2D icon, image;
    public bool hasIcon => icon != null;
    public bool hasImage => image != null;
}

public class GPScore
{
    public long LongScore;
    public string PlayerId = "", LeaderboardId = "";
    public int Rank;
}

public class GPLeaderBoard
{
    public string Id = "";
    public readonly List<GPScore> CurrentPlayerScore = new List<GPScore>();
    public void UpdateCurrentPlayerScore(List<GPScore> scores)
    {
        CurrentPlayerScore.Clear();
        CurrentPlayerScore.AddRange(scores);
    }
}

public class AdvertisingIdResult : PolicyBase
{
    public string AdvertisingId = "";
    public bool IsLimitAdTracking;
    public AdvertisingIdResult(bool isSucceeded) : base(isSucceeded) { }
}

public class PolicyBase
{
    readonly bool mSucceeded;
    public PolicyBase(bool isSucceeded) { mSucceeded = isSucceeded; }
    public bool IsSucceeded => mSucceeded;
}

public class GooglePlusAPI : MonoSingleton<GooglePlusAPI>
{
    public bool HasDefaultAccount = true;
    public void ClearDefaultAccount() { HasDefaultAccount = false; }
}

// Native bridges: a native call that answers through UnitySendMessage answers the same way here.
public static class MessageBridge
{
    static readonly string sId = Guid.NewGuid().ToString();
    public static void GetAdvertisingId() { Answer("GooglePlayUtils", "OnAdvertisingIdLoaded", sId + "|false"); }
    internal static void Answer(string objectName, string method, string data)
    {
        GameObject go = GameObject.Find(objectName);
        if (go != null) go.SendMessage(method, data, SendMessageOptions.DontRequireReceiver);
    }
}

public static class AN_GMSGeneralProxy
{
    public static int LastConflictResolution = -1;
    public static void ResolveSnapshotsConflict_Bridge(int index) { LastConflictResolution = index; }
}

public static class AN_GoogleAnalyticsProxy
{
    public static readonly List<string> Sent = new List<string>();
    static void Add(string kind, params string[] args) { Sent.Add(kind + ":" + string.Join(",", args)); }
    public static void SetTrackerID(string id) { Add("tracker", id); }
    public static void StartAnalyticsTracking() { Add("start"); }
    public static void SetLogLevel(int level) { Add("loglevel", level.ToString()); }
    public static void SetDryRun(string mode) { Add("dryrun", mode); }
    public static void EnableAdvertisingIdCollection(string mode) { Add("adid", mode); }
    public static void SetKey(string key, string value) { Add("key", key, value); }
    public static void ClearKey(string key) { Add("clearkey", key); }
    public static void SendView(string name) { Add("view", name); }
    public static void SendView() { Add("view"); }
    public static void SendEvent(string category, string action, string label, string value) { Add("event", category, action, label, value); }
    public static void SendEvent(string category, string action, string label, string value, string key, string val) { Add("event", category, action, label, value, key, val); }
    public static void SendTiming(string category, string time, string name, string label) { Add("timing", category, time, name, label); }
    public static void CreateTransaction(string id, string affiliation, string revenue, string tax, string shipping, string currency) { Add("transaction", id, affiliation, revenue, tax, shipping, currency); }
    public static void CreateItem(string id, string name, string sku, string category, string price, string quantity, string currency) { Add("item", id, name, sku, category, price, quantity, currency); }
}

// Popups (AndroidDialogResult, BaseAndroidPopup, AndroidMessage = Analytics, AndroidRateUsPopUp).
public enum AndroidDialogResult { YES, NO, Yes = YES, No = NO }

public class BaseAndroidPopup : MonoBehaviour
{
    public string yesButtonTitle = "", noButtonTitle = "";
    public event Action<AndroidDialogResult> ActionComplete = delegate { };
    public event Action<AndroidDialogResult> OnComplete = delegate { };
    public event Action<AndroidDialogResult> onPressED = delegate { };
    protected void DispatchAction(AndroidDialogResult result)
    {
        ActionComplete(result);
        OnComplete(result);
        onPressED(result);
    }
}

public class Analytics : BaseAndroidPopup
{
    public event Action ActionClosed = delegate { };
    public static Analytics Create(string title, string message)
    {
        Analytics m = new GameObject("AndroidPopUp").AddComponent<Analytics>();
        m.yesButtonTitle = title;
        m.noButtonTitle = message;
        NativeMessageBridge.showMessage(title, message);
        return m;
    }
    public void onPopUpCallBack(string data)
    {
        ActionClosed();
        DispatchAction(AndroidDialogResult.YES);
        Destroy(gameObject);
    }
}

public class AndroidRateUsPopUp : BaseAndroidPopup
{
    public string url = "";
    public static AndroidRateUsPopUp Create(string title, string message, string url)
    {
        AndroidRateUsPopUp m = new GameObject("AndroidPopUp").AddComponent<AndroidRateUsPopUp>();
        m.yesButtonTitle = title;
        m.noButtonTitle = message;
        m.url = url;
        NativeMessageBridge.showDialog(title, message, "Rate", "Later");
        return m;
    }
    public void onPopUpCallBack(string data)
    {
        AndroidDialogResult s = (AndroidDialogResult)System.Convert.ToInt32(data);
        if (s == AndroidDialogResult.YES) Application.OpenURL(url);
        DispatchAction(s);
        Destroy(gameObject);
    }
}

public static class NativeMessageBridge
{
    /// <summary>
    /// This stub only writes the popup or dialog to the Unity log, where the plug-in shows a native
    /// Android dialog. No button answer ever comes back, so onPopUpCallBack runs only if something
    /// else calls it.
    /// </summary>
    public static void showMessage(string title, string message) { Debug.Log("[popup] " + title + ": " + message); }
    public static void showDialog(string title, string message, string yes, string no) { Debug.Log("[dialog] " + title + ": " + message + " [" + yes + "/" + no + "]"); }
}

public static class NativeAppBridge
{
    public static bool PreloaderShown;
    public static void OpenAppRatingPage(string url) { Application.OpenURL(url); }
    /// <summary>
    /// This stub only sets PreloaderShown, where the plug-in shows a native Android loading
    /// indicator.
    /// </summary>
    public static void ShowPreloader(string title, string message) { PreloaderShown = true; }
    public static void HidePreloader() { PreloaderShown = false; }
}

public class NotificationInfo
{
    public int Id;
    public string Title = "", Message = "", Icon = "", Sound = "", LargeIcon = "";
    public int Time;
    public bool Vibration, ShowIfAppForeground = true;
}

// Address book and package info (AndroidContactInfo, AN_PackageInfo): there is no address book,
// so contacts come back empty; the package is the running program ("versionName|versionCode|package|lastUpdate|sharedUserId|sharedUserLabel").
public static class ContactService
{
    public static void LoadContacts() { MessageBridge.Answer("ContactLoader", "OnContactsLoaded", ""); }
    public static void LoadPackageInfo()
    {
        System.Reflection.Assembly a = System.Reflection.Assembly.GetEntryAssembly() ?? typeof(ContactService).Assembly;
        Version v = a.GetName().Version;
        long t = (long)(System.IO.File.GetLastWriteTimeUtc(a.Location) - new DateTime(1970, 1, 1)).TotalMilliseconds;
        MessageBridge.Answer("PackageInfoLoader", "OnPackageInfoLoaded", v + "|" + v.Major + "|" + a.GetName().Name + "|" + t + "||");
    }
}

public class NameInfo { public string Name = "", ID = ""; }
public class TitleInfo { public string ActionName = "", Code = ""; }
public class StatusInfo { public string ContentParam = "", StrParam = ""; }
public class DetailInfo { public string Date = "", StrA = "", StrB = "", StrC = "", StrD = "", StrE = "", StrF = ""; }

public class ContactEmail { public string Address = "", Type = ""; }
public class ContactChat { public string name = "", Type = ""; }
public class ContactAddress { public string Street = "", City = "", State = "", PostalCode = "", Country = "", Type = ""; }

public class AndroidContactInfo
{
    public string Id = "", RecIndex = "", Photo = "", FullName = "", PhoneNumbers = "", Note = "";
    public ContactEmail Email = new ContactEmail();
    public ContactChat Chat = new ContactChat();
    public ContactAddress Address = new ContactAddress();
    public Texture2D avatar;
    public NameInfo UserInfo = new NameInfo();
    public TitleInfo Action = new TitleInfo();
    public StatusInfo CustomData = new StatusInfo();
    public DetailInfo TimePack = new DetailInfo();
}

public class AN_PackageInfo
{
    public string packageName = "", versionName = "", versionCode = "", sharedUserId = "", sharedUserLabel = "";
    public long lastUpdateTime;
}

// Manifest templates (AN_BaseTemplate, AN_ApplicationTemplate, AN_PropertyTemplate, AN_Permission).
public abstract class AN_BaseTemplate
{
    const string AndroidNs = "http://schemas.android.com/apk/res/android";
    public readonly Dictionary<string, string> Values = new Dictionary<string, string>();
    public readonly List<KeyValuePair<string, AN_BaseTemplate>> Properties = new List<KeyValuePair<string, AN_BaseTemplate>>();
    public virtual void ToXmlElement(XmlDocument doc, XmlElement parent)
    {
        AddAttributesToXml(doc, parent, this);
        AddPropertiesToXml(doc, parent, this);
    }
    public void AddAttributesToXml(XmlDocument doc, XmlElement parent, AN_BaseTemplate el)
    {
        foreach (KeyValuePair<string, string> v in el.Values) parent.SetAttribute(v.Key, AndroidNs, v.Value);
    }
    public void AddPropertiesToXml(XmlDocument doc, XmlElement parent, AN_BaseTemplate el)
    {
        foreach (KeyValuePair<string, AN_BaseTemplate> p in el.Properties)
        {
            XmlElement child = doc.CreateElement(p.Key);
            p.Value.ToXmlElement(doc, child);
            parent.AppendChild(child);
        }
    }
}

public class AN_ApplicationTemplate : AN_BaseTemplate { }

public class AN_PropertyTemplate : AN_BaseTemplate
{
    public readonly string Tag;
    public AN_PropertyTemplate(string tag) { Tag = tag; }
    public string Name
    {
        get { string n; return Values.TryGetValue("name", out n) ? n : ""; }
        set { Values["name"] = value; }
    }
}

// A permission is known by its name; each name gets its own value.
public enum AN_Permission { }

public static class PermissionRegistry
{
    static readonly Dictionary<string, AN_Permission> sIds = new Dictionary<string, AN_Permission>();
    public static AN_Permission GetPermissionByName(string name)
    {
        AN_Permission o;
        if (!sIds.TryGetValue(name, out o)) sIds[name] = o = (AN_Permission)(sIds.Count + 1);
        return o;
    }
}

// AdMob (AndroidAdMobController, GoogleMobileAdBanner, GADBannerSize, GADInAppResolution).
public enum GADBannerSize { Banner, FULL_BANNER }
public enum GADInAppResolution { ok }

public interface GoogleMobileAdBanner
{
    bool IsReady { get; }
    bool IsShowing { get; }
    bool AutoRefresh { set; }
    bool ShowOnLoad { set; }
    void Show();
    void Hide();
    void Refresh();
}

public class AdMobBanner : GoogleMobileAdBanner
{
    public readonly TextAnchor Anchor;
    public readonly GADBannerSize Size;
    bool mShowing;
    public AdMobBanner(TextAnchor anchor, GADBannerSize size) { Anchor = anchor; Size = size; mShowing = true; }
    public bool IsReady => true;
    public bool IsShowing => mShowing;
    public bool AutoRefresh { get; set; }
    public bool ShowOnLoad { get; set; }
    public int Refreshes { get; private set; }
    public void Show() { mShowing = true; }
    public void Hide() { mShowing = false; }
    public void Refresh() { Refreshes++; }
}

public class AndroidAdMobController : MonoSingleton<AndroidAdMobController>
{
    public event Action OnInterstitialLoaded = delegate { };
    public event Action OnInterstitialFailedLoading = delegate { };
    public event Action OnInterstitialOpened = delegate { };
    public event Action OnInterstitialClosed = delegate { };
    public event Action<string> OnAdInAppRequest = delegate { };
    public bool IsInited { get; private set; }
    public string BannersUunitId { get; private set; }
    public string InterstisialUnitId { get; private set; }
    public GADInAppResolution LastInAppResolution { get; private set; }
    public readonly List<GoogleMobileAdBanner> Banners = new List<GoogleMobileAdBanner>();
    bool mLoaded;

    public void Init(string bannerUnitId) { IsInited = true; BannersUunitId = bannerUnitId; if (InterstisialUnitId == null) InterstisialUnitId = bannerUnitId; }
    public void SetBannersUnitID(string id) { BannersUunitId = id; }
    public void SetInterstisialsUnitID(string id) { InterstisialUnitId = id; }
    public GoogleMobileAdBanner CreateAdBanner(TextAnchor anchor, GADBannerSize size)
    {
        AdMobBanner b = new AdMobBanner(anchor, size);
        Banners.Add(b);
        return b;
    }
    public void LoadInterstitialAd() { mLoaded = true; OnInterstitialLoaded(); }
    public void ShowInterstitialAd()
    {
        if (!mLoaded) return;
        mLoaded = false;
        OnInterstitialOpened();
        OnInterstitialClosed();
    }
    public void StartInterstitialAd() { LoadInterstitialAd(); ShowInterstitialAd(); }
    public void RecordInAppResolution(GADInAppResolution resolution) { LastInAppResolution = resolution; }
}

// Example UI of the plug-in demos (SA_Label, SA_StatusBar, DefaultPreviewButton = MenuButton, CustomPlayerUIRow, SAOnClickAction).
public class SA_Label : MonoBehaviour
{
    public string text = "";
}

public static class SA_StatusBar
{
    public static string text = "";
}

public class MenuButton : MonoBehaviour
{
    public string text = "";
    public bool IsEnabled = true;
    public void EnabledButton() { IsEnabled = true; }
    public void DisabledButton() { IsEnabled = false; }
}

public class CustomPlayerUIRow : MonoBehaviour
{
    public SA_Label playerId, playerName, hasIcon, hasImage;
    public GameObject avatar;
    public void Disable()
    {
        playerId.text = playerName.text = hasIcon.text = hasImage.text = "";
        avatar.GetComponent<Renderer>().enabled = false;
    }
}

public abstract class SAOnClickAction : MonoBehaviour
{
    protected abstract void OnClick();
}

// Image download (WWWTextureLoader): a real HTTP fetch through the engine's WWW.
public class WWWTextureLoader : MonoBehaviour
{
    public event Action<Texture2D> OnLoad = delegate { };
    public static WWWTextureLoader Create() => new GameObject("WWWTextureLoader").AddComponent<WWWTextureLoader>();
    public void LoadTexture(string url) { StartCoroutine(Load(url)); }
    IEnumerator Load(string url)
    {
        WWW www = new WWW(url);
        yield return www;
        OnLoad(string.IsNullOrEmpty(www.error) ? www.texture : null);
        Destroy(gameObject);
    }
}

// Mobile Social Plugin (Twitter API request base, settings, user record).
public abstract class TW_APIRequest : MonoBehaviour
{
    public event Action<object> ActionComplete = delegate { };
    string mUrl = "";
    public string Url => mUrl;
    protected void SetUrl(string url) { mUrl = url; }
    protected abstract void OnResult(string json);
    protected void SendCompleteResult(object result) { ActionComplete(result); Destroy(gameObject); }
}

public class SocialPlatfromSettings
{
    static SocialPlatfromSettings sInstance;
    public static SocialPlatfromSettings Instance => sInstance ?? (sInstance = new SocialPlatfromSettings());
    public string TWITTER_CONSUMER_KEY = "", TWITTER_CONSUMER_SECRET = "";
}

public class User
{
    public string Id = "", idStr = "";
    public User(IDictionary info)
    {
        if (info == null) return;
        if (info.Contains("id")) Id = Convert.ToString(info["id"]);
        if (info.Contains("id_str")) idStr = Convert.ToString(info["id_str"]);
    }
}

public class PostResult : SA.Common.Models.Result
{
    public PostResult() { }
    public PostResult(SA.Common.Models.Error e) : base(e) { }
}

// Twitter/Facebook manager of the Mobile Social Plugin: posts are kept, nothing leaves the machine.
public class AuthUser : MonoSingleton<AuthUser>
{
    public readonly List<string> Posts = new List<string>();
    public PostResult PostWithAuthCheck(string status) { Posts.Add(status); return new PostResult(); }
}

// Real-time multiplayer reliable-message bookkeeping (GooglePlayRTM).
public class ReliableMessageListener : MonoSingleton<ReliableMessageListener>
{
    public readonly Dictionary<int, Action<int>> Listeners = new Dictionary<int, Action<int>>();
    public void ClearReliableMessageListener(int messageId) { Listeners.Remove(messageId); }
}
