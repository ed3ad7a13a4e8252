using System.Xml.Serialization;

namespace Management
{
    /// <summary>
    /// Prices and unlock levels of paid actions and car parts.
    /// </summary>
    [System.Serializable]
    public class SettingsCosts
    {
        /// <summary>
        /// Coins for a flashback.
        /// </summary>
        [XmlAttribute("a")]
        public int Flashback;

        /// <summary>
        /// Coins for skipping a level.
        /// </summary>
        [XmlAttribute("b")]
        public int SkipLevel;

        [XmlElement("c")]
        public SettingsUpgradeItem UpgradeSpeed = new SettingsUpgradeItem();

        [XmlElement("d")]
        public SettingsUpgradeItem UpgradeAcceleration = new SettingsUpgradeItem();

        [XmlElement("e")]
        public SettingsUpgradeItem UpgradeBrakes = new SettingsUpgradeItem();

        [XmlElement("f")]
        public SettingsUpgradeItem UpgradeTurning = new SettingsUpgradeItem();

        [XmlElement("g")]
        public SettingsUpgradeItem UpgradeFuel = new SettingsUpgradeItem();

        [XmlElement("h")]
        public SettingsUpgradeItem UpgradeDamage = new SettingsUpgradeItem();

        [XmlElement("i")]
        public SettingsCostItem CustomPaint = new SettingsCostItem();

        [XmlElement("j")]
        public SettingsCostItem RimsSilver = new SettingsCostItem();

        [XmlElement("k")]
        public SettingsCostItem RimsBlack = new SettingsCostItem();

        [XmlElement("l")]
        public SettingsCostItem RimsChrome = new SettingsCostItem();

        [XmlElement("m")]
        public SettingsCostItem RimsGolden = new SettingsCostItem();
    }

    /// <summary>
    /// The three purchasable steps of a car upgrade.
    /// </summary>
    [System.Serializable]
    public class SettingsUpgradeItem
    {
        [XmlElement("a")]
        public SettingsCostItem Stage1 = new SettingsCostItem();

        [XmlElement("b")]
        public SettingsCostItem Stage2 = new SettingsCostItem();

        [XmlElement("c")]
        public SettingsCostItem Stage3 = new SettingsCostItem();
    }

    [System.Serializable]
    public class SettingsCostItem
    {
        /// <summary>
        /// Player level that unlocks the item.
        /// </summary>
        [XmlAttribute("l")]
        public int RequiredLevel;
    }
}
