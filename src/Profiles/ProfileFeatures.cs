using System.Xml.Serialization;

namespace Profiles
{
    /// <summary>
    /// Free items the player holds (level-up gifts, packs).
    /// </summary>
    [System.Serializable]
    public class ProfileFeatures
    {
        [XmlAttribute("a")]
        public int FreeFlashbacks;

        [XmlAttribute("b")]
        public int FreeSkipLevel;

        [XmlAttribute("c")]
        public int FreeRefuels;

        [XmlAttribute("d")]
        public int FreeRepairs;

        /// <summary>
        /// Seconds of unlimited fuel and repairs left.
        /// </summary>
        [XmlAttribute("e")]
        public int UnlimitedFuelRepairSeconds;
    }
}
