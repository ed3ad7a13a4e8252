using System.Collections;
using Management;
using UnityEngine;

namespace UserInterface
{
    /// <summary>
    /// The free-offers page: the offer wall and a rewarded video, each shown when available. The
    /// ad networks pay the stars (at least Advertising.VideoReward for the video).
    /// </summary>
    public class StoreFreeOffersHelper : UserInterfaceHelper
    {
        public GameObject OfferWall;
        public GameObject Video;
        public UILabel VideoReward;

        private void Start()
        {
            InterfaceObject.transform.localPosition = new Vector3(0, 600, 0);
            InterfaceObject.SetActive(false);
        }

        public override IEnumerator Show(bool visible)
        {
            if (visible)
            {
                OfferWall.SetActive(AppAdvertisement.IsAvailable(AppAdvertisement.AdType.OfferWall));
                Video.SetActive(AppAdvertisement.IsAvailable(AppAdvertisement.AdType.Video, AppAdvertisement.VideoType.None));
                VideoReward.text = Managers.Runner.Config.Settings.Advertising.VideoReward.ToString();
            }

            yield return StartCoroutine(base.Show(visible));
        }

        private void BtnOfferWall()
        {
            AppAdvertisement.ShowAd(AppAdvertisement.AdType.OfferWall);
        }

        /// <summary>
        /// The offer is hidden once used so it cannot be started twice.
        /// </summary>
        private void BtnWatchVideo()
        {
            Video.SetActive(false);
            AppAdvertisement.ShowAd(AppAdvertisement.AdType.Video, AppAdvertisement.VideoType.None);
        }

        private void BtnBack()
        {
            Managers.Menu.BackClick();
        }
    }
}
