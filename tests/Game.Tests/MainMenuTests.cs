/*
 * Covers the main menu. It checks the sign-in offer after a failed Google Play sign-in and the
 * news, rate, ad and new-achievement badges. It checks that Google sign-in pays once and merges
 * achievements and scores, and the plus-one, rate and ad buttons. It covers bottom-button
 * switching with the quit dialog, taps refused on hidden screens, and a full console run through
 * Main. Tests that change the sign-in result or reachability before launch use StartAsIs. The
 * constructor clears the static news before each test, because xUnit creates a new instance for
 * every test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GooglePlayGames;
using Management;
using Plugins.Google.Android;
using Profiles;
using UnityEngine;
using Utils;
using Xunit;
using SceneType = UserInterface.UserInterfaceHelper.SceneType;

namespace Game.Tests
{
    public class MainMenuTests : GameTest
    {
        public MainMenuTests()
        {
            // Static, so without this a news text set by one test would show in the next.
            AppMenu.News = null;
        }

        /// <summary>Starts the program keeping what the test set on the stand-ins before.</summary>
        protected static void StartAsIs()
        {
            // Waits one second afterwards so the menu has opened before the test asserts.
            Host.Scenes.Start();
            Engine.Wait(1);
        }

        [Fact]
        public void MainMenuOpensOnStartWithSignInButtonWhenSignInFails()
        {
            PlayGamesPlatform.SignInSucceeds = false;
            StartAsIs();
            // The screen must end with the sign-in offer and a hh:mm:ss clock.
            Assert.Matches(@"\[Menu\] Quest\n.*\n  MainMenu: 100 \| Sign in\nSign in and get 100 coins \| \d\d:\d\d:\d\d$", Host.Program.Screen());
            Assert.False(Menu.MainMenu.SmasherAdHolder.activeSelf);
            // A failed sign-in while online turns auto sign-in off; offline it stays on, as a
            // later test shows.
            Assert.False(Managers.Profiles.Player.GooglePlusAutoSignIn);
        }

        [Fact]
        public void MainMenuShowsNewsRateAdAndNewAchievementsWhenDue()
        {
            Start();
            // Three rating attempts make the Rate button due.
            Managers.Profiles.Player.RatingAttempts = 3;
            Managers.Profiles.Player.Achievements.Add(new ProfilePlayerAchievement());
            Managers.Runner.Config.Settings.SmasherAd.ShowAd = true;
            AppMenu.News = "Big update";
            // The badges are only refreshed when the menu is shown again, so a round trip through
            // Profile applies the values set directly above.
            Do("tap MainMenu BottomButtonClick Profile");
            var screen = Do("back");
            Assert.Contains("MainMenu: Rate | 100 | Big update | New!", screen);
            Assert.True(Menu.MainMenu.SmasherAdHolder.activeSelf);

            // Offline, the same round trip hides Rate and PlusOne.
            Application.internetReachability = NetworkReachability.NotReachable;
            Do("tap MainMenu BottomButtonClick Profile");
            Do("back");
            Assert.False(Menu.MainMenu.Rate.activeSelf);
            Assert.False(Menu.MainMenu.PlusOne.activeSelf);
        }

        [Fact]
        public void GoogleSignInPaysOnceMergesAchievementsAndPostsTheScore()
        {
            PlayGamesPlatform.SignInSucceeds = false;
            StartAsIs();
            var games = PlayGamesPlatform.Instance;
            var player = Managers.Profiles.Player;
            // Google holds progress on one achievement while the local profile holds another, so
            // the merge can be checked in both directions.
            games.Achievements["ach_carunlocks_1"] = 100;
            player.Achievements.Add(new ProfilePlayerAchievement { Id = 0 });
            player.Levels.Add(new ProfilePlayerLevel { LeaderboardsScore = 1234 });
            // Sign-in succeeds only from here on, so the tap below does the first successful
            // sign-in.
            PlayGamesPlatform.SignInSucceeds = true;
            var coins = player.OwnedCoins;

            Do("tap MainMenu BtnGoogleSignIn");
            Assert.Equal(coins + 100, player.OwnedCoins);
            Assert.False(Menu.MainMenu.GoogleSignIn.activeSelf);
            // The Google achievement arrives locally as Id 2, with no progress and marked to send.
            Assert.Contains(player.Achievements, a => a.Id == 2 && a.Progress == 0 && a.Send2Google);
            Assert.Equal(100, games.Achievements["ach_achievementstagesimpleparking_1"]);
            // The level's LeaderboardsScore is posted to the Time Attack board.
            Assert.Contains(new KeyValuePair<string, long>(AppGooglePlus.LeaderTimeAttack, 1234), games.Scores);
            // Read back from disk: auto sign-in and the send flag are saved during the sign-in
            // itself.
            var saved = Serializer.Load<ProfilePlayer>(Folder + "player.pref", Serializer.EncryptionType.Byte);
            Assert.True(saved.GooglePlusAutoSignIn && saved.Achievements.Single(a => a.Id == 0).Send2Google);

            Do("tap MainMenu BottomButtonClick Settings");
            Do("tap Options BtnGoogleSignOut");
            Assert.False(AppGooglePlus.IsAuthenticated || player.GooglePlusAutoSignIn);
            // Signing in again from Options leaves the coins unchanged, so the 100-coin reward is
            // paid only once.
            Do("tap Options BtnGoogleSignIn");
            Assert.True(AppGooglePlus.IsAuthenticated);
            Assert.Equal(coins + 100, player.OwnedCoins);
            Do("back");
            Do("tap MainMenu BottomButtonClick Profile");
            Do("tap Profile BtnGoogleLeaderboards");
            Assert.Equal(new[] { AppGooglePlus.LeaderTimeAttack }, games.LeaderboardUIShown);
        }

        [Fact]
        public void FailedSignInOfflineKeepsAutoSignIn()
        {
            PlayGamesPlatform.SignInSucceeds = false;
            // Sign-in fails while offline, so auto sign-in stays on and the button stays visible.
            Application.internetReachability = NetworkReachability.NotReachable;
            StartAsIs();
            Do("tap MainMenu BtnGoogleSignIn");
            Assert.True(Managers.Profiles.Player.GooglePlusAutoSignIn);
            Assert.True(Menu.MainMenu.GoogleSignIn.activeSelf);
        }

        [Fact]
        public void PlusOneRateAndSmasherAdButtons()
        {
            Start();
            var player = Managers.Profiles.Player;
            var coins = player.OwnedCoins;
            Do("tap MainMenu BtnPlusOne");
            Assert.False(Menu.MainMenu.PlusOne.activeSelf);
            // The plus-one reward is paid on resume. Two pause/resume cycles still give only 100
            // coins.
            Do("pause");
            Do("resume");
            Do("pause");
            Do("resume");
            Assert.Equal(coins + 100, player.OwnedCoins);
            Assert.True(player.GooglePlusOneDone);

            // After the rate prompts settings.xml allows, the main menu offers Rate; the smasher ad shows where the settings say so.
            player.RatingAttempts = 3;
            Managers.Runner.Config.Settings.SmasherAd.ShowAd = true;
            Do("tap MainMenu BottomButtonClick Profile");
            Do("back");
            // Rating opens the Play Store page and marks rating as completed.
            Assert.Contains("shown: Play-store page", Do("tap MainMenu BtnRate"));
            Assert.Equal(2, GoogleAndroid.RateCount);
            Assert.True(player.RatingCompleted);
            Assert.Contains("shown: page " + Managers.Runner.Config.Settings.SmasherAd.ClickUrl, Do("tap MainMenu BtnSmasherAd"));
        }

        [Fact]
        public void PlusOneCheckSavedBeforeARestartPaysNothing()
        {
            Start();
            Do("tap MainMenu BtnPlusOne");
            // The plus-one check is saved before the restart, so the resume after it pays nothing.
            Start();
            var coins = Managers.Profiles.Player.OwnedCoins;
            Do("pause");
            Do("resume");
            Assert.Equal(coins, Managers.Profiles.Player.OwnedCoins);
        }

        [Fact]
        public void BottomButtonsSwitchAndBackOpensTheQuitDialog()
        {
            Start();
            // Two clicks in a row: after 1.5 s the garage is active, so the second click is
            // dropped while the first switch is still running.
            Menu.MainMenu.SendMessage("BottomButtonClick", SceneType.Garage);
            Menu.MainMenu.SendMessage("BottomButtonClick", SceneType.Settings);
            Engine.Wait(1.5f);
            Assert.Equal(SceneType.Garage, Menu.ActiveScene);
            // Back goes from the garage to the menu. Back again opens the quit dialog, whose
            // screen reads "Quit: 5".
            Do("back");
            Assert.Contains("Quit: 5", Do("back"));
            Do("tap Quit BtnQuitNo");
            // While the tutorial is not done, No lands on Quest; once it is done, No lands on
            // Events.
            Assert.Equal(SceneType.Quest, Menu.ActiveScene);
            Managers.Profiles.Player.TutorialDone = true;
            Do("back");
            Do("tap Quit BtnQuitNo");
            Assert.Equal(SceneType.Events, Menu.ActiveScene);
        }

        [Fact]
        public void TapRefusesWhatDoesNotShowAndChangesNothing()
        {
            Start();
            // Each refused tap throws with a message naming what is missing, and the option it
            // targets stays unchanged.
            Assert.Equal("Options does not show", Assert.Throws<InvalidOperationException>(() => Do("tap Options OptionMuteSound")).Message);
            Assert.False(Managers.Profiles.Options.Sound.MuteSound);
            Assert.Equal("LanguageMenu does not show", Assert.Throws<InvalidOperationException>(() => Do("tap LanguageMenu OnItemClick Japanese")).Message);
            Assert.Equal("MainMenu has no BtnMissing", Assert.Throws<InvalidOperationException>(() => Do("tap MainMenu BtnMissing")).Message);

            Do("tap MainMenu BottomButtonClick GameTutorial");
            // Crashes in the tutorial to reach the finish window.
            FinishTests.Drive("crash", "Tutorial");
            var coins = Managers.Profiles.Player.OwnedCoins;
            Assert.Equal("BtnFlashback does not show", Assert.Throws<InvalidOperationException>(() => Do("tap WindowFinish BtnFlashback b")).Message);
            // The hidden flashback button cannot be tapped; the coins and the scene are left as
            // they were.
            Assert.Equal((coins, SceneType.GameWindowFinish), (Managers.Profiles.Player.OwnedCoins, Gui.ActiveScene));
        }

        [Fact]
        public void QuitDialogYesEndsTheProgramAfterItsScreen()
        {
            var output = new StringWriter();
            var stdout = Console.Out;
            // Three command lines. The screen output ends with the quit screen, so the garage
            // command after quitting has no effect on it.
            Console.SetIn(new StringReader("back\ntap Quit BtnQuitYes\ntap MainMenu BottomButtonClick Garage\n"));
            Console.SetOut(output);
            Assert.Equal(0, Host.Program.Main());
            // Console output is restored before the asserts, so their failures are not written
            // into the captured text.
            Console.SetOut(stdout);
            Assert.True(Engine.HasQuit);
            Assert.EndsWith("[Menu] None\n  Toolbar: [*] 0  [@] 100 | 1\n  shown: quit", output.ToString().TrimEnd());
            // Quitting saves the profile with the time played.
            Assert.True(Serializer.Load<ProfilePlayer>(Folder + "player.pref", Serializer.EncryptionType.Byte).Statistics.Totals.TimeInGame > 0);
        }
    }
}
