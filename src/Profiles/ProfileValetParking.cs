using System;
using System.Xml.Serialization;

namespace Profiles
{
    [System.Serializable]
    public class ProfileValetParking
    {
        /// <summary>
        /// When the next job unlocks; null until scheduled.
        /// </summary>
        [XmlElement("n")]
        public DateTime? NextWork;

        [XmlElement("l")]
        public DateTime? LastWork;

        /// <summary>
        /// Consecutive days with a job.
        /// </summary>
        [XmlElement("s")]
        public int CurrentStreak;
    }
}
