using System.Linq;
using Management;
using Profiles;
using UnityEngine;
using UserInterface;
using Xunit;
using Xunit.Abstractions;

namespace Game.Tests
{
    public class FinishTests : GameTest
    {
        private readonly ITestOutputHelper _out;
        public FinishTests(ITestOutputHelper o) { _out = o; }

        /// <summary>Starts the program and enters a run as the windows do, in an owned car with fuel.</summary>
        internal static void EnterGame(AppRunner.GameModeType mode, AppRunner.StageType stage, int level, bool online = true)
        {
            Engine.Reset();
            if (!online) Application.internetReachability = NetworkReachability.NotReachable;
            Host.Scenes.Start();
            var player = Managers.Profiles.Player;
            player.TutorialDone = true;
            player.UnlockedCars.Add(new ProfilePlayerCar(0) { CurrentFuel = 10, MaxFuel = 10, MaxDamage = 10 });
            var runner = Managers.Runner;
            runner.Car = 0;
            runner.GameMode = mode;
            runner.Stage = stage;
            runner.Level = level;
            Application.LoadLevel(AppRunner.GameSceneName);
            Engine.Wait(2);
        }

        private void P(string line) { _out.WriteLine("> " + line); _out.WriteLine(Do(line)); }

        [Fact]
        public void Scratch()
        {
            foreach (var online in new[] { true, false })
            {
            _out.WriteLine("=== online " + online);
            Start(); Managers.Profiles.Save(true, true); Start(); Managers.Profiles.Save(true, true);
            EnterGame(AppRunner.GameModeType.TimeAttack, AppRunner.StageType.SimpleParking, 1, online);
            var p = Managers.Profiles.Player;
            _out.WriteLine("session " + p.SessionNr);
            for (int i = 0; i < 4; i++)
            {
                P("tap WindowStartTa BtnStart");
                P("park");
                P("tap WindowFinish BtnWorldRecordOk");
                P("wait 8");
                P("tap WindowFinish BtnNext b");
            }
            foreach (var x in Engine.Log) _out.WriteLine(x);
            }
        }
    }
}
