using System;
using System.Collections.Generic;
using System.Linq;
using Base;
using Cars;
using Profiles;
using UnityEngine;
using UserInterface;
using Utils;

namespace Management
{
    /// <summary>
    /// The game state kept across scenes: the chosen car, mode, stage and level, the config, and the
    /// achievement and rating checks.
    /// </summary>
    public class AppRunner : BaseBehaviour
    {
        public enum GameModeType
        {
            TimeAttack,
            FreeRide,
            LostInAction,
            ValetParking
        }

        /// <summary>
        /// Stage n's data is Resources "stage" + (n + 1); the first three are the original stages.
        /// </summary>
        public enum StageType
        {
            Beginning,
            UnrealRetreat,
            HotSectors,
            Tutorial,
            NewbiesArea,
            SimpleParking,
            Supermarket,
            AmazingMaze
        }

        public enum CarType
        {
            Listek,
            Martini,
            Czworka,
            Mikrus,
            Zetka,
            Kajman,
            Sweter,
            Karolcia,
            BykGT,
            BenekGT,
            Smark,
            Grzmot,
            HotRod,
            Rawka,
            RotaDuga
        }

        /// <summary>
        /// The value is the config Id of the achievement.
        /// </summary>
        public enum AchievementsTypes
        {
            AchievementStageSimpleParking,
            CarUnlockRestrictions,
            CarUnlocks,
            DistanceDriven,
            DistanceDrivenSingleCar,
            FrCarsSimpleParking,
            FrCarsSupermarket,
            GameProgress,
            LevelsFreeRide,
            LevelsLostInAction,
            LiaCarsAmazinMaze,
            ParkedTimesFreeRide,
            ParkedTimesLostInAction,
            ParkedTimesTimeAttack,
            ParkedTimesValetParking,
            PlayerLevel,
            TaCarsSimpleParking,
            TaCarsSupermarket,
            TaStarsNewbiesArea,
            TaStarsSimpleParking,
            TaStarsSupermarket,
            TotalCoins,
            TotalStars,
            ValetParkingStreak
        }

        public enum RatingSystemStarterType
        {
            ParkingCompleted,
            NewWorldRecord,
            ParkingWonStreak,
            LevelUp,
            FacebookConnect,
            FacebookInvite,
            UnlockCar
        }

        public const string MenuSceneName = "Menu";
        public const string GameSceneName = "Game";

        /// <summary>
        /// Profile format version; ProfileManager upgrades older saves to it.
        /// </summary>
        public int GameVersion = 11;

        public string BundleVersion = "1.11";
        public int BundleCode = 11;

        /// <summary>
        /// Developer switch: locked levels and modes can be played.
        /// </summary>
        public bool RapidGameDev;

        private static AppRunner _instance;
        private AppConfig _config;

        public static CarInfo CarInfo { get; private set; } = new CarInfo();

        public static AppConfig GameConfig
        {
            get { return _instance.Config; }
        }

        /// <summary>
        /// The scene's AppConfig, with the settings XML loaded into it.
        /// </summary>
        public AppConfig Config
        {
            get
            {
                if (_config == null)
                {
                    _config = FindObjectOfType(typeof(AppConfig)) as AppConfig;
                    if (_config != null)
                    {
                        _config.Settings = Serializer.LoadFromText<ConfigSettings>(
                            ((TextAsset)Resources.Load("settings", typeof(TextAsset))).text, Serializer.EncryptionType.None);
                    }
                }

                return _config;
            }
        }

        public byte Car { get; set; }
        public GameModeType GameMode { get; set; }
        public StageType Stage { get; set; }
        public int Level { get; set; }

        /// <summary>
        /// The game played before a valet parking job, restored after it.
        /// </summary>
        public byte PrevCar { get; set; }
        public GameModeType PrevGameMode { get; set; }
        public StageType PrevStage { get; set; }
        public int PrevLevel { get; set; }

        /// <summary>
        /// The window (and the window within it) the menu opens next.
        /// </summary>
        public UserInterfaceHelper.SceneType InitialScene { get; set; }
        public UserInterfaceHelper.SceneType InitialScene2 { get; set; }

        public bool AdsInitialized { get; set; }

        public int ValetParkingPaycheck { get; set; }
        public int ValetParkingStreak { get; set; }

        /// <summary>
        /// Cars on special offer in the garage.
        /// </summary>
        public List<byte> CarsSpecialOffers = new List<byte>();

        public event EventHandler CarInfoChanged;

        private void Awake()
        {
            if (_instance != null && _instance != this)
            {
                Destroy(gameObject);
                return;
            }

            _instance = this;
            DontDestroyOnLoad(gameObject);
            Car = 100;
            CarInfo = new CarInfo();
            if (Config == null)
            {
                Debug.LogError("AppRunner: no AppConfig in the scene!");
            }
        }

        /// <summary>
        /// The session ends: its time goes into the time in game, and the player is saved.
        /// </summary>
        private void OnApplicationQuit()
        {
            var profiles = UserInterfaceHelper.Managers.Profiles;
            profiles.Player.Statistics.Totals.TimeInGame += Time.time;
            profiles.Save(true, false);
        }

        /// <summary>
        /// Rebuilds CarInfo for Car from the profile. The loaded model stays: the garage compares its
        /// type with the new one and replaces it.
        /// </summary>
        public void UpdateCarInfo(ProfilePlayer player)
        {
            CarInfo.Type = Car;
            CarInfo.Owned = player.UnlockedCars.FirstOrDefault(c => c.Type == Car);
            CarInfo.Config = Config.Cars.FirstOrDefault(c => c.Type == Car);
            CarInfo.Settings = Config.Settings.Cars.FirstOrDefault(c => c.Type == Car);

            if (CarInfoChanged != null)
            {
                CarInfoChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Loads the current stage's data.
        /// </summary>
        public Stages.StageSerializable LoadLevelXml()
        {
            return LoadLevelXml(Stage);
        }

        /// <summary>
        /// Loads a stage's data.
        /// </summary>
        public Stages.StageSerializable LoadLevelXml(StageType stage)
        {
            var name = "stage" + ((int)stage + 1);
            return Serializer.LoadFromText<Stages.StageSerializable>(
                ((TextAsset)Resources.Load(name, typeof(TextAsset))).text, Serializer.EncryptionType.None);
        }

        public static void Achieve(params AchievementsTypes[] types)
        {
            Achieve((IEnumerable<AchievementsTypes>)types);
        }

        /// <summary>
        /// Records every newly reached tier of these achievements in the profile, reports it to
        /// Google Play and shows it on the toolbar.
        /// </summary>
        public static void Achieve(IEnumerable<AchievementsTypes> types)
        {
            var managers = UserInterfaceHelper.Managers;
            var player = managers.Profiles.Player;
            var reached = new List<ToolbarAchievementWrapper>();
            foreach (var type in types.Distinct())
            {
                var config = GameConfig.Achievements.First(a => a.Id == (int)type);

                var value = AchievementValue(type, player);
                for (var tier = 0; tier < config.Progress.Length && value >= config.Progress[tier]; tier++)
                {
                    if (player.Achievements.Any(a => a.Id == config.Id && a.Progress == tier))
                    {
                        continue;
                    }

                    player.Achievements.Add(new ProfilePlayerAchievement { Id = config.Id, Progress = tier });
                    if (tier < config.GoogleIds.Length && !string.IsNullOrEmpty(config.GoogleIds[tier]))
                    {
                        AppGooglePlus.UpdateAchievement(config.GoogleIds[tier], config.Id, tier);
                    }

                    reached.Add(new ToolbarAchievementWrapper { Id = config.Id, CurrentProgress = tier, ProgressLength = config.Progress.Length });
                }
            }

            if (reached.Count == 0)
            {
                return;
            }

            managers.Profiles.Save(true, false);
            var toolbar = (ToolbarHelper)FindObjectOfType(typeof(ToolbarHelper));
            toolbar.AchievementsCompleted(reached);
        }

        /// <summary>
        /// The amount an achievement's tiers are measured against (distances in metres, progress
        /// in percent); one-off achievements count 1 when they are triggered.
        /// </summary>
        private static float AchievementValue(AchievementsTypes type, ProfilePlayer player)
        {
            var totals = player.Statistics.Totals;
            switch (type)
            {
                case AchievementsTypes.CarUnlocks:
                    return player.UnlockedCars.Count;
                case AchievementsTypes.CarUnlockRestrictions:
                    // Cars owned below their required level, i.e. bought early.
                    return player.UnlockedCars.Count(c => GameConfig.Settings.Cars.Any(s => s.Type == c.Type && s.RequiredLevel > player.PlayerLevel));
                case AchievementsTypes.DistanceDriven:
                    return totals.GamesTimeAttack.DistanceDriven + totals.GamesFreeRide.DistanceDriven +
                           totals.GamesLostInAction.DistanceDriven + totals.GamesValetParking.DistanceDriven;
                case AchievementsTypes.DistanceDrivenSingleCar:
                    return player.UnlockedCars.Count == 0 ? 0f : player.UnlockedCars.Max(c => c.DistanceDriven);
                case AchievementsTypes.GameProgress:
                    return UserInterfaceHelper.GetGameProgress().Progress;
                case AchievementsTypes.PlayerLevel:
                    return player.PlayerLevel;
                case AchievementsTypes.TotalCoins:
                    return player.TotalCoins;
                case AchievementsTypes.TotalStars:
                    return player.TotalStars;
                case AchievementsTypes.ParkedTimesTimeAttack:
                    return totals.GamesTimeAttack.Won;
                case AchievementsTypes.ParkedTimesFreeRide:
                    return totals.GamesFreeRide.Won;
                case AchievementsTypes.ParkedTimesLostInAction:
                    return totals.GamesLostInAction.Won;
                case AchievementsTypes.ParkedTimesValetParking:
                    return totals.GamesValetParking.Won;
                case AchievementsTypes.ValetParkingStreak:
                    return player.ValetParking.CurrentStreak;
                case AchievementsTypes.LevelsFreeRide:
                    return LevelsWon(player, GameModeType.FreeRide);
                case AchievementsTypes.LevelsLostInAction:
                    return LevelsWon(player, GameModeType.LostInAction);
                case AchievementsTypes.TaStarsNewbiesArea:
                    return Stars(player, StageType.NewbiesArea);
                case AchievementsTypes.TaStarsSimpleParking:
                    return Stars(player, StageType.SimpleParking);
                case AchievementsTypes.TaStarsSupermarket:
                    return Stars(player, StageType.Supermarket);
                case AchievementsTypes.TaCarsSimpleParking:
                    return CarsCompleted(player, GameModeType.TimeAttack, StageType.SimpleParking);
                case AchievementsTypes.TaCarsSupermarket:
                    return CarsCompleted(player, GameModeType.TimeAttack, StageType.Supermarket);
                case AchievementsTypes.FrCarsSimpleParking:
                    return CarsCompleted(player, GameModeType.FreeRide, StageType.SimpleParking);
                case AchievementsTypes.FrCarsSupermarket:
                    return CarsCompleted(player, GameModeType.FreeRide, StageType.Supermarket);
                case AchievementsTypes.LiaCarsAmazinMaze:
                    return CarsCompleted(player, GameModeType.LostInAction, StageType.AmazingMaze);
                default:
                    return 1f;
            }
        }

        private static int LevelsWon(ProfilePlayer player, GameModeType mode)
        {
            return player.Levels.Count(l => l.GameMode == (byte)mode && l.ProgressPoints > 0);
        }

        /// <summary>
        /// Time-attack trophy points (0..3 per level) earned on a stage.
        /// </summary>
        private static int Stars(ProfilePlayer player, StageType stage)
        {
            return player.Levels.Where(l => l.GameMode == (byte)GameModeType.TimeAttack && l.Stage == (byte)stage).Sum(l => l.ProgressPoints);
        }

        /// <summary>
        /// Cars the stage has been completed with in this mode.
        /// </summary>
        private static int CarsCompleted(ProfilePlayer player, GameModeType mode, StageType stage)
        {
            return player.CompletedStages.Count(s => s.GameMode == (byte)mode && s.StageType == (byte)stage);
        }

        /// <summary>
        /// A rating trigger: opens the rate window unless the player has rated, declined, been asked
        /// MaxAttempts times already or been asked this session; each prompt counts one attempt.
        /// </summary>
        public static void Rate(RatingSystemStarterType starter)
        {
            var managers = UserInterfaceHelper.Managers;
            var player = managers.Profiles.Player;
            if (player.RatingCompleted || player.RatingDidintLike ||
                player.RatingAttempts >= GameConfig.Settings.RatingSystem.MaxAttempts ||
                player.RatingNextAttempt > player.SessionNr ||
                Application.internetReachability == NetworkReachability.NotReachable)
            {
                return;
            }

            var rating = managers.AppMenu != null ? managers.AppMenu.Rating : managers.AppGameGui.Rating;
            if (rating.IsVisible)
            {
                return;
            }

            player.RatingAttempts++;
            player.RatingNextAttempt = player.SessionNr + 1;
            managers.Profiles.Save(true, false);
            rating.StartCoroutine(rating.Show(true));
        }
    }
}
