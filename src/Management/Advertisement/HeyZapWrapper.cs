/*
 * Serves Heyzap interstitials and rewarded videos, all under the "default" tag. Initialize
 * registers one display listener per ad kind before starting the SDK, and fetches a video only
 * when Video is nonzero. ShowVideo and ShowFullscreen record what was requested, and the listeners
 * then pay the reward through AdvertCompleted or finish the pending scene switch.
 */
using Base;
using UserInterface;
using static UserInterface.UserInterfaceHelper;

namespace Management.Advertisement
{
    public class HeyZapWrapper : FullscreenAdWrapper
    {
        public string PublisherId;

        private AppAdvertisement.VideoType _lastVideo;
        private AppAdvertisement.AdType _lastAdType;

        public override void Initialize()
        {
            HZInterstitialAd.setDisplayListener(InterstitialListener);
            HZIncentivizedAd.setDisplayListener(RewardedVideoListener);
            HeyzapAds.start(PublisherId, HeyzapAds.FLAG_NO_OPTIONS);
            if (Video > 0)
                HZIncentivizedAd.fetch("default");
        }

        public override bool IsVideoAvailable(AppAdvertisement.VideoType video)
        {
            // The video type is ignored; every type uses the one cached incentivized ad.
            return HZIncentivizedAd.isAvailable("default");
        }

        public override void ShowVideo(AppAdvertisement.VideoType video)
        {
            // Kept for the listener, which receives only a state string and a tag.
            _lastVideo = video;
            _lastAdType = AppAdvertisement.AdType.Video;
            HZIncentivizedAd.show("default");
        }

        public override bool IsFullscreenAvaliable()
        {
            return HZInterstitialAd.isAvailable("default");
        }

        public override void ShowFullscreen(SceneType? sceneAfter)
        {
            _sceneAfter = sceneAfter;
            _lastAdType = AppAdvertisement.AdType.Fullscreen;
            // Availability is not checked here; InterstitialListener finishes the transition on
            // either "hide" or "failed".
            HZInterstitialAd.show("default");
        }

        /// <summary>
        /// Only a completed view pays. The next video is fetched right after, also after a skipped
        /// or failed one, so one stays cached.
        /// </summary>
        private void RewardedVideoListener(string adState, string tag)
        {
            if (adState.Equals("incentivized_result_complete"))
            {
                // Reward 0 is passed because the base class acts on the type in _lastVideo, and
                // for None it raises 0 to the configured minimum.
                AdvertCompleted(_lastVideo, 0);
                HZIncentivizedAd.fetch("default");
            }
            else if (adState.Equals("incentivized_result_incomplete") || adState.Equals("failed"))
            {
                HZIncentivizedAd.fetch("default");
            }
        }

        private void InterstitialListener(string adState, string tag)
        {
            // "show" marks the menu's quit ad as shown and hides the banner; states not listed
            // here are ignored.
            if (adState.Equals("show"))
            {
                if (Managers.AppMenu != null)
                    Managers.AppMenu.QuitFullscreenAdAlreadyShown = true;
                AppAdvertisement.HideAd(AppAdvertisement.AdType.Banner);
            }
            else if (adState.Equals("hide"))
            {
                FullscreenAdFinished();
            }
            else if (adState.Equals("failed"))
            {
                FullscreenAdFinished();
            }
        }

        /// <summary>
        /// Handles both ad kinds in one switch; "hide" and "failed" finish a transition only when
        /// the last ad requested was fullscreen, since ShowVideo sets _lastAdType to Video.
        /// </summary>
        private void HeyZapListener(string adState, string tag)
        {
            switch (adState)
            {
                case "incentivized_result_complete":
                    AdvertCompleted(_lastVideo, 0);
                    HZIncentivizedAd.fetch("default");
                    break;
                case "hide":
                    if (_lastAdType == AppAdvertisement.AdType.Fullscreen)
                    {
                        FullscreenAdFinished();
                    }
                    break;
                case "failed":
                    if (_lastAdType == AppAdvertisement.AdType.Fullscreen)
                    {
                        FullscreenAdFinished();
                    }
                    break;
            }
        }
    }
}
