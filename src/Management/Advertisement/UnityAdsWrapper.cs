/*
 * Plays Unity Ads rewarded videos from one zone. Every video type shares ZoneId, and ShowVideo
 * records the type so the result callback can pay it through AdvertCompleted.
 */
using UnityEngine;
using UnityEngine.Advertisements;

namespace Management.Advertisement
{
    public class UnityAdsWrapper : AdvertisementWrapper
    {
        public string GameId;
        public string ZoneId;
        public string RefuelKey;
        public string RepairKey;
        public string FreeOffersKey;
        public bool TestMode;

        private AppAdvertisement.VideoType _lastVideo;

        public override void Initialize()
        {
            // Only errors are logged, precaching is allowed, and TestMode selects test ads.
            UnityEngine.Advertisements.Advertisement.debugLevel = UnityEngine.Advertisements.Advertisement.DebugLevel.Error;
            UnityEngine.Advertisements.Advertisement.allowPrecache = true;
            UnityEngine.Advertisements.Advertisement.Initialize(GameId, TestMode);
        }

        public override bool IsVideoAvailable(AppAdvertisement.VideoType video)
        {
            return UnityEngine.Advertisements.Advertisement.isReady(ZoneId);
        }

        public override void ShowVideo(AppAdvertisement.VideoType video)
        {
            _lastVideo = video;
            // pause = true pauses the game while the video plays.
            UnityEngine.Advertisements.Advertisement.Show(ZoneId, new ShowOptions { pause = true, resultCallback = ResultCallback });
        }

        private void ResultCallback(ShowResult showResult)
        {
            // Skipped and failed results pay nothing.
            if (showResult == ShowResult.Finished)
                AdvertCompleted(_lastVideo, 0);
        }
    }
}
