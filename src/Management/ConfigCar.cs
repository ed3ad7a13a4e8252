using System.Xml.Serialization;

namespace Management
{
    [System.Serializable]
    public class ConfigCar
    {
        /// <summary>
        /// AppRunner.CarType value.
        /// </summary>
        [XmlAttribute("type")]
        public byte Type;

        /// <summary>
        /// Sprite of the car picture.
        /// </summary>
        [XmlAttribute("atlas")]
        public string AtlasName;

        /// <summary>
        /// Vertical offset of the picture in car pickers.
        /// </summary>
        [XmlAttribute("pickerY")]
        public float CarPickerVertPosition;

        /// <summary>
        /// Scene holding the car model, loaded additively.
        /// </summary>
        [XmlAttribute("scene")]
        public string SceneName;
    }
}
