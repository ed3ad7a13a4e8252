/*
 * Holds the player's settings as plain data classes that XmlSerializer maps to short XML element
 * and attribute names; ProfileManager loads and saves the root object as options.pref. The field
 * initializers supply the defaults, both for a fresh ProfileOptions and for any value missing from
 * a stored file.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Profiles
{
    [System.Serializable]
    [XmlRoot("options")]
    public class ProfileOptions
    {
        /// <summary>
        /// The attribute names are the stored keys. Renaming one makes existing files lose that
        /// value, and the field falls back to its initializer.
        /// </summary>
        [XmlAttribute("a1")]
        public bool ShowNotifications = true;

        [XmlArray("aa1")]
        [XmlArrayItem("n")]
        public List<int> Notifications = new List<int>();

        [XmlAttribute("a2")]
        public int NotificationCode = -1;

        [XmlAttribute("a3")]
        public int NotificationCode2 = -1;

        [XmlAttribute("a4")]
        public string Language = "lang_en";

        [XmlAttribute("a5")]
        public byte Difficulty;

        /// <summary>
        /// Each nested settings object is written as its own child element, so its attributes are
        /// scoped to that element.
        /// </summary>
        [XmlElement("o1")]
        public ProfileOptionsControls Controls = new ProfileOptionsControls();

        [XmlElement("o2")]
        public ProfileOptionsGraphics Graphics = new ProfileOptionsGraphics();

        [XmlElement("o3")]
        public ProfileOptionsCustomization Customization = new ProfileOptionsCustomization();

        [XmlElement("o4")]
        public ProfileOptionsSound Sound = new ProfileOptionsSound();
    }

    /// <summary>
    /// Written as attributes of the o1 element, so its c1 and c2 names do not clash with those in
    /// ProfileOptionsCustomization.
    /// </summary>
    [System.Serializable]
    public class ProfileOptionsControls
    {
        [XmlAttribute("c1")]
        public bool AccelerationInvert;

        [XmlAttribute("c2")]
        public bool AccelerationOnPress;

        [XmlAttribute("c3")]
        public bool VibrateOnCrash = true;
        
        [XmlAttribute("c5")]
        public bool RealisticMode;

        [XmlAttribute("c6")]
        public bool TiltSteering;
    }

    [System.Serializable]
    public class ProfileOptionsGraphics
    {
        [XmlAttribute("g1")]
        public bool InvertLayout;

        [XmlAttribute("g2")]
        public float LayoutAlpha = 1f;

        [XmlAttribute("g3")]
        public bool HighQuality = true;

        [XmlAttribute("g4")]
        public byte RealReflections;

        [XmlAttribute("g5")]
        public bool HighQualityEnv = true;
    }

    [System.Serializable]
    public class ProfileOptionsCustomization
    {
        [XmlAttribute("c1")]
        public bool CustomLicensePlate;

        [XmlAttribute("c2")]
        public string CustomLicensePlateText = "CPG 3D";
    }

    [System.Serializable]
    public class ProfileOptionsSound
    {
        [XmlAttribute("s1")]
        public bool MuteMusic;

        [XmlAttribute("s2")]
        public bool MuteSound;
    }
}
