/*
 * Checks the level-up window. Earning experience opens it with the new level, a coin reward and
 * the unlocked features, and taking the reward pays coins and starts a gift countdown. After the
 * last gift it returns to the garage, or during a run to that mode's start window. The last test
 * earns enough experience for many gifts. It re-seeds Unity's random generator from the current
 * whole second to step through every gift roll from 0 to 99, and checks that each roll raises
 * exactly one of six profile counters.
 */
using System.Collections.Generic;
using System.Linq;
using Management;
using UnityEngine;
using Xunit;
using Scene = UserInterface.UserInterfaceHelper.SceneType;

namespace Game.Tests
{
    public class LevelUpTests : GameTest
    {
        [Fact]
        public void LevelUpShowsUnlocksPaysTheRewardAndGiftsThenReturns()
        {
            Start();
            Do("tap MainMenu BottomButtonClick Garage");
            // The third argument adds 300 experience, which takes the new profile to level 3.
            Managers.Profiles.ActionEarn(0, 0, 300);
            Engine.Wait(1);
            var levelUp = Menu.LevelUp;
            Assert.Equal(Scene.LevelUp, Menu.ActiveScene);
            Assert.Equal("Level 3!", levelUp.Title.text);
            Assert.Equal("Your reward: 5 coins", levelUp.Message.text);
            Assert.Contains("Game mode: Free Ride", levelUp.Features.text);
            Assert.Contains("4 new upgrades", levelUp.Features.text);

            Do("tap LevelUp BtnGetRewardClick Button");
            // 105 is the starting 100 coins plus the 5-coin reward shown in the message.
            Assert.Equal(105, Managers.Profiles.Player.OwnedCoins);
            Assert.Equal("Gifts left: 2", levelUp.GiftsRemained.text);
            // Two gifts are left, so opening two of them, one second apart, ends the gift step.
            Do("tap LevelUp BtnGift1");
            Do("wait 1");
            Do("tap LevelUp BtnGift3");
            // The last gift leads back to the garage, with the rating prompt showing on top.
            GameSceneTests.See("wait 1", Scene.Garage);
            Assert.True(Menu.Rating.IsVisible);
        }

        [Fact]
        public void LevelUpDuringTheGameReturnsToTheStartWindow()
        {
            EnterGame(AppRunner.GameModeType.TimeAttack);
            // 100 experience during a Time Attack run is enough for one level-up.
            Managers.Profiles.ActionEarn(0, 0, 100);
            GameSceneTests.See("wait 1", Scene.LevelUp);
            Do("tap LevelUp BtnGetRewardClick Button");
            Do("tap LevelUp BtnGift2");
            // After the gift the player goes back to the Time Attack start window, not to the
            // menu.
            GameSceneTests.See("wait 1", Scene.GameWindowStartTimeAttack);
        }

        [Fact]
        public void EveryGiftRollGrantsSomething()
        {
            Start();
            // 50 × 150 × 151 = 1,132,500 experience, which the assertion below takes as level 151
            // with 150 gifts.
            Managers.Profiles.ActionEarn(0, 0, 50 * 150 * 151);
            Engine.Wait(1);
            Do("tap LevelUp BtnGetRewardClick Button");
            var player = Managers.Profiles.Player;
            var features = player.UnlockedFeatures;
            // Holds the distinct rolls seen; the loop runs until all 100 values 0–99 have been
            // drawn.
            var rolls = new HashSet<int>();
            while (rolls.Count < 100)
            {
                // The roll the gift draws in this second.
                Random.seed = (int)Time.time;
                // The integer overload excludes the upper bound, so rolls fall in 0–99.
                var roll = Random.Range(0, 100);
                // A roll already covered means the seed second has not moved on; waiting one
                // second gives a new seed.
                if (!rolls.Add(roll))
                {
                    Engine.Wait(1);
                    continue;
                }

                // Snapshot of six counters in a fixed order; index 0 is stars, which the roll-5
                // check uses.
                var before = new[] { player.OwnedStars, player.OwnedCoins, features.FreeFlashbacks, features.FreeRefuels, features.FreeRepairs, features.FreeSkipLevel };
                // Tapped directly, without Do, so no screen text is produced.
                Host.Program.Tap("LevelUp", "BtnGift1", null);
                var after = new[] { player.OwnedStars, player.OwnedCoins, features.FreeFlashbacks, features.FreeRefuels, features.FreeRepairs, features.FreeSkipLevel };
                // Exactly one counter must rise; the message names the roll on failure.
                Assert.True(after.Zip(before, (a, b) => a - b).Count(d => d > 0) == 1, "roll " + roll);
                if (roll == 5)
                {
                    // 150 gifts at level 151: the k-th gift is scaled by k.
                    Assert.Equal(7 * rolls.Count, after[0] - before[0]);
                }

                // More than two seconds, so the next seed differs from this one.
                Engine.Wait(2.1f);
            }
        }
    }
}
