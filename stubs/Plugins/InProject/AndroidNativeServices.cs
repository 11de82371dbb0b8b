// Stand-in for Stan's Android Native billing and Play services (AndroidInAppPurchaseManager, GooglePlayConnection,
// GooglePlayManager, GooglePlaySavedGamesManager, activity-result proxy = HubContext, billing example = GameManager).
// Compiled with Assembly-CSharp: their events carry the project's classes (StatusEntry, StatusCode, StatusChecker,
// SnapshotHolder, LeaderBoardEntry, StatusRecord, SwipeDirection). Billing answers unpaid: a purchase fails unless a test
// sets AndroidInAppPurchaseManager.TestPurchasesSucceed.
using System;
using System.Collections.Generic;
using UnityEngine;

public class AndroidInAppPurchaseManager : MonoSingleton<AndroidInAppPurchaseManager>
{
    public const int BILLING_RESPONSE_RESULT_OK = 0, BILLING_RESPONSE_RESULT_USER_CANCELED = 1, BILLING_RESPONSE_RESULT_ITEM_NOT_OWNED = 8;
    public static bool TestPurchasesSucceed;
    public static event Action<StatusEntry> ActionBillingSetupFinished = delegate { };
    public static event Action<StatusEntry> ActionRetrieveProducsFinished = delegate { };
    public static event Action<StatusEntry> ActionProductPurchased = delegate { };
    public static event Action<StatusEntry> ActionProductConsumed = delegate { };
    public readonly List<string> ProductIds = new List<string>();
    public readonly AndroidInventory Inventory = new AndroidInventory();
    public bool IsConnected { get; private set; }

    public void AddProduct(string sku) { if (!ProductIds.Contains(sku)) ProductIds.Add(sku); }
    /// <summary>
    /// The store connects at once in this stub, and the setup event fires synchronously inside
    /// LoadStore. The plug-in instead binds to the Play billing service and answers later through a
    /// native callback.
    /// </summary>
    public void LoadStore()
    {
        IsConnected = true;
        ActionBillingSetupFinished(new StatusEntry(BILLING_RESPONSE_RESULT_OK, "Setup successful."));
    }
    // The store has no catalogue here, so no product details come back; owned purchases stay in the inventory.
    public void RetrieveProducDetails() { ActionRetrieveProducsFinished(new StatusEntry(BILLING_RESPONSE_RESULT_OK, "Inventory refresh done.")); }

    public void Purchase(string sku)
    {
        if (!TestPurchasesSucceed) { ActionProductPurchased(new StatusEntry(BILLING_RESPONSE_RESULT_USER_CANCELED, "User canceled.")); return; }
        DetailData p = new DetailData { SKU = sku, orderId = Guid.NewGuid().ToString(), token = Guid.NewGuid().ToString("N"), time = DateTime.UtcNow.Ticks };
        p.originalJson = Newtonsoft.Json.JsonConvert.SerializeObject(new { orderId = p.orderId, productId = sku, purchaseToken = p.token });
        Inventory.Purchases.Add(p);
        ActionProductPurchased(new StatusEntry(BILLING_RESPONSE_RESULT_OK, "Success", p));
    }

    public void Consume(string sku)
    {
        DetailData p = Inventory.GetPurchaseDetails(sku);
        if (p == null) { ActionProductConsumed(new StatusEntry(BILLING_RESPONSE_RESULT_ITEM_NOT_OWNED, "Item not owned.")); return; }
        Inventory.Purchases.Remove(p);
        ActionProductConsumed(new StatusEntry(BILLING_RESPONSE_RESULT_OK, "Success", p));
    }
}

public class GooglePlayConnection : MonoSingleton<GooglePlayConnection>
{
    // Stan's GPConnectionState order, which the project's SwipeDirection stands for: unconfigured, disconnected, connecting, connected.
    static readonly SwipeDirection Disconnected = (SwipeDirection)1, Connected = (SwipeDirection)3;
    public static event Action ActionPlayerConnected = delegate { };
    public static event Action ActionPlayerDisconnected = delegate { };
    public static event Action<StatusChecker> ActionConnectionResultReceived = delegate { };
    static SwipeDirection sState = Disconnected;
    public static SwipeDirection State => sState;
    public string Account { get; private set; }

    public void Connect() { Connect(null); }
    /// <summary>
    /// This stub connects without any sign-in screen or network call, and it raises both events
    /// synchronously. Calling it while already connected does nothing.
    /// </summary>
    public void Connect(string accountName)
    {
        if (sState == Connected) return;
        Account = accountName;
        sState = Connected;
        ActionConnectionResultReceived(new StatusChecker { Status = Pattern2.None, Enabled = true });
        ActionPlayerConnected();
    }

    public void Disconnect()
    {
        if (sState != Connected) return;
        sState = Disconnected;
        ActionPlayerDisconnected();
    }
}

public class GooglePlayManager : MonoSingleton<GooglePlayManager>
{
    public static event Action<StatusCode> ActionFriendsListLoaded = delegate { };
    public static event Action<string> ActionOAuthTokenLoaded = delegate { };
    public static event Action<List<string>> ActionAvailableDeviceAccountsLoaded = delegate { };
    public static event Action<LeaderBoardEntry> ActionScoreSubmited = delegate { };
    public readonly PlayerInfo player = new PlayerInfo { playerId = "local-player", name = "Player" };
    public readonly List<string> friendsList = new List<string>();
    public readonly List<string> deviceGoogleAccountList = new List<string>();
    public readonly List<string> UnlockedAchievements = new List<string>();
    public readonly Dictionary<string, GPLeaderBoard> LeaderBoards = new Dictionary<string, GPLeaderBoard>();
    public string loadedAuthToken = "";

    public void LoadToken()
    {
        loadedAuthToken = Guid.NewGuid().ToString("N");
        ActionOAuthTokenLoaded(loadedAuthToken);
    }
    public void RetrieveDeviceGoogleAccounts()
    {
        deviceGoogleAccountList.Clear();
        deviceGoogleAccountList.Add(player.name);
        ActionAvailableDeviceAccountsLoaded(deviceGoogleAccountList);
    }
    public void LoadFriends() { ActionFriendsListLoaded(new StatusCode(ErrorCode.cga)); }
    public PlayerInfo GetPlayerById(string id) => id == player.playerId ? player : null;
    public void UnlockAchievementById(string id) { if (id != null && !UnlockedAchievements.Contains(id)) UnlockedAchievements.Add(id); }
    public void SubmitScoreById(string leaderboardId, long score)
    {
        GPLeaderBoard lb = GetLeaderBoard(leaderboardId);
        if (lb.CurrentPlayerScore.Count == 0 || lb.CurrentPlayerScore[0].LongScore < score)
            lb.UpdateCurrentPlayerScore(new List<GPScore> { new GPScore { LongScore = score, PlayerId = player.playerId, LeaderboardId = leaderboardId, Rank = 1 } });
    }
    public GPLeaderBoard GetLeaderBoard(string id)
    {
        GPLeaderBoard lb;
        if (!LeaderBoards.TryGetValue(id, out lb)) LeaderBoards[id] = lb = new GPLeaderBoard { Id = id };
        return lb;
    }
    public void DispatchLeaderboardUpdateEvent(LeaderBoardEntry entry) { ActionScoreSubmited(entry); }
    /// <summary>
    /// Both methods have empty bodies in this stub and show nothing, whereas the plug-in opens the
    /// Google Play Games achievements and leaderboards screens.
    /// </summary>
    public void ShowAchievementsUI() { }
    public void ShowLeaderBoardsUI() { }
}

// Saved games kept in memory for this run: a save is listed and a load by its name returns it.
public class GooglePlaySavedGamesManager : MonoSingleton<GooglePlaySavedGamesManager>
{
    public const string STATUS_SNAPSHOT_NOT_FOUND = "4000";
    public static event Action<SnapshotHolder> ActionGameSaveLoaded = delegate { };
    public static event Action<SnapshotHolder> ActionGameSaveResult = delegate { };
    public readonly List<SnapshotMetadata> AvailableGameSaves = new List<SnapshotMetadata>();
    private readonly Dictionary<string, SnapshotData> saves = new Dictionary<string, SnapshotData>();

    public void CreateNewSnapshot(string name, string description, Texture2D image, byte[] data, long playedTime)
    {
        SnapshotData snap = new SnapshotData { Content = data };
        snap.Metadata.Title = name;
        snap.Metadata.Label = description;
        snap.Metadata.UpdatedAt = DateTime.UtcNow.Ticks;
        saves[name] = snap;
        AvailableGameSaves.RemoveAll(m => m.Title == name);
        AvailableGameSaves.Insert(0, snap.Metadata);
        SnapshotHolder result = new SnapshotHolder("0");
        result.SetSnapShot(snap);
        ActionGameSaveResult(result);
    }

    public void LoadSpanshotByName(string name)
    {
        SnapshotData snap;
        SnapshotHolder result = new SnapshotHolder(saves.TryGetValue(name, out snap) ? "0" : STATUS_SNAPSHOT_NOT_FOUND);
        result.SetSnapShot(snap);
        ActionGameSaveLoaded(result);
    }
}

public class HubContext : MonoSingleton<HubContext>
{
    public event Action<StatusRecord> StatusUpdated = delegate { };
    public void Dispatch(StatusRecord record) { StatusUpdated(record); }
}

public static class GameManager
{
    public static bool InGame => AndroidInAppPurchaseManager.Instance.IsConnected;
    public static void init() { AndroidInAppPurchaseManager.Instance.LoadStore(); }
    public static void purchase(string sku) { AndroidInAppPurchaseManager.Instance.Purchase(sku); }
}
