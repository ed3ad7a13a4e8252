using System.Collections.Generic;
using System.Xml.Serialization;

namespace Management
{
    [System.Serializable]
    public class SettingsValetParking
    {
        /// <summary>
        /// Seconds between two jobs, at least.
        /// </summary>
        [XmlAttribute("a")]
        public int MinInterval;

        /// <summary>
        /// Seconds between two jobs, at most.
        /// </summary>
        [XmlAttribute("b")]
        public int MaxInterval;

        /// <summary>
        /// Coins paid for a job.
        /// </summary>
        [XmlAttribute("c")]
        public int Paycheck;

        /// <summary>
        /// Bonus per day of the streak.
        /// </summary>
        [XmlAttribute("d")]
        public int StreakValue;

        /// <summary>
        /// Cap of the streak bonus.
        /// </summary>
        [XmlAttribute("e")]
        public int StreakMax;

        /// <summary>
        /// Cars (AppRunner.CarType values) a job may give.
        /// </summary>
        [XmlElement("c")]
        public List<byte> Cars = new List<byte>();

        [XmlElement("s")]
        public List<AppRunner.StageType> Stages = new List<AppRunner.StageType>();
    }
}
