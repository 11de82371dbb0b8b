// Stand-in for Stan's Assets iOS Native: Game Center (signs in, keeps scores and achievements), StoreKit billing
// (a purchase fails unless a test sets IOSInAppPurchaseManager.TestPurchasesSucceed), iCloud key-value store, popups.
using System;
using System.Collections.Generic;
using SA.Common.Models;
using UnityEngine;

public class GK_AchievementProgressResult : Result
{
    public readonly string AchievementId;
    public readonly float Progress;
    public GK_AchievementProgressResult(string id, float progress) { AchievementId = id; Progress = progress; }
}

public class GK_PlayerSignatureResult : Result { }

public class ISN_LoadSetLeaderboardsInfoResult : Result
{
    public readonly GK_LeaderboardSet LeaderBoardsSet;
    public ISN_LoadSetLeaderboardsInfoResult(GK_LeaderboardSet set) { LeaderBoardsSet = set; }
}

public class GK_LeaderboardSet
{
    public event Action<ISN_LoadSetLeaderboardsInfoResult> OnLoaderboardsInfoLoaded = delegate { };
    public void LoadLeaderBoardsInfo() { OnLoaderboardsInfoLoaded(new ISN_LoadSetLeaderboardsInfoResult(this)); }
}

public static class GameCenterManager
{
    public static event Action<Result> OnAuthFinished = delegate { };
    public static event Action<Result> OnScoreSubmitted = delegate { };
    public static event Action<Result> OnAchievementsLoaded = delegate { };
    public static event Action<Result> OnAchievementsReset = delegate { };
    public static event Action<Result> OnLeaderboardSetsInfoLoaded = delegate { };
    public static event Action<GK_AchievementProgressResult> OnAchievementsProgress = delegate { };
    public static event Action<GK_PlayerSignatureResult> OnPlayerSignatureRetrieveResult = delegate { };
    public static readonly List<GK_LeaderboardSet> LeaderboardSets = new List<GK_LeaderboardSet>();
    public static readonly Dictionary<string, long> Scores = new Dictionary<string, long>();
    public static readonly Dictionary<string, float> Achievements = new Dictionary<string, float>();
    public static bool IsPlayerAuthenticated { get; private set; }

    /// <summary>
    /// Signs the player in at once and fires both events synchronously, with no failure path,
    /// whereas real Game Center authentication is asynchronous and can fail.
    /// </summary>
    public static void Init()
    {
        IsPlayerAuthenticated = true;
        OnAuthFinished(new Result());
        OnAchievementsLoaded(new Result());
    }

    public static void ReportScore(long score, string leaderboardId, long context)
    {
        long old;
        if (!Scores.TryGetValue(leaderboardId, out old) || score > old) Scores[leaderboardId] = score;
        OnScoreSubmitted(new Result());
    }

    public static void SubmitAchievement(float percent, string achievementId)
    {
        if (achievementId == null) return;
        float old;
        if (!Achievements.TryGetValue(achievementId, out old) || percent > old) Achievements[achievementId] = percent;
        OnAchievementsProgress(new GK_AchievementProgressResult(achievementId, Achievements[achievementId]));
    }

    /// <summary>
    /// Both Show methods have empty bodies here, so nothing appears, unlike the real plugin, which
    /// opens Game Center's native leaderboard and achievement screens.
    /// </summary>
    public static void ShowLeaderboards() { }
    public static void ShowAchievements() { }
}

public enum InAppPurchaseState { Purchased, Restored, Deferred, Failed }

public class IOSStoreKitResult : Result
{
    public readonly string ProductIdentifier;
    public readonly InAppPurchaseState State;
    public readonly string Receipt;
    public IOSStoreKitResult(string productId, InAppPurchaseState state, string receipt, Error error) : base(error)
    {
        ProductIdentifier = productId;
        State = state;
        Receipt = receipt ?? "";
    }
}

public class IOSStoreKitRestoreResult : Result
{
    public IOSStoreKitRestoreResult(Error error) : base(error) { }
}

public class IOSStoreKitVerificationResponse { }

public class IOSInAppPurchaseManager
{
    public static bool TestPurchasesSucceed;
    static IOSInAppPurchaseManager sInstance;
    public static IOSInAppPurchaseManager Instance => sInstance ?? (sInstance = new IOSInAppPurchaseManager());
    public static event Action<Result> OnStoreKitInitComplete = delegate { };
    public static event Action<IOSStoreKitResult> OnTransactionComplete = delegate { };
    public static event Action<IOSStoreKitRestoreResult> OnRestoreComplete = delegate { };
    public static event Action<IOSStoreKitVerificationResponse> OnVerificationComplete = delegate { };
    public readonly List<string> ProductIds = new List<string>();
    public readonly List<string> Purchased = new List<string>();

    public void AddProductId(string id) { if (!ProductIds.Contains(id)) ProductIds.Add(id); }
    public void LoadStore(bool forceRequest) { OnStoreKitInitComplete(new Result()); }

    public void BuyProduct(string productId)
    {
        IOSStoreKitResult r;
        if (!ProductIds.Contains(productId)) r = new IOSStoreKitResult(productId, InAppPurchaseState.Failed, null, new Error(0, "Product not available"));
        else if (!TestPurchasesSucceed) r = new IOSStoreKitResult(productId, InAppPurchaseState.Failed, null, new Error(2, "Payment not completed"));
        else
        {
            Purchased.Add(productId);
            // The receipt is a random GUID in Base64, not an Apple-signed StoreKit receipt.
            r = new IOSStoreKitResult(productId, InAppPurchaseState.Purchased, Convert.ToBase64String(Guid.NewGuid().ToByteArray()), null);
        }
        OnTransactionComplete(r);
    }

    public void RestorePurchases()
    {
        foreach (string id in Purchased.ToArray())
            OnTransactionComplete(new IOSStoreKitResult(id, InAppPurchaseState.Restored, "", null));
        OnRestoreComplete(new IOSStoreKitRestoreResult(null));
    }
}

public class iCloudData
{
    public readonly string key;
    public readonly byte[] bytesValue;
    public iCloudData(string key, byte[] value) { this.key = key; bytesValue = value; }
    public bool IsEmpty => bytesValue == null || bytesValue.Length == 0;
}

public class iCloudManager
{
    static iCloudManager sInstance;
    public static iCloudManager Instance => sInstance ?? (sInstance = new iCloudManager());
    public static event Action<iCloudData> OnCloudDataReceivedAction = delegate { };
    /// <summary>
    /// Data lives only in this in-memory dictionary and is delivered synchronously, whereas the
    /// real manager goes through the iCloud key-value store.
    /// </summary>
    readonly Dictionary<string, byte[]> mStore = new Dictionary<string, byte[]>();
    public void setData(string key, byte[] value) { mStore[key] = value; }
    public void requestDataForKey(string key)
    {
        byte[] v;
        mStore.TryGetValue(key, out v);
        OnCloudDataReceivedAction(new iCloudData(key, v));
    }
}

public static class IOSNativePopUpManager
{
    /// <summary>
    /// Writes to the Unity log instead of showing a native iOS alert.
    /// </summary>
    public static void showMessage(string title, string message) { Debug.Log("[popup] " + title + ": " + message); }
}
