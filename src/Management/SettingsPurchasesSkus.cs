using System.Xml.Serialization;

namespace Management
{
    /// <summary>
    /// A store pack: the stars or coins it gives and its shown price.
    /// </summary>
    [System.Serializable]
    public class SettingsPurchasesSkus
    {
        [XmlAttribute("a")]
        public int Stars;

        [XmlAttribute("b")]
        public int Coins;

        [XmlAttribute("c")]
        public string Price;
    }
}
