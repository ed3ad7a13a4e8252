using System.Collections.Generic;
using System.Xml.Serialization;

namespace Management
{
    /// <summary>
    /// Настройки игры.
    /// </summary>
    [System.Serializable]
    [XmlRoot("R")]
    public class ConfigSettings
    {
        /// <summary>
        /// Экономика.
        /// </summary>
        [XmlElement("a")]
        public SettingsEconomy Economy = new SettingsEconomy();

        /// <summary>
        /// Корневой кор-луп.
        /// </summary>
        [XmlElement("b")]
        public SettingsCoreLoop CoreLoop = new SettingsCoreLoop();

        /// <summary>
        /// Цены.
        /// </summary>
        [XmlElement("c")]
        public SettingsCosts Costs = new SettingsCosts();

        /// <summary>
        /// Настройки машин.
        /// </summary>
        [XmlElement("d")]
        public List<SettingsCars> Cars = new List<SettingsCars>();

        /// <summary>
        /// Доступные игровые режимы и их параметры.
        /// </summary>
        [XmlElement("h")]
        public SettingsGameModes GameModes = new SettingsGameModes();

        /// <summary>
        /// Настройки этапов.
        /// </summary>
        [XmlElement("e")]
        public List<SettingsStages> Stages = new List<SettingsStages>();

        /// <summary>
        /// Настройки SKU покупок.
        /// </summary>
        [XmlElement("f")]
        public List<SettingsPurchasesSkus> Purchases = new List<SettingsPurchasesSkus>();

        /// <summary>
        /// Настройки Google Analytics.
        /// </summary>
        [XmlElement("g")]
        public SettingsGoogleAnalytics GoogleAnalytics = new SettingsGoogleAnalytics();

        /// <summary>
        /// Настройки рекламы.
        /// </summary>
        [XmlElement("i")]
        public SettingsAdvertising Advertising = new SettingsAdvertising();

        /// <summary>
        /// Настройки валет-парковки.
        /// </summary>
        [XmlElement("j")]
        public SettingsValetParking ValetParking = new SettingsValetParking();

        /// <summary>
        /// Настройки Facebook
        /// </summary>
        [XmlElement("k")]
        public SettingsFacebook Facebook = new SettingsFacebook();

        /// <summary>
        /// Настройки показов диалога с просьбой оценить нас
        /// </summary>
        [XmlElement("l")]
        public SettingsRatingSystem RatingSystem = new SettingsRatingSystem();

        /// <summary>
        /// Настройки лимитированных предложений.
        /// </summary>
        [XmlElement("m")]
        public SettingsLimitedOffer LimitedOffers = new SettingsLimitedOffer();

        /// <summary>
        /// Настройки раскидки смешера.
        /// </summary>
        [XmlElement("n")]
        public SettingsSmasherAd SmasherAd = new SettingsSmasherAd();
    }

    /// <summary>
    /// Economy values are stored as XML attributes. Byte fields cap at 255, and the XML serializer
    /// throws on larger values.
    /// </summary>
    [System.Serializable]
    public class SettingsEconomy
    {
        /// <summary>
        /// Шаг левелапа.
        /// </summary>
        [XmlAttribute("a")]
        public int LevelUpStep;

        /// <summary>
        /// Множитель опыта.
        /// </summary>
        [XmlAttribute("b")]
        public float RewardsMultipler;

        /// <summary>
        /// Множитель за прохождение этапа.
        /// </summary>
        [XmlAttribute("c")]
        public byte ExperienceMultiplier;

        /// <summary>
        /// Бонус за возврат в игру.
        /// </summary>
        [XmlAttribute("d")]
        public byte WelcomeBackCoins;

        /// <summary>
        /// Время до получения бонуса за возврат в часах.
        /// </summary>
        [XmlAttribute("e")]
        public int WelcomeBackHours;

        /// <summary>
        /// Максимальное количество звезд для бонуса.
        /// </summary>
        [XmlAttribute("f")]
        public byte WelcomeBackStars;

        /// <summary>
        /// Бонус за выигрыш на этапе.
        /// </summary>
        [XmlAttribute("g")]
        public byte WorldsBestCoins;

        /// <summary>
        /// Бонусный опыт за выигрыш на этапе.
        /// </summary>
        [XmlAttribute("h")]
        public byte WorldsBestExperience;

        /// <summary>
        /// Награда за один плюс в гугл игры
        /// </summary>
        [XmlAttribute("i")]
        public byte GooglePlusOneReward;

        /// <summary>
        /// Награда за вход в гугл аккаунт
        /// </summary>
        [XmlAttribute("j")]
        public byte GooglePlusSignInReward;
        
        /// <summary>
        /// Подтверждается ли действия после просмотра видео
        /// </summary>
        [XmlAttribute("k")]
        public bool FlashbackAfterVideo;

        /// <summary>
        /// Подтверждается ли действия после просмотра видео
        /// </summary>
        [XmlAttribute("l")]
        public bool SkipLevelAfterVideo;
    }
}
