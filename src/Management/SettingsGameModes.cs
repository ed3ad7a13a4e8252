using System.Xml.Serialization;

namespace Management
{
    /// <summary>
    /// Player levels that unlock the game modes.
    /// </summary>
    [System.Serializable]
    public class SettingsGameModes
    {
        [XmlAttribute("a")]
        public int TimeAttackReqLevel;

        [XmlAttribute("b")]
        public int FreeRideReqLevel;

        [XmlAttribute("c")]
        public int LostInActionReqLevel;
    }
}
