namespace Management
{
    using System;
    using System.Collections;
    using UnityEngine;
    using SceneType = UserInterface.UserInterfaceHelper.SceneType;

    /// <summary>
    /// The main menu scene's controller, the menu counterpart of AppGameGui: one window per scene,
    /// transitions between them, the back button and quitting.
    /// </summary>
    public class AppMenu : AppBaseMenu
    {
        /// <summary>
        /// The news block's text; empty hides the block. Nothing in this part of the program sets
        /// it: the download that would is not here.
        /// </summary>
        public static string News;

        public static Texture SmasherAdTexture;

        public static bool NewVersionIsAvailable;

        /// <summary>
        /// True while the automatic Google sign-in started with the menu runs.
        /// </summary>
        public static bool GooglePlusAutoLogging;

        public WindowLoading LoadingWindow;
        public UserInterface.ToolbarHelper Toolbar;
        public UserInterface.MainMenuHelper MainMenu;
        public UserInterface.GarageHelper Garage;
        public UserInterface.CarPickerHelper CarPicker;
        public UserInterface.GameModeHelper GameModePicker;
        public UserInterface.StagePickerHelper StagePicker;
        public UserInterface.LevelPickerHelper LevelPicker;
        public UserInterface.MechanicHelper Mechanic;
        public UserInterface.OptionsHelper Options;
        public UserInterface.ProfileHelper Profile;
        public UserInterface.FacebookHelper Facebook;
        public UserInterface.InformationHelper Information;
        public UserInterface.ValetParkingHelper ValetParking;
        public UserInterface.LevelUpHelper LevelUp;
        public UserInterface.QuitHelper Quit;
        public UserInterface.RateHelper Rating;
        public UserInterface.StoreHelper Store;
        public UserInterface.StorePageHelper StoreStars;
        public UserInterface.StorePageHelper StoreCoins;
        public UserInterface.StoreFreeOffersHelper StoreFreeOffers;

        public AudioSource MenuMusic;

        private bool _quitting;

        /// <summary>
        /// An interstitial has been shown, so quitting shows none.
        /// </summary>
        public bool QuitFullscreenAdAlreadyShown { get; set; }

        public SceneType BackToScene { get; private set; }

        public SceneType ActiveScene { get; private set; }

        /// <summary>
        /// The main menu: Events once the tutorial is done, Quest before.
        /// </summary>
        private SceneType MainScene
        {
            get { return Managers.Profiles.Player.TutorialDone ? SceneType.Events : SceneType.Quest; }
        }

        public bool IsStoreScene(SceneType scene)
        {
            return scene == SceneType.Store || scene == SceneType.StoreFreeOffers || scene == SceneType.StoreStars || scene == SceneType.StoreCoins;
        }

        /// <summary>
        /// Starts ads, Facebook and the automatic Google sign-in, then opens Runner.InitialScene (the
        /// main menu unless the game asked for another) and InitialScene2 within it.
        /// </summary>
        private IEnumerator Start()
        {
            UserInterface.UserInterfaceHelper.TrophyNames = new[]
            {
                Toolbar.TimeAttack.TrophyOffName,
                Toolbar.TimeAttack.TrophyBronzeName,
                Toolbar.TimeAttack.TrophySilverName,
                Toolbar.TimeAttack.TrophyGoldName,
            };

            // Options.Language is the name the options' language list stored (a language file);
            // the default, "lang_en", was never picked and keeps NGUI's starting language, English.
            if (Managers.Profiles.Options.Language != new Profiles.ProfileOptions().Language)
            {
                Localization.instance.currentLanguage = Managers.Profiles.Options.Language;
            }

            var player = Managers.Profiles.Player;
            AppAdvertisement.GetInstance().Initialize(Managers.Runner.Config.Settings.Advertising, player.SessionNr);

            AppFacebooks.Init();

            // Every window parks itself in its Start before the first one is shown.
            yield return null;

            if (!Managers.Profiles.Options.Sound.MuteMusic)
            {
                StartCoroutine("PlayMenuMusic");
            }

            if (player.GooglePlusAutoSignIn && Application.internetReachability != NetworkReachability.NotReachable)
            {
                GooglePlusAutoLogging = true;
                AppGooglePlus.SignIn(success =>
                {
                    GooglePlusAutoLogging = false;
                    MainMenu.RefreshGooglePlus();
                    Options.RefreshGoogleButtons();
                    Profile.RefreshGooglePlus();
                }, true);
            }

            StartCoroutine(Toolbar.Show(true));

            var first = Managers.Runner.InitialScene == SceneType.None ? MainScene : Managers.Runner.InitialScene;
            var second = Managers.Runner.InitialScene2;
            Managers.Runner.InitialScene = SceneType.None;
            Managers.Runner.InitialScene2 = SceneType.None;

            yield return StartCoroutine(SwitchScenes(SceneType.None, first));
            if (second != SceneType.None)
            {
                yield return StartCoroutine(SwitchScenes(first, second));
            }
        }

        /// <summary>
        /// Handles the back button (Escape or BackButtonClicked), except while the rate dialog is up.
        /// The main menu asks to quit; other windows go back towards it.
        /// </summary>
        private void Update()
        {
            if (Rating.IsVisible)
            {
                return;
            }

            if (BackButtonClicked == false && Input.GetKeyDown(KeyCode.Escape) == false)
            {
                return;
            }

            BackButtonClicked = false;
            if (SwitchingScenes)
            {
                return;
            }

            SceneType back;
            switch (ActiveScene)
            {
                case SceneType.Events:
                case SceneType.Quest:
                    back = SceneType.Quit;
                    break;
                case SceneType.GameModePicker:
                case SceneType.CarMechanic:
                case SceneType.CarUpgrades:
                case SceneType.CarPicker:
                    back = SceneType.Garage;
                    break;
                case SceneType.StagePicker:
                    back = SceneType.GameModePicker;
                    break;
                case SceneType.StageLevels:
                    back = SceneType.StagePicker;
                    break;
                case SceneType.Store:
                    back = BackToScene;
                    break;
                case SceneType.StoreStars:
                case SceneType.StoreCoins:
                case SceneType.StoreFreeOffers:
                    back = SceneType.Store;
                    break;
                case SceneType.Quit:
                case SceneType.Garage:
                case SceneType.Settings:
                case SceneType.Profile:
                case SceneType.Facebook:
                case SceneType.Information:
                case SceneType.ValetParking:
                    back = MainScene;
                    break;
                default:
                    // None and the level-up window ignore back.
                    return;
            }

            NGUITools.PlaySound(SoundBack);
            StartCoroutine(SwitchScenes(ActiveScene, back));
        }

        public IEnumerator SwitchToLastScene()
        {
            return SwitchScenes(ActiveScene, BackToScene);
        }

        public IEnumerator SwitchScenes(SceneType to)
        {
            return SwitchScenes(ActiveScene, to);
        }

        /// <summary>
        /// Hides the window of from and shows the window of to; overlapping calls wait their turn.
        /// GameTutorial starts the tutorial run. After the quit ad, Quit closes the game.
        /// </summary>
        public IEnumerator SwitchScenes(SceneType from, SceneType to)
        {
            while (SwitchingScenes)
            {
                yield return new WaitForSeconds(0.1f);
            }

            if (_quitting && to == SceneType.Quit)
            {
                Application.Quit();
                yield break;
            }

            SwitchingScenes = true;
            ActiveScene = to;
            // The level-up window and the store return to the scene that led to them.
            if (to == SceneType.LevelUp || (IsStoreScene(to) && !IsStoreScene(from)))
            {
                BackToScene = from;
            }

            if (IsMainScene(from))
            {
                ValetParking.PanelShow(false);
            }

            var oldWindow = Window(from);
            var newWindow = Window(to);
            if (oldWindow != null && oldWindow != newWindow)
            {
                yield return StartCoroutine(oldWindow.Show(false));
            }

            if (to == SceneType.GameTutorial)
            {
                SwitchingScenes = false;
                RunTutorial();
                yield break;
            }

            if (newWindow != null)
            {
                yield return StartCoroutine(newWindow.Show(true));
            }

            if (IsMainScene(to))
            {
                ValetParking.PanelShow(true);
            }

            // Waits one frame before allowing the next transition.
            yield return null;

            SwitchingScenes = false;
        }

        private static bool IsMainScene(SceneType scene)
        {
            return scene == SceneType.Events || scene == SceneType.Quest;
        }

        /// <summary>
        /// The window of a menu scene. The car upgrades have no window of their own: they use the
        /// mechanic.
        /// </summary>
        private UserInterface.UserInterfaceHelper Window(SceneType scene)
        {
            switch (scene)
            {
                case SceneType.None:
                case SceneType.GameTutorial:
                    return null;
                case SceneType.Events:
                case SceneType.Quest:
                    return MainMenu;
                case SceneType.Garage:
                    return Garage;
                case SceneType.CarPicker:
                    return CarPicker;
                case SceneType.GameModePicker:
                    return GameModePicker;
                case SceneType.StagePicker:
                    return StagePicker;
                case SceneType.StageLevels:
                    return LevelPicker;
                case SceneType.CarMechanic:
                case SceneType.CarUpgrades:
                    return Mechanic;
                case SceneType.Settings:
                    return Options;
                case SceneType.Profile:
                    return Profile;
                case SceneType.Facebook:
                    return Facebook;
                case SceneType.Information:
                    return Information;
                case SceneType.ValetParking:
                    return ValetParking;
                case SceneType.LevelUp:
                    return LevelUp;
                case SceneType.Quit:
                    return Quit;
                case SceneType.Store:
                    return Store;
                case SceneType.StoreStars:
                    return StoreStars;
                case SceneType.StoreCoins:
                    return StoreCoins;
                case SceneType.StoreFreeOffers:
                    return StoreFreeOffers;
                default:
                    // The rate dialog is shown over the menu, and game windows live in the game scene.
                    throw new ArgumentOutOfRangeException("scene");
            }
        }

        /// <summary>
        /// Starts the tutorial: time attack, level 1 of the tutorial stage, in the last car or the
        /// Listek, which the player gets for the tutorial (the tutorial's end clears the cars).
        /// </summary>
        private void RunTutorial()
        {
            var runner = Managers.Runner;
            var player = Managers.Profiles.Player;
            runner.GameMode = AppRunner.GameModeType.TimeAttack;
            runner.Stage = AppRunner.StageType.Tutorial;
            runner.Level = 1;
            if (runner.Car == 100)
            {
                runner.Car = (byte)AppRunner.CarType.Listek;
            }

            if (!player.UnlockedCars.Exists(c => c.Type == runner.Car))
            {
                player.UnlockedCars.Add(new Profiles.ProfilePlayerCar(runner.Car) { CurrentFuel = 10, MaxFuel = 10, MaxDamage = 10 });
            }

            Managers.Profiles.UpdateLastGame(runner.Car, runner.GameMode, runner.Stage, 1);
            Managers.Profiles.Save(true, false);
            Toolbar.DisableToolbar();
            Application.LoadLevel(AppRunner.GameSceneName);
        }

        /// <summary>
        /// Quits, showing a fullscreen ad first unless one has been shown already; the ad's end
        /// switches to Quit, which then closes the game.
        /// </summary>
        public IEnumerator QuitGame()
        {
            yield return StartCoroutine(SwitchScenes(ActiveScene, SceneType.None));

            _quitting = true;
            if (!QuitFullscreenAdAlreadyShown && !Profiles.ProfilePlayer.PremiumUser &&
                AppAdvertisement.IsAvailable(AppAdvertisement.AdType.Fullscreen))
            {
                QuitFullscreenAdAlreadyShown = true;
                AppAdvertisement.ShowFullscreenAd(SceneType.Quit);
                yield break;
            }

            Application.Quit();
        }

        private IEnumerator PlayMenuMusic()
        {
            MenuMusic.Play();
            while (MenuMusic.volume < 1f)
            {
                MenuMusic.volume = Mathf.Min(1f, MenuMusic.volume + Time.deltaTime);
                yield return null;
            }
        }

        private IEnumerator StopMenuMusic()
        {
            while (MenuMusic.volume > 0f)
            {
                MenuMusic.volume = Mathf.Max(0f, MenuMusic.volume - Time.deltaTime);
                yield return null;
            }

            MenuMusic.Stop();
        }

        /// <summary>
        /// The level-up window remembers the current scene as BackToScene, so leaving it returns there.
        /// </summary>
        protected override void PlayerOnLevelUp(Profiles.LevelUpEventArgs e)
        {
            LevelUp.Refresh(e);
            StartCoroutine(SwitchScenes(SceneType.LevelUp));
        }
    }
}
