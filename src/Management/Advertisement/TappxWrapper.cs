/*
 * Drives Tappx banners and interstitials through Android Java objects given this object's name. In
 * the editor neither object is built, so banners never become visible and no interstitial is
 * available. Initialize creates only the interstitial; the banner object is created on the first
 * show and dropped on hide. After a fullscreen ad, CacheNextAd builds a fresh interstitial object.
 */
using UnityEngine;
using UserInterface;
using static UserInterface.UserInterfaceHelper;

namespace Management.Advertisement
{
    public class TappxWrapper : FullscreenAdWrapper
    {
        [SerializeField]
        private string _androidTappxId;

        private AndroidJavaObject _bannerControl;
        private AndroidJavaObject _interstitialControl;

        public override void Initialize()
        {
            InitInterstitial();
        }

        private void InitBanner()
        {
            if (Application.isEditor) return;

            _bannerControl = new AndroidJavaObject("com.tappx.unity.bannerTappx", _androidTappxId, false, gameObject.name);
        }

        private void InitInterstitial()
        {
            if (Application.isEditor) return;

            _interstitialControl = null;
            _interstitialControl = new AndroidJavaObject("com.tappx.unity.interstitialTappx", _androidTappxId, gameObject.name);
        }

        public override bool IsBannerAvaliable()
        {
            return true;
        }

        public override void ShowBanner()
        {
            if (IsBannerVisible()) return;

            if (_bannerControl == null)
                InitBanner();

            // IsVisible is set only when the Java object was created, which never happens in the
            // editor.
            if (_bannerControl == null) return;

            IsVisible = true;
        }

        public override void HideBanner()
        {
            IsVisible = false;
            if (_bannerControl != null)
            {
                _bannerControl.Call("hideBannerGONE");
                // Dropping the reference makes the next ShowBanner build a new banner object.
                _bannerControl = null;
            }

        }

        private bool IsBannerVisible()
        {
            return _bannerControl != null && _bannerControl.Call<bool>("isBannerVisible");
        }

        public override bool IsFullscreenAvaliable()
        {
            // Checks only that the Java object exists, not that an ad has loaded.
            return !(_interstitialControl == null);
        }

        protected override void CacheNextAd()
        {
            InitInterstitial();
        }

        public override void ShowFullscreen(SceneType? sceneAfter)
        {
            _sceneAfter = sceneAfter;
            // The quit flag and banner hiding happen right after the show call rather than on a
            // callback; without an interstitial the transition runs at once.
            if (IsFullscreenAvaliable())
            {
                _interstitialControl.Call("showInterstitial");
                if (Managers.AppMenu != null)
                    Managers.AppMenu.QuitFullscreenAdAlreadyShown = true;
                AppAdvertisement.HideAd(AppAdvertisement.AdType.Banner);
            }
            else
                FullscreenAdFinished();
        }

        public void OnAdLoaded() { }

        public void OnAdFailedToLoad(string error) { }

        public void InterstitialLoaded() { }

        /// <summary>
        /// A failed load finishes any pending transition, which also recreates the interstitial
        /// object through CacheNextAd.
        /// </summary>
        public void InterstitialFailedToLoad(string error)
        {
            FullscreenAdFinished();
        }
    }
}
