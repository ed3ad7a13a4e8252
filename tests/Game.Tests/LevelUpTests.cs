using Management;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace Game.Tests
{
    public class LevelUpTests : GameTest
    {
        private readonly ITestOutputHelper _out;

        public LevelUpTests(ITestOutputHelper output)
        {
            _out = output;
        }

        [Fact]
        public void Explore()
        {
            Start();
            _out.WriteLine(Do("tap MainMenu BottomButtonClick Garage"));
            Managers.Profiles.ActionEarn(0, 0, 300);
            Engine.Wait(2);
            _out.WriteLine(Host.Program.Screen());
            foreach (var line in new[] { "back", "tap LevelUp BtnGetRewardClick Btn", "tap LevelUp BtnGift1", "wait 1", "tap LevelUp BtnGift2", "wait 2" })
            {
                _out.WriteLine("> " + line);
                _out.WriteLine(Do(line));
            }
            var p = Managers.Profiles.Player;
            _out.WriteLine($"stars {p.OwnedStars} coins {p.OwnedCoins} fb {p.UnlockedFeatures.FreeFlashbacks} level {p.PlayerLevel}");
            foreach (var l in Engine.Log) _out.WriteLine("LOG " + l);
            var seen = new System.Collections.Generic.HashSet<int>(); int sd = 0; int first5=-1, first50=-1;
            for (sd = 0; seen.Count < 100; sd++) { Random.seed = sd; var r = Random.Range(0, 100); seen.Add(r); if (r==5&&first5<0) first5=sd; if (r>=50&&r<60&&first50<0) first50=sd; }
            _out.WriteLine($"all at {sd} r5 at {first5} r50 at {first50}");
            var sw = System.Diagnostics.Stopwatch.StartNew();
            Engine.Wait(600);
            _out.WriteLine("600s took " + sw.ElapsedMilliseconds);
        }
    }
}
