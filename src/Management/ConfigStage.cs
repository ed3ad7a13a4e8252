using System.Xml.Serialization;

namespace Management
{
    [System.Serializable]
    public class ConfigStage
    {
        [XmlAttribute("type")]
        public AppRunner.StageType Type;

        /// <summary>
        /// Number of levels, numbered from 1.
        /// </summary>
        [XmlAttribute("levels")]
        public int Levels;
    }
}
