/*
 * Tests of the finish window that appears after a run ends, run on the stub engine. Each test
 * enters a game with EnterGame and plays it with Do commands, mostly through Drive. It then checks
 * finish-window labels, the player profile (coins, stars, statistics, saved levels) and the active
 * scene. Finish and Player are static shortcuts that AdsTests imports too. The finish buttons can
 * only be tapped after a "wait 8", which Drive always does.
 */
using System.Linq;
using Management;
using Management.Advertisement;
using Profiles;
using UnityEngine;
using UserInterface;
using Utils;
using Xunit;
using static GameLocalization.Game.Tutorial;
using static Management.AppRunner;
using SceneType = UserInterface.UserInterfaceHelper.SceneType;

namespace Game.Tests
{
    public class FinishTests : GameTest
    {
        internal static GameGuiFinishHelper Finish => Gui.GameGui.WindowFinish;

        internal static ProfilePlayer Player => Managers.Profiles.Player;

        /// <summary>
        /// Taps BtnStart on the given start window (WindowStartTa by default, WindowStartFr or
        /// Tutorial elsewhere) and ends the run with a command such as "park" or "crash". It then
        /// waits 8, after which the finish buttons accept taps; right after parking, BtnFinish is
        /// not yet shown.
        /// </summary>
        internal static void Drive(string end, string window = "WindowStartTa")
        {
            Do("tap " + window + " BtnStart");
            Do(end);
            Do("wait 8");
        }

        [Fact]
        public void ParkedRunShowsTheRecordPaysOnceAndGoesNext()
        {
            EnterGame(GameModeType.TimeAttack, StageType.SimpleParking, car: 8);
            // Stars start at 49 so that the 5 stars this run pays raise the total and the
            // TotalStars achievement appears.
            Player.TotalStars = 49;
            var coins = Player.OwnedCoins;
            Do("tap WindowStartTa BtnStart");
            var screen = Do("park");
            // The world record label must already be on screen right after the park, before the
            // record popup is dismissed.
            Assert.Contains("  WorldRecord: " + Finish.WorldRecordLabel.text, screen);
            Do("tap WorldRecordOk OnClick");
            Do("wait 8");
            Assert.Equal(Finish.Times.WorldRecord.text, Finish.WorldRecordLabel.text);
            Assert.Equal("x1.6", Finish.CarBonus.text);
            // The total reward of 5 agrees with the 5 stars owned below; coins rise by exactly 100
            // and experience reaches 90.
            Assert.Equal("5", Finish.SuccessPanels.RewardTotal.Amount.text);
            Assert.All(Finish.LevelProgressTa.Stars, s => Assert.Equal("star_on", s.spriteName));
            Assert.Equal((5, coins + 100, 90), (Player.OwnedStars, Player.OwnedCoins, Player.Experience));
            // The profile is reloaded from player.pref with Byte encryption, to check that one
            // level was saved with 3 progress points, a best time and a leaderboard score.
            var level = Serializer.Load<ProfilePlayer>(Folder + "player.pref", Serializer.EncryptionType.Byte).Levels.Single();
            Assert.True(level.ProgressPoints == 3 && level.BestTime > 0 && level.LeaderboardsScore > 0);
            Assert.Contains(Player.Achievements, a => a.Id == (int)AchievementsTypes.TotalStars);
            Assert.Equal(1, Player.RatingAttempts);

            Do("tap WindowFinish BtnNext b");
            // Next moves on to level 2 and opens its start window.
            Assert.Equal((2, SceneType.GameWindowStartTimeAttack), (Managers.Runner.Level, Gui.ActiveScene));
        }

        [Fact]
        public void FinishButtonsTakeNoTapWhileTheRunIsCountedAndThenLeaveItPaid()
        {
            // Experience 100 at level 2 is the same setup that AdsTests uses to keep a level-up
            // window away.
            EnterGame(GameModeType.TimeAttack, StageType.SimpleParking, setup: p => (p.Experience, p.PlayerLevel) = (100, 2));
            var coins = Player.OwnedCoins;
            Do("tap WindowStartTa BtnStart");
            Do("park");
            Do("tap WorldRecordOk OnClick");
            // Before the wait, tapping BtnFinish throws with the message "BtnFinish does not
            // show", and the finish window stays active.
            Assert.Equal("BtnFinish does not show", Assert.Throws<System.InvalidOperationException>(() => Do("tap WindowFinish BtnFinish b")).Message);
            Assert.Equal(SceneType.GameWindowFinish, Gui.ActiveScene);
            Do("wait 8");
            Do("tap WindowFinish BtnFinish b");
            // Coins rise by 100 only once, and a single level record exists, even though the
            // finish was reached through a refused tap.
            Assert.Equal((SceneType.Garage, coins + 100), (Menu.ActiveScene, Player.OwnedCoins));
            Assert.Single(Player.Levels);
        }

        [Fact]
        public void BonusStarTakenIsPaidWithTheExtraStars()
        {
            EnterGame(GameModeType.LostInAction, StageType.AmazingMaze, setup: p => p.PlayerLevel = 5);
            Do("tap WindowStartLia BtnStart");
            Do("bonus");
            Do("park");
            Do("wait 8");
            // The bonus star pays 1 extra, which is included in the total of 2; the player ends
            // with 2 stars.
            Assert.Equal(("1", "2"), (Finish.SuccessPanels.RewardExtras.Amount.text, Finish.SuccessPanels.RewardTotal.Amount.text));
            Assert.Equal(2, Player.OwnedStars);
        }

        [Fact]
        public void TimePenaltyShowsItsFloatAndLengthensTheTime()
        {
            EnterGame(GameModeType.TimeAttack, StageType.SimpleParking);
            Do("tap WindowStartTa BtnStart");
            // Reads the toolbar clock as mm:ss.ff at the start, before any penalty.
            var time = (float)System.TimeSpan.ParseExact(Gui.Toolbar.TimeAttack.Time.text, @"mm\:ss\.ff", null).TotalSeconds;
            Do("penalty 5");
            Assert.Equal("[time] +00:05.00", Gui.Toolbar.Floats.TimePenalty.Value.text);
            Do("park");
            // The expected record is the start reading plus 1.5 plus the 5 second penalty. For
            // example, a reading of 00:10.00 gives 16.5 seconds, formatted with FormatTime.
            Assert.Equal(Base.BaseBehaviour.FormatTime(time + 1.5f + 5), Finish.WorldRecordLabel.text);
        }

        [Fact]
        public void DistanceDrivenReachesTheGarageAndProfileOnceOverAFlashback()
        {
            EnterGame(GameModeType.TimeAttack, StageType.SimpleParking);
            Do("tap WindowStartTa BtnStart");
            Do("drive 100");
            Do("crash");
            Do("wait 8");
            Do("tap WindowFinish BtnFlashback b");
            Do("drive 20");
            Do("wait 20");
            Do("park");
            Do("wait 8");
            Do("tap WindowFinish BtnFinish b");
            // 100 driven before the crash plus 20 after the flashback gives 0.12 KM, which reads
            // the units as metres.
            Assert.Equal("0.12 KM", Menu.Garage.Statistics.Distance.text);
            Do("back");
            Do("tap MainMenu BottomButtonClick Profile");
            // 0.12 km is about 0.075 miles, shown as 0.07 MI above the kilometre line.
            Assert.Equal("0.07 MI\n0.12 KM", Menu.Profile.DistanceDriven.text);
        }

        [Fact]
        public void FailedRunOffersFlashbackAndSkipForCoins()
        {
            EnterGame(GameModeType.TimeAttack, StageType.SimpleParking, online: false);
            // Offline, so no video is offered; the 100 earned here pays for the flashback.
            Managers.Profiles.ActionEarn(0, 100, 0);
            var totals = Player.Statistics.Totals;
            Drive("crash");
            Assert.Equal("[@] 25", Finish.FailureFlashback.Price.text);
            Do("tap WindowFinish BtnFlashback b");
            Assert.Equal(SceneType.GameControls, Gui.ActiveScene);
            // 100 less the 25 flashback price leaves 75. One flashback is counted, and the crash
            // is not counted.
            Assert.Equal((75, 1, 0), (Player.OwnedCoins, totals.Flashbacks, totals.GamesTimeAttack.Crashed));

            Do("slow");
            Assert.Equal(1, totals.GamesTimeAttack.TooSlow);
            // After a second failure, this time by being too slow, the flashback button is
            // disabled.
            Assert.False(Finish.FailureFlashback.Button.isEnabled);
            Do("tap WindowFinish BtnSkipLevel b");
            // The skip costs 50, so 75 drops to 25; one skip is counted and the runner moves to
            // level 2.
            Assert.Equal((25, 1, 2), (Player.OwnedCoins, totals.LevelsSkipped, Managers.Runner.Level));
        }

        [Fact]
        public void FlashbackAndSkipAfterAVideoCostNothing()
        {
            EnterGame(GameModeType.TimeAttack, StageType.SimpleParking);
            var coins = Player.OwnedCoins;
            Drive("crash");
            // Run online, unlike the offline tests, the flashback button carries a video icon, and
            // neither the flashback nor the skip changes the coins.
            Assert.True(Finish.FailureFlashback.VideoIcon.activeSelf);
            Do("tap WindowFinish BtnFlashback b");
            Assert.Equal(SceneType.GameControls, Gui.ActiveScene);
            Do("crash");
            Do("tap WindowFinish BtnSkipLevel b");
            Assert.Equal((2, coins), (Managers.Runner.Level, Player.OwnedCoins));
        }

        [Fact]
        public void FreeFlashbackUsesACredit()
        {
            EnterGame(GameModeType.TimeAttack, StageType.SimpleParking, online: false);
            Player.UnlockedFeatures.FreeFlashbacks = 1;
            Drive("crash");
            // One free flashback credit shows as the price "x1"; using it leaves 0 credits and 0
            // coins.
            Assert.Equal("x1", Finish.FailureFlashback.Price.text);
            Do("tap WindowFinish BtnFlashback b");
            Assert.Equal((0, 0, SceneType.GameControls), (Player.UnlockedFeatures.FreeFlashbacks, Player.OwnedCoins, Gui.ActiveScene));
        }

        [Fact]
        public void FailureShowsTheRecordAFlashbackKeepsTheFirstTryAndSkipStaysInTheStage()
        {
            EnterGame(GameModeType.TimeAttack, StageType.Supermarket, 3);
            Drive("crash");
            // After a failure, the finish window shows the same world record as the toolbar.
            Assert.Equal(Gui.Toolbar.TimeAttack.WorldTime.text, Finish.Times.WorldRecord.text);
            Do("tap WindowFinish BtnSkipLevel b");
            // Skipping from level 3 of this stage must leave the runner on level 1 and add no
            // record for level 4.
            Assert.Equal(1, Managers.Runner.Level);
            Assert.DoesNotContain(Player.Levels, l => l.LevelNumber == 4);

            Drive("crash");
            Do("tap WindowFinish BtnFlashback b");
            Do("wait 25");
            Do("park");
            Do("wait 8");
            // A park after a flashback still pays the first-try experience of 10.
            Assert.Equal("10", Finish.SuccessPanels.ExpFirstTry.Amount.text);
        }

        [Fact]
        public void ShortOfCoinsTheStoreOpensAndTheFlashbackTimerRunsOut()
        {
            EnterGame(GameModeType.TimeAttack, StageType.SimpleParking, online: false);
            Drive("crash");
            // Just after the crash, the flashback timer is partly used but not empty.
            Assert.True(Finish.FlashbackTimeLeftSprite.fillAmount is > 0 and < 1);
            Do("tap WindowFinish BtnSkipLevel b");
            // The player is offline and has no coins, so skipping opens the no-money window
            // instead.
            Assert.True(Finish.NoMoneyWindow.IsVisible);
            Do("tap NoMoneyWindow BtnWindowCancel");
            Do("wait 13");
            // After 13 more, the timer is at 0 and the flashback button is disabled, while the
            // finish window stays open.
            Assert.True(Finish.InterfaceObject.activeSelf && Finish.FlashbackTimeLeftSprite.fillAmount == 0);
            Assert.False(Finish.FailureFlashback.Button.isEnabled);
            Do("tap WindowFinish BtnSkipLevel b");
            Do("tap NoMoneyWindow BtnWindowStore");
            Assert.Equal(SceneType.StoreCoins, Gui.ActiveScene);
        }

        [Fact]
        public void RetryStartAgainAndLeavingForTheGarageOrUpgrades()
        {
            EnterGame(GameModeType.TimeAttack, StageType.SimpleParking, 2);
            Drive("crash");
            Do("tap WindowFinish BtnRetry b");
            Drive("crash");
            Do("tap WindowFinish BtnFinish b");
            // Leaving through BtnFinish goes to the garage; the last game is recorded as level 1.
            Assert.Equal((SceneType.Garage, 1), (Menu.ActiveScene, Player.LastGame.Level));

            EnterGame(GameModeType.FreeRide, StageType.SimpleParking, 2, setup: p => p.PlayerLevel = 3);
            Drive("crash", "WindowStartFr");
            Do("tap WindowFinish BtnStartAgain b");
            // In Free Ride, Start Again returns to level 1 and opens the Free Ride start window.
            Assert.Equal((1, SceneType.GameWindowStartFreeRide), (Managers.Runner.Level, Gui.ActiveScene));
            Drive("crash", "WindowStartFr");
            Do("tap WindowFinish BtnCarUpgrade b");
            Assert.Equal(SceneType.CarUpgrades, Menu.ActiveScene);
        }

        [Fact]
        public void TutorialFinishTexts()
        {
            Start();
            Do("tap MainMenu BottomButtonClick GameTutorial");
            Drive("crash", "Tutorial");
            // A crash in the tutorial shows the Fail text; a park shows one of the five success
            // texts.
            Assert.Equal(Fail, Finish.TutorialLabel.text);
            Do("tap WindowFinish BtnRetry b");
            Drive("park", "Tutorial");
            var texts = new[] { Success1, Success2, Success3, Success4, Success5 };
            Assert.Contains(Finish.TutorialLabel.text, texts);

            // Seeding makes the 40 draws below repeatable.
            Random.seed = 1;
            // Each element runs only the first step of a fresh Show coroutine and then reads the
            // label; the lazy query runs when ToHashSet is called.
            var shown = Enumerable.Range(0, 40).Select(_ => Finish.Show(true).MoveNext() ? Finish.TutorialLabel.text : "");
            // The 40 labels must cover all five success texts and nothing else; an empty string
            // from a coroutine with no step would fail this.
            Assert.True(shown.ToHashSet().SetEquals(texts));
            // Runs Show to the end through the engine, so that after the wait the finish window
            // takes the Next tap.
            Finish.StartCoroutine(Finish.Show(true));
            Do("wait 8");
            Do("tap WindowFinish BtnNext b");
            Drive("park", "Tutorial");
            Do("tap WindowFinish BtnNext b");
            Drive("park", "Tutorial");
            // The fully qualified name is needed here, because Finish alone means this class's
            // window property.
            Assert.Equal(GameLocalization.Game.Tutorial.Finish, Finish.TutorialLabel.text);
        }
    }
}
