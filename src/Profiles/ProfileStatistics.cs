/*
 * Keeps a profile's lifetime statistics for XML saving. ProfileStatistics nests currency counts
 * (Items) and run totals (Totals), and Totals nests one ProfileStatisticsTotalsByMode per game
 * mode, with short element and attribute names.
 */
using System.Xml.Serialization;

namespace Profiles
{
    [System.Serializable]
    public class ProfileStatistics
    {
        /// <summary>
        /// Created by the initializer, so a saved profile without this element still loads with
        /// zeroed counters instead of null.
        /// </summary>
        [XmlElement("i")]
        public ProfileStatisticsItems Items = new ProfileStatisticsItems();

        [XmlElement("t")]
        public ProfileStatisticsTotals Totals = new ProfileStatisticsTotals();
    }

    /// <summary>
    /// Currency earned, spent and bought over the whole profile.
    /// </summary>
    [System.Serializable]
    public class ProfileStatisticsItems
    {
        /// <summary>
        /// The single-letter attribute names are what saved profiles contain; renaming one makes
        /// existing values load as zero.
        /// </summary>
        [XmlAttribute("a")]
        public int CoinsWon;

        [XmlAttribute("b")]
        public int StarsWon;

        [XmlAttribute("c")]
        public int CoinsSpend;

        [XmlAttribute("d")]
        public int StarsSpend;

        [XmlAttribute("e")]
        public int CoinsBought;

        [XmlAttribute("f")]
        public int StarsBought;
    }

    [System.Serializable]
    public class ProfileStatisticsTotals
    {
        /// <summary>
        /// Each mode has its own instance, so updating one mode's totals never changes another's;
        /// the element names a to d must stay distinct.
        /// </summary>
        [XmlElement("a")]
        public ProfileStatisticsTotalsByMode GamesTimeAttack = new ProfileStatisticsTotalsByMode();

        [XmlElement("b")]
        public ProfileStatisticsTotalsByMode GamesFreeRide = new ProfileStatisticsTotalsByMode();

        [XmlElement("c")]
        public ProfileStatisticsTotalsByMode GamesLostInAction = new ProfileStatisticsTotalsByMode();

        [XmlElement("d")]
        public ProfileStatisticsTotalsByMode GamesValetParking = new ProfileStatisticsTotalsByMode();

        /// <summary>
        /// Seconds played in earlier sessions.
        /// </summary>
        [XmlAttribute("e")]
        public float TimeInGame;

        /// <summary>
        /// Further counters kept as attributes of the totals element, beside the per-mode child
        /// elements.
        /// </summary>
        [XmlAttribute("f")]
        public int LevelsSkipped;

        [XmlAttribute("g")]
        public int Flashbacks;

        [XmlAttribute("h")]
        public int RoadConesHit;

        [XmlAttribute("i")]
        public int MirrorsBreaked;
    }

    /// <summary>
    /// Results of one game mode. A class: callers update it through a local reference.
    /// </summary>
    [System.Serializable]
    public class ProfileStatisticsTotalsByMode
    {
        [XmlAttribute("a")]
        public int Won;

        /// <summary>
        /// Metres.
        /// </summary>
        [XmlAttribute("b")]
        public float DistanceDriven;

        [XmlAttribute("c")]
        public int TooSlow;

        [XmlAttribute("d")]
        public int Crashed;
    }
}
