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
        /// Enters a run as a player does, with the car owned (fuel 10 of 10): the garage, Cars, the car, Drive,
        /// the mode, the stage and the level. Setup hand-makes the rest of the profile (e.g. the level a mode needs).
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
            ChooseCar((AppRunner.CarType)car);
            OpenLevels(mode, stage);
            Do("tap LevelPicker TileSelect Level_" + level);
        }

        /// <summary>From the main menu: the garage, its Cars button and the car's tile; returns the garage showing that car.</summary>
        protected static string ChooseCar(AppRunner.CarType car)
        {
            Do("tap MainMenu BottomButtonClick Garage");
            Do("tap Garage BottomButtonClick CarPicker");
            return Do("tap CarPicker TileSelect " + car);
        }

        /// <summary>
        /// From the garage showing an owned car: Drive (past the mechanic's reminder), the mode and the stage;
        /// returns the level picker.
        /// </summary>
        protected static string OpenLevels(AppRunner.GameModeType mode, AppRunner.StageType stage)
        {
            Do("tap Garage BottomButtonClick GameModePicker");
            if (Menu.Garage.GarageMechanicReminder.IsVisible) Do("tap Garage BtnRefuelRepairCancel");
            Do("tap GameModePicker GameMode" + new[] { "Ta", "Fr", "Lia" }[(int)mode] + " x");
            return Do("tap StagePicker TileSelect " + stage);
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
