using System.Collections;
using System.Linq;
using Base;
using Management;
using Profiles;
using UnityEngine;

namespace UserInterface
{
    /// <summary>
    /// Base of every window: slides its InterfaceObject in and out, and reaches the menu, the runner
    /// and the profile through the shared managers.
    /// </summary>
    public class UserInterfaceHelper : BaseBehaviour
    {
        public enum SceneType
        {
            None,
            Quit,
            LevelUp,
            RateWindow,
            Settings,
            Store,
            StoreFreeOffers,
            StoreStars,
            StoreCoins,
            CarMechanic,
            StageLevels,
            GameControls,
            GamePause,
            GameWindowStartTimeAttack,
            GameWindowStartFreeRide,
            GameWindowStartLostInAction,
            GameWindowStartValetParking,
            GameWindowFinish,
            GameTutorial,
            GameFlashback,
            StagePicker,
            GameModePicker,
            Garage,
            Quest,
            Events,
            CarUpgrades,
            Profile,
            Facebook,
            Information,
            ValetParking,
            CarPicker
        }

        /// <summary>
        /// Seconds a window takes to slide in or out when it has no ShowTween.
        /// </summary>
        public const float ShowDuration = 0.25f;

        protected const float TooltipShortDelay = 0.5f;

        public static MainMenuManagers Managers { get; set; }
        public static UIRoot NguiRoot { get; set; }
        public static int PixelPerfectWidth;
        public static AudioClip SoundClick, SoundError, SoundBack;

        /// <summary>
        /// Trophy sprites by progress points: off, bronze, silver, gold.
        /// </summary>
        public static string[] TrophyNames;

        public static string CheckboxOnSpriteName, CheckboxOffSpriteName;

        /// <summary>
        /// Root of the window, parked off screen and inactive while hidden.
        /// </summary>
        public GameObject InterfaceObject;

        /// <summary>
        /// Optional slide; played forward to show and back to hide.
        /// </summary>
        public UITweener ShowTween;

        private bool _initialized;
        private bool _parkedKnown;
        private Vector3 _parked;

        public bool IsVisible { get; protected set; }

        /// <summary>
        /// Screen pixels per NGUI unit.
        /// </summary>
        public static float HeightScale
        {
            get { return Screen.height / (float)NguiRoot.manualHeight; }
        }

        /// <summary>
        /// The selected car, shared with AppRunner.CarInfo.
        /// </summary>
        protected static Cars.CarInfo Car
        {
            get { return AppRunner.CarInfo; }
        }

        protected static byte CarType
        {
            get { return Car.Type; }
        }

        /// <summary>
        /// Car type 100 means no car is selected.
        /// </summary>
        protected static bool IsCarTypeSelected
        {
            get { return CarType != 100; }
        }

        /// <summary>
        /// One-time setup, run before the first transition (Managers exists by then).
        /// </summary>
        protected virtual void Initialize()
        {
        }

        /// <summary>
        /// Shows or hides the window and ends when the slide has finished. The window's parked
        /// position (set in its Start) is where it slides from; it slides to the same x at y 0.
        /// </summary>
        public virtual IEnumerator Show(bool visible)
        {
            if (!_initialized)
            {
                _initialized = true;
                Initialize();
            }

            if (!visible && !IsVisible && !InterfaceObject.activeSelf)
            {
                yield break;
            }

            IsVisible = visible;
            if (!_parkedKnown)
            {
                _parkedKnown = true;
                _parked = InterfaceObject.transform.localPosition;
            }

            if (visible)
            {
                InterfaceObject.SetActive(true);
            }

            float duration;
            if (ShowTween != null)
            {
                ShowTween.Play(visible);
                duration = ShowTween.duration;
            }
            else
            {
                var shown = new Vector3(_parked.x, 0f, _parked.z);
                TweenPosition.Begin(InterfaceObject, ShowDuration, visible ? shown : _parked);
                duration = ShowDuration;
            }

            yield return new WaitForSeconds(duration);

            if (!visible)
            {
                InterfaceObject.SetActive(false);
            }
        }

        /// <summary>
        /// Switches the active menu from the current window to scene.
        /// </summary>
        protected void ShowScene(SceneType scene)
        {
            StartCoroutine(SwitchTo(scene));
        }

        /// <summary>
        /// Switches to scene (None only hides the current window), then sends message to the game
        /// manager in game, or to the menu otherwise.
        /// </summary>
        protected IEnumerator ShowScene(SceneType scene, string message)
        {
            yield return StartCoroutine(SwitchTo(scene));

            if (string.IsNullOrEmpty(message))
            {
                yield break;
            }

            var receiver = Managers.AppGameGui != null ? (Component)Managers.AppGameGui.GameManager : Managers.Menu;
            receiver.SendMessage(message);
        }

        private static IEnumerator SwitchTo(SceneType scene)
        {
            return Managers.AppGameGui != null ? Managers.AppGameGui.SwitchScenes(scene) : Managers.AppMenu.SwitchScenes(scene);
        }

        /// <summary>
        /// Opens a store page; the menus remember the scene to return to.
        /// </summary>
        protected void ShowStore(SceneType storeScene)
        {
            ShowScene(storeScene);
        }

        /// <summary>
        /// Starts the run the runner describes: remembers it as the last game (not for valet
        /// parking, which hands the previous game back at its end) and loads the game scene.
        /// </summary>
        protected IEnumerator RunGame()
        {
            var runner = Managers.Runner;
            if (runner.GameMode != AppRunner.GameModeType.ValetParking)
            {
                Managers.Profiles.UpdateLastGame(runner.Car, runner.GameMode, runner.Stage, (byte)runner.Level);
            }

            Managers.Profiles.Save(true, false);
            AppAdvertisement.HideAd(AppAdvertisement.AdType.Banner);

            yield return StartCoroutine(SwitchTo(SceneType.None));

            LeaveScene();
            Application.LoadLevel(AppRunner.GameSceneName);
        }

        /// <summary>
        /// Leaves the game for the menu, which opens Runner.InitialScene (and InitialScene2).
        /// </summary>
        protected IEnumerator BackToMenu()
        {
            Managers.Profiles.Save(true, false);

            yield return StartCoroutine(SwitchTo(SceneType.None));

            LeaveScene();
            Application.LoadLevel(AppRunner.MenuSceneName);
        }

        /// <summary>
        /// The runner outlives the scene, so the toolbar stops listening to it.
        /// </summary>
        private static void LeaveScene()
        {
            var toolbar = Managers.AppGameGui != null ? Managers.AppGameGui.Toolbar : Managers.AppMenu.Toolbar;
            toolbar.DisableToolbar();
        }

        protected IEnumerator ShowTooltip(GameObject tooltip, float delay)
        {
            if (delay > 0f)
            {
                yield return new WaitForSeconds(delay);
            }

            tooltip.SetActive(true);
            var tween = tooltip.GetComponent<UITweener>();
            if (tween != null)
            {
                tween.Play(true);
                yield return new WaitForSeconds(tween.duration);
            }
        }

        protected IEnumerator HideTooltip(GameObject tooltip)
        {
            var tween = tooltip.GetComponent<UITweener>();
            if (tween != null && tooltip.activeSelf)
            {
                tween.Play(false);
                yield return new WaitForSeconds(tween.duration);
            }

            tooltip.SetActive(false);
        }

        protected void ShowLoadingWindow(string message)
        {
            LoadingWindow().Show(message);
        }

        protected void HideLoadingWindow()
        {
            LoadingWindow().Hide();
        }

        private static WindowLoading LoadingWindow()
        {
            return Managers.AppMenu != null ? Managers.AppMenu.LoadingWindow : Managers.AppGameGui.LoadingWindow;
        }

        /// <summary>
        /// Game progress in percent: owned cars and applied upgrades against all unlockable cars
        /// fully upgraded (MaxCarUpgrades each).
        /// </summary>
        public static GameProgressInfo GetGameProgress()
        {
            var player = Managers.Profiles.Player;
            var info = new GameProgressInfo
            {
                CarsOwned = player.UnlockedCars.Count,
                CarsTotal = Managers.Runner.Config.Settings.Cars.Count(c => c.Unlockable),
                UpgradesOwned = player.UnlockedCars.Sum(c => c.UpgradeLevel)
            };
            info.UpgradesTotal = info.CarsTotal * ProfilePlayerCar.MaxCarUpgrades;

            var total = info.CarsTotal + info.UpgradesTotal;
            info.Progress = total == 0 ? 0f : System.Math.Min(100f, 100f * (info.CarsOwned + info.UpgradesOwned) / total);
            return info;
        }

        /// <summary>
        /// A car's progress in percent: its upgrade level against MaxCarUpgrades; 0 when not owned.
        /// </summary>
        protected static float GetCarProgress(byte carType)
        {
            var car = Managers.Profiles.Player.UnlockedCars.FirstOrDefault(c => c.Type == carType);
            return car == null ? 0f : System.Math.Min(100f, 100f * car.UpgradeLevel / ProfilePlayerCar.MaxCarUpgrades);
        }
    }

    /// <summary>
    /// Result of UserInterfaceHelper.GetGameProgress.
    /// </summary>
    public class GameProgressInfo
    {
        public float Progress;
        public int CarsOwned, CarsTotal, UpgradesOwned, UpgradesTotal;
    }
}
