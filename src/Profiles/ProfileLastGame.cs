using System.Xml.Serialization;
using Management;

namespace Profiles
{
    /// <summary>
    /// Car, mode, stage and level of the last game, restored in the menu. Car 100 means no car; a
    /// new profile starts at the tutorial.
    /// </summary>
    [System.Serializable]
    public class ProfileLastGame
    {
        [XmlAttribute("c")]
        public byte Car = 100;

        [XmlAttribute("g")]
        public byte GameMode;

        [XmlAttribute("s")]
        public byte Stage = (byte)AppRunner.StageType.Tutorial;

        [XmlAttribute("l")]
        public byte Level = 1;
    }
}
