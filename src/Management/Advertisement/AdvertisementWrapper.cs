/*
 * Base for every ad network wrapper. Each capability has a virtual default that either reports
 * itself unavailable or logs an InvalidOperationException, so a subclass overrides only what its
 * network serves. Subclasses report finished rewarded videos through AdvertCompleted, which
 * applies the in-game effect: refuel or repair through the scene's MechanicHelper, one of the two
 * static events for flashback and skip-level, or a currency payout.
 */
using System;
using Profiles;
using UnityEngine;
using UserInterface;
using static UserInterface.UserInterfaceHelper;

namespace Management.Advertisement
{
    public abstract class AdvertisementWrapper : MonoBehaviour
    {
        public AppAdvertisement.AdNetworkType AdNetwork;
        public GameObject AdManager;
        public string SdkVersion;
        [HideInInspector] public bool Disabled;
        [HideInInspector] public byte OfferWall;
        [HideInInspector] public byte Video;
        [HideInInspector] public byte Fullscreen;
        [HideInInspector] public byte Banner;
        [HideInInspector] public byte Number;
        [HideInInspector] public bool IsInitialized;
        [HideInInspector] public bool IsVisible;

        /// <summary>
        /// Static, so a subscriber hears completions from whichever network showed the video.
        /// </summary>
        public static event EventHandler FlashbackVideoCompleted;
        public static event EventHandler SkipLevelVideoCompleted;

        public abstract void Initialize();

        public virtual void ShowBanner()
        {
            Debug.LogException(new InvalidOperationException(AdNetwork + " doesn't serve OfferWall!"));
        }
        public virtual void HideBanner()
        {
            Debug.LogException(new InvalidOperationException(AdNetwork + " doesn't serve OfferWall!"));
        }
        public virtual bool IsBannerAvaliable()
        {
            return false;
        }

        public virtual void ShowOfferWall()
        {
            Debug.LogException(new InvalidOperationException(AdNetwork + " doesn't serve OfferWall!"));
        }

        public virtual void ShowFullscreen(SceneType? sceneAfter)
        {
            Debug.LogException(new InvalidOperationException(AdNetwork + " doesn't serve Fullscreen!"));
        }

        public virtual void ShowVideo(AppAdvertisement.VideoType video)
        {
            Debug.LogException(new InvalidOperationException(AdNetwork + " doesn't serve Video!"));
        }

        public virtual bool IsOfferWallAvaliable()
        {
            return false;
        }
        public virtual bool IsFullscreenAvaliable()
        {
            return false;
        }
        public virtual bool IsVideoAvailable(AppAdvertisement.VideoType video)
        {
            return false;
        }

        public void AdvertCompleted(AppAdvertisement.VideoType video, int reward)
        {
            // Refuel and Repair need a MechanicHelper in the loaded scene; the lookup runs for
            // every video type.
            var mechanic = (MechanicHelper) FindObjectOfType(typeof (MechanicHelper));
            // The reward argument is used only for VideoType.None; the other types apply their
            // fixed effect and ignore it.
            if (video == AppAdvertisement.VideoType.Refuel)
            {
                mechanic.RefuelAfterAd();
            }
            else if (video == AppAdvertisement.VideoType.Repair)
            {
                mechanic.RepairAfterAd();
            }
            else if (video == AppAdvertisement.VideoType.Flashback)
            {
                // Copying the delegate first means a handler removed between the null check and
                // the call cannot cause a null invocation.
                var fvc = FlashbackVideoCompleted;
                if (fvc != null) fvc(this, new EventArgs());
            }
            else if (video == AppAdvertisement.VideoType.SkipLevel)
            {
                var svc = SkipLevelVideoCompleted;
                if (svc != null) svc(this, new EventArgs());
            }
            else if (video == AppAdvertisement.VideoType.None)
            {
                AdvertCompleted(reward);
            }
        }

        /// <summary>
        /// Pays at least the configured VideoReward: an amount of 0 with a setting of 10 pays 10,
        /// while 25 stays 25. The amount goes in the first ActionEarn argument with zeros for the
        /// other two, then AppRunner.Achieve is called for TotalStars.
        /// </summary>
        public void AdvertCompleted(int reward)
        {
            if (reward < Managers.Runner.Config.Settings.Advertising.VideoReward)
                reward = Managers.Runner.Config.Settings.Advertising.VideoReward;

            Managers.Profiles.ActionEarn(reward, 0, 0);
            AppRunner.Achieve(AppRunner.AchievementsTypes.TotalStars);
        }
    }
}
