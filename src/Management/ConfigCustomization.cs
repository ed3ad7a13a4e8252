using System.Xml.Serialization;
using UnityEngine;

namespace Management
{
    public enum RimColorType
    {
        Silver,
        Black,
        Chrome,
        Golden
    }

    /// <summary>
    /// Paint colours, rim sets and their materials, and the default license plate. Materials and
    /// textures are scene assets, not XML.
    /// </summary>
    [System.Serializable]
    public class ConfigCustomization
    {
        [XmlArrayItem("c")]
        public Color[] RepaintColors = new Color[0];

        [XmlArrayItem("r")]
        public ConfigRims[] Rims = new ConfigRims[0];

        [XmlArrayItem("m")]
        public ConfigRimMaterial[] RimMaterials = new ConfigRimMaterial[0];

        [XmlIgnore]
        public Texture2D DefaultLicensePlate;
    }

    /// <summary>
    /// A rim set; its colour picks the material.
    /// </summary>
    [System.Serializable]
    public class ConfigRims
    {
        [XmlAttribute("color")]
        public RimColorType RimColor;
    }

    [System.Serializable]
    public class ConfigRimMaterial
    {
        [XmlAttribute("color")]
        public RimColorType RimColor;

        [XmlIgnore]
        public Material RimMaterial;
    }
}
