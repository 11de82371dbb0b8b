// Stand-in for the Google Mobile Ads Unity plug-in (namespace GoogleMobileAds.Api): a request loads at once and a shown
// interstitial is closed after a finished view.
using System;

namespace GoogleMobileAds.Api
{
    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize();
    }

    public enum AdPosition { TopLeft }

    public class AdRequest
    {
        public class Builder { public AdRequest Build() => new AdRequest(); }
    }

    public class AdFailedToLoadEventArgs : EventArgs { public string Message = ""; }

    public class BannerView
    {
        public bool IsShowing { get; private set; }
        public BannerView(string adUnitId, AdSize size, AdPosition position) { }
        public void LoadAd(AdRequest request) { IsShowing = true; }
        public void Show() { IsShowing = true; }
        public void Hide() { IsShowing = false; }
    }

    public class InterstitialAd
    {
        public event EventHandler<EventArgs> OnAdLoaded, OnAdClosed;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        bool mLoaded;
        public InterstitialAd(string adUnitId) { }
        public void LoadAd(AdRequest request)
        {
            mLoaded = true;
            // OnAdLoaded fires synchronously inside LoadAd in this stub, whereas the Google Mobile
            // Ads plug-in raises it later, after the network request completes.
            if (OnAdLoaded != null) OnAdLoaded(this, EventArgs.Empty);
        }
        public void Show()
        {
            if (!mLoaded) { if (OnAdFailedToLoad != null) OnAdFailedToLoad(this, new AdFailedToLoadEventArgs { Message = "not loaded" }); return; }
            mLoaded = false;
            if (OnAdClosed != null) OnAdClosed(this, EventArgs.Empty);
        }
    }
}
