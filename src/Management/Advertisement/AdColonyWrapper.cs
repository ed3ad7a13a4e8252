/*
 * Routes rewarded-video requests to AdColony zones and turns AdColony's reward callbacks back into
 * game rewards. The three store objects hold per-market app ids and zones, and each public
 * property picks one by GameVariables.Market, throwing for any other market value. Initialize
 * registers the callback and configures the SDK with the three zone ids. ShowVideo records the
 * requested video type in _lastVideo, and OnV4VcResult later reads it to decide how the reward is
 * paid through the base class.
 */
using System;
using Base;
using static UserInterface.UserInterfaceHelper;
using UnityEngine;

namespace Management.Advertisement
{
    public class AdColonyWrapper : AdvertisementWrapper
    {
        /// <summary>
        /// One store per market, set in the inspector; the properties below read from whichever
        /// store matches the running market.
        /// </summary>
        public AdColonyStore GooglePlay;
        public AdColonyStore Amazon;
        public AdColonyStore AppStore;

        public string AdColonyId
        {
            get
            {
                switch (GameVariables.Market)
                {
                    case GameVariables.MarketType.GooglePlay:
                        return GooglePlay.AdColonyId;
                    case GameVariables.MarketType.Amazon:
                        return Amazon.AdColonyId;
                    case GameVariables.MarketType.AppStore:
                        return AppStore.AdColonyId;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        public AdColonyZone ZoneRefuel
        {
            get
            {
                switch (GameVariables.Market)
                {
                    case GameVariables.MarketType.GooglePlay:
                        return GooglePlay.ZoneRefuel;
                    case GameVariables.MarketType.Amazon:
                        return Amazon.ZoneRefuel;
                    case GameVariables.MarketType.AppStore:
                        return AppStore.ZoneRefuel;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        public AdColonyZone ZoneRepair
        {
            get
            {
                switch (GameVariables.Market)
                {
                    case GameVariables.MarketType.GooglePlay:
                        return GooglePlay.ZoneRepair;
                    case GameVariables.MarketType.Amazon:
                        return Amazon.ZoneRepair;
                    case GameVariables.MarketType.AppStore:
                        return AppStore.ZoneRepair;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        public AdColonyZone ZoneFreeOffers
        {
            get
            {
                switch (GameVariables.Market)
                {
                    case GameVariables.MarketType.GooglePlay:
                        return GooglePlay.ZoneFreeOffers;
                    case GameVariables.MarketType.Amazon:
                        return Amazon.ZoneFreeOffers;
                    case GameVariables.MarketType.AppStore:
                        return AppStore.ZoneFreeOffers;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        private AppAdvertisement.VideoType _lastVideo;

        public override void Initialize()
        {
            AdColony.OnV4VCResult = OnV4VcResult;
            // Configure reads AdColonyId and all three zone properties, so the current market's
            // store needs every zone assigned, and an unlisted market throws
            // ArgumentOutOfRangeException here.
            AdColony.Configure(Managers.Runner.BundleCode.ToString(), AdColonyId, ZoneRefuel.Id, ZoneRepair.Id, ZoneFreeOffers.Id);
        }

        public override bool IsVideoAvailable(AppAdvertisement.VideoType video)
        {
            // None, Flashback and SkipLevel share the free-offers zone, while refuel and repair
            // each have their own zone; any other value throws.
            switch (video)
            {
                case AppAdvertisement.VideoType.None:
                case AppAdvertisement.VideoType.Flashback:
                case AppAdvertisement.VideoType.SkipLevel:
                    return AdColony.IsV4VCAvailable(ZoneFreeOffers.Id);
                case AppAdvertisement.VideoType.Refuel:
                    return AdColony.IsV4VCAvailable(ZoneRefuel.Id);
                case AppAdvertisement.VideoType.Repair:
                    return AdColony.IsV4VCAvailable(ZoneRepair.Id);
                default:
                    throw new ArgumentOutOfRangeException("video");
            }
        }

        public override void ShowVideo(AppAdvertisement.VideoType video)
        {
            // Saved before showing because OnV4VcResult receives only a currency name and amount,
            // and it needs this to tell flashback and skip-level videos apart from the free-offers
            // ones that use the same zone.
            _lastVideo = video;
            switch (video)
            {
                case AppAdvertisement.VideoType.None:
                case AppAdvertisement.VideoType.Flashback:
                case AppAdvertisement.VideoType.SkipLevel:
                    AdColony.ShowV4VC(false, ZoneFreeOffers.Id);
                    break;
                case AppAdvertisement.VideoType.Refuel:
                    AdColony.ShowV4VC(false, ZoneRefuel.Id);
                    break;
                case AppAdvertisement.VideoType.Repair:
                    AdColony.ShowV4VC(false, ZoneRepair.Id);
                    break;
                default:
                    throw new ArgumentOutOfRangeException("video");
            }
        }

        private void OnV4VcResult(bool success, string name, int amount)
        {
            // An unsuccessful view pays nothing and leaves _lastVideo unchanged.
            if (!success) return;

            // Flashback and skip-level are decided from _lastVideo alone, before any currency name
            // check, and pass a reward of 0 because the base class ignores the amount for these
            // types.
            if (_lastVideo == AppAdvertisement.VideoType.Flashback)
            {
                AdvertCompleted(AppAdvertisement.VideoType.Flashback, 0);
            }
            else if (_lastVideo == AppAdvertisement.VideoType.SkipLevel)
            {
                AdvertCompleted(AppAdvertisement.VideoType.SkipLevel, 0);
            }
            else if (name == ZoneFreeOffers.CurrencyName)
            {
                AdvertCompleted(amount);
            }
            else if (name == ZoneRefuel.CurrencyName)
            {
                AdvertCompleted(AppAdvertisement.VideoType.Refuel, amount);
            }
            else if (name == ZoneRepair.CurrencyName)
            {
                AdvertCompleted(AppAdvertisement.VideoType.Repair, amount);
            }
        }
    }

    /// <summary>
    /// Per-market AdColony settings, serialized so they can be edited in the inspector.
    /// </summary>
    [Serializable]
    public class AdColonyStore
    {
        public string AdColonyId;
        public AdColonyZone ZoneRefuel;
        public AdColonyZone ZoneRepair;
        public AdColonyZone ZoneFreeOffers;
    }

    /// <summary>
    /// A zone pairs its id with the currency name that OnV4VcResult compares against the name
    /// AdColony passes in.
    /// </summary>
    [Serializable]
    public class AdColonyZone
    {
        public string Id;
        public string CurrencyName;
    }
}
