/*
 * Covers player.pref and options.pref. A new profile is created, counted per session and saved,
 * and time played and rating are saved on quit. It also checks that settings.xml parses, where the
 * account key comes from, and recovery from unreadable files. It covers the version upgrade of old
 * profiles step by step, and how earning, spending, parking and experience change the profile.
 * OldProfile and WriteProfile put an older profile on disk in Folder before Start reads it.
 */
using System;
using System.IO;
using System.Linq;
using Base;
using Management;
using Profiles;
using UnityEngine;
using Utils;
using Xunit;

namespace Game.Tests
{
    public class ProfileTests : GameTest
    {
        [Fact]
        public void NewProfileIsSavedAndLoadedOnTheNextStart()
        {
            Start();
            // The first start makes session 1, keyed by the MD5 of the device id when no account
            // is present.
            Assert.Equal(1, Managers.Profiles.Player.SessionNr);
            Assert.Equal(Managers.Runner.GameVersion, Managers.Profiles.Player.Version);
            Assert.Equal(Encryption.Md5Sum(SystemInfo.deviceUniqueIdentifier), Managers.Profiles.Player.AccountKey);
            Do("tap MainMenu BottomButtonClick Settings");
            Do("tap Options OptionMuteMusic");
            // After this call, both player.pref and options.pref are on disk.
            Managers.Profiles.Save(true, true);
            var saved = Serializer.Load<ProfilePlayer>(Folder + "player.pref", Serializer.EncryptionType.Byte);
            Assert.Equal(Managers.Profiles.Player.AccountKey, saved.AccountKey);
            Assert.True(File.Exists(Folder + "options.pref"));

            Start();
            // The second start loads the saved profile and counts the session as 2.
            Assert.Equal(2, Managers.Profiles.Player.SessionNr);
            Assert.True(Managers.Profiles.Options.Sound.MuteMusic);
        }

        [Fact]
        public void RateAndTimeInGameAreSavedWhenTheGameQuits()
        {
            Start();
            Managers.Profiles.Player.RatingAttempts = 3;
            Do("tap MainMenu BottomButtonClick Profile");
            Do("back");
            Do("tap MainMenu BtnRate");
            // About 60 seconds are played before quitting; the range 60–70 leaves room for the
            // waits around it.
            Do("wait 60");
            Do("quit");

            Start();
            Assert.False(Menu.MainMenu.Rate.activeSelf);
            Assert.InRange(Managers.Profiles.Player.Statistics.Totals.TimeInGame, 60, 70);
        }

        [Fact]
        public void SettingsXmlLoadsWithItsEconomy()
        {
            var text = ((TextAsset)Resources.Load("settings", typeof(TextAsset))).text;
            // settings.xml is plain text, so it is read without encryption.
            var settings = Serializer.LoadFromText<ConfigSettings>(text, Serializer.EncryptionType.None);
            Assert.True(settings.Economy.LevelUpStep > 0);
            Assert.True(settings.Economy.FlashbackAfterVideo);
        }

        [Fact]
        public void AccountKeyComesFromTheFirstPlayerAccount()
        {
            GameVariables.PlayerAccounts = new[] { "player@example.com", "other@example.com" };
            // The finally block clears the static accounts even if Start throws, so later tests
            // see no accounts.
            try
            {
                Start();
            }
            finally
            {
                GameVariables.PlayerAccounts = new string[0];
            }

            // The first of the two accounts is used for the key.
            Assert.Equal(Encryption.Md5Sum("player@example.com"), Managers.Profiles.Player.AccountKey);
        }

        [Fact]
        public void UnreadablePlayerIsTriedThreeTimesThenReplaced()
        {
            Directory.CreateDirectory(Folder);
            File.WriteAllText(Folder + "player.pref", "garbage");
            Start();
            // The unreadable file is tried three times, then a new profile with session 1 replaces
            // it.
            Assert.Equal(3, Engine.Log.Count(l => l.Contains("Loading player")));
            Assert.Equal(1, Managers.Profiles.Player.SessionNr);

            Managers.Profiles.Save(true, false);
            // The replacement is written over the unreadable file.
            Assert.Equal(1, Serializer.Load<ProfilePlayer>(Folder + "player.pref", Serializer.EncryptionType.Byte).SessionNr);
        }

        [Fact]
        public void UnreadableOptionsGiveDefaultsAndThePlayerStillLoads()
        {
            WriteProfile(new ProfilePlayer { Version = 11, SessionNr = 4, OwnedStars = 7 });
            File.WriteAllText(Folder + "options.pref", "garbage");
            Start();
            // A version 11 profile with 4 sessions loads as session 5 with its stars kept, while
            // unreadable options fall back to defaults.
            Assert.Equal(5, Managers.Profiles.Player.SessionNr);
            Assert.Equal(7, Managers.Profiles.Player.OwnedStars);
            Assert.False(Managers.Profiles.Options.Sound.MuteMusic);
        }

        [Fact]
        public void OldProfileIsUpgradedStepByStep()
        {
            var player = OldProfile(5);
            player.UnlockedCars.Add(new ProfilePlayerCar((byte)AppRunner.CarType.Martini) { MaxFuel = 5, MaxDamage = 5, CurrentDamage = 4, UpgradeFuel = 2, UpgradeDamage = 1 });
            player.UnlockedCars.Add(new ProfilePlayerCar((byte)AppRunner.CarType.RotaDuga) { MaxFuel = 10, MaxDamage = 10, CurrentFuel = 2 });
            WriteProfile(player);
            Start();

            var p = Managers.Profiles.Player;
            Assert.Equal(Managers.Runner.GameVersion, p.Version);
            Assert.True(p.TutorialCarDone);
            var martini = p.UnlockedCars[0];
            // The upgrade fills each car's fuel to its new maximum and clears Martini's damage.
            Assert.Equal(new[] { 15, 15, 13, 0 }, new[] { martini.MaxFuel, martini.CurrentFuel, martini.MaxDamage, martini.CurrentDamage });
            var rota = p.UnlockedCars[1];
            Assert.Equal(new[] { 13, 13, 13 }, new[] { rota.MaxFuel, rota.CurrentFuel, rota.MaxDamage });
            Assert.True(p.GooglePlusAutoSignIn);
            Assert.Contains(p.Achievements, a => a.Id == (int)AppRunner.AchievementsTypes.TaStarsNewbiesArea);
            // (1 - 30 / (Martini's third time 40.5 + 60)) * 1000
            Assert.Equal(701, p.Levels[0].LeaderboardsScore);
        }

        [Fact]
        public void UpgradeRunsOnlyTheStepsAboveTheSavedVersion()
        {
            var player = OldProfile(7);
            // At version 7 the car values and TutorialCarDone stay as they were, while the auto
            // sign-in and score steps still run, so those come from steps above 7.
            player.UnlockedCars.Add(new ProfilePlayerCar((byte)AppRunner.CarType.Martini) { MaxFuel = 5, CurrentFuel = 1 });
            WriteProfile(player);
            Start();

            var p = Managers.Profiles.Player;
            Assert.Equal(new[] { 5, 1 }, new[] { p.UnlockedCars[0].MaxFuel, p.UnlockedCars[0].CurrentFuel });
            Assert.False(p.TutorialCarDone);
            Assert.True(p.GooglePlusAutoSignIn);
            Assert.Equal(701, p.Levels[0].LeaderboardsScore);
        }

        [Fact]
        public void ProfileWithoutSessionsIsNotUpgraded()
        {
            var player = OldProfile(9);
            // With no sessions the upgrade is skipped: the version stays 9 and the score stays 0.
            player.SessionNr = 0;
            WriteProfile(player);
            Start();
            Assert.Equal(9, Managers.Profiles.Player.Version);
            Assert.Equal(0, Managers.Profiles.Player.Levels[0].LeaderboardsScore);
        }

        [Fact]
        public void FailedUpgradeStepKeepsTheOldVersion()
        {
            var player = OldProfile(9);
            // Level number 99 makes an upgrade step fail. The version stays 9, but the profile
            // still loads and the session count goes from 3 to 4.
            player.Levels[0].LevelNumber = 99;
            WriteProfile(player);
            Start();
            Assert.Equal(9, Managers.Profiles.Player.Version);
            Assert.Equal(4, Managers.Profiles.Player.SessionNr);
        }

        [Fact]
        public void EarningSpendingAndGamesChangeTheProfile()
        {
            Start();
            var profiles = Managers.Profiles;
            var p = profiles.Player;
            p.UnlockedCars.Add(new ProfilePlayerCar(1));
            var changes = 0;
            // Counts the OwnedItemsChanges events raised by the calls below; three are expected.
            profiles.OwnedItemsChanges += () => changes++;
            int coins = p.OwnedCoins, totalCoins = p.TotalCoins, level = p.LastGame.Level;

            profiles.ActionEarn(5, 40, 0);
            Assert.Contains("[*] +5", Do("wait 0.1"));
            profiles.ActionSpend(2, 10, 0);
            profiles.ActionPark(1, 2, 0, 30f, AppRunner.GameModeType.FreeRide, 1);
            profiles.ActionParkFail(20f, AppRunner.GameModeType.FreeRide, 1, true);
            profiles.ActionParkFail(5f, AppRunner.GameModeType.FreeRide, 9, false);
            profiles.UpdateDistance(true, 10f, AppRunner.GameModeType.TimeAttack, 1);
            profiles.UpdateLastGame(1, AppRunner.GameModeType.LostInAction, AppRunner.StageType.HotSectors, 4);

            Assert.Equal(3, changes);
            // Stars: 5 − 2 + 1 = 4. Coins: +40 − 10 + 2 = +32. Total coins: 40 + 2 = 42, since
            // spending does not reduce them.
            Assert.Equal(new[] { 4, coins + 32, totalCoins + 42 }, new[] { p.OwnedStars, p.OwnedCoins, p.TotalCoins });
            // StarsWon is 5 + 1 = 6, from the earn and the park.
            Assert.Equal(new[] { 2, 10, 6 }, new[] { p.Statistics.Items.StarsSpend, p.Statistics.Items.CoinsSpend, p.Statistics.Items.StarsWon });
            var fr = p.Statistics.Totals.GamesFreeRide;
            Assert.Equal(new[] { 1, 1, 1 }, new[] { fr.Won, fr.TooSlow, fr.Crashed });
            // Free-ride distance is 30 + 20 + 5 = 55. The car's total of 60 adds the 10 driven in
            // Time Attack.
            Assert.Equal(55f, fr.DistanceDriven);
            Assert.Equal(1, p.Statistics.Totals.GamesTimeAttack.Won);
            Assert.Equal(60f, p.UnlockedCars[0].DistanceDriven);
            Assert.Equal(1, p.UnlockedCars[0].StarsWon);

            var saved = Serializer.Load<ProfilePlayer>(Folder + "player.pref", Serializer.EncryptionType.Byte);
            // The file already holds the stars and the crash, but its LastGame.Level is still the
            // old one, while memory has 4.
            Assert.Equal(new[] { 4, 1, level }, new[] { saved.OwnedStars, saved.Statistics.Totals.GamesFreeRide.Crashed, saved.LastGame.Level });
            Assert.Equal(4, p.LastGame.Level);
        }

        [Fact]
        public void LevelCostGrowsWithTheLevelAlreadyReached()
        {
            Start();
            var profiles = Managers.Profiles;
            profiles.Player.PlayerLevel = 3;
            profiles.Player.Experience = 300;
            // From level 3 at 300 experience, adding 299 stays at level 3 with progress 299/300.
            profiles.ActionEarn(0, 0, 299);
            Assert.Equal(3, profiles.Player.PlayerLevel);
            Assert.Equal(299f / 300f, profiles.Player.GetPlayerLevelProgress(), 4);
            // The negative spend and the negative earn cancel out, leaving 599.
            profiles.ActionSpend(0, 0, -50);
            profiles.ActionEarn(0, 0, -50);
            Assert.Equal(599, profiles.Player.Experience);
            profiles.ActionExperience(1);
            // One more point reaches 600 and level 4.
            Assert.Equal(4, profiles.Player.PlayerLevel);
        }

        [Fact]
        public void UnknownGameModeThrowsBeforeAnyChange()
        {
            Start();
            var profiles = Managers.Profiles;
            // 9 is not a game mode, so each call throws and the coins stay as they were.
            var mode = (AppRunner.GameModeType)9;
            var coins = profiles.Player.OwnedCoins;
            Assert.Throws<ArgumentOutOfRangeException>(() => profiles.ActionPark(1, 1, 1, 1f, mode, 0));
            Assert.Throws<ArgumentOutOfRangeException>(() => profiles.ActionParkFail(1f, mode, 0, true));
            Assert.Throws<ArgumentOutOfRangeException>(() => profiles.UpdateDistance(true, 1f, mode, 0));
            Assert.Equal(coins, profiles.Player.OwnedCoins);
        }

        /// <summary>
        /// Builds a profile at the given version with 3 sessions and auto sign-in off. It has a
        /// Beginning level with best time 30 and a NewbiesArea level with 5 progress points.
        /// </summary>
        private static ProfilePlayer OldProfile(int version)
        {
            var player = new ProfilePlayer { Version = version, SessionNr = 3, GooglePlusAutoSignIn = false };
            player.Levels.Add(new ProfilePlayerLevel { Stage = (byte)AppRunner.StageType.Beginning, Car = 1, LevelNumber = 1, BestTime = 30, ProgressPoints = 3 });
            player.Levels.Add(new ProfilePlayerLevel { Stage = (byte)AppRunner.StageType.NewbiesArea, Car = 1, LevelNumber = 1, ProgressPoints = 5 });
            return player;
        }

        private void WriteProfile(ProfilePlayer player)
        {
            // The folder is created first, because Start has not run yet. The profile is written
            // with Byte encryption, the same as the game uses when it loads.
            Directory.CreateDirectory(Folder);
            Serializer.Save(player, Folder + "player.pref", Serializer.EncryptionType.Byte);
        }
    }
}
