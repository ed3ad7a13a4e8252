/*
 * Settings for a menu banner, serialized as the XML attributes a to d: whether it shows, its
 * position and its click target.
 */
using System.Xml.Serialization;

namespace Management
{
    /// <summary>
    /// Cross-promotion banner in the main menu.
    /// </summary>
    [System.Serializable]
    public class SettingsSmasherAd
    {
        [XmlAttribute("a")]
        public bool ShowAd;

        [XmlAttribute("b")]
        public float PosX;

        [XmlAttribute("c")]
        public float PosY;

        [XmlAttribute("d")]
        public string ClickUrl;
    }
}
