using Management;
using Profiles;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace Game.Tests
{
    public class GameSceneTests : GameTest
    {
        private readonly ITestOutputHelper _out;

        public GameSceneTests(ITestOutputHelper output)
        {
            _out = output;
        }

        /// <summary>The windows' way into a run: an owned car, the runner's mode, stage and level, the game scene.</summary>
        protected static void EnterGame(AppRunner.GameModeType mode, AppRunner.StageType stage = AppRunner.StageType.SimpleParking)
        {
            Start();
            var runner = Managers.Runner;
            runner.Car = (byte)AppRunner.CarType.Listek;
            Managers.Profiles.Player.UnlockedCars.Add(new ProfilePlayerCar(runner.Car) { CurrentFuel = 10, MaxFuel = 10, MaxDamage = 10 });
            runner.GameMode = mode;
            runner.Stage = stage;
            runner.Level = 1;
            runner.UpdateCarInfo(Managers.Profiles.Player);
            Menu.Toolbar.DisableToolbar();
            Application.LoadLevel(AppRunner.GameSceneName);
            Engine.Wait(2);
        }

        [Fact]
        public void Explore()
        {
            EnterGame(AppRunner.GameModeType.TimeAttack);
            _out.WriteLine(Host.Program.Screen());
            foreach (var line in new[] { "tap WindowStartTa BtnStart", "wait 3", "back", "resume", "tap Pause BtnMechanic", "back", "tap WindowStartTa BtnStart", "pause", "tap Pause BtnResume", "crash", "back" })
            {
                _out.WriteLine("> " + line);
                _out.WriteLine(Do(line));
            }
            foreach (var l in Engine.Log) _out.WriteLine("LOG " + l);
        }
    }
}
