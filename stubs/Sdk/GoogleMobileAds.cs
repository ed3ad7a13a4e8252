// Stand-in for the Google Mobile Ads Unity plugin 3.x (GoogleMobileAds.Api): banner and interstitial.
using System;

namespace GoogleMobileAds.Api
{
    public enum AdPosition { Top, Bottom }

    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize(), IABBanner = new AdSize();
    }

    public class AdRequest
    {
        public bool ChildDirected;

        public class Builder
        {
            private readonly AdRequest _request = new AdRequest();
            public Builder TagForChildDirectedTreatment(bool tag) { _request.ChildDirected = tag; return this; }
            public AdRequest Build() { return _request; }
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message;
    }

    /// <summary>A banner: LoadAd fills it, Show and Hide toggle IsShown.</summary>
    public class BannerView
    {
        public bool IsLoaded, IsShown;
        public BannerView(string adUnitId, AdSize size, AdPosition position) { }
        public void LoadAd(AdRequest request) { IsLoaded = true; }
        public void Show() { IsShown = true; }
        public void Hide() { IsShown = false; }
    }

    /// <summary>An interstitial: LoadAd loads one at once; Show opens and closes it (raising the events) and uses it up.</summary>
    public class InterstitialAd
    {
        private bool _loaded;
        public event EventHandler<EventArgs> OnAdLoaded, OnAdOpening, OnAdClosed, OnAdLeavingApplication;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        public InterstitialAd(string adUnitId) { }

        public bool IsLoaded() { return _loaded; }

        public void LoadAd(AdRequest request)
        {
            _loaded = true;
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public void Show()
        {
            if (!_loaded) return;
            _loaded = false;
            UnityEngine.Engine.Log.Add("AdMob interstitial");
            OnAdOpening?.Invoke(this, EventArgs.Empty);
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }
}
