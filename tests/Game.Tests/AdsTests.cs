/*
 * Tests of the game's advertising, run on the stub engine. Each test sets up a session through the
 * shared helpers (Start, EnterGame, StartWith, or Drive and Player imported from FinishTests). It
 * then acts through Do commands or direct calls on AppAdvertisement's static members. The
 * assertions check wrapper state, banner visibility, the active scene, the player profile and
 * Engine.Log, where the stubs record Java calls and pass interstitial names to Engine.Show. Do
 * returns the screen text, so a test can look for a "shown:" line in it.
 */
using System.IO;
using System.Linq;
using Management;
using Management.Advertisement;
using UnityEngine;
using Xunit;
using static Game.Tests.FinishTests;
using static Management.AppAdvertisement;
using static Management.AppAdvertisement.AdNetworkType;
using static Management.AppRunner;
using SceneType = UserInterface.UserInterfaceHelper.SceneType;

namespace Game.Tests
{
    public class AdsTests : GameTest
    {
        /// <summary>
        /// Single throws unless exactly one wrapper has this network, so every lookup also checks
        /// that the manager holds one wrapper per network.
        /// </summary>
        private static AdvertisementWrapper Wrapper(AdNetworkType network) => GetInstance().Wrappers.Single(w => w.AdNetwork == network);

        private static bool Banner => IsBannerVisible();

        /// <summary>
        /// Counts Engine.Log entries equal to the network name plus " interstitial". That is the
        /// text the stubs hand to Engine.Show; AndroidJavaObject, for example, passes "Tappx
        /// interstitial" on showInterstitial.
        /// </summary>
        private static int Shown(string ad) => Engine.Log.Count(l => l == ad + " interstitial");

        /// <summary>Starts offline, then initializes the ads online with these networks' banner and fullscreen priorities.</summary>
        private static void StartWith(params (AdNetworkType Network, byte Banner, byte Fullscreen)[] networks)
        {
            Engine.Reset();
            Application.internetReachability = NetworkReachability.NotReachable;
            Host.Scenes.Start();
            // Reachability is switched back on after the scenes have started, so that Initialize
            // below runs online.
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            var config = new SettingsAdvertising();
            // The settings hold only the listed networks; each tuple's two bytes become that
            // network's banner and fullscreen priority.
            config.AdNetworks.AddRange(networks.Select(n => new SettingsAdNetwork { AdNetwork = n.Network, Banner = n.Banner, Fullscreen = n.Fullscreen }));
            GetInstance().Initialize(config, 1);
        }

        /// <summary>
        /// Starts and saves the profile twice, so the next Start is the third session; after only
        /// two sessions no fullscreen ad is available.
        /// </summary>
        private static void TwoSessions()
        {
            for (var i = 0; i < 2; i++)
            {
                Start();
                Managers.Profiles.Save(true, false);
            }
        }

        [Fact]
        public void InitializeRanksPrioritiesStartsNetworksOnceAndTheWindowOpensWithoutAnAd()
        {
            // Tappx ranks 1 and AdMob 2 for banners, while Vungle has 0 for both and HeyZap is not
            // listed at all.
            StartWith((Tappx, 1, 0), (AdMob, 2, 1), (AdNetworkType.Vungle, 0, 0));
            // Neither the network with zero priorities nor the unlisted one may have its wrapper
            // object active.
            Assert.False(Wrapper(AdNetworkType.Vungle).gameObject.activeSelf || Wrapper(HeyZap).gameObject.activeSelf);
            Assert.True(Wrapper(Tappx).IsInitialized && Wrapper(AdMob).IsInitialized);
            ShowAd(AdType.Banner);
            // With banner priorities 1 and 2, the banner goes to Tappx, the network ranked 1, and
            // AdMob stays hidden.
            Assert.True(Wrapper(Tappx).IsVisible && !Wrapper(AdMob).IsVisible);

            // A second Initialize, with the runner's configured settings, must still leave
            // Vungle's object inactive.
            GetInstance().Initialize(Managers.Runner.Config.Settings.Advertising, 1);
            Assert.False(Wrapper(AdNetworkType.Vungle).gameObject.activeSelf);

            ShowAd(AdType.Fullscreen);
            ShowFullscreenAd(SceneType.Settings);
            // After the one-second wait, the menu must be on the Settings window that the
            // fullscreen call was given.
            Engine.Wait(1);
            Assert.Equal(SceneType.Settings, Menu.ActiveScene);
        }

        [Fact]
        public void BannerShowsOverPauseStartWindowsAndQuitForNonPremiumPlayers()
        {
            Start();
            // Back from the main menu opens the quit window, which shows the banner; answering No
            // hides it again.
            Do("back");
            Assert.True(Banner);
            Do("tap Quit BtnQuitNo");
            Assert.False(Banner);

            EnterGame(GameModeType.TimeAttack, StageType.SimpleParking);
            Assert.True(Banner);
            Do("tap WindowStartTa BtnStart");
            Assert.False(Banner);
            Do("pause");
            Assert.True(Banner);
            Do("tap Pause BtnResume");
            Assert.False(Banner);

            // A nonzero CoinsBought marks a buying player, and for that player the pause window
            // must show no banner.
            Player.Statistics.Items.CoinsBought = 1;
            Do("pause");
            Do("tap Pause BtnRestart");
            Assert.False(Banner);
        }

        [Fact]
        public void FullscreenEveryThirdStartWindowAfterAParkUnlessTheCarIsEmpty()
        {
            TwoSessions();
            // Far enough from the next level that no level-up window covers the finish window.
            EnterGame(GameModeType.TimeAttack, StageType.SimpleParking, setup: p => (p.Experience, p.PlayerLevel) = (100, 2));
            // This is the first park. Each loop pass below retries and parks once more, which
            // makes three parks in all.
            Drive("park");
            Do("tap WorldRecordOk OnClick");
            Do("wait 8");
            for (var i = 0; i < 2; i++)
            {
                Do("tap WindowFinish BtnRetry b");
                Drive("park");
            }

            // With an empty tank, this third retry after a park must show no AdMob interstitial.
            Player.UnlockedCars[0].CurrentFuel = 0;
            Do("tap WindowFinish BtnRetry b");
            Assert.Equal(0, Shown("AdMob"));
            Player.UnlockedCars[0].CurrentFuel = 5;
            Drive("park");
            // With fuel back, the next retry after a park shows the AdMob interstitial, and the
            // start window still opens behind it.
            Assert.Contains("shown: AdMob interstitial", Do("tap WindowFinish BtnRetry b"));
            Assert.Equal(SceneType.GameWindowStartTimeAttack, Gui.ActiveScene);
        }

        [Fact]
        public void FullscreenFromTheThirdSessionRotatesInALoopOrScansFromTheTopAndTheWindowFollows()
        {
            TwoSessions();
            // Two sessions are not enough for a fullscreen ad; the Start below makes the third
            // session, in which one is offered.
            Assert.False(IsAvailable(AdType.Fullscreen));
            Start();
            foreach (var scene in new[] { SceneType.Settings, SceneType.Profile, SceneType.Settings, SceneType.Profile })
            {
                Assert.True(IsAvailable(AdType.Fullscreen));
                ShowFullscreenAd(scene);
                // Pausing and resuming around each ad must leave the menu on the window the ad was
                // shown for.
                Do("pause");
                Do("resume");
                Assert.Equal(scene, Menu.ActiveScene);
            }

            // Four shows reach four networks, once each: AdMob, HeyZap and AdBuddiz are counted
            // here, and Tappx through its Java call in the log.
            Assert.Equal((1, 1, 1), (Shown("AdMob"), Shown("HeyZap"), AdBuddizBinding.AdsShown));
            Assert.Contains("Java com.tappx.unity.interstitialTappx.showInterstitial()", Engine.Log);
            Managers.Runner.Config.Settings.Advertising.PlayInALoop = false;
            // As in the loop, availability is queried before the show; its result is not checked
            // here.
            IsAvailable(AdType.Fullscreen);
            ShowFullscreenAd(SceneType.Settings);
            // With looping off, the fifth show goes to AdMob again, raising its count from 1 to 2.
            Assert.Equal(2, Shown("AdMob"));
        }

        [Fact]
        public void RewardedVideosRefuelRepairAndPayStars()
        {
            EnterGame(GameModeType.TimeAttack, StageType.SimpleParking);
            var car = AppRunner.CarInfo.Owned;
            (car.CurrentFuel, car.CurrentDamage) = (0, 4);
            Do("tap WindowStartTa BtnStart");
            Do("tap Mechanic BtnRefuelVideo");
            Do("tap Mechanic BtnRepairVideo");
            Assert.Equal((10, 0), (car.CurrentFuel, car.CurrentDamage));

            Start();
            Do("tap MainMenu BottomButtonClick StoreFreeOffers");
            Do("tap StoreFreeOffers BtnWatchVideo");
            // The player must hold exactly the configured video reward in stars, so the star count
            // was zero before this video.
            Assert.Equal(Managers.Runner.Config.Settings.Advertising.VideoReward, Player.OwnedStars);

            // With the HeyZap stub told to skip the video, showing a repair video must still leave
            // the repair video available.
            HZIncentivizedAd.SkipVideo = true;
            Wrapper(HeyZap).ShowVideo(VideoType.Repair);
            Assert.True(Wrapper(HeyZap).IsVideoAvailable(VideoType.Repair));
        }

        [Fact]
        public void OfferWallPaysItsCoinsAsStarsUntilTheNetworkFails()
        {
            Start();
            Do("tap MainMenu BottomButtonClick StoreFreeOffers");
            Do("tap StoreFreeOffers BtnOfferWall");
            // The offer wall's coins arrive as 10 stars.
            Assert.Equal(10, Player.OwnedStars);
            // Tapping OnExceptionFromSDK with "crash" makes the SDK report an error; the profile
            // is then saved so that the next session sees it.
            Do("tap SponsorPayWrapper OnExceptionFromSDK crash");
            Managers.Profiles.Save(true, false);

            Start();
            Do("tap MainMenu BottomButtonClick StoreFreeOffers");
            // In the next session the offer wall button stays hidden.
            Assert.False(Menu.StoreFreeOffers.OfferWall.activeSelf);
        }

        [Fact]
        public void CheckFileLeftByACrashBlocksThatNetworkAndType()
        {
            Directory.CreateDirectory(Folder);
            // An empty file, left as a crash would leave it, is created before Start.
            File.Create(Folder + "a_8_3").Dispose();
            Start();
            // Start must consume the file and add a disabled AdMob banner entry to the player's
            // ads, so banners fall to Tappx.
            Assert.False(File.Exists(Folder + "a_8_3"));
            Assert.Contains(Player.Ads, a => a.AdNetwork == (byte)AdMob && a.AdType == (byte)AdType.Banner && !a.Enabled);
            ShowAd(AdType.Banner);
            Assert.True(Wrapper(Tappx).IsVisible && !Wrapper(AdMob).IsVisible);
        }
    }
}
