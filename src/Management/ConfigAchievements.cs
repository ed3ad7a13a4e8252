using System.Xml.Serialization;

namespace Management
{
    /// <summary>
    /// An achievement with its tiers: Id is the AppRunner.AchievementsTypes value, Progress the
    /// amount each tier needs, GoogleIds the Google Play id of each tier (empty for none).
    /// </summary>
    [System.Serializable]
    public class ConfigAchievements
    {
        [XmlAttribute("id")]
        public int Id;

        [XmlArrayItem("p")]
        public int[] Progress = new int[0];

        [XmlArrayItem("g")]
        public string[] GoogleIds = new string[0];
    }
}
