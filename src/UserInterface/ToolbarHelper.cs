/*
 * Drives the top toolbar: currency, player level, car fuel and condition, game progress, the panel
 * for the running game mode, floating gain texts, queued achievement popups and the parking camera
 * frame. Initialize chooses a menu or in-game layout, subscribes to car-info and owned-item
 * events, and fills everything through UpdateToolbar, which those events call again;
 * DisableToolbar removes both subscriptions. Each second, the unlimited fuel-and-repair countdown
 * writes to the player profile and re-enters RefreshFuelRepairs when it ends. Achievements are
 * drained from a shared queue by a single routine, guarded by _achiAnimationRunning.
 */
namespace UserInterface
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using Base;
    using Management;
    using UnityEngine;
    using Object = UnityEngine.Object;

    /// <summary>
    /// Class that holds references to all Gui parts of the toolbar and controls them
    /// </summary>
    public class ToolbarHelper : UserInterfaceHelper
    {
        /// <summary>
        /// Selects the float that AnimateToolbarFloatText updates. Fuel and Damage show one value
        /// at a time, while the others add up as long as they stay on screen.
        /// </summary>
        public enum ToolbarFloatType
        {
            Stars,
            Coins,
            Fuel,
            Damage,
            Experience,
            TimePenalty
        }

        public GameObject GameName;
        public UISprite Background;

        public ToolbarCurrency Currency;
        public ToolbarLevel Level;

        public ToolbarDamageGas DamageGas;
        public ToolbarGameProgress GameProgress;

        public ToolbarGameCommon Common;

        public ToolbarTimeAttack TimeAttack;
        public ToolbarFreeRide FreeRide;
        public ToolbarLostInAction LostInAction;

        public ToolbarFloats Floats;
        public ToolbarAchievements Achievements;

        public UISprite ParkingPlaceCameraBack;
        public GameObject NewVersion;

        /// <summary>
        /// Achievements waiting to be shown; a wrapper reported again before its turn is queued
        /// only once.
        /// </summary>
        private readonly List<ToolbarAchievementWrapper> _achiQueue = new List<ToolbarAchievementWrapper>();
        /// <summary>
        /// Cached once, so every later level fill scales from the full width rather than from the
        /// last shrunken width.
        /// </summary>
        private int _barWidth;
        private Transform _parkingPlaceCameraBackTransform;

        /// <summary>
        /// True while AnimateAchievements runs, so new achievements join the queue instead of
        /// starting a second routine.
        /// </summary>
        private bool _achiAnimationRunning;

        /// <summary>
        /// While true, the unlimited countdown stops decreasing but keeps refreshing its label.
        /// </summary>
        public bool GamePaused { get; set; }

        private void Start()
        {
            InterfaceObject.transform.localPosition = new Vector3(0f, 60f, 0f);

            ParkingPlaceCameraBack.gameObject.SetActive(false);
            GameProgress.Parent.SetActive(false);

            Floats.Reset();
            Achievements.Reset();

            DamageGas.DamageAnim.Holder.SetActive(false);
            DamageGas.FuelAnim.Holder.SetActive(false);

            NewVersion.SetActive(false);

            _barWidth = Level.LevelProgressBar.width;
            _parkingPlaceCameraBackTransform = ParkingPlaceCameraBack.transform;
        }

        /// <summary>
        /// When true, shows the game name and hides every mode panel. Otherwise shows the common
        /// panel plus only the panel of the running mode.
        /// </summary>
        public void ShowBackButton(bool showButton)
        {
            GameName.SetActive(showButton);
            Common.Holder.SetActive(!showButton);
            TimeAttack.Holder.SetActive(!showButton && Managers.Runner.GameMode == AppRunner.GameModeType.TimeAttack);
            FreeRide.Holder.SetActive(!showButton && Managers.Runner.GameMode == AppRunner.GameModeType.FreeRide);
            LostInAction.Holder.SetActive(!showButton && Managers.Runner.GameMode == AppRunner.GameModeType.LostInAction);
        }

        public void UpdateToolbar()
        {
            // The coins-only text is set first just to measure it: the coin float is placed from
            // the label's x minus that shorter width. The full stars-and-coins text is then set,
            // and the star float is placed the same way from the longer width, plus 3.
            Currency.CurrencyLabel.text = string.Format("[@] {0:#,##0}", Managers.Profiles.Player.OwnedCoins);
            Floats.Coins.UpdatePosition(Currency.CurrencyLabel.transform.localPosition.x - Currency.CurrencyLabel.width);

            Currency.CurrencyLabel.text = string.Format("[*] {0:#,##0}  [@] {1:#,##0}", Managers.Profiles.Player.OwnedStars, Managers.Profiles.Player.OwnedCoins);
            Floats.Stars.UpdatePosition(Currency.CurrencyLabel.transform.localPosition.x - Currency.CurrencyLabel.width + 3f);

            Level.LevelValue.text = Managers.Profiles.Player.PlayerLevel.ToString();
            // Level progress is a fraction, so 0.25 on a 200-wide bar gives a width of 50.
            Level.LevelProgressBar.width = (int)(_barWidth * Managers.Profiles.Player.GetPlayerLevelProgress());

            RefreshFuelRepairs();

            // Progress percentages are not refreshed in the tutorial.
            if (Managers.Runner.Stage != AppRunner.StageType.Tutorial)
            {
                GameProgress.Refresh(GetGameProgress().Progress, GetCarProgress(AppRunner.CarInfo.Type));
            }
        }

        /// <summary>
        /// Removes references to all subscribed events.
        /// </summary>
        public void DisableToolbar()
        {
            // Without this, the runner and profile managers keep references to these handlers and
            // still call UpdateToolbar.
            Managers.Runner.CarInfoChanged -= RunnerOnCarInfoChanged;
            Managers.Profiles.OwnedItemsChanges -= OwnedItemsChanges;
        }

        public void RefreshFuelRepairs()
        {
            // Any running countdown is stopped before deciding again, so at most one runs.
            // Stopping by name only matches a routine that was started by name, which is why the
            // start below also uses the string.
            StopCoroutine("UnlimitedFuelRepairsTimer");
            if (DamageGas.Update())
            {
                // In the menu, valet parking, tutorial and newbies area, the unlimited label is
                // shown but the time is not counted down here.
                if (Application.loadedLevelName == AppRunner.MenuSceneName ||
                    Managers.Runner.GameMode == AppRunner.GameModeType.ValetParking ||
                    Managers.Runner.Stage == AppRunner.StageType.Tutorial ||
                    Managers.Runner.Stage == AppRunner.StageType.NewbiesArea)
                {
                    return;
                }

                StartCoroutine("UnlimitedFuelRepairsTimer");
            }
        }

        public IEnumerator ShowFreeRideTooltip()
        {
            // Waits for ShowTooltip to finish, keeps the tooltip up for five seconds, then starts
            // hiding it without waiting.
            yield return StartCoroutine(ShowTooltip(FreeRide.Tooltip, 0f));
            yield return new WaitForSeconds(5f);
            StartCoroutine(HideTooltip(FreeRide.Tooltip));
        }

        public IEnumerator AnimateDamage()
        {
            // Waits as long as the animation's first tween, then hides its holder.
            yield return new WaitForSeconds(DamageGas.DamageAnim.PlayAnim());
            DamageGas.DamageAnim.Holder.SetActive(false);
        }

        public IEnumerator AnimateFuel()
        {
            yield return new WaitForSeconds(DamageGas.FuelAnim.PlayAnim());
            DamageGas.FuelAnim.Holder.SetActive(false);
        }

        public void AnimateToolbarFloatText(ToolbarFloatType floatType, int value)
        {
            switch (floatType)
            {
                case ToolbarFloatType.Fuel:
                    StartCoroutine(AnimateFloatRoutine(Floats.Fuel, value));
                    break;

                case ToolbarFloatType.Damage:
                    StartCoroutine(AnimateFloatRoutine(Floats.Damage, value));
                    break;

                case ToolbarFloatType.Stars:
                    Floats.Stars.IncreaseValue(value, "[*]");

                    // A float already on screen keeps running with the raised value; a new routine
                    // starts only when none is active.
                    if (!Floats.Stars.Float.activeSelf)
                    {
                        StartCoroutine(AnimateCopyFloatRoutine(Floats.Stars));
                    }
                    break;

                case ToolbarFloatType.Coins:
                    Floats.Coins.IncreaseValue(value, "[@]");

                    if (!Floats.Coins.Float.activeSelf)
                    {
                        StartCoroutine(AnimateCopyFloatRoutine(Floats.Coins));
                    }
                    break;

                case ToolbarFloatType.Experience:
                    Floats.Experience.IncreaseValue(value, "[xp]");

                    if (!Floats.Experience.Float.activeSelf)
                    {
                        StartCoroutine(AnimateCopyFloatRoutine(Floats.Experience));
                    }
                    break;

                case ToolbarFloatType.TimePenalty:
                    // The penalty total is kept as a number and rewritten in full each time, so
                    // successive penalties show one combined amount.
                    Floats.TimePenalty.CurrentValue += value;
                    Floats.TimePenalty.IncreaseValue(string.Format("[time] {0}", "+" + FormatTime(Floats.TimePenalty.CurrentValue)));

                    if (!Floats.TimePenalty.Float.activeSelf)
                    {
                        StartCoroutine(AnimateCopyFloatRoutine(Floats.TimePenalty));
                    }
                    break;

                default:
                    throw new ArgumentOutOfRangeException("floatType");
            }
        }

        private IEnumerator AnimateFloatRoutine(ToolbarFloat floatObject, int value)
        {
            // Positive values get a plus sign, negative ones keep their minus, and zero shows no
            // sign.
            floatObject.Value.text = string.Format("{0}{1:#,##0}", value > 0 ? "+" : string.Empty, value);
            floatObject.Animate();
            yield return new WaitForSeconds(2f);
            floatObject.DisableFloat();
        }

        private IEnumerator AnimateCopyFloatRoutine(ToolbarFloat floatObject)
        {
            floatObject.Animate();

            // Counts CurrentDisplayTime down by frame time, so anything that raises it meanwhile
            // keeps the float up longer.
            while (floatObject.CurrentDisplayTime > 0)
            {
                yield return null;
                floatObject.CurrentDisplayTime -= Time.deltaTime;
            }

            // Clears the running total so the next gain starts again from zero.
            floatObject.CurrentValue = 0;
            floatObject.CurrentDisplayTime = 0f;
            floatObject.DisableFloat();
        }

        public void AchievementsCompleted(List<ToolbarAchievementWrapper> newAchiWrapper)
        {
            foreach (ToolbarAchievementWrapper wrapper in newAchiWrapper)
            {
                if (!_achiQueue.Contains(wrapper))
                {
                    _achiQueue.Add(wrapper);
                }
            }

            // If a routine is already draining the queue, the new entries are picked up by it.
            if (!_achiAnimationRunning)
            {
                StartCoroutine(AnimateAchievements());
            }
        }

        private IEnumerator AnimateAchievements()
        {
            _achiAnimationRunning = true;
            Achievements.Parent.SetActive(true);

            while (_achiQueue.Count > 0)
            {
                ToolbarAchievementWrapper achi = _achiQueue[0];

                Achievements.Title.text = GameLocalization.Achievements.GetTitle(achi.Id);
                // An achievement is on its final step when CurrentProgress + 1 equals
                // ProgressLength. That step gets the gold glow and the finished trophy, while
                // earlier steps get blue.
                Achievements.Glow.color = achi.CurrentProgress + 1 == achi.ProgressLength
                                              ? Achievements.GlowGold
                                              : Achievements.GlowBlue;
                Achievements.Trophy.spriteName = achi.CurrentProgress + 1 == achi.ProgressLength
                                                     ? Achievements.TrophyDone
                                                     : Achievements.TrophyProgress;

                // Star i counts as earned when CurrentProgress is at least i, and it is shown only
                // when i is below ProgressLength. With a length of 3 and a progress of 1, stars 0
                // and 1 are earned, star 2 is not, and the glow is blue.
                for (int i = 0; i < Achievements.Stars.Length; i++)
                {
                    Achievements.Stars[i].spriteName = achi.CurrentProgress >= i ? Achievements.StarDone : Achievements.Star;
                    Achievements.Stars[i].gameObject.SetActive(i < achi.ProgressLength);
                    Achievements.Stars[i].MakePixelPerfect();
                }

                // The item leaves the queue before it is displayed, and the loop rechecks Count,
                // so items added meanwhile appear in the same run.
                _achiQueue.RemoveAt(0);

                // Waits for the seconds Show returns for the show transition plus the hold
                // Duration, then for the hide transition.
                yield return new WaitForSeconds(Achievements.Show(true) + Achievements.Duration);
                yield return new WaitForSeconds(Achievements.Show(false));
            }

            Achievements.Parent.SetActive(false);
            _achiAnimationRunning = false;
        }

        public void AdjustCameraBack(Camera cam, bool enableSprite)
        {
            Rect rect = cam.rect;
            // Only the viewport's x changes: the camera moves to the right side when the layout is
            // inverted, otherwise to the left.
            rect.x = Managers.Profiles.Options.Graphics.InvertLayout ? 0.68f : 0.02f;
            cam.rect = rect;

            // Converts the camera's pixel rect into UI units with a 5-pixel margin on every side.
            // The y value is measured from the top of the screen and negated: on a 720-high
            // screen, a rect at y 100 with height 200 and HeightScale 1 gives -415.
            float adjustedX = (cam.pixelRect.x - 5f) / HeightScale;
            float adjustedY = (Screen.height - cam.pixelRect.height - cam.pixelRect.y - 5f) / -HeightScale;
            float adjustedWidth = (cam.pixelRect.width + 10f) / HeightScale;
            float adjustedHeight = (cam.pixelRect.height + 10f) / HeightScale;

            _parkingPlaceCameraBackTransform.localPosition = new Vector3(adjustedX, adjustedY, 0f);
            ParkingPlaceCameraBack.width = (int)adjustedWidth;
            ParkingPlaceCameraBack.height = (int)adjustedHeight;
            ParkingPlaceCameraBack.MakePixelPerfect();
            ParkingPlaceCameraBack.gameObject.SetActive(enableSprite);
        }

        protected override void Initialize()
        {
            // The menu shows the game name, the new-version marker and the store glow. In a game,
            // the currency moves aside, the store button hides and only the running mode's panel
            // is shown.
            if (Application.loadedLevelName == AppRunner.MenuSceneName)
            {
                GameName.SetActive(true);
                Common.Hide();
                TimeAttack.Holder.SetActive(false);
                FreeRide.Holder.SetActive(false);
                LostInAction.Holder.SetActive(false);

                NewVersion.SetActive(AppMenu.NewVersionIsAvailable);

                StartCoroutine(RunButtonStoreGlow());
            }
            else
            {
                Currency.Parent.localPosition = new Vector3(70f, 0f, 0f);
                Currency.StoreButton.gameObject.SetActive(false);

                GameName.SetActive(false);
                Common.Show(Managers.Runner.GameMode, Managers.Runner.Stage);
                TimeAttack.Holder.SetActive(Managers.Runner.GameMode == AppRunner.GameModeType.TimeAttack);
                FreeRide.Holder.SetActive(Managers.Runner.GameMode == AppRunner.GameModeType.FreeRide);
                LostInAction.Holder.SetActive(Managers.Runner.GameMode == AppRunner.GameModeType.LostInAction);

                FreeRide.Reset();

                // The fuel and condition bars stay hidden in the tutorial and in valet parking.
                DamageGas.Hidden = Managers.Runner.Stage == AppRunner.StageType.Tutorial ||
                                   Managers.Runner.GameMode == AppRunner.GameModeType.ValetParking;
            }

            Managers.Runner.CarInfoChanged += RunnerOnCarInfoChanged;
            Managers.Profiles.OwnedItemsChanges += OwnedItemsChanges;

            UpdateToolbar();
        }

        private IEnumerator RunButtonStoreGlow()
        {
            // The alpha tween starts disabled so the glow stays still until the first interval
            // passes. Each cycle then plays 0 to 1 ping-pong for two seconds and stops, repeating
            // for as long as the coroutine runs.
            TweenAlpha anim = TweenAlpha.Begin(Currency.StoreButtonGlow, 0.5f, 1f);
            anim.method = UITweener.Method.EaseOut;
            anim.style = UITweener.Style.PingPong;
            anim.enabled = false;

            while (true)
            {
                yield return new WaitForSeconds(Currency.StoreButtonGlowInterval);

                anim.Reset();
                anim.from = 0f;
                anim.to = 1f;
                anim.Play(true);

                yield return new WaitForSeconds(2f);

                anim.enabled = false;
                anim.Reset();
            }
        }

        private void OwnedItemsChanges()
        {
            UpdateToolbar();
        }

        private void RunnerOnCarInfoChanged(object sender, EventArgs eventArgs)
        {
            UpdateToolbar();
        }

        private IEnumerator UnlimitedFuelRepairsTimer()
        {
            while (true)
            {
                // The label is written before each wait, so it shows the value from before that
                // second's decrement.
                DamageGas.UnlimitedTime.text = FormatTimeHoursMinutesSeconds(Managers.Profiles.Player.UnlockedFeatures.UnlimitedFuelRepairSeconds);
                yield return new WaitForSeconds(1f);

                // At zero or below, the value is clamped to 0, the game's start button is
                // refreshed if a game GUI exists, and the loop ends. RefreshFuelRepairs then
                // switches the display back to the bars.
                if (Managers.Profiles.Player.UnlockedFeatures.UnlimitedFuelRepairSeconds <= 0)
                {
                    Managers.Profiles.Player.UnlockedFeatures.UnlimitedFuelRepairSeconds = 0;

                    if (Managers.AppGameGui != null)
                    {
                        Managers.AppGameGui.GameGui.RefreshStartButton();
                    }

                    break;
                }

                if (!GamePaused)
                {
                    Managers.Profiles.Player.UnlockedFeatures.UnlimitedFuelRepairSeconds--;
                }
            }

            RefreshFuelRepairs();
        }

        private void BtnStoreClick()
        {
            // The store opens only from the menu, and not when a store scene is already active or
            // the rating view is visible.
            if (Managers.AppMenu == null)
            {
                return;
            }

            if (Managers.AppMenu.IsStoreScene(Managers.AppMenu.ActiveScene))
            {
                return;
            }

            if (Managers.AppMenu.Rating.IsVisible)
            {
                return;
            }

            ShowStore(SceneType.Store);
        }

        private void ToolClaimFreeRideStars()
        {
            // Does nothing outside a game scene, where AppGameGui is absent.
            if (Managers.AppGameGui == null)
            {
                return;
            }

            Managers.AppGameGui.GameManager.ToolClaimFreeRideStars();
        }

        private void BtnBack()
        {
            Managers.Menu.BackClick();
        }
    }
}
