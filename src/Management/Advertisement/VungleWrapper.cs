/*
 * Plays Vungle videos with an optional cooldown between them and pays when the view event reports
 * a near-complete watch.
 */
using UnityEngine;
using static UserInterface.UserInterfaceHelper;

namespace Management.Advertisement
{
    public class VungleWrapper : AdvertisementWrapper
    {
        public string AndroidId;
        public string AppleId;

        /// <summary>
        /// Static and 0 by default, which means no cooldown.
        /// </summary>
        public static int CooldownSeconds = 0;

        private AppAdvertisement.VideoType _lastVideo;
        private float _nextAvail;

        public override void Initialize()
        {
            Vungle.init(AndroidId, AppleId);
            Vungle.onAdViewedEvent += VungleOnOnAdViewedEvent;
        }

        public override bool IsVideoAvailable(AppAdvertisement.VideoType video)
        {
            if (Time.time < _nextAvail) return false;
            return Vungle.isAdvertAvailable();
        }

        public override void ShowVideo(AppAdvertisement.VideoType video)
        {
            Vungle.setSoundEnabled(!Managers.Profiles.Options.Sound.MuteSound);
            _lastVideo = video;
            // The cooldown starts when a video is requested, not when it ends.
            _nextAvail = Time.time + CooldownSeconds;
            Vungle.playAd(true, "Player" + Managers.Profiles.Player.AccountId, 6);
        }

        private void VungleOnOnAdViewedEvent(double timeWatched, double totalDuration)
        {
            // Counts as complete within half a second of the end: 29.6 of 30 seconds gives 30.1 >
            // 30 and pays, while 29.4 does not.
            if (timeWatched + 0.5 > totalDuration)
                AdvertCompleted(_lastVideo, 0);
        }
    }
}
