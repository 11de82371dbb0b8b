/*
 * Connects the game to iOS platform services: Game Center for sign-in, scores and achievements,
 * iCloud key-value storage for save data, Google Mobile Ads banners and interstitials, and
 * StoreKit purchases whose receipts are forwarded to the game server. Public methods start each
 * request and usually show "LoadingPanel". Event handlers registered in InitGameCenter, Init and
 * InitIAP receive the results and hide that panel again. The interstitialState and adCallback
 * fields link loading an interstitial to showing it. The iapInited flag blocks Purchase and
 * RestorePurchases until StoreKit reports a successful init. Init must run before
 * LoadInterstitialAd, ShowInterstitialAd or StartInterstitialAd, because it creates the
 * interstitial object.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Runtime.InteropServices;
using UnityEngine.Advertisements;
using GoogleMobileAds.Api;
using SA.Common.Models;

public class GameServicesController2 : MonoBehaviour
{
	/// <summary>
	/// Interstitial cycle: Idle becomes Loading when a load is requested and Loaded when the load
	/// event fires. It returns to Idle when the ad is shown or fails to load, and only Idle accepts
	/// a new load request.
	/// </summary>
	private enum InterstitialState
	{
		Idle,
		Loading,
		Loaded,
	}

	private const string BannerAdUnitId = "YOUR_BANNER_AD_UNIT_ID";
	private const string InterstitialAdUnitId = "YOUR_INTERSTITIAL_AD_UNIT_ID";

	private string[] leaderboardIds = new string[1] { "YOUR_LEADERBOARD_ID" };
	private string[] achievementIds = new string[9] {
		"YOUR_ACHIEVEMENT_ID_1",
		"YOUR_ACHIEVEMENT_ID_2",
		"YOUR_ACHIEVEMENT_ID_3",
		"YOUR_ACHIEVEMENT_ID_4",
		"YOUR_ACHIEVEMENT_ID_5",
		null,
		null,
		null,
		null
	};
    
	/// <summary>
	/// Has one slot for each of the nine achievementIds entries.
	/// </summary>
	private bool[] achievementUnlocked = new bool[9] { false, false, false, false, false, false, false, false, false };
    
	/// <summary>
	/// Set by LoadInterstitialAd and called with Failed on a load error or with Finished on close.
	/// It is never cleared, so a later close event still reports to the most recently stored
	/// callback.
	/// </summary>
	private Action<ShowResult> adCallback;
	private InterstitialState interstitialState = InterstitialState.Idle;
    
    
	/// <summary>
	/// Keeps InitGameCenter from subscribing its handlers twice and from calling
	/// GameCenterManager.Init twice.
	/// </summary>
	private bool gameCenterInited = false;
	private bool iapInited = false;
	private bool iapListenersAdded = false;
	/// <summary>
	/// Constructed with a size of 50 and read by HasCharacter.
	/// </summary>
	private BitField ownedCharacters = new BitField(50);

	private BannerView bannerView;
	private InterstitialAd interstitial;

	// ********** GAMECENTER BEGIN ********** \\
	public void SubmitScore(int score)
	{
		// Reports to the first and only leaderboard id.
		GameCenterManager.ReportScore(score, leaderboardIds[0], 0);
	}
	// ********** GAMECENTER END ********** \\



	// ********** CLOUD BEGIN ********** \\
	[DllImport ("__Internal")]
	public static extern float Native_GetBatteryLevel();
	[DllImport ("__Internal")]
	public static extern int Native_GetBatteryState();


	private void HandleOnStoreDidChangeExternally (List<iCloudData> keys) {
	}
    
	public void SaveGame()
	{
		// Save format, layer by layer: the game-info JSON becomes UTF-8 bytes, then Base64 text,
		// then the UTF-8 bytes of that text, which are stored under the key.
		// OnCloudDataReceivedAction undoes these layers in reverse order.
		byte[] bytesToEncode = System.Text.Encoding.UTF8.GetBytes(GameContext.Options.GetGameInfoJson());
		string encodedText = System.Convert.ToBase64String(bytesToEncode);
		iCloudManager.Instance.setData("unknownherogameinfo", System.Text.Encoding.UTF8.GetBytes(encodedText));
	}
    
	public void LoadGame()
	{
		// Asynchronous: the data arrives later through OnCloudDataReceivedAction.
		iCloudManager.Instance.requestDataForKey("unknownherogameinfo");
	}
	// ********** CLOUD END ********** \\


	private void OnCloudInitAction(Result result) {
		if(result.IsSucceeded)
		{
		}
		else
		{
			// If the cloud fails to initialize, options are loaded from local storage instead.
			GameContext.Options.Load();
			GameContext.Options.LoadLastInfo();
		}
	}
    
	private void OnCloundDataChangedAction() 
	{
	}

	private void OnCloudDataReceivedAction(iCloudData cloudData) {
		if(cloudData.IsEmpty) {
		}
		else
		{
			// The "unknownherobase" value is read as plain text using Encoding.Default, with no
			// Base64 layer.
			if (cloudData.key.CompareTo("unknownherobase") == 0) 
			{
				GameContext.Options.SetJson( System.Text.Encoding.Default.GetString(cloudData.bytesValue) );
			} else if (cloudData.key.CompareTo("unknownherogameinfo") == 0) {
				// Reverses SaveGame: the stored bytes are read as UTF-8 text, Base64-decoded to
				// bytes, then read as UTF-8 JSON.
				GameContext.Options.SetGameInfoJson( System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(System.Text.Encoding.UTF8.GetString(cloudData.bytesValue))) );
			}
		}
	}


	public bool IsConnected()
	{
		return GameCenterManager.IsPlayerAuthenticated;
	}

	public void Conncet() {
	}

	public void Disconnect() {
	}

	public void Uninit() {
	}

	/// <summary>
	/// On a repeated call no new auth event will arrive to hide the loading panel, so it is hidden
	/// here at once.
	/// </summary>
	public void InitGameCenter() {
		if(gameCenterInited)
		{
			UiPanel.Hide("LoadingPanel");
			return;
		}
		
		GameCenterManager.OnAchievementsProgress += HandleOnAchievementsProgress;
		GameCenterManager.OnAchievementsReset += HandleOnAchievementsReset;
		GameCenterManager.OnAuthFinished += OnAuthFinished;
		GameCenterManager.OnAchievementsLoaded += OnAchievementsLoaded;
		
		GameCenterManager.Init();
		gameCenterInited = true;
	}
    
	/// <summary>
	/// Hides the panel that ShowLeaderBoardsUI or ShowAchievementsUI showed. A failed sign-in
	/// leaves GameCenterEnabled unchanged.
	/// </summary>
	private void OnAuthFinished (Result result) {
		UiPanel.Hide("LoadingPanel");
		
		if(result.IsSucceeded)
		{
			GameContext.Options.GameCenterEnabled = true;
		}
	}
    
	private void HandleOnAchievementsReset (Result result) {
	}

	private void OnAchievementsLoaded(Result result) {
	}

	private void HandleOnAchievementsProgress (GK_AchievementProgressResult result) {
	}

	private void OnPlayerSignatureRetrieveResult(GK_PlayerSignatureResult result) {
		// Unsubscribes itself so the handler runs only once per subscription.
		GameCenterManager.OnPlayerSignatureRetrieveResult -= OnPlayerSignatureRetrieveResult;
	}

	/// <summary>
	/// Only the highest tier reached is submitted, at 100 percent. For example, a count of 75 fails
	/// the 120 and 90 checks, passes the 60 check and unlocks achievementIds[2]. Counts below 10
	/// submit nothing.
	/// </summary>
	public void UnlockAchievement(int count)
	{
		if(count >= 120) {
			GameCenterManager.SubmitAchievement(100f, achievementIds[4]);
		} else if(count >= 90) {
			GameCenterManager.SubmitAchievement(100f, achievementIds[3]);
		} else if(count >= 60) {
			GameCenterManager.SubmitAchievement(100f, achievementIds[2]);
		} else if(count >= 30) {
			GameCenterManager.SubmitAchievement(100f, achievementIds[1]);
		} else if(count >= 10) {
			GameCenterManager.SubmitAchievement(100f, achievementIds[0]);
		}
	}

	public bool HasCharacter(int id)
	{
		return ownedCharacters.Get(id);
	}
	// ********** GAMECENTER END ********** \\

	
	public void ShowLeaderBoardsUI () {
		// When the player is not signed in, this call only starts sign-in, and the user must open
		// the UI again afterwards. If Game Center was already initialized, InitGameCenter hides
		// the panel immediately.
		if(!GameCenterManager.IsPlayerAuthenticated) {
			UiPanel.Show("LoadingPanel");
			InitGameCenter();

			return;
		}
		GameCenterManager.ShowLeaderboards();
	}

	public void ShowAchievementsUI() {
		if(!GameCenterManager.IsPlayerAuthenticated) {
			UiPanel.Show("LoadingPanel");
			InitGameCenter();
			return;
		}
		GameCenterManager.ShowAchievements();
	}

	private void onMessageClose()
	{
		Application.Quit();
	}

	// ********** GADS BEGIN ********** \\
	public void CreateBanner() {
		// Creates a smart-size banner pinned top-left and loads it with an empty ad request.
		bannerView = new BannerView(BannerAdUnitId, AdSize.SmartBanner, AdPosition.TopLeft);
		// Create an empty ad request.
		if (bannerView != null) {
			AdRequest request = new AdRequest.Builder()
				.Build();
			
			bannerView.LoadAd(request);
		}
	}
	
	public void RefreshBanner() {
	}
	

	public void HideBanner() {
		if(bannerView != null) {
			bannerView.Hide();
		}
	}
	
	public void ShowBanner() {
		// The first call creates and loads the banner rather than calling Show on it.
		if(bannerView == null) {
			CreateBanner();
		} else {
			bannerView.Show();
		}
	}


	// Creates the interstitial and the rewarded ads.
	public void Init()
	{
		// Handlers are attached here, so load, fail and close events reach the state machine
		// below.
		interstitial = new InterstitialAd(InterstitialAdUnitId);
		// Called when an ad request has successfully loaded.
		interstitial.OnAdLoaded += OnInterstisialsLoaded;
		// Called when an ad request failed to load.
		interstitial.OnAdFailedToLoad += OnInterstitialFailedLoading;
		// Called when the ad is closed.
		interstitial.OnAdClosed += OnInterstitialClosed;
		RewardedAds.Init();
	}

	public void LoadInterstitialAd(Action<ShowResult> callBack)
	{
		// Calls made while Loading or Loaded are ignored, and their callback is dropped.
		if (interstitialState == InterstitialState.Idle)
		{
			UiPanel.Show("LoadingPanel");
			
			adCallback = callBack;
			interstitialState = InterstitialState.Loading;

			AdRequest request = new AdRequest.Builder()
				.Build();

			interstitial.LoadAd(request);
		}
	}

	private void OnInterstisialsLoaded(object sender, EventArgs args) 
	{
		interstitialState = InterstitialState.Loaded;
		
		UiPanel.Hide("LoadingPanel");

		// The ad is shown as soon as it loads, so LoadInterstitialAd acts as load-and-show.
		ShowInterstitialAd();
	}
	
	
	private void OnInterstitialFailedLoading(object sender, AdFailedToLoadEventArgs args) 
	{
		// Returning to Idle lets the next LoadInterstitialAd call retry.
		interstitialState = InterstitialState.Idle;

		UiPanel.Hide("LoadingPanel");

		if(adCallback != null)
		{
			adCallback(ShowResult.Failed);
		}
	}

	private void OnInterstitialClosed(object sender, EventArgs args) 
	{
		// The state is left alone here because ShowInterstitialAd already reset it to Idle.
		if(adCallback != null)
		{
			adCallback(ShowResult.Finished);
		}
	}

	public void StartInterstitialAd()
	{
		// Calls Show without checking interstitialState.
		interstitial.Show();
	}
	
	// Display the interstitial to the user.
	public void ShowInterstitialAd() {
		if (interstitialState == InterstitialState.Loaded)
		{
			// Idle is set before Show so a new load can begin while this ad is on screen.
			interstitialState = InterstitialState.Idle;
			interstitial.Show();
		}
	}
	// ********** GADS END ********** \\
    
	// ********** INAPP BEGIN ********** \\
	public bool IsInitedIAP() {
		return iapInited;
	}

	public void Purchase (string sku)
	{
		// The first call only starts StoreKit, and the purchase is not queued. The caller must buy
		// again after OnStoreKitInitComplete sets iapInited.
		if(!IsInitedIAP())
		{
			UiPanel.Show("LoadingPanel");
			InitIAP();
			return;
		}
		
		UiPanel.Show("LoadingPanel");
		IOSInAppPurchaseManager.Instance.BuyProduct(sku);
	}

	// Initializes the IAP service
	public void InitIAP() {
		// Product ids and event handlers are registered once. LoadStore runs on every call, so a
		// failed init can be retried.
		if(!iapListenersAdded)
		{
			IOSInAppPurchaseManager.Instance.AddProductId("uh_noads");
			IOSInAppPurchaseManager.Instance.AddProductId("uh_gem_1000");
			IOSInAppPurchaseManager.Instance.AddProductId("hero_gem_3000");
			IOSInAppPurchaseManager.Instance.AddProductId("uh_gem_10000");
			IOSInAppPurchaseManager.Instance.AddProductId("uh_gem_30000");
			IOSInAppPurchaseManager.Instance.AddProductId("uh_ticket_speedup");
			IOSInAppPurchaseManager.Instance.AddProductId("uh_huntcnt");
			IOSInAppPurchaseManager.Instance.AddProductId("uh_ticket_noadsbuff");
			IOSInAppPurchaseManager.Instance.AddProductId("uh_ucoin_100");
			IOSInAppPurchaseManager.Instance.AddProductId("uh_noads_new");
			IOSInAppPurchaseManager.Instance.AddProductId("uh_monthly_gem_70000");
			IOSInAppPurchaseManager.Instance.AddProductId("uh_monthly_gem_50000");
			IOSInAppPurchaseManager.Instance.AddProductId("uh_monthly_gem_23000");
			IOSInAppPurchaseManager.OnVerificationComplete += HandleOnVerificationComplete;
			IOSInAppPurchaseManager.OnStoreKitInitComplete += OnStoreKitInitComplete;
			IOSInAppPurchaseManager.OnTransactionComplete += OnTransactionComplete;
			IOSInAppPurchaseManager.OnRestoreComplete += OnRestoreComplete;
			iapListenersAdded = true;
		}
		IOSInAppPurchaseManager.Instance.LoadStore(false);
	}
    
	// Consume the product so it can be purchased again
	public void Consume(string id)
	{
		// Does not do anything on iOS, leave it empty
	}

	// Restores previously purchased products
	public void RestorePurchases()
	{
		if(!IsInitedIAP())
		{
			UiPanel.Show("LoadingPanel");
			InitIAP();
			return;
		}

		UiPanel.Show("LoadingPanel");
		IOSInAppPurchaseManager.Instance.RestorePurchases();
	}


	private void OnStoreKitInitComplete (Result result) 
	{
		UiPanel.Hide("LoadingPanel");
		
		// The loading panel is hidden whatever the outcome, but iapInited becomes true only on
		// success.
		if(result.IsSucceeded)
		{
			iapInited = true;
		}
		else
		{
			IOSNativePopUpManager.showMessage("StoreKit Init Failed", result.Error.Message + "(" + result.Error.Code + ")");
		}
	}
    
	private void OnTransactionComplete (IOSStoreKitResult result) 
	{
		UiPanel.Hide("LoadingPanel");
		
		//This event will also be raised then user tries to Restore
		//previously purchased product
		switch(result.State)
		{
			case InAppPurchaseState.Purchased:
				UnlockProducts(result);
				break;
			case InAppPurchaseState.Restored:
				RestoreProducts(result.ProductIdentifier);
				return;
			case InAppPurchaseState.Deferred:
				break;
			case InAppPurchaseState.Failed:
				break;
		}
        
		if(result.State == InAppPurchaseState.Failed)
		{
			IOSNativePopUpManager.showMessage("IAP Failed", result.Error.Message + "(" + result.Error.Code + ")");
		}
	}

    
	private void OnRestoreComplete(IOSStoreKitRestoreResult result) {
		UiPanel.Hide("LoadingPanel");
        
		if(result.IsSucceeded)
		{
			IOSNativePopUpManager.showMessage("Itunes Store", "Restore Completed.");
		}
		else
		{
			IOSNativePopUpManager.showMessage("Restore Failed", result.Error.Message + "(" + result.Error.Code + ")");
		}
	}
    
	private void RestoreProducts(string productId) {
		switch(productId) {
			// Only the "uh_noads" restore is handled: it sets a pending gift and saves the
			// options. Every other restored id is ignored.
			case "uh_noads":
				GameContext.Options.HasPendingGift = true;
				GameContext.Options.Save();
				break;
		}
	}

	private void HandleOnVerificationComplete(IOSStoreKitVerificationResponse response) {
	}
    
	private void UnlockProducts(IOSStoreKitResult result) {
		int sku;
		// Maps the store product id to the server's sku number. For example, "uh_gem_10000"
		// becomes 4 and calls SendPurchase(4, receipt). Both no-ads ids set NoAdsPurchased locally
		// and share sku 1. Unknown ids return without sending.
		switch(result.ProductIdentifier) {
			case "uh_noads":
			case "uh_noads_new":
				MonetizationManager.Instance.NoAdsPurchased = true;
				sku = 1;
				break;
			case "uh_gem_1000":
				sku = 6;
				break;
			case "hero_gem_3000":
				sku = 3;
				break;
			case "uh_gem_10000":
				sku = 4;
				break;
			case "uh_gem_30000":
				sku = 8;
				break;
			case "uh_ticket_speedup":
				sku = 9;
				break;
			case "uh_huntcnt":
				sku = 10;
				break;
			case "uh_ticket_noadsbuff":
				sku = 15;
				break;
			case "uh_ucoin_100":
				sku = 16;
				break;
			case "uh_monthly_gem_70000":
				sku = 22;
				break;
			case "uh_monthly_gem_50000":
				sku = 23;
				break;
			case "uh_monthly_gem_23000":
				sku = 24;
				break;
			default:
				return;
		}
		SendPurchase(sku, result.Receipt);
	}

	// Sends the receipt of a completed purchase to the game server.
	private void SendPurchase(int sku, string receipt) {
		// Before sending, the sku is saved as PendingCount and the receipt as SessionId, and
		// SessionToken is cleared.
		GameConstants.PendingCount = sku;
		GameConstants.SessionToken = string.Empty;
		GameConstants.SessionId = receipt;
		// The message carries the sku, an empty signature, the raw receipt, and LastTimestamp as
		// its msg_id.
		MessageDef.Send_Msg_C_PurchaseGem msg = new MessageDef.Send_Msg_C_PurchaseGem();
		msg.sku = sku;
		msg.signature = string.Empty;
		msg.receipt = receipt;
		msg.msg_id = GameConstants.LastTimestamp;
		GameContext.LoginNetwork.Send(msg);
	}
	// ********** INAPP END ********** \\
    
	// ********** LEADER BOARD BEGIN ********** \\
	private void OnScoreSubmitted(Result result) 
	{
		// Unsubscribes itself, so the handler runs once per subscription.
		GameCenterManager.OnScoreSubmitted -= OnScoreSubmitted;
	}

	private void OnLeaderboardSetsInfoLoaded(Result result) 
	{
		GameCenterManager.OnLeaderboardSetsInfoLoaded -= OnLeaderboardSetsInfoLoaded;

		// When there are no leaderboard sets there is nothing to load.
		if(GameCenterManager.LeaderboardSets.Count == 0)
		{
			return;
		}
		
		// Only the first set is loaded. Its handler is removed in OnLoaderboardsInfoLoaded through
		// the set carried on the result.
		GK_LeaderboardSet leaderBoardsSet = GameCenterManager.LeaderboardSets[0];
		leaderBoardsSet.OnLoaderboardsInfoLoaded += OnLoaderboardsInfoLoaded;
		leaderBoardsSet.LoadLeaderBoardsInfo();
	}

	private void OnLoaderboardsInfoLoaded(ISN_LoadSetLeaderboardsInfoResult result) 
	{
		result.LeaderBoardsSet.OnLoaderboardsInfoLoaded -= OnLoaderboardsInfoLoaded;
	}
	// ********** LEADER BOARD END ********** \\
}
