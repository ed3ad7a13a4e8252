using System;
using System.IO;
using Management;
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
