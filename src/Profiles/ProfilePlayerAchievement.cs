using System.Xml.Serialization;

namespace Profiles
{
    /// <summary>
    /// One reached tier (Progress, an index into the config's tiers) of achievement Id.
    /// </summary>
    [System.Serializable]
    public class ProfilePlayerAchievement
    {
        [XmlAttribute("i")]
        public int Id;

        [XmlAttribute("p")]
        public int Progress;

        [XmlAttribute("g")]
        public bool Send2Google;

        [XmlAttribute("s")]
        public bool HaveSeen;
    }
}
