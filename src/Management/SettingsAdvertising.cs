using System.Collections.Generic;
using System.Xml.Serialization;

namespace Management
{
    [System.Serializable]
    public class SettingsAdvertising
    {
        /// <summary>
        /// Fullscreen ads are served from this session number on.
        /// </summary>
        [XmlAttribute("a")]
        public int ServeAdsFromSession;

        /// <summary>
        /// Rotate through the networks instead of always starting from the top priority.
        /// </summary>
        [XmlAttribute("b")]
        public bool PlayInALoop;

        /// <summary>
        /// Start windows between two fullscreen ads.
        /// </summary>
        [XmlAttribute("c")]
        public int FullscreenFrequency;

        /// <summary>
        /// Least stars paid for a rewarded video.
        /// </summary>
        [XmlAttribute("d")]
        public int VideoReward;

        [XmlElement("n")]
        public List<SettingsAdNetwork> AdNetworks = new List<SettingsAdNetwork>();
    }

    /// <summary>
    /// Priorities of one network per ad type: 0 off, lower is tried first.
    /// </summary>
    [System.Serializable]
    public class SettingsAdNetwork
    {
        [XmlAttribute("a")]
        public AppAdvertisement.AdNetworkType AdNetwork;

        [XmlAttribute("b")]
        public bool Disabled;

        [XmlAttribute("c")]
        public byte OfferWall;

        [XmlAttribute("d")]
        public byte Fullscreen;

        [XmlAttribute("e")]
        public byte Video;

        [XmlAttribute("f")]
        public byte Banner;
    }
}
