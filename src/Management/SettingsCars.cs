using System.Xml.Serialization;

namespace Management
{
    /// <summary>
    /// Unlock terms and reward multiplier of one car (Type is the AppRunner.CarType value).
    /// </summary>
    [System.Serializable]
    public class SettingsCars
    {
        [XmlAttribute("a")]
        public byte Type;

        /// <summary>
        /// False for cars that cannot be bought.
        /// </summary>
        [XmlAttribute("b")]
        public bool Unlockable;

        [XmlAttribute("c")]
        public int RequiredLevel;

        [XmlAttribute("d")]
        public int Coins;

        [XmlAttribute("e")]
        public int Stars;

        /// <summary>
        /// Coins per missing player level when bought early.
        /// </summary>
        [XmlAttribute("f")]
        public int SkipCoins;

        /// <summary>
        /// Stars per missing player level when bought early.
        /// </summary>
        [XmlAttribute("g")]
        public int SkipStars;

        /// <summary>
        /// Experience granted on purchase.
        /// </summary>
        [XmlAttribute("h")]
        public int Experience;

        /// <summary>
        /// Reward multiplier of runs in this car.
        /// </summary>
        [XmlAttribute("i")]
        public float Multiplier = 1f;
    }
}
