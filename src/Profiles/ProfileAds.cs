using System;
using System.Xml.Serialization;

namespace Profiles
{
    /// <summary>
    /// State of an ad network for one ad type (255 = initialization); Enabled false blocks it.
    /// </summary>
    [System.Serializable]
    public class ProfileAds
    {
        [XmlAttribute("n")]
        public byte AdNetwork;

        [XmlAttribute("t")]
        public byte AdType;

        [XmlAttribute("c")]
        public DateTime Created;

        [XmlAttribute("e")]
        public bool Enabled;
    }
}
