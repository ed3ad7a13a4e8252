/*
 * Defines the persisted player profile: currencies, experience and level, flags for onboarding and
 * sharing prompts, statistics, unlocked cars, and stage and level results. XmlSerializer maps all
 * of it to short names, and ProfileManager stores it as player.pref. ProfilePlayer turns
 * Experience into PlayerLevel, with each level costing LevelUpStep more than the previous one, and
 * tells the menu about level-ups. ProfilePlayerCar keeps per-car upgrades and owned cosmetics as
 * comma-separated strings. ProfilePlayerLevel keeps the results for one combination of game mode,
 * stage, car and level.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Management;
using UnityEngine;
using UserInterface;

namespace Profiles
{
    [System.Serializable]
    [XmlRoot("player")]
    public class ProfilePlayer
    {
        [XmlAttribute("pid")]
        public int AccountId;

        [XmlAttribute("pkey")]
        public string AccountKey = string.Empty;

        [XmlAttribute("pname")]
        public string AccountName = string.Empty;

        [XmlAttribute("pcheater")]
        public bool AccountCheater;

        /// <summary>
        /// A file without this attribute keeps the initializer value 1, which makes
        /// ProfileManager.UpdateProfile apply every conversion; new profiles created by
        /// ProfileManager overwrite it with the current game version.
        /// </summary>
        [XmlAttribute("ver")]
        public int Version = 1;

        [XmlElement("p0")]
        public int PlayerLevel = 1;

        [XmlElement("p1")]
        public int OwnedStars;

        [XmlElement("p2")]
        public int OwnedCoins;

        [XmlElement("p3")]
        public int TotalStars;

        [XmlElement("p4")]
        public int TotalCoins;

        [XmlElement("p5")]
        public int Experience;

        /// <summary>
        /// Zero in a new profile. ProfileManager increments it once per Initialize and runs version
        /// conversions only on profiles where it is already above zero.
        /// </summary>
        [XmlElement("p7")]
        public int SessionNr;

        [XmlElement("p8")]
        public bool FacebookLoginDone;

        [XmlElement("p9")]
        public bool FacebookLikeDone;

        [XmlElement("p10")]
        public bool FacebookLikeCheck;

        [XmlElement("p19")]
        public int FacebookStory;

        [XmlElement("p12")]
        public byte RatingAttempts;

        [XmlElement("p13")]
        public float RatingNextAttempt = -1;

        [XmlElement("p14")]
        public bool RatingDidintLike;

        [XmlElement("p15")]
        public bool RatingCompleted;

        [XmlElement("p16")]
        public bool GooglePlusOneDone;

        [XmlElement("p21")]
        public bool GooglePlusOneCheck;

        [XmlElement("p22")]
        public bool GooglePlusAutoSignIn = true;

        [XmlElement("p23")]
        public bool GooglePlusSingInDone;

        [XmlElement("p6")]
        public bool TutorialDone;

        [XmlElement("p11")]
        public bool TutorialShopDone;

        [XmlElement("p20")]
        public bool TutorialCarDone;

        [XmlElement("pp1")]
        public ProfileStatistics Statistics = new ProfileStatistics();

        [XmlArray("pp2")]
        [XmlArrayItem("c")]
        public List<ProfilePlayerCar> UnlockedCars = new List<ProfilePlayerCar>();

        [XmlArray("pp3")]
        [XmlArrayItem("s")]
        public List<ProfilePlayerStage> CompletedStages = new List<ProfilePlayerStage>();

        [XmlArray("pp4")]
        [XmlArrayItem("l")]
        public List<ProfilePlayerLevel> Levels = new List<ProfilePlayerLevel>();

        [XmlElement("pp5")]
        public ProfileLastGame LastGame = new ProfileLastGame();

        [XmlElement("pp6")]
        public ProfileFeatures UnlockedFeatures = new ProfileFeatures();

        /// <summary>
        /// XmlElement on a list writes each achievement as a repeated pp7 element with no wrapper
        /// element, unlike the XmlArray lists above.
        /// </summary>
        [XmlElement("pp7")]
        public List<ProfilePlayerAchievement> Achievements = new List<ProfilePlayerAchievement>();

        [XmlElement("pp8")]
        public ProfileValetParking ValetParking = new ProfileValetParking();

        [XmlArray("pp9")]
        [XmlArrayItem("a")]
        public List<ProfileAds> Ads = new List<ProfileAds>();

        /// <summary>
        /// Static, so it reads the profile held by UserInterfaceHelper.Managers.Profiles rather
        /// than this instance. It is true once any stars or coins have been bought, as recorded by
        /// ProfileManager.ActionBuy.
        /// </summary>
        public static bool PremiumUser
        {
            get { return UserInterfaceHelper.Managers.Profiles.Player.Statistics.Items.StarsBought + UserInterfaceHelper.Managers.Profiles.Player.Statistics.Items.CoinsBought > 0; }
        }

        /// <summary>
        /// Pobiera instancje, jesli nie istnieje w kolekcji to tworzy i dodaje instancje,
        /// aktualizacja w bazie nie zachodzi.
        /// </summary>
        public ProfilePlayerLevel GetLevel(byte gameMode, byte stage, byte car, int levelNr)
        {
            // Matches on all four keys, so the same level played with another car or mode gets its
            // own record. A new record is added to Levels but not saved.
            var result = Levels.FirstOrDefault(l =>
                                                l.GameMode == gameMode && l.Stage == stage && l.Car == car &&
                                                l.LevelNumber == levelNr);

            if (result == null)
            {
                result = new ProfilePlayerLevel
                             {
                                 GameMode = gameMode,
                                 Stage = stage,
                                 Car = car,
                                 LevelNumber = levelNr
                             };

                Levels.Add(result);
            }

            return result;
        }

        /// <summary>
        /// Aktualizuje uzytkownika pod kontem poziomu uzytkownika
        /// </summary>
        public void UpdatePlayerLevel()
        {
            // Experience is cumulative, so the cost of every level already reached is removed
            // first, where moving from level i to i+1 costs i * LevelUpStep. The loop then raises
            // the level while the remainder covers the next cost. Example with LevelUpStep 100,
            // PlayerLevel 1 and Experience 250: 250 covers the 100 for level 1, leaving 150, which
            // is short of the 200 for level 2, so the player becomes level 2.
            var xp = (float)Experience;
            for (var i = 1; i < PlayerLevel; i++)
            {
                xp -= i * AppRunner.GameConfig.Settings.Economy.LevelUpStep;
            }

            var nextLevel = PlayerLevel;
            var xpNextLevel = nextLevel * AppRunner.GameConfig.Settings.Economy.LevelUpStep;

            while (xp >= xpNextLevel)
            {
                xp -= xpNextLevel;
                nextLevel++;
                xpNextLevel = nextLevel * AppRunner.GameConfig.Settings.Economy.LevelUpStep;
            }

            // The level only rises here, and the menu is told only on a rise. The event carries
            // the old and new levels, and DontRequireReceiver lets a menu without a
            // PlayerOnLevelUp handler ignore it.
            if (nextLevel > PlayerLevel)
            {
                var e = new LevelUpEventArgs(PlayerLevel, nextLevel);
                PlayerLevel = nextLevel;

                var menu = UnityEngine.Object.FindObjectOfType(typeof(AppBaseMenu)) as AppBaseMenu;
                if (menu != null)
                    menu.SendMessage("PlayerOnLevelUp", e, SendMessageOptions.DontRequireReceiver);
            }
        }

        /// <summary>
        /// Pobiera postep uzytkownika do nastepnego poziomu uzytkownika
        /// </summary>
        public float GetPlayerLevelProgress()
        {
            // Returns the fraction of the current level's cost already earned. Example with
            // LevelUpStep 100, PlayerLevel 2 and Experience 250: 250 - 100 = 150 of 200, giving
            // 0.75.
            var xpNextLevel = (float)PlayerLevel * AppRunner.GameConfig.Settings.Economy.LevelUpStep;
            var xp = (float)Experience;

            for (var i = 1; i < PlayerLevel; i++)
            {
                xp -= i * AppRunner.GameConfig.Settings.Economy.LevelUpStep;
            }

            return xp / xpNextLevel;
        }
    }

    /// <summary>
    /// Holds one unlocked car's state: its type, driving and earnings statistics, upgrade counters,
    /// fuel and damage levels, and the paint and rim numbers owned for it.
    /// </summary>
    [System.Serializable]
    public class ProfilePlayerCar
    {
        /// <summary>
        /// Maksymalna poziom upgradow
        /// </summary>
        [XmlIgnore]
        public const int MaxCarUpgrades = 18;

        [XmlIgnore]
        public const float MaxUpgradeSpeed = 50;

        [XmlIgnore]
        public const float MaxUpgradeAcceleration = 50;

        [XmlIgnore]
        public const float MaxUpgradeBrakes = 100;

        [XmlIgnore]
        public const float MaxUpgradeTurning = 6.5f;

        [XmlIgnore]
        public const float MinTurning = 4.0f;

        [XmlIgnore]
        public const float MaxUpgradeFuel = 20;

        [XmlIgnore]
        public const float MaxUpgradeStrength = 25;

        /// <summary>
        /// Matched against the car byte passed to ActionPark, ActionParkFail and UpdateDistance in
        /// ProfileManager, and cast to AppRunner.CarType in the version 7 conversion.
        /// </summary>
        [XmlAttribute("c18")]
        public byte Type;

        /// <summary>
        /// Przejechany dystans
        /// </summary>
        [XmlAttribute("c2")]
        public float DistanceDriven;

        /// <summary>
        /// Liczba gwiazdek uzyskanych na tym aucie
        /// </summary>
        [XmlAttribute("c3")]
        public int StarsWon;

        /// <summary>
        /// Liczba zlotowek uzyskanych na tym aucie
        /// </summary>
        [XmlAttribute("c4")]
        public int CoinsWon;

        #region Car upgrades

        /// <summary>
        /// Poziom ulepszenia
        /// </summary>
        [XmlIgnore]
        public int UpgradeLevel
        {
            // The sum of the six upgrade counters, computed on each read and never stored.
            get
            {
                return this.UpgradeSpeed + this.UpgradeAcceleration + this.UpgradeBraking + this.UpgradeTurning + this.UpgradeDamage +
                       this.UpgradeFuel;
            }
        }

        /// <summary>
        /// Stopien ulepszenia predkosci
        /// </summary>
        [XmlAttribute("c5")]
        public int UpgradeSpeed;

        /// <summary>
        /// Stopien ulepszenia przyspieszenia
        /// </summary>
        [XmlAttribute("c6")]
        public int UpgradeAcceleration;

        /// <summary>
        /// Stopien ulepszenia hamowania
        /// </summary>
        [XmlAttribute("c7")]
        public int UpgradeBraking;

        /// <summary>
        /// Stopien ulepszenia skretu
        /// </summary>
        [XmlAttribute("c8")]
        public int UpgradeTurning;

        /// <summary>
        /// Stopien ulepszenia wytrzymalosci
        /// </summary>
        [XmlAttribute("c10")]
        public int UpgradeDamage;

        /// <summary>
        /// Stopien ulepszenia paliwa
        /// </summary>
        [XmlAttribute("c11")]
        public int UpgradeFuel;

        /// <summary>
        /// Posiadane zniszczenie
        /// </summary>
        [XmlAttribute("c12")]
        public int CurrentDamage;

        /// <summary>
        /// Posiadane paliwo
        /// </summary>
        [XmlAttribute("c13")]
        public int CurrentFuel;

        /// <summary>
        /// Maksymalny poziom zniszczen dla tego uzytkownika i samochodu
        /// </summary>
        [XmlAttribute("c16")]
        public int MaxDamage;

        /// <summary>
        /// Maksymalny poziom paliwa dla tego uzytkownika i samochodu
        /// </summary>
        [XmlAttribute("c17")]
        public int MaxFuel;
        #endregion

        /// <summary>
        /// Numer koloru samochodu
        /// </summary>
        [XmlAttribute("c14")]
        public int BodyColorNr;

        /// <summary>
        /// Numer obreczy uzytkownika
        /// </summary>
        [XmlAttribute("c15")]
        public int RimsSetNr;

        /// <summary>
        /// Kolekcja kolorow nadwozia
        /// </summary>
        [XmlElement("c19")]
        public string OwnedColors = string.Empty;

        /// <summary>
        /// Kolekcja obreczy
        /// </summary>
        [XmlElement("c20")]
        public string OwnedRims = string.Empty;

        /// <summary>
        /// XmlSerializer needs this parameterless constructor to create cars while reading a file.
        /// </summary>
        public ProfilePlayerCar()
        {
        }

        public ProfilePlayerCar(byte type)
        {
            Type = type;
        }

        /// <summary>
        /// Dodanie posiadanego koloru
        /// </summary>
        /// <param name="nr">numer koloru</param>
        public void AddColor(int nr)
        {
            // The list is a comma-separated string, and the first number is stored bare. Example:
            // an empty string becomes "3", then AddColor(5) gives "3,5". Duplicates are not
            // checked, so adding 3 again gives "3,5,3".
            if (string.IsNullOrEmpty(OwnedColors))
            {
                OwnedColors = nr.ToString();
                return;
            }

            var split = OwnedColors.Split(',').ToList();
            split.Add(nr.ToString());

            OwnedColors = string.Join(",", split.ToArray());
        }

        /// <summary>
        /// Dodanie posiadanej obreczy
        /// </summary>
        /// <param name="nr">numer obreczy</param>
        public void AddRim(int nr)
        {
            // Uses the same comma-separated scheme as AddColor, applied to OwnedRims.
            if (string.IsNullOrEmpty(OwnedRims))
            {
                OwnedRims = nr.ToString();
                return;
            }

            var split = OwnedRims.Split(',').ToList();
            split.Add(nr.ToString());

            OwnedRims = string.Join(",", split.ToArray());
        }
    }

    [System.Serializable]
    public class ProfilePlayerStage
    {
        [XmlAttribute("s")]
        public byte StageType;

        [XmlAttribute("g")]
        public byte GameMode;

        [XmlAttribute("c")]
        public byte Car;

        /// <summary>
        /// XmlSerializer needs this parameterless constructor when reading stored stages.
        /// </summary>
        public ProfilePlayerStage()
        {
        }

        public ProfilePlayerStage(byte stageType, byte gameMode, byte car)
        {
            StageType = stageType;
            GameMode = gameMode;
            Car = car;
        }
    }

    /// <summary>
    /// Each record covers one game mode, stage, car and level number, and ProfilePlayer.GetLevel
    /// creates it on first use.
    /// </summary>
    [System.Serializable]
    public class ProfilePlayerLevel
    {
        [XmlAttribute("l9")]
        public byte GameMode;

        [XmlAttribute("l1")]
        public byte Stage;

        [XmlAttribute("l10")]
        public byte Car;

        /// <summary>
        /// One-based: the version 11 conversion in ProfileManager reads the stage definition at
        /// index LevelNumber - 1.
        /// </summary>
        [XmlAttribute("l4")]
        public int LevelNumber;

        /// <summary>
        /// Najlepszy czas
        /// </summary>
        [XmlAttribute("l5")]
        public float BestTime;

        /// <summary>
        /// Liczba gwiazdek
        /// </summary>
        [XmlAttribute("l6")]
        public int StarsWon;

        /// <summary>
        /// Liczba zdobytych punktow
        /// </summary>
        [XmlAttribute("l7")]
        public int ProgressPoints;

        /// <summary>
        /// Liczba prob
        /// </summary>
        [XmlAttribute("l8")]
        public int Attempt;

        /// <summary>
        /// Przeliczone punkty do leaderboardu
        /// </summary>
        [XmlAttribute("l11")]
        public int LeaderboardsScore;
    }
}
