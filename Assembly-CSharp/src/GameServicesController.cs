/*
 * Wraps Google Play sign-in, achievements, the leaderboard, cloud saves, in-app billing and AdMob
 * ads behind one plain object that the game calls directly. Init subscribes to connection and
 * account events and then calls InitAD; Uninit removes the connection and manager handlers when
 * those singletons still exist. Billing runs as a chain: InitIAP registers products and loads the
 * store, OnBillingConnected requests product details, and OnRetrieveProductsFinised consumes each
 * product still owned. Each successful consume of a known SKU is reported to the server through
 * SendPurchase. Interstitials move through m_interstitialShowingState from Idle to Loading to
 * Ready, and back to Idle when shown or when loading fails.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;
using MessageDef;

public class GameServicesController
{
	private const string admobBannerUnitID = "ca-app-pub-0000000000000000/0000000000";
	private const string admobInterstisialsUnitID = "ca-app-pub-0000000000000000/1111111111";

	/// <summary>
	/// Stored by LoadInterstitialAd and invoked with Failed when loading fails or Finished when the
	/// ad closes; it stays set after being invoked.
	/// </summary>
	private System.Action<ShowResult> m_interstitialAdResult;
	/// <summary>
	/// Keeps interstitial requests from overlapping: LoadInterstitialAd proceeds only from Idle,
	/// and ShowInterstitialAd only from Ready.
	/// </summary>
	private InterstitialState m_interstitialShowingState = InterstitialState.Idle;
	/// <summary>
	/// Set only once product details were retrieved successfully; IsInitedIAP reports this flag,
	/// not mbIsInitIAP.
	/// </summary>
	private bool mbIssuccessInit = false;
	/// <summary>
	/// Set at the end of InitIAP, so any later InitIAP call returns early, whatever the billing
	/// setup result was.
	/// </summary>
	private bool mbIsInitIAP = false;
	private GoogleMobileAdBanner bannerView;

	private string[] leaderboardIds = new string[1] { "YOUR_LEADERBOARD_ID" };
	/// <summary>
	/// Read by UnlockAchievement, where slots 0 to 4 match the thresholds 10, 30, 60, 90 and 120.
	/// </summary>
	private string[] achievementIds = new string[9]
	{
		"YOUR_ACHIEVEMENT_ID_10", // 10회
		"YOUR_ACHIEVEMENT_ID_30", // 30회
		"YOUR_ACHIEVEMENT_ID_60", // 60회
		"YOUR_ACHIEVEMENT_ID_90", // 90회
		"YOUR_ACHIEVEMENT_ID_120", // 120회
		null,
		null,
		null,
		null,
	};
	private bool[] gzt = new bool[9] {false, false, false, false, false, false, false, false, false};

	private enum InterstitialState
	{
		Idle,
		Loading,
		Ready,
	}

	/// <summary>
	/// Each call adds another set of handlers, so call it once and pair it with Uninit.
	/// </summary>
	public void Init()
	{
		GooglePlayConnection.ActionPlayerConnected          += new Action (OnPlayerConnected);
		GooglePlayConnection.ActionPlayerDisconnected       += new Action (OnPlayerDisconnected);
		GooglePlayConnection.ActionConnectionResultReceived += new Action<StatusChecker> (ActionConnectionResultReceived);

		GooglePlayManager.ActionOAuthTokenLoaded += ActionOAuthTokenLoaded;
		GooglePlayManager.ActionAvailableDeviceAccountsLoaded += new Action<List<string>>(ActionAvailableDeviceAccountsLoaded);
		InitAD();
	}

	private void OnPlayerConnected() {}
	private void OnPlayerDisconnected() {}

	/// <summary>
	/// Shows the token read from LegacyInstance.loadedAuthToken rather than the token argument.
	/// </summary>
	private void ActionOAuthTokenLoaded(string token) {
		NativeMessageBridge.showMessage("Token Loaded", GooglePlayManager.LegacyInstance.loadedAuthToken);
	}

	/// <summary>
	/// Builds one line per account from deviceGoogleAccountList, not from the accs argument, then
	/// offers to sign in with the first account. With no accounts, the dialog still appears with
	/// only the header line.
	/// </summary>
	private void ActionAvailableDeviceAccountsLoaded(List<string> accs) {	
		string accs_text = "Device contains following google accounts:\n";
		foreach(string acc in GooglePlayManager.LegacyInstance.deviceGoogleAccountList) {
			accs_text = accs_text + acc + "\n";
		}

		PopUpDialog dialog =  PopUpDialog.Create("Accounts Loaded", accs_text, "Sign With Fitst one", "Do Nothing");
		dialog.ActionComplete += SighDialogComplete;
	}

	/// <summary>
	/// A Yes connects with entry 0 of deviceGoogleAccountList, so the list must still hold at least
	/// one account at that point.
	/// </summary>
	private void SighDialogComplete(AndroidDialogResult result) {
		if(result == AndroidDialogResult.YES) {
			GooglePlayConnection.LegacyInstance.Connect(GooglePlayManager.LegacyInstance.deviceGoogleAccountList[0]);
		}
	}

	private void OnPlayerDisconnectedAnswer(AndroidDialogResult result)
	{
		if(result == AndroidDialogResult.YES) {
			GooglePlayConnection.LegacyInstance.Connect();
		} else {
			OnApplicationExit();
		}
	}

	private void ActionConnectionResultReceived(StatusChecker result)
	{
	}

	/// <summary>
	/// The IsMissing checks keep this from reaching singletons that are already gone. Removing a
	/// freshly built delegate works because delegates with the same target and method compare
	/// equal. The ad handlers added by InitAD stay attached.
	/// </summary>
	public void Uninit()
	{

		if(!GooglePlayConnection.IsMissing) {
			GooglePlayConnection.ActionPlayerConnected         -= new Action (OnPlayerConnected);
			GooglePlayConnection.ActionPlayerDisconnected      -= new Action (OnPlayerDisconnected);
			GooglePlayConnection.ActionConnectionResultReceived -= new Action<StatusChecker> (ActionConnectionResultReceived);

		}  
		if(!GooglePlayManager.IsMissing) {
			GooglePlayManager.ActionAvailableDeviceAccountsLoaded -= new Action<List<string>>(ActionAvailableDeviceAccountsLoaded);
			GooglePlayManager.ActionOAuthTokenLoaded -= ActionOAuthTokenLoaded;
		}
	}

	public  void Disconnect()
	{
		GooglePlayConnection.LegacyInstance.Disconnect();
	}

	public void clearDefaultAccount()
	{
		GooglePlusAPI.LegacyInstance.ClearDefaultAccount();
	}

	private void GetAccs()
	{
		GooglePlayManager.LegacyInstance.RetrieveDeviceGoogleAccounts();
	}

	private void RetrieveToken()
	{
		GooglePlayManager.LegacyInstance.LoadToken();
	}

	private void OnApplicationExit()
	{
		Application.Quit();
	}

	/// <summary>
	/// Only the highest tier reached is unlocked. For example, 95 unlocks achievementIds[3] only and not
	/// achievementIds[0] to achievementIds[2]. Scores below 10 unlock nothing. Entries 5 to 8 of achievementIds are never used.
	/// </summary>
	public  void UnlockAchievement(int score)
	{
		if(120 <= score)
		{
			GooglePlayManager.LegacyInstance.UnlockAchievementById(achievementIds[4]);
		}
		else if(90 <= score)
		{
			GooglePlayManager.LegacyInstance.UnlockAchievementById(achievementIds[3]);
		}
		else if(60 <= score)
		{
			GooglePlayManager.LegacyInstance.UnlockAchievementById(achievementIds[2]);
		}
		else if(30 <= score)
		{
			GooglePlayManager.LegacyInstance.UnlockAchievementById(achievementIds[1]);
		}
		else if(10 <= score)
		{
			GooglePlayManager.LegacyInstance.UnlockAchievementById(achievementIds[0]);
		}
	}

	public  void SubmitScore(int score)
	{
		// Submits to the single entry leaderboardIds[0], with no connection check here.
		GooglePlayManager.LegacyInstance.SubmitScoreById(leaderboardIds[0], score);
	}

	public bool IsConnected()
	{
		return GooglePlayConnection.State == SwipeDirection.STATE_CONNECTED;
	}

	public  void Conncet()
	{
		// Returns while connected or connecting, so repeated calls start no second connection
		// attempt.
		if(GooglePlayConnection.State == SwipeDirection.STATE_CONNECTED ||GooglePlayConnection.State ==  SwipeDirection.STATE_CONNECTING)
			return;

		GooglePlayConnection.LegacyInstance.Connect();
	}

	public  void LoadGame()
	{
		// Asks first; a Yes loads the newest snapshot (OnSpanshotLoadDialogComplete).
		if (GooglePlaySavedGamesManager.LegacyInstance.AvailableGameSaves.Count == 0)
			return;
		PopUpDialog.Create("Load Game", "Load the saved game?", "Yes", "No").onPressED += OnSpanshotLoadDialogComplete;
	}

	public  void SaveGame()
	{
		// Same payload as the iCloud save: the Base64 text of the game info JSON.
		string encoded = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(GameContext.Options.GetGameInfoJson()));
		// The handler is attached before the request so the result is caught; ActionGameSaveResult
		// then quits the app.
		GooglePlaySavedGamesManager.ActionGameSaveResult += ActionGameSaveResult;
		// The stored bytes are the UTF-8 of the Base64 text, so ApplySnapshot undoes two layers.
		// For example, the JSON "{}" becomes the text "e30=", stored as 4 bytes.
		GooglePlaySavedGamesManager.LegacyInstance.CreateNewSnapshot(SaveGameName, "Game info", null, System.Text.Encoding.UTF8.GetBytes(encoded), 0);
	}

	private const string SaveGameName = "gameinfo";

	public  void ShowAchievementsUI()
	{
		GooglePlayManager.LegacyInstance.ShowAchievementsUI();
	}

	public  void ShowLeaderBoardsUI()
	{
		// When disconnected it only starts a connection and returns, so a second call is needed to
		// open the leaderboards. The connecting state falls through to ShowLeaderBoardsUI.
		if( GooglePlayConnection.State == SwipeDirection.STATE_DISCONNECTED) {
			GooglePlayConnection.LegacyInstance.Connect();
			return;
		}
		
		GooglePlayManager.LegacyInstance.ShowLeaderBoardsUI();
	}

	/// <summary>
	/// No moves from the Logo scene to Game1; from any other scene it does nothing.
	/// </summary>
	private void OnSpanshotLoadDialogComplete(AndroidDialogResult result)
	{
		if (result == AndroidDialogResult.YES)
		{
			GooglePlaySavedGamesManager.ActionGameSaveLoaded += ActionGameSaveLoaded;
			SnapshotMetadata data = GooglePlaySavedGamesManager.LegacyInstance.AvailableGameSaves[0];
			GooglePlaySavedGamesManager.LegacyInstance.LoadSpanshotByName(data.Title);
		}
		else if (SceneManager.GetActiveScene().name.CompareTo("Logo") == 0)
		{
			SceneManager.LoadScene("Game1");
		}
	}

	/// <summary>
	/// Pairs with a LoadingPanel: No hides it here, and ActionGameSaveLoadedEx hides it after a
	/// load in either outcome.
	/// </summary>
	private void OnSpanshotLoadDialogCompleteEx(AndroidDialogResult result)
	{
		if (result == AndroidDialogResult.YES)
		{
			GooglePlaySavedGamesManager.ActionGameSaveLoaded += ActionGameSaveLoadedEx;
			SnapshotMetadata data = GooglePlaySavedGamesManager.LegacyInstance.AvailableGameSaves[0];
			GooglePlaySavedGamesManager.LegacyInstance.LoadSpanshotByName(data.Title);
		}
		else
		{
			UiPanel.Hide("LoadingPanel");
		}
	}

	private void ActionGameSaveLoaded(SnapshotHolder result)
	{
		// Unsubscribes first, so the handler runs once per load request.
		GooglePlaySavedGamesManager.ActionGameSaveLoaded -= ActionGameSaveLoaded;
		// A result that is not IsEmpty shows the failure popup and quits the app when it closes.
		if (result.IsEmpty)
			ApplySnapshot(result);
		else
		{
			Analytics.Create("Load Failed", "Check your network.").ActionClosed += new Action(OnApplicationExit);
		}
	}

	private void ActionGameSaveLoadedEx(SnapshotHolder result)
	{
		GooglePlaySavedGamesManager.ActionGameSaveLoaded -= ActionGameSaveLoadedEx;
		// Unlike ActionGameSaveLoaded, a failure here only shows a popup and the app keeps
		// running.
		if (result.IsEmpty)
		{
			ApplySnapshot(result);
			Analytics.Create("Success", "Restore Completed.");
		}
		else
		{
			Analytics.Create("Load Failed", "Check your network.");
		}
		UiPanel.Hide("LoadingPanel");
	}

	private void ApplySnapshot(SnapshotHolder result)
	{
		// Does nothing when the snapshot or its content is null. Content that is not valid Base64
		// makes Convert.FromBase64String throw a FormatException.
		if (result.Snapshot != null && result.Snapshot.Content != null)
			GameContext.Options.SetGameInfoJson(System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(System.Text.Encoding.UTF8.GetString(result.Snapshot.Content))));
	}

	private void ActionGameSaveResult(SnapshotHolder result)
	{
		GooglePlaySavedGamesManager.ActionGameSaveResult -= ActionGameSaveResult;
		// Quits after every save result, success or not.
		Application.Quit();
	}

	private void ActionAvailableGameSavesLoaded(StatusCode result)
	{
	}

	private void ActionAvailableGameSavesLoadedEx(StatusCode result)
	{
	}

	public bool IsInitedIAP()
	{
		return mbIssuccessInit;
	}

	/// <summary>
	/// Registers eleven product ids and hooks the purchase, consume and setup events, then calls
	/// LoadStore. The setup event carries the chain on in OnBillingConnected.
	/// </summary>
	public void InitIAP()
	{
		if (mbIsInitIAP)
		{
			return;
		}

		AndroidInAppPurchaseManager.LegacyInstance.AddProduct("uh_noads");
		AndroidInAppPurchaseManager.LegacyInstance.AddProduct("uh_gem_1000");
		AndroidInAppPurchaseManager.LegacyInstance.AddProduct("hero_gem_3000");
		AndroidInAppPurchaseManager.LegacyInstance.AddProduct("uh_gem_10000");
		AndroidInAppPurchaseManager.LegacyInstance.AddProduct("uh_gem_30000");
		AndroidInAppPurchaseManager.LegacyInstance.AddProduct("uh_ticket_speedup");
		AndroidInAppPurchaseManager.LegacyInstance.AddProduct("uh_huntcnt");
		AndroidInAppPurchaseManager.LegacyInstance.AddProduct("uh_ticket_noadsbuff");
		AndroidInAppPurchaseManager.LegacyInstance.AddProduct("uh_monthly_gem_70000");
		AndroidInAppPurchaseManager.LegacyInstance.AddProduct("uh_monthly_gem_50000");
		AndroidInAppPurchaseManager.LegacyInstance.AddProduct("uh_monthly_gem_23000");

		AndroidInAppPurchaseManager.ActionProductPurchased += OnProductPurchased;
		AndroidInAppPurchaseManager.ActionProductConsumed += OnProductConsumed;
		AndroidInAppPurchaseManager.ActionBillingSetupFinished += OnBillingConnected;
		AndroidInAppPurchaseManager.LegacyInstance.LoadStore();
		mbIsInitIAP = true;
	}

	private void OnBillingConnected(StatusEntry result)
	{
		// Only the first setup result is handled. A failed setup leaves mbIssuccessInit false
		// while mbIsInitIAP is already true.
		AndroidInAppPurchaseManager.ActionBillingSetupFinished -= OnBillingConnected;
		if (result.IsEmpty)
		{
			AndroidInAppPurchaseManager.ActionRetrieveProducsFinished += OnRetrieveProductsFinised;
			AndroidInAppPurchaseManager.LegacyInstance.RetrieveProducDetails();
		}
	}

	private void OnRetrieveProductsFinised(StatusEntry result)
	{
		AndroidInAppPurchaseManager.ActionRetrieveProducsFinished -= OnRetrieveProductsFinised;

		// On success, owned products are consumed first and billing is then marked ready.
		if (result.IsEmpty)
		{
			UpdateStoreData();
			mbIssuccessInit = true;
		}
	}

	/// <summary>
	/// Each owned product is consumed, which shows LoadingPanel; a successful consume leads to
	/// OnProcessingConsumeProduct sending its receipt.
	/// </summary>
	private void UpdateStoreData()
	{
		if (AndroidInAppPurchaseManager.LegacyInstance.Inventory.IsProductPurchased("uh_noads"))
		{
			Consume("uh_noads");
		}

		if (AndroidInAppPurchaseManager.LegacyInstance.Inventory.IsProductPurchased("uh_gem_1000"))
		{
			Consume("uh_gem_1000");
		}

		if (AndroidInAppPurchaseManager.LegacyInstance.Inventory.IsProductPurchased("hero_gem_3000"))
		{
			Consume("hero_gem_3000");
		}

		if (AndroidInAppPurchaseManager.LegacyInstance.Inventory.IsProductPurchased("uh_gem_10000"))
		{
			Consume("uh_gem_10000");
		}

		if (AndroidInAppPurchaseManager.LegacyInstance.Inventory.IsProductPurchased("uh_gem_30000"))
		{
			Consume("uh_gem_30000");
		}

		if (AndroidInAppPurchaseManager.LegacyInstance.Inventory.IsProductPurchased("uh_ticket_speedup"))
		{
			Consume("uh_ticket_speedup");
		}

		if (AndroidInAppPurchaseManager.LegacyInstance.Inventory.IsProductPurchased("uh_huntcnt"))
		{
			Consume("uh_huntcnt");
		}

		if (AndroidInAppPurchaseManager.LegacyInstance.Inventory.IsProductPurchased("uh_ticket_noadsbuff"))
		{
			Consume("uh_ticket_noadsbuff");
		}

		if (AndroidInAppPurchaseManager.LegacyInstance.Inventory.IsProductPurchased("uh_monthly_gem_70000"))
		{
			Consume("uh_monthly_gem_70000");
		}

		if (AndroidInAppPurchaseManager.LegacyInstance.Inventory.IsProductPurchased("uh_monthly_gem_50000"))
		{
			Consume("uh_monthly_gem_50000");
		}

		if (AndroidInAppPurchaseManager.LegacyInstance.Inventory.IsProductPurchased("uh_monthly_gem_23000"))
		{
			Consume("uh_monthly_gem_23000");
		}
	}

	/// <summary>
	/// LoadingPanel is hidden on a failed consume in OnProductConsumed, while a successful consume
	/// goes on to SendPurchase.
	/// </summary>
	public void  Consume(string sku)
	{
		UiPanel.Show("LoadingPanel");
		AndroidInAppPurchaseManager.LegacyInstance.Consume( sku );
	}

	public  void Purchase(string product_id)
	{
		// The panel stays up until OnProductPurchased reports a failure or the purchase is
		// consumed.
		UiPanel.Show("LoadingPanel");
		AndroidInAppPurchaseManager.LegacyInstance.Purchase(product_id);
	}

	public  void RestorePurchases()
	{
		// Refreshing the inventory consumes every product still owned (UpdateStoreData), which
		// reports its receipt again.
		if (!IsInitedIAP())
		{
			// Before billing is ready, this only calls InitIAP and returns; InitIAP does nothing
			// if it already ran.
			InitIAP();
			return;
		}
		AndroidInAppPurchaseManager.ActionRetrieveProducsFinished += OnRetrieveProductsFinised;
		AndroidInAppPurchaseManager.LegacyInstance.RetrieveProducDetails();
	}

	private void OnProductPurchased(StatusEntry result)
	{
		// A successful purchase is consumed at once, so a purchase goes through the same consume
		// and report path.
		if (result.IsEmpty)
		{
			OnProcessingPurchasedProduct(result.Detail);
		}
		else
		{
			UiPanel.Hide("LoadingPanel");
		}
	}

	private void OnProductConsumed(StatusEntry result)
	{
		if (result.IsEmpty)
		{
			OnProcessingConsumeProduct(result.Detail);
		}
		else
		{
			UiPanel.Hide("LoadingPanel");
		}
	}

	private void OnProcessingPurchasedProduct(DetailData product)
	{
		// Each branch consumes the same SKU it matched; an SKU not listed here is not consumed.
		if (product.SKU.CompareTo("uh_noads") == 0)
		{
			Consume("uh_noads");
		}
		else if (product.SKU.CompareTo("uh_gem_1000") == 0)
		{
			Consume("uh_gem_1000");
		}
		else if (product.SKU.CompareTo("hero_gem_3000") == 0)
		{
			Consume("hero_gem_3000");
		}
		else if (product.SKU.CompareTo("uh_gem_10000") == 0)
		{
			Consume("uh_gem_10000");
		}
		else if (product.SKU.CompareTo("uh_gem_30000") == 0)
		{
			Consume("uh_gem_30000");
		}
		else if (product.SKU.CompareTo("uh_ticket_speedup") == 0)
		{
			Consume("uh_ticket_speedup");
		}
		else if (product.SKU.CompareTo("uh_huntcnt") == 0)
		{
			Consume("uh_huntcnt");
		}
		else if (product.SKU.CompareTo("uh_ticket_noadsbuff") == 0)
		{
			Consume("uh_ticket_noadsbuff");
		}
		else if (product.SKU.CompareTo("uh_ucoin_100") == 0)
		{
			Consume("uh_ucoin_100");
		}
		else if (product.SKU.CompareTo("uh_monthly_gem_70000") == 0)
		{
			Consume("uh_monthly_gem_70000");
		}
		else if (product.SKU.CompareTo("uh_monthly_gem_50000") == 0)
		{
			Consume("uh_monthly_gem_50000");
		}
		else if (product.SKU.CompareTo("uh_monthly_gem_23000") == 0)
		{
			Consume("uh_monthly_gem_23000");
		}
	}

	/// <summary>
	/// Maps each consumed SKU to the code passed to SendPurchase; every branch passes the same
	/// value twice. uh_noads is sent only when GameContext.Options.HasPendingGift is false, and
	/// unlisted SKUs send nothing.
	/// </summary>
	private void OnProcessingConsumeProduct(DetailData product)
	{
		if (product.SKU.CompareTo("uh_noads") == 0)
		{
			if (!GameContext.Options.HasPendingGift)
			{
				SendPurchase(product, 1, 1);
			}
		}
		else if (product.SKU.CompareTo("uh_gem_1000") == 0)
		{
			SendPurchase(product, 6, 6);
		}
		else if (product.SKU.CompareTo("hero_gem_3000") == 0)
		{
			SendPurchase(product, 3, 3);
		}
		else if (product.SKU.CompareTo("uh_gem_10000") == 0)
		{
			SendPurchase(product, 4, 4);
		}
		else if (product.SKU.CompareTo("uh_gem_30000") == 0)
		{
			SendPurchase(product, 8, 8);
		}
		else if (product.SKU.CompareTo("uh_ticket_speedup") == 0)
		{
			SendPurchase(product, 9, 9);
		}
		else if (product.SKU.CompareTo("uh_huntcnt") == 0)
		{
			SendPurchase(product, 10, 10);
		}
		else if (product.SKU.CompareTo("uh_ticket_noadsbuff") == 0)
		{
			SendPurchase(product, 15, 15);
		}
		else if (product.SKU.CompareTo("uh_ucoin_100") == 0)
		{
			SendPurchase(product, 16, 16);
		}
		else if (product.SKU.CompareTo("uh_monthly_gem_70000") == 0)
		{
			SendPurchase(product, 22, 22);
		}
		else if (product.SKU.CompareTo("uh_monthly_gem_50000") == 0)
		{
			SendPurchase(product, 23, 23);
		}
		else if (product.SKU.CompareTo("uh_monthly_gem_23000") == 0)
		{
			SendPurchase(product, 24, 24);
		}
	}

	/// <summary>
	/// Keeps pendingCount, the signature and the original JSON receipt in GameConstants. The
	/// message carries the same signature and receipt, the sku code and GameConstants.LastTimestamp
	/// as msg_id, and is sent on GameContext.LoginNetwork.
	/// </summary>
	private void SendPurchase(DetailData product, int pendingCount, int sku)
	{
		GameConstants.PendingCount = pendingCount;
		GameConstants.SessionToken = product.signature;
		GameConstants.SessionId = product.originalJson;

		Send_Msg_C_PurchaseGem msg = new Send_Msg_C_PurchaseGem();
		msg.sku = sku;
		msg.signature = product.signature;
		msg.receipt = product.originalJson;
		msg.msg_id = GameConstants.LastTimestamp;
		GameContext.LoginNetwork.Send(msg);
	}

	public void LoadInterstitialAd(System.Action<ShowResult> result)
	{
		// Ignored while a load is running or a loaded ad waits; in that case the new callback is
		// not stored.
		if(InterstitialState.Idle != m_interstitialShowingState)
			return;

		// 인디케이터
		UiPanel.Show("LoadingPanel");

		m_interstitialAdResult = result;

		// Loading blocks further loads until OnInterstisialsLoaded or OnInterstitialFailedLoading
		// changes the state.
		m_interstitialShowingState = InterstitialState.Loading;

		AndroidAdMobController.LegacyInstance.LoadInterstitialAd();
	}


	public void StartInterstitialAd()
	{
		AndroidAdMobController.LegacyInstance.StartInterstitialAd();
	}

	public void ShowInterstitialAd()
	{
		// Returns to Idle before showing, so the next LoadInterstitialAd is accepted; in other
		// states the call does nothing.
		if(InterstitialState.Ready == m_interstitialShowingState)
		{
			m_interstitialShowingState = InterstitialState.Idle;

			AndroidAdMobController.LegacyInstance.ShowInterstitialAd();
		}
	}

	public  void InitAD()
	{
		// These handlers attach to Instance while the other calls in this file go through
		// LegacyInstance. RewardedAds.Init runs last.
		AndroidAdMobController.Instance.OnInterstitialLoaded += OnInterstisialsLoaded;
		AndroidAdMobController.Instance.OnInterstitialFailedLoading += OnInterstitialFailedLoading;
		AndroidAdMobController.Instance.OnInterstitialClosed += OnInterstitialClosed;
		AndroidAdMobController.Instance.OnAdInAppRequest += OnInAppRequest;

		AndroidAdMobController.Instance.Init(admobBannerUnitID);
		AndroidAdMobController.Instance.SetInterstisialsUnitID(admobInterstisialsUnitID);

		RewardedAds.Init();
	}

	void OnInAppRequest(string sku)
	{
		// Every in-app request from an ad is answered with ok, whatever the sku.
		AndroidAdMobController.LegacyInstance.RecordInAppResolution(GADInAppResolution.ok);
	}

	private void OnInterstisialsLoaded()
	{
		m_interstitialShowingState = InterstitialState.Ready;
		UiPanel.Hide("LoadingPanel");

		// A loaded ad is shown at once, so the Ready state lasts only until this call.
		ShowInterstitialAd();
	}

	private void OnInterstitialFailedLoading()
	{
		// Back to Idle, so the caller may request again after being told Failed.
		m_interstitialShowingState = InterstitialState.Idle;
		UiPanel.Hide("LoadingPanel");
		if(null != this.m_interstitialAdResult)
		{
			this.m_interstitialAdResult(ShowResult.Failed);
		}
	}

	private void OnInterstitialClosed()
	{
		if(null != this.m_interstitialAdResult)
		{
			// Reports Finished whenever the ad closes; the state is already Idle from
			// ShowInterstitialAd.
			this.m_interstitialAdResult(ShowResult.Finished);
		}
	}

	public  void CreateBanner()
	{
		bannerView = AndroidAdMobController.LegacyInstance.CreateAdBanner(TextAnchor.UpperLeft, GADBannerSize.FULL_BANNER);
	}

	public void ShowBanner()
	{
		// The first call creates the banner without calling Show; later calls show the existing
		// one.
		if(bannerView == null)
			CreateBanner();
		else
			bannerView.Show();
	}

	public void HideBanner()
	{
		// Does nothing until a banner has been created.
		if(bannerView != null) {
			bannerView.Hide();
		}
	}

	public void RefreshBanner()
	{
		if(bannerView != null) {
			bannerView.Refresh();
		}
	}

	public void RequestAdvertisingId()
	{
		// Subscribes per request, and the handler unsubscribes itself, so each result is handled
		// once.
		GooglePlayUtils.ActionAdvertisingIdLoaded += new Action<AdvertisingIdResult>(ActionAdvertisingIdLoaded);
		GooglePlayUtils.LegacyInstance.GetAdvertisingId();
	}

	private void ActionAdvertisingIdLoaded(AdvertisingIdResult result)
	{
		GooglePlayUtils.ActionAdvertisingIdLoaded -= ActionAdvertisingIdLoaded;
		// On success the id is shown in a popup; on failure a fixed message is shown.
		if (result.IsSucceeded)
		{
			Analytics.Create("Succeeded", "Advertising Id: " + result.AdvertisingId);
		}
		else
		{
			Analytics.Create("Failed", "Advertising Id failed to loaed");
		}
	}
}
