/*
 * Fronts a single GameServicesController, forwarding banner, purchase, save, sign-in, leaderboard
 * and achievement calls to it, and adds ad gating and pop-up dialogs on top. Banner show and hide,
 * and interstitial ads, are skipped whenever HasNoAds is true. Ad points build up through
 * CheckShowAd until they reach 10, then ShowAd asks the controller for an interstitial and resets
 * the count. Rating and update dialogs send their button result to private handlers that may open
 * the store page.
 */
using UnityEngine.Advertisements;
using UnityEngine;
using System;

public class MonetizationManager
{
    private static MonetizationManager instance;

    /// <summary>
    /// The ad-point counter is held in a ProtectedInt rather than a plain int, and the AdPoints
    /// property reads and writes it.
    /// </summary>
    private ProtectedInt adPointsValue = new ProtectedInt (0);

    private GameServicesController gameServices = new GameServicesController ();

    /// <summary>
    /// This public flag is one of the two conditions HasNoAds checks; callers set it, and nothing
    /// in this class writes it.
    /// </summary>
    public bool NoAdsPurchased;

    /// <summary>
    /// Store product identifiers; Purchase and Consume pass whatever string they receive straight
    /// to the controller.
    /// </summary>
    public const string NoAdsProductId = "uh_noads";

    public const string Gem3000ProductId = "hero_gem_3000";

    public const string Gem10000ProductId = "uh_gem_10000";

    public const string Gem1000ProductId = "uh_gem_1000";

    public const string Gem30000ProductId = "uh_gem_30000";

    public const string TicketSpeedupProductId = "uh_ticket_speedup";

    public const string HuntCountProductId = "uh_huntcnt";

    public const string TicketNoAdsBuffProductId = "uh_ticket_noadsbuff";

    public const string UCoin100ProductId = "uh_ucoin_100";

    public const string MonthlyGem70000ProductId = "uh_monthly_gem_70000";

    public const string MonthlyGem50000ProductId = "uh_monthly_gem_50000";

    public const string MonthlyGem23000ProductId = "uh_monthly_gem_23000";

    public const string NoAdsNewProductId = "uh_noads_new";

    /// <summary>
    /// Only LoadAd sets this flag and only ShowAd clears it; no other code here reads it.
    /// </summary>
    private bool isAdRequested;

    public void CreateBanner ()
    {
        this.gameServices.CreateBanner ();
    }

    public void RestorePurchases ()
    {
        this.gameServices.RestorePurchases ();
    }

    public void SaveGame ()
    {
        this.gameServices.SaveGame ();
    }

    public bool IsInitedIAP ()
    {
        return this.gameServices.IsInitedIAP ();
    }

    /// <summary>
    /// Only ShowBanner and HideBanner check HasNoAds; CreateBanner and RefreshBanner forward
    /// regardless.
    /// </summary>
    public void ShowBanner ()
    {
        if (this.HasNoAds ()) {
            return;
        }
        this.gameServices.ShowBanner ();
    }

    public void RefreshBanner ()
    {
        this.gameServices.RefreshBanner ();
    }

    public void Init ()
    {
        this.gameServices.Init ();
    }

    public bool IsConnected ()
    {
        return this.gameServices.IsConnected ();
    }

    public void UnlockAchievement (int a)
    {
        this.gameServices.UnlockAchievement (a);
    }

    public void HideBanner ()
    {
        if (this.HasNoAds ()) {
            return;
        }
        this.gameServices.HideBanner ();
    }

    public void SubmitScore (int a)
    {
        this.gameServices.SubmitScore (a);
    }

    public void Connect ()
    {
        this.gameServices.Conncet ();
    }

    public void Uninit ()
    {
        this.gameServices.Uninit ();
    }

    public void ShowLeaderBoardsUI ()
    {
        this.gameServices.ShowLeaderBoardsUI ();
    }

    public void Disconnect ()
    {
        this.gameServices.Disconnect ();
    }

    public void Purchase (string a)
    {
        this.gameServices.Purchase (a);
    }

    public void Consume (string a)
    {
        this.gameServices.Consume (a);
    }

    public void ShowAchievementsUI ()
    {
        this.gameServices.ShowAchievementsUI ();
    }

    public void InitIAP ()
    {
        this.gameServices.InitIAP ();
    }

    public void LoadGame ()
    {
        this.gameServices.LoadGame ();
    }

    public void AskReview ()
    {
        // Subscribing after Create means the handler sees the button result; the rating handler
        // turns touch input back on afterwards.
        PopUpDialog popUpGUI = PopUpDialog.Create ("Review", "Would you like to review for this game?", "Rate App", "Later");
        popUpGUI.onPressED += this.onRatePopUpClose;
    }

    private void onRatePopUpClose (AndroidDialogResult a)
    {
        // Touch input is turned back on whichever button was pressed; only Yes also sets the
        // review flag and opens the store page.
        if (a == AndroidDialogResult.YES) {
            GameContext.Options.Review = true;
            GameContext.IsTouchActive = true;
            UnityEngine.Application.OpenURL ("market://details?id=com.caldano.everyrun");
        } else {
            GameContext.IsTouchActive = true;
        }
    }

    public void OnDisconnect ()
    {
    }

    public void AskConnectTryAgain ()
    {
        // Nothing subscribes to the created object, so OnAskConnectTryAgainClose is not wired to
        // this dialog.
        Analytics popUpGUI = Analytics.Create ("Timeout", "Game Server is off. please try later or check your network.");
    }

    private void OnAskConnectTryAgainClose (AndroidDialogResult a)
    {
        // Both results fall through to a plain break, so closing has no effect.
        switch (a) {
        case AndroidDialogResult.YES:
            break;
        case AndroidDialogResult.NO:
            break;
        }
    }

    public void AskUpdate (string a)
    {
        // The caller's message is the dialog body; a Yes press opens the store listing, and any
        // other result does nothing.
        PopUpDialog popUpGUI = PopUpDialog.Create ("Every Run", a, "Yes", "No");
        popUpGUI.onPressED += this.onQuitDialogClose;
    }

    private void OnDisconnectClose ()
    {
    }

    private void onQuitDialogClose (AndroidDialogResult a)
    {
        if (a == AndroidDialogResult.YES) {
            UnityEngine.Application.OpenURL ("market://details?id=com.caldano.everyrun");
        }
    }

    /// <summary>
    /// Created lazily on first read, which is when the field initializers run, including the new
    /// GameServicesController; later reads return the same object.
    /// </summary>
    public static MonetizationManager Instance {
        get {
            if (MonetizationManager.instance == null) {
                MonetizationManager.instance = new MonetizationManager ();
            }
            return MonetizationManager.instance;
        }
    }

    public bool HasNoAds ()
    {
        // True if either the pending-gift option is set or NoAdsPurchased is true.
        return GameContext.Options.HasPendingGift || this.NoAdsPurchased;
    }

    public int AdPoints {
        get {
            return this.adPointsValue.Value;
        }
        set {
            this.adPointsValue.Value = value;
        }
    }

    public void IncreaseAdPoint (int a = 1)
    {
        this.AdPoints += a;
    }

    private void LoadAd ()
    {
        // A second call while the flag is set returns early.
        if (this.isAdRequested) {
            return;
        }
        this.isAdRequested = true;
    }

    public void ShowAd (Action<ShowResult> a = null)
    {
        // The callback goes to the controller unchanged, and the points reset to 0 so the next ad
        // needs a full new count.
        this.isAdRequested = false;
        this.gameServices.LoadInterstitialAd (a);
        this.AdPoints = 0;
    }

    /// <summary>
    /// With no-ads active the callback gets Finished at once and points stay unchanged. Otherwise,
    /// from 8 points with b = 1, the total becomes 9 and the callback gets Finished immediately.
    /// The next call makes it 10, so ShowAd runs. With b = 3, 8 becomes 11, an ad shows, and the
    /// overshoot is lost in the reset.
    /// </summary>
    public void CheckShowAd (Action<ShowResult> a = null, int b = 1)
    {
        if (this.HasNoAds ()) {
            if (a != null) {
                a.Invoke (ShowResult.Finished);
            }
            return;
        }
        this.AdPoints += b;
        if (10 <= this.AdPoints) {
            this.ShowAd (a);
        } else if (a != null) {
            a.Invoke (ShowResult.Finished);
        }
    }

    public void VerifyReceipt (string a, string b)
    {
    }

    /// <summary>
    /// Returns false for every argument.
    /// </summary>
    public bool HasCharacter (int a)
    {
        return false;
    }

    public void PostNativeScreenshot (Texture2D a)
    {
        // The texture, a fixed message and a target package name go to
        // ShareHelper.StartShareIntent.
        ShareHelper.StartShareIntent ("Clash Of Icons", "This is a Clash Of Icon. Can you do better? Download link : https://play.google.com/store/apps/details?id=com.caldano.clashoficons", a, "facebook.katana");
    }

    public void PostNativeScreenshotForTwitter (Texture2D a)
    {
        // The texture argument is unused; only the fixed text goes to AuthUser's
        // PostWithAuthCheck.
        MonoSingleton<AuthUser>.LegacyInstance.PostWithAuthCheck ("This is Every Run. Can you do better? Download link : https://play.google.com/store/apps/details?id=com.caldano.everyrun");
    }

    public void PostWithAuthCheck ()
    {
    }
}
