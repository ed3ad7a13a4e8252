using System.Xml.Serialization;

namespace Management
{
    [System.Serializable]
    public class SettingsFacebook
    {
        /// <summary>
        /// Coins per invited friend.
        /// </summary>
        [XmlAttribute("a")]
        public int InviteReward;

        /// <summary>
        /// Coins for the first login.
        /// </summary>
        [XmlAttribute("b")]
        public int LoginReward;
    }
}
