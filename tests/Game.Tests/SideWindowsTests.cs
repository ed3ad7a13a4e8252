/*
 * Xunit tests drive the game's side windows (profile, Facebook and the valet parking job) through
 * text commands passed to Do, which returns the resulting screen text. Each test first calls
 * Start, then sets profile or configuration state directly through Managers before issuing taps.
 * It then checks the widget state on Menu or the runner fields. The valet tests share OpenValet,
 * which marks the tutorial done and makes the job due before tapping its bottom button.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Management;
using Profiles;
using Xunit;
using SceneType = UserInterface.UserInterfaceHelper.SceneType;

namespace Game.Tests
{
    public class SideWindowsTests : GameTest
    {
        [Fact]
        public void ProfileShowsTheSavedTotalsAndLeaderboardButton()
        {
            Start();
            var player = Managers.Profiles.Player;
            var totals = player.Statistics.Totals;
            player.AccountName = "Tester";
            // The two distances add up to 16090, which the profile shows as 16.09 km and as 10.00
            // miles.
            totals.GamesTimeAttack.DistanceDriven = 10000;
            totals.GamesFreeRide.DistanceDriven = 6090;
            player.UnlockedCars.Add(new ProfilePlayerCar(1));
            player.Achievements.Add(new ProfilePlayerAchievement());
            Do("tap MainMenu BottomButtonClick Profile");
            var profile = Menu.Profile;
            Assert.Equal("Tester", profile.PlayerName.text);
            Assert.Equal("10.00 MI\n16.09 KM", profile.DistanceDriven.text);
            Assert.Equal("1/15", profile.CarsUnlocked.text);
            Assert.Equal("0.35%", profile.GameCompleted.text);
            // The achievement total is the number of progress steps over all configured
            // achievements, not the number of achievements.
            Assert.Equal("1/" + Managers.Runner.Config.Achievements.Sum(a => a.Progress.Length), profile.Achievments.text);
            Assert.True(profile.GoogleLeaderboards.isEnabled);

            // Signing out in the options and reopening the profile must disable the leaderboard
            // button that was enabled above.
            Do("back");
            Do("tap MainMenu BottomButtonClick Settings");
            Do("tap Options BtnGoogleSignOut");
            Do("back");
            Do("tap MainMenu BottomButtonClick Profile");
            Assert.False(profile.GoogleLeaderboards.isEnabled);
        }

        [Fact]
        public void FacebookLoginAndInvitePayCoins()
        {
            Start();
            var player = Managers.Profiles.Player;
            var coins = player.OwnedCoins;
            Assert.Contains("Facebook: Log in and get 200 coins", Do("tap MainMenu BottomButtonClick Facebook"));
            // Before login the invite button is hidden, so tapping it makes Do throw with this
            // message.
            Assert.Equal("BtnFacebookInvite does not show", Assert.Throws<InvalidOperationException>(() => Do("tap Facebook BtnFacebookInvite")).Message);
            Assert.Contains("Facebook: Welcome, Local Player! | Invite friends: 50 coins for each", Do("tap Facebook BtnFacebook"));
            // Login pays the 200 coins that the window offered and then brings up the rating
            // dialog.
            Assert.Equal(coins + 200, player.OwnedCoins);
            Assert.True(Menu.Rating.IsVisible);

            Do("tap Facebook BtnFacebookInvite");
            // The invite adds 150 more, which is three friends at 50 coins each.
            Assert.Equal(coins + 350, player.OwnedCoins);
            Assert.Equal(0, player.OwnedStars);
        }

        [Fact]
        public void SecondFacebookLoginShowsTheNameAndPaysNothingAndEmptyInviteNeither()
        {
            Start();
            // The first login and rating dismissal happen here, and then the account is
            // disconnected in the options so that the second login below is a reconnect.
            Do("tap MainMenu BottomButtonClick Facebook");
            Do("tap Facebook BtnFacebook");
            Do("tap Rating BtnRateLater");
            Do("back");
            Do("tap MainMenu BottomButtonClick Settings");
            Do("tap Options BtnFacebookDisconnect");
            Do("back");
            Do("tap MainMenu BottomButtonClick Facebook");
            // A reconnect no longer offers the login reward.
            Assert.False(Menu.Facebook.LoginReward.gameObject.activeSelf);
            var coins = Managers.Profiles.Player.OwnedCoins;
            Assert.Contains("Facebook: Welcome, Local Player!", Do("tap Facebook BtnFacebook"));
            // With no friends left, the invite below pays nothing, yet its button stays shown.
            FB.Friends.Clear();
            Do("tap Facebook BtnFacebookInvite");
            Assert.Equal(coins, Managers.Profiles.Player.OwnedCoins);
            Assert.True(Menu.Facebook.InviteButton.activeSelf);
        }

        [Fact]
        public void ValetJobUnlocksWhenItsTimeComesAfterTheTutorial()
        {
            Start();
            var valet = Managers.Profiles.Player.ValetParking;
            var settings = Managers.Runner.Config.Settings.ValetParking;
            // The start time was set during Start, slightly before this check, so the lower bound
            // allows a minute of slack below MinInterval.
            Assert.InRange(valet.NextWork.Value, DateTime.Now.AddSeconds(settings.MinInterval - 60), DateTime.Now.AddSeconds(settings.MaxInterval));
            Managers.Profiles.Player.TutorialDone = true;
            // Back on the main menu opens the quit dialog, and answering no returns to the main
            // menu with the job countdown shown as hh:mm:ss.
            Do("back");
            Do("tap Quit BtnQuitNo");
            Assert.Matches(@"MainMenu: .*\d\d:\d\d:\d\d", Host.Program.Screen());
            // While the job is not yet due, its icon leads to the events scene instead.
            Do("tap ValetParkingIcon OnClick");
            Assert.Equal(SceneType.Events, Menu.ActiveScene);

            valet.NextWork = DateTime.Now.AddSeconds(-1);
            // The wait lets the menu notice that the job is now due and hide the timer.
            Do("wait 1");
            Assert.False(Menu.ValetParking.TimerPanel.activeSelf);
            Do("tap ValetParkingIcon OnClick");
            Assert.Equal(SceneType.ValetParking, Menu.ActiveScene);
        }

        [Fact]
        public void ValetJobDueBeforeTheTutorialStaysLocked()
        {
            Start();
            // The job is due, but the tutorial is not done.
            Managers.Profiles.Player.ValetParking.NextWork = DateTime.Now.AddSeconds(-1);
            Do("tap MainMenu BottomButtonClick Profile");
            Do("back");
            Do("tap ValetParkingIcon OnClick");
            // The bottom button for the job does not show here, so Do throws, and the icon leads
            // to the quest scene with the timer still up.
            Assert.Throws<InvalidOperationException>(() => Do("tap MainMenu BottomButtonClick ValetParking"));
            Assert.Equal(SceneType.Quest, Menu.ActiveScene);
            Assert.True(Menu.ValetParking.TimerPanel.activeSelf);
        }

        /// <summary>Past the tutorial, once the job is due its icon takes the tap that opens it.</summary>
        private static string OpenValet()
        {
            Managers.Profiles.Player.TutorialDone = true;
            Managers.Profiles.Player.ValetParking.NextWork = DateTime.Now.AddSeconds(-1);
            // The one-second wait lets the menu register that the job is due so that its button
            // shows.
            Do("wait 1");
            return Do("tap MainMenu BottomButtonClick ValetParking");
        }

        [Fact]
        public void ValetJobStartsTheGameWithTheOfferedCarAndGrowsTheStreak()
        {
            Start();
            var runner = Managers.Runner;
            var valet = Managers.Profiles.Player.ValetParking;
            // The last job was yesterday with a streak of 2, so the window reports 1 day ago and 2
            // days in a row, and starting the job raises the streak to 3.
            valet.LastWork = DateTime.Now.AddDays(-1);
            valet.CurrentStreak = 2;
            // The mode, car, stage and level in effect before the job must reappear in the Prev
            // fields once it starts.
            var previous = (runner.GameMode, runner.Car, runner.Stage, runner.Level);
            Assert.Contains("ValetParking: 1 day ago | 2 days in a row | 150 | 100 / 500", OpenValet());
            var sprite = Menu.ValetParking.CarImage.spriteName;

            Do("tap ValetParking BtnStartMission");
            Assert.Equal(SceneType.GameWindowStartValetParking, Gui.ActiveScene);
            Assert.Equal(AppRunner.GameModeType.ValetParking, runner.GameMode);
            Assert.Equal(previous, (runner.PrevGameMode, runner.PrevCar, runner.PrevStage, runner.PrevLevel));
            // The car that starts is the one whose atlas the window pictured.
            Assert.Equal(sprite, runner.Config.Cars.First(c => c.Type == runner.Car).AtlasName);
            Assert.Contains(runner.Stage, runner.Config.Settings.ValetParking.Stages);
            Assert.Equal(3, valet.CurrentStreak);
        }

        [Fact]
        public void ValetStreakResetsAfterABreak()
        {
            Start();
            var valet = Managers.Profiles.Player.ValetParking;
            // A three-day gap shows a streak of 0, and starting the job begins a new streak at 1.
            valet.LastWork = DateTime.Now.AddDays(-3);
            valet.CurrentStreak = 4;
            Assert.Contains("3 days ago | 0 days in a row", OpenValet());
            Do("tap ValetParking BtnStartMission");
            Assert.Equal(1, valet.CurrentStreak);
        }

        [Fact]
        public void ValetJobPicksAnyLevelOfTheStageTheLastIncluded()
        {
            var levels = new HashSet<int>();
            // Each of the eight runs waits a different number of seconds before opening the job,
            // and the level that starts is collected.
            for (var i = 0; i < 8; i++)
            {
                Start();
                Do("wait " + i);
                OpenValet();
                Do("tap ValetParking BtnStartMission");
                levels.Add(Managers.Runner.Level);
            }

            // Together the runs must have picked exactly levels 1, 2 and 3, each at least once,
            // and nothing else.
            Assert.Equal(new[] { 1, 2, 3 }, levels.OrderBy(l => l));
        }
    }
}
