/*
 * Keeps the player profile and the option settings in memory, loads them from the profile folder
 * at startup and writes them back after currency or result changes. Awake makes sure the folder
 * exists. Initialize then loads the options, loads or creates the player profile, converts older
 * profiles, fills in an account key and counts the session. The Action methods change Player
 * balances and statistics, raise OwnedItemsChanges, show floating toolbar text through
 * InformAboutChanges and save. Initialize has to run before them, because they all dereference
 * Player.
 */
using System;
using System.Linq;
using Management;
using UnityEngine;
using Utils;

namespace Profiles
{
    public class ProfileManager : Base.BaseBehaviour
    {
        /// <summary>
        /// Played by InformAboutChanges whenever stars or coins change, and not for an
        /// experience-only change.
        /// </summary>
        public AudioClip CurrencySound;

        /// <summary>
        /// Callback raised by ActionExperience, ActionEarn, ActionSpend and ActionBuy after the
        /// Player fields are updated; it is null-checked before each call, so having no subscriber
        /// is allowed.
        /// </summary>
        public Action OwnedItemsChanges;

        /// <summary>
        /// Set by Initialize to the loaded profile, or to a new one when no file exists or every
        /// load attempt fails.
        /// </summary>
        public ProfilePlayer Player;

        /// <summary>
        /// Loaded independently of Player; a failed options load falls back to a default
        /// ProfileOptions without affecting the player profile.
        /// </summary>
        public ProfileOptions Options;

        /// <summary>
        /// Guards Initialize so that repeated calls neither reload the files nor increment
        /// SessionNr again.
        /// </summary>
        private bool _initialized;

        /// <summary>
        /// Pomocniczy toolbar do animowanej informacji przy zyskanych gwiazdkach/zlotowkach
        /// </summary>
        private UserInterface.ToolbarHelper _toolbar;

        /// <summary>
        /// Creates the profile folder when it is absent, so Save can write player.pref and
        /// options.pref into it.
        /// </summary>
        private void Awake()
        {
            if (!System.IO.Directory.Exists(Base.GameVariables.ProfileFolder))
            {
                System.IO.Directory.CreateDirectory(Base.GameVariables.ProfileFolder);
            }
        }

        /// <summary>
        /// Inicjalizuje profil gracza
        /// </summary>
        /// <param name="gameVersion">aktualna wersja gry</param>
        public void Initialize(int gameVersion)
        {
            if (_initialized)
            {
                return;
            }

            InitializePlayer(gameVersion);
            // SessionNr is incremented after loading, so a new profile starts its first session at
            // 1. Nothing is saved here; the new count is written by the next Save with the player
            // flag.
            Player.SessionNr++;

            _initialized = true;
        }

        /// <summary>
        /// Inicjalizuje ustawienia i profil gracza
        /// </summary>
        /// <param name="gameVersion">aktualna wersja gry</param>
        private void InitializePlayer(int gameVersion)
        {
            try
            {
                // Options are loaded before the player. Any exception, including a missing or
                // unreadable file, leaves default options in place.
                Options = Serializer.Load<ProfileOptions>(Base.GameVariables.ProfileFolder + "options.pref", Serializer.EncryptionType.Byte);
            }
            catch (Exception)
            {
                Options = new ProfileOptions();
            }

            bool profileLoaded = false;
            // Up to three load attempts are made when the file exists. Each attempt replaces
            // Player only on success, so a failed attempt leaves Player as it was.
            if (System.IO.File.Exists(Base.GameVariables.ProfileFolder + "player.pref"))
            {
                profileLoaded = this.InitializePlayerAttempt();

                // Sprobuj ponownie jesli nie udalo sie pierwszym razem
                if (!profileLoaded)
                {
                    profileLoaded = this.InitializePlayerAttempt();
                }

                // Sprobuj ponownie jesli nie udalo sie drugim razem
                if (!profileLoaded)
                {
                    profileLoaded = this.InitializePlayerAttempt();
                }
            }

            // Brak profilu lub nie udalo sie go wczytac. Utworz nowy
            if (!profileLoaded)
            {
                // A new profile is stamped with the current version, and its SessionNr of zero
                // makes it skip the conversions below.
                Player = new ProfilePlayer
                             {
                                 Version = gameVersion
                             };
            }
            
            // Any exception thrown by a conversion is caught and startup continues. Version then
            // keeps its old value, because UpdateProfile assigns it last, so the conversions are
            // tried again at the next start.
            try
            {
                // aktualizacja profilu
                if (Player.SessionNr > 0)
                {
                    // Only profiles that were saved after at least one session reach the
                    // conversions.
                    this.UpdateProfile(gameVersion);
                }
            }
            catch (Exception)
            {
            }

            // generowanie klucza konta
            if (string.IsNullOrEmpty(Player.AccountKey))
            {
                // A key is generated only while AccountKey is empty, so once saved it stays fixed.
                // It is the hash of the first entry in GameVariables.PlayerAccounts, or of the
                // Unity device identifier when that gives an empty result.
                Player.AccountKey = Encryption.Md5Sum(Base.GameVariables.PlayerAccounts.FirstOrDefault());
                if (string.IsNullOrEmpty(Player.AccountKey))
                {
                    Player.AccountKey = Encryption.Md5Sum(SystemInfo.deviceUniqueIdentifier);
                }
            }
        }

        /// <summary>
        /// Metoda probuje wczytac profil ze standardowych serializatorow, jesli operacja powiodla sie
        /// wpisuje wynik do pola<see cref="Player"/>. Nie tworzy nowego profilu, zwraca true jesli operacja
        /// powiodla sie i profil zostal wpisany
        /// </summary>
        /// <returns>true jesli wczytanie profilu powiodlo sie</returns>
        private bool InitializePlayerAttempt()
        {
            // Logged on every attempt, so a profile that needed retries shows this message up to
            // three times.
            Debug.Log("Loading player");
            try
            {
                Player = Serializer.Load<ProfilePlayer>(Base.GameVariables.ProfileFolder + "player.pref", Serializer.EncryptionType.Byte);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Aktualizuje profil na podstawie numeru wersji
        /// </summary>
        private void UpdateProfile(int gameVersion)
        {
            // konwersja profilu 5 -> 6
            if (Player.Version < 6)
            {
                // Each block checks the stored Version on its own, so the conversions are
                // cumulative and a version 5 profile passes through every block in order. The
                // tutorial flag is set for players who already unlocked a car.
                Player.TutorialCarDone = Player.UnlockedCars.Count > 0;
                foreach (var playerCar in Player.UnlockedCars)
                {
                    // For a version 5 profile, this +3 is overwritten by the version 7 block
                    // below, which recomputes both maxima; the CurrentDamage reset to 0 remains.
                    playerCar.MaxFuel += 3;
                    playerCar.MaxDamage += 3;

                    playerCar.CurrentFuel = playerCar.MaxFuel;
                    playerCar.CurrentDamage = 0;
                }
            }

            if (Player.Version < 7)
            {
                foreach (var playerCar in Player.UnlockedCars)
                {
                    // The base values start as the car's current maxima, and those stay as the
                    // base for types absent from the switch.
                    var carMaxFuel = playerCar.MaxFuel;
                    var carMaxDamage = playerCar.MaxDamage;

                    switch ((AppRunner.CarType)playerCar.Type)
                    {
                        case AppRunner.CarType.Listek:
                            carMaxFuel = 8;
                            carMaxDamage = 10;
                            break;
                        case AppRunner.CarType.Martini:
                            carMaxFuel = 13;
                            carMaxDamage = 12;
                            break;
                        case AppRunner.CarType.Czworka:
                            carMaxFuel = 9;
                            carMaxDamage = 8;
                            break;
                        case AppRunner.CarType.Mikrus:
                            carMaxFuel = 9;
                            carMaxDamage = 9;
                            break;
                        case AppRunner.CarType.Zetka:
                            carMaxFuel = 12;
                            carMaxDamage = 13;
                            break;
                        case AppRunner.CarType.Kajman:
                            carMaxFuel = 12;
                            carMaxDamage = 14;
                            break;
                        case AppRunner.CarType.Sweter:
                            carMaxFuel = 8;
                            carMaxDamage = 8;
                            break;
                        case AppRunner.CarType.Karolcia:
                            carMaxFuel = 10;
                            carMaxDamage = 11;
                            break;
                        case AppRunner.CarType.BykGT:
                            carMaxFuel = 15;
                            carMaxDamage = 20;
                            break;
                        case AppRunner.CarType.BenekGT:
                            carMaxFuel = 15;
                            carMaxDamage = 20;
                            break;
                        case AppRunner.CarType.Smark:
                            carMaxFuel = 10;
                            carMaxDamage = 10;
                            break;
                        case AppRunner.CarType.Grzmot:
                            carMaxFuel = 12;
                            carMaxDamage = 10;
                            break;
                        case AppRunner.CarType.HotRod:
                            carMaxFuel = 17;
                            carMaxDamage = 22;
                            break;
                        case AppRunner.CarType.Rawka:
                            carMaxFuel = 9;
                            carMaxDamage = 13;
                            break;
                    }

                    // Upgrade counters are added on top of the base. Example: base fuel 9 with
                    // UpgradeFuel 2 gives MaxFuel 11, and the car is refuelled to 11;
                    // CurrentDamage is not touched in this block.
                    playerCar.MaxFuel = carMaxFuel + playerCar.UpgradeFuel;
                    playerCar.MaxDamage = carMaxDamage + playerCar.UpgradeDamage;
                    playerCar.CurrentFuel = playerCar.MaxFuel;
                }
            }

            // konwersja profilu do wersji 9
            if (Player.Version < 9)
            {
                // Profiles older than 9 get automatic sign-in switched on again and are granted an
                // achievement through AppRunner.
                Player.GooglePlusAutoSignIn = true;
                AppRunner.Achieve(AppRunner.AchievementsTypes.TaStarsNewbiesArea);
            }

            // konwersja profilu do wersji 11
            if (Player.Version < 11)
            {
                // Fills LeaderboardsScore for existing time-attack results.
                this.UpdateProfile_GoogleLeaderboardsPoints();
            }

            // Stamped only after every applicable conversion has run.
            Player.Version = gameVersion;
        }

        /// <summary>
        /// Computes a score for each stored level that is time-attack, has a nonzero BestTime and
        /// has nonzero ProgressPoints, using the third-place time for the same car from the stage
        /// definitions. Levels whose stage is none of the three handled stages, or whose car has no
        /// time entry, are skipped.
        /// </summary>
        private void UpdateProfile_GoogleLeaderboardsPoints()
        {
            // The three stage resources are read and parsed only when there is at least one level
            // record.
            if (Player.Levels.Count > 0)
            {
                // pobierz stage'y
                var stage1 = Serializer.LoadFromText<Stages.StageSerializable>(((TextAsset)Resources.Load("stage1", typeof(TextAsset))).text, Serializer.EncryptionType.None);
                var stage2 = Serializer.LoadFromText<Stages.StageSerializable>(((TextAsset)Resources.Load("stage2", typeof(TextAsset))).text, Serializer.EncryptionType.None);
                var stage3 = Serializer.LoadFromText<Stages.StageSerializable>(((TextAsset)Resources.Load("stage3", typeof(TextAsset))).text, Serializer.EncryptionType.None);

                for (var i = 0; i < Player.Levels.Count; i++)
                {
                    if (Player.Levels[i].GameMode != (int)AppRunner.GameModeType.TimeAttack)
                    {
                        continue;
                    }

                    if (Player.Levels[i].BestTime == 0)
                    {
                        continue;
                    }

                    if (Player.Levels[i].ProgressPoints == 0)
                    {
                        continue;
                    }

                    Stages.SerialLevel serialLevel;

                    if (Player.Levels[i].Stage == (int)AppRunner.StageType.Beginning)
                    {
                        // LevelNumber is one-based, so level 1 maps to index 0 of the stage's
                        // Levels list.
                        serialLevel = stage1.Levels[Player.Levels[i].LevelNumber - 1];
                    }
                    else if (Player.Levels[i].Stage == (int)AppRunner.StageType.UnrealRetreat)
                    {
                        serialLevel = stage2.Levels[Player.Levels[i].LevelNumber - 1];
                    }
                    else if (Player.Levels[i].Stage == (int)AppRunner.StageType.HotSectors)
                    {
                        serialLevel = stage3.Levels[Player.Levels[i].LevelNumber - 1];
                    }
                    else
                    {
                        continue;
                    }

                    var time = serialLevel.Times.FirstOrDefault(t => t.CarId == Player.Levels[i].Car);

                    if (time == null)
                    {
                        continue;
                    }

                    // The score is round((1 - BestTime / (Third + DifficultyNormalSeconds)) *
                    // 1000). Example: BestTime 40, Third 45 and DifficultyNormalSeconds 5 give 1 -
                    // 40/50 = 0.2, so the score is 200. Faster times score higher, and a BestTime
                    // above the sum gives a negative score.
                    Player.Levels[i].LeaderboardsScore = Mathf.RoundToInt((1f - Player.Levels[i].BestTime / (time.Third + AppRunner.GameConfig.DifficultyNormalSeconds)) * 1000);
                }
            }
        }

        /// <summary>
        /// Zapisuje profil
        /// </summary>
        public void Save(bool player, bool options)
        {
            // Uses the same paths and encryption type that InitializePlayer loads from. Each flag
            // selects one file, so callers write only what changed.
            if (player)
            {
                Serializer.Save(Player, Base.GameVariables.ProfileFolder + "player.pref", Serializer.EncryptionType.Byte);
            }

            if (options)
            {
                Serializer.Save(Options, Base.GameVariables.ProfileFolder + "options.pref", Serializer.EncryptionType.Byte);
            }
        }

        /// <summary>
        /// Akcja, dodaje punkty doswiadczenia, zapisuje profil, informuje animacje toolbara
        /// </summary>
        /// <param name="xp">Liczba punktow doswiadczenia</param>
        public void ActionExperience(int xp)
        {
            // Unlike the other Action methods, this one saves before raising OwnedItemsChanges and
            // the toolbar animation.
            Player.Experience += xp;
            Player.UpdatePlayerLevel();

            Save(true, false);

            if (this.OwnedItemsChanges != null)
            {
                this.OwnedItemsChanges();
            }

            this.InformAboutChanges(0, 0, xp);
        }

        /// <summary>
        /// Akcja, wplacenie pieniedzy do konta, zapisuje progress, informuje animacje toolbara
        /// </summary>
        public void ActionEarn(int stars, int coins, int xp)
        {
            // Owned balances and lifetime totals both rise here; ActionSpend later lowers only the
            // Owned values, so the totals keep growing.
            Player.OwnedCoins += coins;
            Player.OwnedStars += stars;

            Player.TotalCoins += coins;
            Player.TotalStars += stars;

            // Experience is added only when positive, so a zero or negative xp leaves the level
            // untouched.
            if (xp > 0)
            {
                Player.Experience += xp;
                Player.UpdatePlayerLevel();
            }

            Player.Statistics.Items.CoinsWon += coins;
            Player.Statistics.Items.StarsWon += stars;

            if (this.OwnedItemsChanges != null)
            {
                this.OwnedItemsChanges();
            }

            // The toolbar is notified before the save and shows each nonzero amount as floating
            // text.
            this.InformAboutChanges(stars, coins, xp);
            this.Save(true, false);
        }

        /// <summary>
        /// Akcja, wydanie pieniedzy z konta, zapisuje progress, informuje animacje toolbara
        /// </summary>
        public void ActionSpend(int stars, int coins, int earnXp)
        {
            // Balances drop by the given amounts with no check here, so spending more than the
            // balance leaves a negative count.
            Player.OwnedCoins -= coins;
            Player.OwnedStars -= stars;

            Player.Statistics.Items.CoinsSpend += coins;
            Player.Statistics.Items.StarsSpend += stars;

            if (earnXp > 0)
            {
                Player.Experience += earnXp;
                Player.UpdatePlayerLevel();
            }

            if (this.OwnedItemsChanges != null)
            {
                this.OwnedItemsChanges();
            }

            // Amounts are negated so the toolbar shows them as losses; the currency sound still
            // plays when either amount is nonzero.
            this.InformAboutChanges(-stars, -coins, earnXp);
            this.Save(true, false);
        }

        /// <summary>
        /// Akcja, zakupienie pieniedzy za prawdziwe pieniadze, zapisuje progress, informuje animacje toolbara
        /// </summary>
        public void ActionBuy(int stars, int coins)
        {
            // Purchased amounts count toward both the lifetime totals and the Bought statistics,
            // and the Bought statistics are what ProfilePlayer.PremiumUser reads.
            Player.OwnedCoins += coins;
            Player.OwnedStars += stars;

            Player.TotalCoins += coins;
            Player.TotalStars += stars;

            Player.Statistics.Items.CoinsBought += coins;
            Player.Statistics.Items.StarsBought += stars;

            if (this.OwnedItemsChanges != null)
            {
                this.OwnedItemsChanges();
            }

            this.InformAboutChanges(stars, coins, 0);
            this.Save(true, false);
        }

        /// <summary>
        /// Zapisuje poprawne zaparkowanie
        /// </summary>
        public void ActionPark(int stars, int coins, int xp, float distance, AppRunner.GameModeType gameMode, byte car)
        {
            ProfileStatisticsTotalsByMode statistics;
            // An unknown mode throws before any statistic is touched.
            switch (gameMode)
            {
                case AppRunner.GameModeType.TimeAttack:
                    statistics = Player.Statistics.Totals.GamesTimeAttack;
                    break;
                case AppRunner.GameModeType.FreeRide:
                    statistics = Player.Statistics.Totals.GamesFreeRide;
                    break;
                case AppRunner.GameModeType.LostInAction:
                    statistics = Player.Statistics.Totals.GamesLostInAction;
                    break;
                case AppRunner.GameModeType.ValetParking:
                    statistics = Player.Statistics.Totals.GamesValetParking;
                    break;

                default:
                    throw new ArgumentOutOfRangeException("gameMode");
            }

            // zapisz
            statistics.Won++;
            statistics.DistanceDriven += distance;

            // Per-car statistics are updated only when that car type is in UnlockedCars; the
            // per-mode totals are updated either way.
            var playerCar = Player.UnlockedCars.FirstOrDefault(cr => cr.Type == car);
            if (playerCar != null)
            {
                playerCar.DistanceDriven += distance;
                playerCar.CoinsWon += coins;
                playerCar.StarsWon += stars;
            }

            // ActionEarn credits the reward, raises the notifications and performs the only save
            // for this call.
            ActionEarn(stars, coins, xp);
        }

        /// <summary>
        /// Zapisuje niepoprawne zaparkowanie
        /// </summary>
        public void ActionParkFail(float distance, AppRunner.GameModeType gameMode, byte car, bool tooSlow)
        {
            ProfileStatisticsTotalsByMode statistics;
            switch (gameMode)
            {
                case AppRunner.GameModeType.TimeAttack:
                    statistics = Player.Statistics.Totals.GamesTimeAttack;
                    break;
                case AppRunner.GameModeType.FreeRide:
                    statistics = Player.Statistics.Totals.GamesFreeRide;
                    break;
                case AppRunner.GameModeType.LostInAction:
                    statistics = Player.Statistics.Totals.GamesLostInAction;
                    break;
                case AppRunner.GameModeType.ValetParking:
                    statistics = Player.Statistics.Totals.GamesValetParking;
                    break;

                default:
                    throw new ArgumentOutOfRangeException("gameMode");
            }

            // zapisz
            statistics.DistanceDriven += distance;

            var playerCar = Player.UnlockedCars.FirstOrDefault(cr => cr.Type == car);
            if (playerCar != null)
            {
                playerCar.DistanceDriven += distance;
            }

            // Each failed park counts as exactly one of TooSlow or Crashed. No currency changes
            // here, and OwnedItemsChanges is not raised.
            if (tooSlow)
            {
                statistics.TooSlow++;
            }
            else
            {
                statistics.Crashed++;
            }

            Save(true, false);
        }

        /// <summary>
        /// Zapisuje ostatnio wybrany samochod, tryb, levelpack i poziom trudnosci
        /// </summary>
        /// <param name="car">numer samochodu</param>
        /// <param name="gameMode">numer trybu</param>
        /// <param name="stage">stage</param>
        /// <param name="level">poziom trudnosci</param>
        public void UpdateLastGame(byte car, AppRunner.GameModeType gameMode, AppRunner.StageType stage, byte level)
        {
            // Changes memory only; the values reach disk with the next Save that has the player
            // flag.
            Player.LastGame.Car = car;
            Player.LastGame.GameMode = (byte)gameMode;
            Player.LastGame.Stage = (byte)stage;
            Player.LastGame.Level = level;
        }

        /// <summary>
        /// Zapisuje przejechany dystans
        /// </summary>
        /// <param name="won">zwyciestwo</param>
        /// <param name="distance">przejechany dystans</param>
        /// <param name="gameMode">tryb gry</param>
        /// <param name="car">samochod</param>
        public void UpdateDistance(bool won, float distance, AppRunner.GameModeType gameMode, byte car)
        {
            // Uses the same mode lookup as ActionPark, but counts Won only when won is true and
            // saves nothing.
            ProfileStatisticsTotalsByMode statistics;
            switch (gameMode)
            {
                case AppRunner.GameModeType.TimeAttack:
                    statistics = Player.Statistics.Totals.GamesTimeAttack;
                    break;
                case AppRunner.GameModeType.FreeRide:
                    statistics = Player.Statistics.Totals.GamesFreeRide;
                    break;
                case AppRunner.GameModeType.LostInAction:
                    statistics = Player.Statistics.Totals.GamesLostInAction;
                    break;
                case AppRunner.GameModeType.ValetParking:
                    statistics = Player.Statistics.Totals.GamesValetParking;
                    break;

                default:
                    throw new ArgumentOutOfRangeException("gameMode");
            }

            // zapisz
            if (won) statistics.Won++;
            statistics.DistanceDriven += distance;

            var playerCar = Player.UnlockedCars.FirstOrDefault(cr => cr.Type == car);
            if (playerCar != null)
            {
                playerCar.DistanceDriven += distance;
            }
        }

        /// <summary>
        /// Informuje animacje toolbara o zmianie stanu konta
        /// </summary>
        /// <param name="stars">liczba gwiazdek</param>
        /// <param name="coins">liczba zlotowek</param>
        /// <param name="experience">liczba punktow doswiadczenia</param>
        private void InformAboutChanges(int stars, int coins, int experience)
        {
            // The toolbar is looked up lazily and cached. While no ToolbarHelper exists in the
            // scene, the lookup repeats on each call and the method returns without animating or
            // playing a sound.
            if (_toolbar == null)
            {
                _toolbar = FindObjectOfType(typeof(UserInterface.ToolbarHelper)) as UserInterface.ToolbarHelper;
            }

            if (_toolbar == null)
            {
                return;
            }

            if (stars != 0)
            {
                _toolbar.AnimateToolbarFloatText(UserInterface.ToolbarHelper.ToolbarFloatType.Stars, stars);
            }

            if (coins != 0)
            {
                _toolbar.AnimateToolbarFloatText(UserInterface.ToolbarHelper.ToolbarFloatType.Coins, coins);
            }

            if (experience != 0)
            {
                _toolbar.AnimateToolbarFloatText(UserInterface.ToolbarHelper.ToolbarFloatType.Experience, experience);
            }

            // Sound plays for currency changes only; an experience-only change stays silent.
            if (stars != 0 || coins != 0)
            {
                NGUITools.PlaySound(CurrencySound);
            }
        }
    }
}
