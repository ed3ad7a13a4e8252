using System;
using System.Linq;
using Management;
using Profiles;
using UnityEngine;
using UserInterface;
using Xunit;
using Mode = Management.AppRunner.GameModeType;
using Scene = UserInterface.UserInterfaceHelper.SceneType;

namespace Game.Tests
{
    public class GameSceneTests : GameTest
    {
        private static ToolbarHelper Toolbar => Gui.Toolbar;

        /// <summary>One input line, then the window it leads to.</summary>
        internal static void See(string line, Scene scene)
        {
            Do(line);
            // Game scenes have a Gui, and menu scenes fall back to the Menu.
            Assert.Equal(scene, Gui != null ? Gui.ActiveScene : Menu.ActiveScene);
        }

        [Fact]
        public void StartWindowDrivesOffAndBackKeyOrLeavingTheAppPauses()
        {
            EnterGame(Mode.TimeAttack);
            Assert.Equal(Scene.GameWindowStartTimeAttack, Gui.ActiveScene);
            See("tap WindowStartTa BtnStart", Scene.GameControls);
            // Starting a run uses one fuel unit, 10 to 9. With unlimited fuel it stays 10.
            Assert.Equal(9, AppRunner.CarInfo.Owned.CurrentFuel);

            See("back", Scene.GamePause);
            Assert.True(AppAdvertisement.IsBannerVisible());
            var time = Toolbar.TimeAttack.Time.text;
            // While paused, the timer text must not change, and after resuming it must.
            Do("wait 2");
            Assert.Equal(time, Toolbar.TimeAttack.Time.text);

            See("tap Pause BtnResume", Scene.GameControls);
            Assert.NotEqual(time, Toolbar.TimeAttack.Time.text);
            See("pause", Scene.GamePause);
        }

        [Fact]
        public void EachModeAndTheTutorialOpenTheirStartWindow()
        {
            // Seven progress points give star fills of 1, 1, 1/3 and 0.
            EnterGame(Mode.FreeRide, setup: p => (p.PlayerLevel, p.GetLevel((byte)Mode.FreeRide, (byte)AppRunner.StageType.SimpleParking, 0, 1).ProgressPoints) = (3, 7));
            Assert.Equal(Scene.GameWindowStartFreeRide, Gui.ActiveScene);
            Assert.Equal("Simple Parking", Toolbar.Common.StageLevelInfo.text);
            var fr = Toolbar.FreeRide;
            Assert.Equal(new[] { 1f, 1f, 1f / 3f, 0f }, new[] { fr.Star1, fr.Star2, fr.Star3, fr.Star4 }.Select(s => s.fillAmount));

            EnterGame(Mode.LostInAction, AppRunner.StageType.AmazingMaze, setup: p => p.PlayerLevel = 5);
            Assert.Equal(Scene.GameWindowStartLostInAction, Gui.ActiveScene);
            Assert.EndsWith("Level 1/3", Toolbar.Common.StageLevelInfo.text);

            Start();
            See("tap MainMenu BottomButtonClick GameTutorial", Scene.GameTutorial);
            See("tap Tutorial BtnStart", Scene.GameControls);
        }

        [Fact]
        public void RunEndedWhilePausedShowsTheFinishOnResumeAndAFlashbackDrivesOn()
        {
            EnterGame(Mode.TimeAttack, setup: p => p.UnlockedFeatures.FreeFlashbacks = 1);
            Do("tap WindowStartTa BtnStart");
            Do("back");
            // A crash while paused keeps the pause, and the finish window opens on resume.
            See("crash", Scene.GamePause);
            See("tap Pause BtnResume", Scene.GameWindowFinish);

            See("tap WindowFinish BtnFlashback Btn", Scene.GameControls);
            var time = Toolbar.TimeAttack.Time.text;
            Do("wait 1");
            // After the flashback, the timer runs again and the time-attack toolbar is visible.
            Assert.NotEqual(time, Toolbar.TimeAttack.Time.text);
            Assert.True(Toolbar.TimeAttack.Holder.activeInHierarchy);
        }

        [Fact]
        public void WindowsOpenedFromThePauseReturnWhereTheCodeSays()
        {
            EnterGame(Mode.TimeAttack);
            Do("tap WindowStartTa BtnStart");
            Do("back");
            // After parking while paused, windows opened from the pause return to the start
            // window. From a running pause, Settings returns to the pause and Store returns
            // through its own pages.
            Do("park");
            See("tap Pause BtnMechanic", Scene.CarMechanic);
            See("back", Scene.GameWindowStartTimeAttack);
            Assert.True(Toolbar.Common.Holder.activeInHierarchy);
            See("tap WindowStartTa BtnStart", Scene.GameControls);

            Do("back");
            See("tap Pause BtnLevels", Scene.StageLevels);
            See("back", Scene.GameWindowStartTimeAttack);

            Do("tap WindowStartTa BtnStart");
            Do("back");
            See("tap Pause BtnSettings", Scene.Settings);
            See("back", Scene.GamePause);
            Do("tap Pause BtnStore");
            Do("tap Store BtnCoins");
            See("back", Scene.Store);
            See("back", Scene.GamePause);
        }

        [Fact]
        public void AnEmptyTankSendsTheStartToTheMechanic()
        {
            EnterGame(Mode.TimeAttack, setup: p => p.UnlockedCars[0].CurrentFuel = 0);
            // An empty tank shows the mechanic hint, and Start goes to the mechanic instead of
            // driving.
            Assert.True(Gui.GameGui.WindowStartTa.MechanicHint.activeSelf);
            See("tap WindowStartTa BtnStart", Scene.CarMechanic);
        }

        [Fact]
        public void ToolbarShowsCurrencyLevelFuelDamageAndTheirChanges()
        {
            EnterGame(Mode.TimeAttack);
            Assert.Equal("[*] 0  [@] 100", Toolbar.Currency.CurrencyLabel.text);
            Assert.False(Toolbar.Currency.StoreButton.gameObject.activeSelf);
            Managers.Profiles.ActionEarn(0, 0, 50);
            Assert.Equal(100, Toolbar.Level.LevelProgressBar.width);
            Assert.Equal("[xp] +50", Toolbar.Floats.Experience.Value.text);

            Do("tap WindowStartTa BtnStart");
            Do("crash");
            // After one crash, fuel 9/10 and damage both show as 0.9, compared to three decimals.
            Assert.Equal(0.9f, Toolbar.DamageGas.FuelBar.fillAmount, 3);
            Assert.Equal(0.9f, Toolbar.DamageGas.DamageBar.fillAmount, 3);

            Do("tap WindowFinish BtnRetry Btn");
            Do("tap WindowStartTa BtnMechanic");
            Host.Program.Tap("Mechanic", "BtnRepair", null);
            // The repair animation is shown and has ended two seconds later with the bar full.
            Assert.True(Toolbar.DamageGas.DamageAnim.Holder.activeInHierarchy);
            Do("wait 2");
            Assert.False(Toolbar.DamageGas.DamageAnim.Holder.activeInHierarchy);
            Assert.Equal(1f, Toolbar.DamageGas.DamageBar.fillAmount);
        }

        [Fact]
        public void TimeAttackTimerBeepsDropsTheTrophyAndEndsTooSlow()
        {
            EnterGame(Mode.TimeAttack);
            var ta = Toolbar.TimeAttack;
            // The gold goal is 29.50. By 29 s three beeps have played, the trophy is silver and
            // the goal is 37.00. By 44 s the trophy is off and the run has ended too slow.
            Assert.Equal("00:29.50", ta.GoalTime.text);
            Do("tap WindowStartTa BtnStart");
            Do("wait 29");
            Assert.Equal(3, NGUITools.PlayedSounds.Count(s => s == ta.Beep1));
            Assert.Equal("trophy_silver", ta.TrophyIcon.spriteName);
            Assert.Equal("00:37.00", ta.GoalTime.text);
            Do("wait 15");
            Assert.Equal("trophy_off", ta.TrophyIcon.spriteName);
            Assert.Equal(Scene.GameWindowFinish, Gui.ActiveScene);
            Assert.True(Gui.GameManager.TooSlow);
        }

        [Fact]
        public void FlashbackRefreshSetsTheTrophyAndIconFromTheTime()
        {
            EnterGame(Mode.TimeAttack);
            var ta = Toolbar.TimeAttack;
            ta.UnlimitedTimePowerUp = true;
            // RefreshFlashback(10) must restore the gold trophy and the 29.50 goal, and hide the
            // unlimited-time icon even with the power-up set.
            ta.Refresh(30f);
            ta.Refresh(38f);
            Assert.True(ta.UnlimitedTimeIcon.enabled);
            ta.RefreshFlashback(10f);
            Assert.Equal("trophy_gold", ta.TrophyIcon.spriteName);
            Assert.Equal("00:29.50", ta.GoalTime.text);
            Assert.False(ta.UnlimitedTimeIcon.enabled);
        }

        [Fact]
        public void LostInActionShowsWaypointsAndBonusStars()
        {
            EnterGame(Mode.LostInAction, AppRunner.StageType.AmazingMaze, setup: p => p.PlayerLevel = 5);
            var lia = Toolbar.LostInAction;
            // The 8 waypoints give 8 grid children, the second at x 15. RefreshBonus(2) turns the
            // second one white.
            lia.Reset(3, 8, 10);
            Assert.Equal(8, lia.Grid.childCount);
            Assert.Equal(15f, lia.Grid.GetChild(1).localPosition.x);
            lia.RefreshProgress(5);
            Assert.Equal("5/10", lia.Progress.text);
            lia.RefreshBonus(2);
            Assert.Equal(Color.white, lia.Grid.GetChild(1).GetComponent<UISprite>().color);
        }

        [Fact]
        public void WaypointsReachedFillTheMazeProgress()
        {
            EnterGame(Mode.LostInAction, AppRunner.StageType.AmazingMaze, 2, setup: p => p.PlayerLevel = 5);
            var lia = Toolbar.LostInAction;
            // Level 2 starts at 0/4 with 3 grid children.
            Assert.Equal(("0/4", "1 +", 3), (lia.Progress.text, lia.Reward.text, lia.Grid.childCount));
            Do("tap WindowStartLia BtnStart");
            Do("waypoint");
            Do("waypoint");
            Assert.Equal("2/4", lia.Progress.text);
        }

        [Fact]
        public void UnlimitedTimePowerUpDrivesOnPastTheLastGoal()
        {
            EnterGame(Mode.TimeAttack);
            Do("tap WindowStartTa BtnStart");
            Do("powerup");
            // The power-up keeps the run going past the 44 s that end a normal run, with the
            // bronze trophy.
            Do("wait 45");
            Assert.Equal(Scene.GameControls, Gui.ActiveScene);
            Assert.True(Toolbar.TimeAttack.UnlimitedTimeIcon.enabled);
            Assert.Equal("trophy_bronze", Toolbar.TimeAttack.TrophyIcon.spriteName);
        }

        [Fact]
        public void UnlimitedFuelTimerCountsDownOutsideThePause()
        {
            EnterGame(Mode.TimeAttack, setup: p => p.UnlockedFeatures.UnlimitedFuelRepairSeconds = 10);
            var gas = Toolbar.DamageGas;
            Assert.True(gas.UnlimitedHolder.activeSelf);
            Do("tap WindowStartTa BtnStart");
            Assert.Equal(10, AppRunner.CarInfo.Owned.CurrentFuel);
            Do("back");
            // The unlimited seconds hold during the pause and run out after resuming, bringing
            // back the normal fuel display.
            var left = Managers.Profiles.Player.UnlockedFeatures.UnlimitedFuelRepairSeconds;
            Do("wait 3");
            Assert.Equal(left, Managers.Profiles.Player.UnlockedFeatures.UnlimitedFuelRepairSeconds);
            Do("tap Pause BtnResume");
            Do("wait " + left);
            Assert.True(gas.NormalHolder.activeSelf);
            Assert.False(gas.UnlimitedHolder.activeSelf);
        }

        [Fact]
        public void MenuToolbarOpensTheStoreAndPopsUpAchievementsOneAfterAnother()
        {
            Start();
            Do("tap Toolbar BtnStoreClick");
            Assert.Equal(Scene.Store, Menu.ActiveScene);
            Managers.Profiles.ActionEarn(300, 0, 0);
            AppRunner.Achieve(AppRunner.AchievementsTypes.TotalStars);
            var popup = Menu.Toolbar.Achievements;
            Assert.True(popup.Parent.activeSelf);
            Assert.Equal("Star Gazer", popup.Title.text);
            Assert.Equal("achievement_star", popup.Stars[1].spriteName);
            // A popup star turns done after 4.1 s, and the popup closes 4 s later.
            Engine.Wait(4.1f);
            Assert.Equal("achievement_star_done", popup.Stars[1].spriteName);
            Engine.Wait(4);
            Assert.False(popup.Parent.activeSelf);
        }
    }
}
