using System.Xml.Serialization;

namespace Management
{
    [System.Serializable]
    public class SettingsRatingSystem
    {
        /// <summary>
        /// Won runs in a row that trigger the rating prompt.
        /// </summary>
        [XmlAttribute("a")]
        public int LevelsStreak;

        /// <summary>
        /// Automatic prompts at most; after them the menu shows its own Rate button.
        /// </summary>
        [XmlAttribute("b")]
        public int MaxAttempts;

        [XmlAttribute("c")]
        public bool MenuRateEnabled;
    }
}
