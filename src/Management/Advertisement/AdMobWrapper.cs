/*
 * Serves AdMob banners and interstitials. Initialize builds a bottom banner and one interstitial,
 * wires its events and requests the first load; ShowBanner also runs Initialize when no banner
 * exists yet. ShowFullscreen stores the scene to open afterwards, and every ending path (closed,
 * left the app, failed to load, or nothing loaded yet) calls FullscreenAdFinished, which switches
 * the scene and requests the next interstitial.
 */
using System;
using GoogleMobileAds.Api;
using UnityEngine;
using UserInterface;
using static UserInterface.UserInterfaceHelper;

namespace Management.Advertisement
{
    public class AdMobWrapper : FullscreenAdWrapper
    {
        public string BannerId;
        public string FullscreenId;
        public bool DebugMode;

        private BannerView _bannerView;
        private InterstitialAd _interstitial;

        public override void Initialize()
        {
            // Screens wider than 1280 pixels get a SmartBanner; narrower ones get a fixed IAB
            // banner.
            _bannerView = Screen.width > 1280
                            ? new BannerView(BannerId, AdSize.SmartBanner, AdPosition.Bottom)
                            : new BannerView(BannerId, AdSize.IABBanner, AdPosition.Bottom);

            _interstitial = new InterstitialAd(FullscreenId);
            _interstitial.OnAdLoaded += HandleInterstitialLoaded;
            _interstitial.OnAdFailedToLoad += HandleInterstitialFailedToLoad;
            _interstitial.OnAdOpening += HandleInterstitialOpened;
            _interstitial.OnAdClosed += HandleInterstitialClosed;
            _interstitial.OnAdLeavingApplication += HandleInterstitialLeftApplication;

            CacheNextAd();
        }

        public override bool IsBannerAvaliable()
        {
            return true;
        }

        public override void ShowBanner()
        {
            // IsVisible stops a second request from being loaded while the banner already shows.
            if(IsVisible) return;
            if (_bannerView == null)
                Initialize();
            if (_bannerView == null)
            {
                Debug.Log("AdMobWrapper: _bannerView == null");
                return;
            }
            // A new child-directed request is loaded on every show.
            _bannerView.LoadAd(new AdRequest.Builder().TagForChildDirectedTreatment(true).Build());
            _bannerView.Show();
            IsVisible = true;
        }

        public override void HideBanner()
        {
            // The flag is cleared even when no banner was ever built.
            IsVisible = false;
            if (_bannerView != null)
                _bannerView.Hide();
        }

        public override bool IsFullscreenAvaliable()
        {
            return _interstitial.IsLoaded();
        }

        public override void ShowFullscreen(SceneType? sceneAfter)
        {
            _sceneAfter = sceneAfter;
            // With nothing loaded the scene transition runs at once instead of waiting on an ad.
            if (_interstitial.IsLoaded())
            {
                _interstitial.Show();
            }
            else
                FullscreenAdFinished();
        }

        protected override void CacheNextAd()
        {
            _interstitial.LoadAd(new AdRequest.Builder().Build());
        }

        public void HandleInterstitialLoaded(object sender, EventArgs args)
        {
        }

        public void HandleInterstitialFailedToLoad(object sender, AdFailedToLoadEventArgs args)
        {
            FullscreenAdFinished();
        }

        public void HandleInterstitialOpened(object sender, EventArgs args)
        {
            // Opening the interstitial marks the menu's quit ad as already shown and hides the
            // banner.
            if (Managers.AppMenu != null)
                Managers.AppMenu.QuitFullscreenAdAlreadyShown = true;
            AppAdvertisement.HideAd(AppAdvertisement.AdType.Banner);
        }

        public void HandleInterstitialClosed(object sender, EventArgs args)
        {
            FullscreenAdFinished();
        }

        public void HandleInterstitialLeftApplication(object sender, EventArgs args)
        {
            FullscreenAdFinished();
        }
    }
}
