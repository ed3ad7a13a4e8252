using System;
using System.IO;
using Management;
using Profiles;
using UnityEngine;
using UserInterface;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Each test gets its own profile folder and a fresh engine; Start builds the scenes through the
    /// host's own code, as the program starts.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        protected readonly string Folder = Path.Combine(Path.GetTempPath(), "parking-" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;

        protected GameTest()
        {
            Environment.SetEnvironmentVariable("PARKING_PROFILE_FOLDER", Folder);
            Engine.Reset();
        }

        protected static MainMenuManagers Managers => UserInterfaceHelper.Managers;

        protected static AppMenu Menu => Managers.AppMenu;

        protected static AppGameGui Gui => Managers.AppGameGui;

        /// <summary>Starts the program: the menu scene loads and its first window opens.</summary>
        protected static void Start()
        {
            Engine.Reset();
            Host.Scenes.Start();
            Engine.Wait(1);
        }

        /// <summary>
        /// Enters a run as the windows start one: an owned car with fuel, the runner's mode, stage and
        /// level, then the game scene.
        /// </summary>
        protected static void EnterGame(AppRunner.GameModeType mode, AppRunner.StageType stage = AppRunner.StageType.SimpleParking, int level = 1, byte car = 0,
            bool online = true, Action<ProfilePlayer> setup = null)
        {
            Engine.Reset();
            if (!online) Application.internetReachability = NetworkReachability.NotReachable;
            Host.Scenes.Start();
            var player = Managers.Profiles.Player;
            player.TutorialDone = true;
            player.UnlockedCars.Add(new ProfilePlayerCar(car) { CurrentFuel = 10, MaxFuel = 10, MaxDamage = 10 });
            setup?.Invoke(player);
            var runner = Managers.Runner;
            (runner.Car, runner.GameMode, runner.Stage, runner.Level) = (car, mode, stage, level);
            runner.UpdateCarInfo(player);
            Menu.Toolbar.DisableToolbar();
            Application.LoadLevel(AppRunner.GameSceneName);
            Engine.Wait(2);
        }

        /// <summary>One input line as the host takes it; returns what the screen shows.</summary>
        protected static string Do(string line)
        {
            Host.Program.Execute(line);
            return Host.Program.Screen();
        }

        public void Dispose()
        {
            Engine.Reset();
            if (Directory.Exists(Folder))
            {
                Directory.Delete(Folder, true);
            }
        }
    }
}
