/*
 * Drives the end-of-run screen for a parking level: it shows the outcome and reward animations,
 * and it handles the player's choices after a run. Show() is the entry point. It first shows a
 * world-record popup if there is one. Otherwise it fills the panels through RefreshBefore or
 * RefreshBeforeTutorial, waits for the base show transition, and then starts RefreshAfter.
 * RefreshAfter animates the rewards, commits them to the profile once and sets RunInfo.Processed,
 * so a later Show skips the animations and profile updates. The button handlers and ad-video
 * events share the _failureOptionsReady, _showFlashback and _skipAlreadyPaid flags to pay for a
 * flashback or level skip and move to another scene.
 */
using System; // EventArgs
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Base;
using Management;
using Management.Advertisement;
using Plugins.Google.Analytics;
using Profiles;
using UnityEngine;
using Random = UnityEngine.Random;
using Stages;

namespace UserInterface
{
    // ReSharper disable once InconsistentNaming
    public class GameGuiFinishHelper : UserInterfaceHelper
    {
        /// <summary>
        /// Result of the run being shown. It must be set before Show(true), because every refresh
        /// and button handler reads it, and RefreshAfter and BtnWorldRecordOk write its Processed
        /// flags back into it.
        /// </summary>
        public GameRunInfo RunInfo { get; set; }

        public UILabel Title;
        public GameObject CarBonusHolder;
        public UILabel CarBonus;
        public UILabel TutorialLabel;

        public UISprite FlashbackTimeLeftSprite;

        public GameObject Social;

        public Transform SuccessBar;
        public GameGuiFinishTimes Times;
        public GameGuiSuccess SuccessPanels;

        public GameGuiFailure FailureFlashback;
        public GameGuiFailure FailureSkipLevel;

        public GameObject FailureValetParking;

        public GameGuiFinishButtons Buttons;

        public GameGuiLevelProgress LevelProgressTa;
        public GameGuiLevelProgress LevelProgressFr;
        public GameGuiLevelProgress LevelProgressLia;

        public CustomizationWindow NoMoneyWindow;

        public AudioSource PointsSound;
        public AudioClip StarsSoundClip;
        public AudioClip SuccessSoundClip;
        public AudioClip WorldRecordSoundClip;

        public GameObject WorldRecord;
        public UILabel WorldRecordLabel;
        public GameObject WatchVideo;
        public UILabel WatchVideoReward;
        public GameObject GoogleLeaderboardsPanel;
        public UILabel GoogleTotalPoints;
        public UILabel GoogleLevelPoints;

        /// <summary>
        /// True only when RefreshBefore set the flashback tile to Enabled, which means a crash
        /// outside a failed valet run. RefreshAfter starts the 20-second FlashbackTimer only in
        /// that case.
        /// </summary>
        private bool _showFlashback;
        /// <summary>
        /// Set by RefreshBefore outside free ride and valet parking. It is true when this is the
        /// last level or when the profile already holds the next level. BtnSkipLevel then skips for
        /// free, and the skip tile shows zero free skips and zero cost.
        /// </summary>
        private bool _skipAlreadyPaid;

        /// <summary>
        /// Audio source of the world-record jingle, kept so BtnWorldRecordOk can stop it early when
        /// the player dismisses the popup.
        /// </summary>
        private AudioSource _wrSound;

        private UISprite _successBarSprite;

        /// <summary>
        /// Static, so every instance shares it, and each Start call rebuilds it from the current
        /// localization. RefreshBeforeTutorial picks one entry at random after a tutorial park.
        /// </summary>
        private static string[] _successLabels;

        /// <summary>
        /// Guards BtnFlashback and BtnSkipLevel. It is cleared at the start of Show and set only
        /// after the base show transition ends. It is cleared again as soon as an option is taken,
        /// so a second tap or a late video event cannot spend twice.
        /// </summary>
        private bool _failureOptionsReady;

        // ReSharper disable once InconsistentNaming
        private void Start()
        {
            // The screen starts hidden and is moved 600 units up, which is presumably the starting
            // point for the base class's show transition.
            InterfaceObject.SetActive(false);
            InterfaceObject.transform.localPosition = new Vector3(0, 600, 0);

            WorldRecord.SetActive(false);

            TutorialLabel.text = string.Empty;

            _successBarSprite = SuccessBar.GetComponent<UISprite>();

            _successLabels = new[]
            {
                GameLocalization.Game.Tutorial.Success1,
                GameLocalization.Game.Tutorial.Success2,
                GameLocalization.Game.Tutorial.Success3,
                GameLocalization.Game.Tutorial.Success4,
                GameLocalization.Game.Tutorial.Success5,
            };
        }

        // ReSharper disable once InconsistentNaming
        private void OnEnable()
        {
            // Subscribing here and unsubscribing in OnDisable means the video-completed handlers
            // only run while this component is enabled. A video finished while it is disabled is
            // therefore ignored.
            AdvertisementWrapper.FlashbackVideoCompleted += AdvertisementWrapperOnFlashbackVideoCompleted;
            AdvertisementWrapper.SkipLevelVideoCompleted += AdvertisementWrapperOnSkipLevelVideoCompleted;
        }

        // ReSharper disable once InconsistentNaming
        private void OnDisable()
        {
            AdvertisementWrapper.FlashbackVideoCompleted -= AdvertisementWrapperOnFlashbackVideoCompleted;
            AdvertisementWrapper.SkipLevelVideoCompleted -= AdvertisementWrapperOnSkipLevelVideoCompleted;
        }

        public override IEnumerator Show(bool visible)
        {
            // Blocks the flashback and skip buttons until the panels below are rebuilt and shown.
            _failureOptionsReady = false;

            // The string overload only stops a coroutine started with the string overload, which
            // is why FlashbackTimer is always started by name.
            StopCoroutine("FlashbackTimer");
            WatchVideo.SetActive(false);
            GoogleLeaderboardsPanel.SetActive(false);

            // The world-record popup takes precedence and ends this call early.
            // ProcessedWorldRecord makes it appear once; BtnWorldRecordOk calls Show(true) again,
            // and that pass falls through to the normal results.
            if (visible && RunInfo.WorldsBestTime && !RunInfo.ProcessedWorldRecord)
            {
                WorldRecordLabel.text = BaseBehaviour.FormatTime(RunInfo.BestTimeNew);
                RunInfo.ProcessedWorldRecord = true;
                WorldRecord.SetActive(true);
                _wrSound = NGUITools.PlaySound(WorldRecordSoundClip);
                yield break;
            }

            if (visible)
            {
                if (!Profiles.ProfilePlayer.PremiumUser)
                    AppAdvertisement.ShowAd(AppAdvertisement.AdType.Banner);
                // The success jingle plays only on the first showing; after RefreshAfter sets
                // Processed, re-showing the screen stays quiet.
                if (RunInfo.ParkSuccess && !RunInfo.Processed)
                {
                    NGUITools.PlaySound(SuccessSoundClip);
                }

                if (RunInfo.StageType != AppRunner.StageType.Tutorial)
                    RefreshBefore();
                else
                    RefreshBeforeTutorial();
            }

            // Waits for the base transition so the reward animation in RefreshAfter starts only
            // after the panel is in place.
            yield return StartCoroutine(base.Show(visible));

            if (visible)
            {
                // RefreshAfter is started but not awaited, so the failure options become usable
                // while the rewards are still animating.
                StartCoroutine(RefreshAfter());
                _failureOptionsReady = true;
            }
        }

        /// <summary>
        /// Prepares every panel for a non-tutorial run before it becomes visible: the failure
        /// tiles, the progress bar for the current mode, the title text and position, and the car
        /// multiplier badge. If the run was already processed, it shows the final values at once.
        /// </summary>
        private void RefreshBefore()
        {
            FailureValetParking.SetActive((RunInfo.GameMode == AppRunner.GameModeType.ValetParking) &&
                                          RunInfo.ParkFailure);

            SuccessBar.gameObject.SetActive(false);
            Social.SetActive(false);

            // The second argument is true for time attack and valet parking only.
            SuccessPanels.Reset(RunInfo.ParkSuccess,
                                RunInfo.GameMode == AppRunner.GameModeType.TimeAttack ||
                                RunInfo.GameMode == AppRunner.GameModeType.ValetParking);

            Buttons.Reset();
            Times.Reset(RunInfo);

            // Reposition depending of the multiplier.
            var v = Title.transform.localPosition;
            // The title moves right, from x -230 to -195, only when the x-multiplier badge is
            // shown. Example: a car with Multiplier 2 that parks successfully in time attack gets
            // x -195 and the label "x2".
            v.x = AppRunner.CarInfo.Settings.Multiplier > 1 && RunInfo.ParkSuccess &&
                  RunInfo.GameMode != AppRunner.GameModeType.ValetParking
                      ? -195
                      : -230;
            Title.transform.localPosition = v;

            CarBonusHolder.SetActive(AppRunner.CarInfo.Settings.Multiplier > 1 && RunInfo.ParkSuccess &&
                                     !(RunInfo.GameMode == AppRunner.GameModeType.ValetParking));
            CarBonus.text = "x" + AppRunner.CarInfo.Settings.Multiplier;

            // Crashed gives Enabled, TooSlow gives Disabled, and any other outcome, including a
            // successful park, gives Gray.
            var flashbackState = RunInfo.ParkAction == GameRunInfo.ParkActionType.Crashed
                                 ? GameGuiFailure.FailureTileState.Enabled
                                 : RunInfo.ParkAction == GameRunInfo.ParkActionType.TooSlow
                                       ? GameGuiFailure.FailureTileState.Disabled
                                       : GameGuiFailure.FailureTileState.Gray;

            if (RunInfo.GameMode == AppRunner.GameModeType.ValetParking && RunInfo.ParkFailure)
                flashbackState = GameGuiFailure.FailureTileState.Hidden;

            // A crash starts the countdown ring full; FlashbackTimer then drains it. Otherwise the
            // ring is empty.
            FlashbackTimeLeftSprite.fillAmount = RunInfo.ParkAction == GameRunInfo.ParkActionType.Crashed ? 1 : 0;

            _showFlashback = flashbackState == GameGuiFailure.FailureTileState.Enabled;
            // The last argument is true in the newbies area or practice mode, the same cases in
            // which BtnFlashback grants unlimited flashbacks.
            FailureFlashback.Reset(flashbackState, Managers.Profiles.Player.UnlockedFeatures.FreeFlashbacks,
                                   Managers.Runner.Config.Settings.Costs.Flashback,
                                   RunInfo.StageType == AppRunner.StageType.NewbiesArea ||
                                   Managers.AppGameGui.GameManager.PracticeMode);

            if ((RunInfo.GameMode != AppRunner.GameModeType.FreeRide) &&
                (RunInfo.GameMode != AppRunner.GameModeType.ValetParking))
            {
                _skipAlreadyPaid = false;
                if (RunInfo.LastLevel)
                {
                    _skipAlreadyPaid = true;
                }
                else
                {
                    // Finds the profile entry for the next level with the same car, mode and
                    // stage. If it exists, that level is already unlocked and skipping to it costs
                    // nothing.
                    var nextLevel = Managers.Profiles.Player.Levels.FirstOrDefault(l =>
                        l.Car == RunInfo.CarType &&
                        l.GameMode == (byte) RunInfo.GameMode &&
                        l.Stage == (byte) RunInfo.StageType &&
                        l.LevelNumber == RunInfo.LevelNumber + 1);
                    if (nextLevel != null)
                        _skipAlreadyPaid = true;
                }

                // The tile is Enabled on failure, or Disabled in practice mode, and Gray on
                // success. The free-skip count and cost are shown only when the level has no
                // progress yet (ProgressOld is 0) and the skip is not already paid; in all other
                // cases both are 0.
                FailureSkipLevel.Reset(
                    RunInfo.ParkFailure
                        ? Managers.AppGameGui.GameManager.PracticeMode
                              ? GameGuiFailure.FailureTileState.Disabled
                              : GameGuiFailure.FailureTileState.Enabled
                        : GameGuiFailure.FailureTileState.Gray,

                    RunInfo.ProgressOld == 0 && !_skipAlreadyPaid
                        ? Managers.Profiles.Player.UnlockedFeatures.FreeSkipLevel
                        : 0,
                    RunInfo.ProgressOld == 0 && !_skipAlreadyPaid ? Managers.Runner.Config.Settings.Costs.SkipLevel : 0,
                    RunInfo.StageType == AppRunner.StageType.NewbiesArea);
            }
            else if (RunInfo.GameMode == AppRunner.GameModeType.FreeRide)
            {
                // In free ride a failed run shows the skip tile Disabled, not Enabled, and the
                // tile never carries a price.
                FailureSkipLevel.Reset(RunInfo.ParkFailure
                                           ? GameGuiFailure.FailureTileState.Disabled
                                           : GameGuiFailure.FailureTileState.Gray,
                                       0, 0, false);
            }
            else if (RunInfo.GameMode == AppRunner.GameModeType.ValetParking)
            {
                FailureSkipLevel.Reset(GameGuiFailure.FailureTileState.Hidden,
                                       0, 0, false);
            }


            // At most one progress bar is active, the one matching the mode. Valet parking shows
            // none.
            LevelProgressTa.Parent.SetActive(RunInfo.GameMode == AppRunner.GameModeType.TimeAttack);
            LevelProgressFr.Parent.SetActive(RunInfo.GameMode == AppRunner.GameModeType.FreeRide);
            LevelProgressLia.Parent.SetActive(RunInfo.GameMode == AppRunner.GameModeType.LostInAction);

            switch (RunInfo.GameMode)
            {
                case AppRunner.GameModeType.TimeAttack:
                    SuccessPanels.RewardWorldsBest.Title.text = GameLocalization.Game.Finish.RewardWr;
                    // Before processing, the bar shows the old progress; after processing (a
                    // re-show), it shows the new progress with no animation.
                    LevelProgressTa.Refresh(RunInfo.Processed ? RunInfo.ProgressNew : RunInfo.ProgressOld);
                    break;
                case AppRunner.GameModeType.FreeRide:
                    // Free ride progress is shown at one third scale with integer division. For
                    // example, ProgressOld 7 shows 2 stars and ProgressNew 9 shows 3 stars.
                    // RefreshAfter animates between the same scaled values.
                    LevelProgressFr.Refresh(RunInfo.Processed ? RunInfo.ProgressNew / 3 : RunInfo.ProgressOld / 3);
                    break;
                case AppRunner.GameModeType.LostInAction:
                    LevelProgressLia.Refresh(RunInfo.Processed ? RunInfo.ProgressNew : RunInfo.ProgressOld);
                    break;
                case AppRunner.GameModeType.ValetParking:
                    SuccessPanels.RewardWorldsBest.Title.text = GameLocalization.Game.Finish.TitlePaycheck;
                    break;
            }

            switch (RunInfo.ParkAction)
            {
                case GameRunInfo.ParkActionType.Parked:
                case GameRunInfo.ParkActionType.StageCompleted:
                    Title.text = GameLocalization.Game.Finish.TitleSuccess;
                    break;
                case GameRunInfo.ParkActionType.TooSlow:
                    Title.text = GameLocalization.Game.Finish.TitleTooSlow;
                    break;
                case GameRunInfo.ParkActionType.Crashed:
                    Title.text = GameLocalization.Game.Finish.TitleCrashed;
                    break;
            }

            // On a re-show the reward panels are filled straight from RunInfo instead of being
            // animated.
            if (RunInfo.Processed)
            {
                SuccessPanels.SetAll(RunInfo);
            }
        }

        /// <summary>
        /// Tutorial version of RefreshBefore. It hides the multiplier badge and the flashback tile,
        /// resets the panels to the failure layout, and sets the title plus a tutorial hint that
        /// depends on the park outcome.
        /// </summary>
        private void RefreshBeforeTutorial()
        {
            SuccessBar.gameObject.SetActive(false);
            Social.SetActive(false);

            CarBonusHolder.SetActive(false);

            SuccessPanels.Reset(false, false);
            Buttons.Reset();
            Times.Reset(RunInfo);

            FailureFlashback.Reset(GameGuiFailure.FailureTileState.Hidden, 0, 0, false);

            var v = Title.transform.localPosition;
            v.x = -230;
            Title.transform.localPosition = v;

            // The tutorial offers a skip only after a failure on a level that is not the last, and
            // only from the third attempt on or once progress exists. Example: a crash on attempt
            // 3 with no progress gives true, so the tile is Enabled and the hint is Tutorial.Skip;
            // a crash on attempt 2 with no progress gives false and the hint is Tutorial.Fail.
            var showSkipOption = (RunInfo.ParkFailure) && (!RunInfo.LastLevel)
                                 && ((RunInfo.Attempt > 2) || (RunInfo.ProgressOld + RunInfo.ProgressNew > 0));

            FailureSkipLevel.Reset(showSkipOption ? GameGuiFailure.FailureTileState.Enabled
                                                    : GameGuiFailure.FailureTileState.Gray, 0, 0, false);

            switch (RunInfo.ParkAction)
            {
                case GameRunInfo.ParkActionType.StageCompleted:
                    Title.text = GameLocalization.Game.Finish.TitleSuccess;
                    TutorialLabel.text = GameLocalization.Game.Tutorial.Finish;
                    break;

                case GameRunInfo.ParkActionType.Parked:
                    Title.text = GameLocalization.Game.Finish.TitleSuccess;
                    // The integer Random.Range excludes the upper bound, so the index lies between
                    // 0 and Length - 1.
                    TutorialLabel.text = _successLabels[Random.Range(0, _successLabels.Length)];
                    break;

                case GameRunInfo.ParkActionType.TooSlow:
                    Title.text = GameLocalization.Game.Finish.TitleTooSlow;
                    TutorialLabel.text = GameLocalization.Game.Tutorial.Slow;
                    break;

                case GameRunInfo.ParkActionType.Crashed:
                    Title.text = GameLocalization.Game.Finish.TitleCrashed;
                    if (showSkipOption)
                    {
                        TutorialLabel.text = GameLocalization.Game.Tutorial.Skip;
                    }
                    else
                    {
                        TutorialLabel.text = GameLocalization.Game.Tutorial.Fail;
                    }
                    break;
            }
        }

        /// <summary>
        /// Runs after the screen is visible. It offers the reward video and the time-attack
        /// leaderboard panel. The first time a non-tutorial run is shown, it reports analytics,
        /// animates the rewards row by row, marks the run processed and commits the results to the
        /// profile. If the tutorial is finished, it resets the profile to the first real level.
        /// Last, it shows the buttons and may start the flashback countdown.
        /// </summary>
        private IEnumerator RefreshAfter()
        {
            WatchVideoReward.text = AppRunner.GameConfig.Settings.Advertising.VideoReward.ToString();
            WatchVideo.SetActive(AppAdvertisement.IsAvailable(AppAdvertisement.AdType.Video,
                                                              AppAdvertisement.VideoType.None));

            if (RunInfo.GameMode == AppRunner.GameModeType.TimeAttack)
            {
                // The "#,##0" format groups thousands, using the current culture's separator. For
                // example, 12345 becomes "12,345".
                GoogleTotalPoints.text = string.Format("{0:#,##0}", AppGooglePlus.GetLeaderboardsScore());
                // The gain suffix appears only if there was a previous score and it went up. For
                // example, old 1000 and new 1200 give "1,200" followed by "(+200)" inside NGUI
                // color markup.
                if (RunInfo.GoogleLevelPointsOld > 0 && RunInfo.GoogleLevelPoints > RunInfo.GoogleLevelPointsOld)
                {
                    GoogleLevelPoints.text = string.Format("{0:#,##0} [06cc10](+{1:#,##0})[-]", RunInfo.GoogleLevelPoints, RunInfo.GoogleLevelPoints - RunInfo.GoogleLevelPointsOld);
                }
                else
                {
                    GoogleLevelPoints.text = string.Format("{0:#,##0}", RunInfo.GoogleLevelPoints);
                }
                GoogleLeaderboardsPanel.SetActive(true);
            }

            // Everything up to the restored volume runs only once per run, because Processed is
            // set inside this block. A re-show after the world-record popup or the no-money window
            // therefore cannot grant rewards twice.
            if (!RunInfo.Processed && (RunInfo.StageType != AppRunner.StageType.Tutorial))
            {
                // The volume is saved so the mute setting can silence the count-up sound for this
                // run, and it is restored at the end of the block.
                var originalVolume = PointsSound.volume;
                if (Managers.Profiles.Options.Sound.MuteSound)
                    PointsSound.volume = 0f;

                if (Managers.AppGameGui.GameManager.PracticeMode)
                {
                    // Google analytics.
                    GoogleAnalytics.SendEvent(
                        "TA_PracticeMode",
                        string.Format("{0}_{1:000}", RunInfo.StageType, RunInfo.LevelNumber),
                        RunInfo.ParkAction.ToString(),
                        0L);
                }
                else
                {
                    // Outside practice mode the category is the mode name and the value is
                    // BestTimeNew truncated to a whole number.
                    GoogleAnalytics.SendEvent(RunInfo.GameMode.ToString(),
                        string.Format("{0}_{1:000}", RunInfo.StageType, RunInfo.LevelNumber),
                        RunInfo.ParkAction.ToString(),
                        (long) RunInfo.BestTimeNew);
                }

                // A short pause after the panel appears, before the count-up starts.
                yield return new WaitForSeconds(0.500f);
                SuccessPanels.Animating = true;

                if (RunInfo.ParkSuccess)
                {
                    switch (RunInfo.GameMode)
                    {
                        case AppRunner.GameModeType.TimeAttack:
                            LevelProgressTa.Animating = true;
                            // The star animation runs fully before the reward rows are counted,
                            // because each step is awaited in turn.
                            yield return StartCoroutine(LevelProgressTa.AnimateStar(RunInfo.ProgressOld,
                                                                                    RunInfo.ProgressNew,
                                                                                    StarsSoundClip));
                            break;
                        case AppRunner.GameModeType.FreeRide:
                            LevelProgressFr.Animating = true;
                            yield return StartCoroutine(LevelProgressFr.AnimateStar(RunInfo.ProgressOld / 3,
                                                                                    RunInfo.ProgressNew / 3,
                                                                                    StarsSoundClip));
                            break;
                        case AppRunner.GameModeType.LostInAction:
                            LevelProgressLia.Animating = true;
                            yield return StartCoroutine(LevelProgressLia.AnimateStar(RunInfo.ProgressOld,
                                                                                     RunInfo.ProgressNew,
                                                                                     StarsSoundClip));
                            break;
                    }

                    // The highlight bar moves to each reward row while it counts. The left column
                    // (x -120) holds the coin and star rows, and the right column (x 120) holds
                    // the experience rows.
                    SuccessBar.gameObject.SetActive(true);

                    if (RunInfo.Reward.CoinsWorldsBest > 0)
                    {
                        // The world-best coin row has no running total, given as null, and uses a
                        // double-height bar. The bar goes back to height 20 for the rows after it.
                        SuccessBar.localPosition = new Vector3(-120, 21, 0);
                        _successBarSprite.height = 40;
                        yield return StartCoroutine(SuccessPanels.AnimatePart(null, SuccessPanels.RewardWorldsBest.Amount,
                                                                              0,
                                                                              RunInfo.Reward.CoinsWorldsBest,
                                                                              PointsSound));
                        _successBarSprite.height = 20;
                    }

                    if (RunInfo.Reward.StarsLevel > 0)
                    {
                        SuccessBar.localPosition = new Vector3(-120, -19, 0);
                        yield return StartCoroutine(SuccessPanels.AnimatePart(SuccessPanels.RewardTotal.Amount,
                                                                              SuccessPanels.RewardLevel.Amount, 0,
                                                                              RunInfo.Reward.StarsLevel, PointsSound));
                    }

                    if (RunInfo.Reward.StarsExtras > 0)
                    {
                        SuccessBar.localPosition = new Vector3(-120, -39, 0);
                        // The extra stars continue the star total from where the level stars left
                        // it; they do not start again at zero.
                        yield return StartCoroutine(SuccessPanels.AnimatePart(SuccessPanels.RewardTotal.Amount,
                                                                              SuccessPanels.RewardExtras.Amount,
                                                                              RunInfo.Reward.StarsLevel,
                                                                              RunInfo.Reward.StarsExtras, PointsSound));
                    }

                    // Running start value for the shared experience total. Each row is added after
                    // it is animated, so the next row continues from it. Example: ExpLevel 50 and
                    // ExpBestTime 20 make the best-time row count the total from 50 to 70, and the
                    // first-try row start at 70.
                    var partTotal = 0;

                    if (RunInfo.Reward.ExpLevel > 0)
                    {
                        SuccessBar.localPosition = new Vector3(120, 21, 0);
                        yield return StartCoroutine(SuccessPanels.AnimatePart(SuccessPanels.ExpTotal.Amount,
                                                                              SuccessPanels.ExpLevel.Amount, partTotal,
                                                                              RunInfo.Reward.ExpLevel, PointsSound));
                        partTotal += RunInfo.Reward.ExpLevel;
                    }

                    if (RunInfo.Reward.ExpBestTime > 0)
                    {
                        SuccessBar.localPosition = new Vector3(120, 1, 0);
                        yield return StartCoroutine(SuccessPanels.AnimatePart(SuccessPanels.ExpTotal.Amount,
                                                                              SuccessPanels.ExpBestTime.Amount,
                                                                              partTotal,
                                                                              RunInfo.Reward.ExpBestTime,
                                                                              PointsSound));
                        partTotal += RunInfo.Reward.ExpBestTime;
                    }

                    if (RunInfo.Reward.ExpFirstTry > 0)
                    {
                        SuccessBar.localPosition = new Vector3(120, -19, 0);
                        yield return StartCoroutine(SuccessPanels.AnimatePart(SuccessPanels.ExpTotal.Amount,
                                                                              SuccessPanels.ExpFirstTry.Amount,
                                                                              partTotal,
                                                                              RunInfo.Reward.ExpFirstTry, PointsSound));
                        partTotal += RunInfo.Reward.ExpFirstTry;
                    }

                    if (RunInfo.Reward.ExpExtras > 0)
                    {
                        SuccessBar.localPosition = new Vector3(120, -39, 0);
                        yield return StartCoroutine(SuccessPanels.AnimatePart(SuccessPanels.ExpTotal.Amount,
                                                                              SuccessPanels.ExpExtras.Amount,
                                                                              partTotal,
                                                                              RunInfo.Reward.ExpExtras, PointsSound));
                    }

                    SuccessBar.gameObject.SetActive(false);

                    // Called directly here to clear every Animating flag once all rows have been
                    // counted.
                    BackColliderTap();
                }

                // Set before the profile is changed so every later path sees the run as committed.
                RunInfo.Processed = true;

                // A completed stage is recorded only if no existing entry matches all three keys:
                // mode, stage and car. Finishing the same stage again adds no duplicate and posts
                // no second story.
                if ((RunInfo.ParkAction == GameRunInfo.ParkActionType.StageCompleted) &&
                    (Managers.Profiles.Player.CompletedStages.All(s => s.GameMode != (byte) RunInfo.GameMode ||
                                                                       s.StageType != (byte) RunInfo.StageType ||
                                                                       s.Car != RunInfo.CarType)))
                {
                    Managers.Profiles.Player.CompletedStages.Add(
                        new ProfilePlayerStage((byte) RunInfo.StageType, (byte) RunInfo.GameMode, RunInfo.CarType));
                    AppFacebooks.StoryCompleteStage(
                        GameLocalization.Game.Stages.GetStageName(RunInfo.StageType),
                        (byte)RunInfo.StageType, (byte)RunInfo.GameMode, RunInfo.CarType);
                }

                switch (RunInfo.ParkAction)
                {
                    case GameRunInfo.ParkActionType.Parked:
                    case GameRunInfo.ParkActionType.StageCompleted:
                        // Success passes stars, coins, experience and distance to the profile.
                        // Both failure cases pass only distance, mode and car, plus a flag that is
                        // true for too slow and false for a crash.
                        Managers.Profiles.ActionPark(RunInfo.Reward.StarsTotal, RunInfo.Reward.CoinsTotal,
                                                     RunInfo.Reward.ExpTotal, RunInfo.LevelDistance,
                                                     RunInfo.GameMode, RunInfo.CarType);
                        break;

                    case GameRunInfo.ParkActionType.TooSlow:
                        Managers.Profiles.ActionParkFail(RunInfo.LevelDistance, RunInfo.GameMode, RunInfo.CarType,
                                                         true);
                        break;

                    case GameRunInfo.ParkActionType.Crashed:
                        Managers.Profiles.ActionParkFail(RunInfo.LevelDistance, RunInfo.GameMode, RunInfo.CarType,
                                                         false);
                        break;
                }

                if (RunInfo.ParkSuccess)
                    CallAchievements();

                // At most one rating prompt is triggered, checked in this order: stage completed,
                // then new world record, then a winning streak of at least the configured length.
                if (RunInfo.StageType != AppRunner.StageType.Tutorial)
                {
                    if (RunInfo.ParkAction == GameRunInfo.ParkActionType.StageCompleted)
                        AppRunner.Rate(AppRunner.RatingSystemStarterType.ParkingCompleted);
                    else if (RunInfo.WorldsBestTime)
                        AppRunner.Rate(AppRunner.RatingSystemStarterType.NewWorldRecord);
                    else if (RunInfo.ParkingStreak >= AppRunner.GameConfig.Settings.RatingSystem.LevelsStreak)
                        AppRunner.Rate(AppRunner.RatingSystemStarterType.ParkingWonStreak);
                }

                PointsSound.volume = originalVolume;
            }

            else if ((RunInfo.StageType == AppRunner.StageType.Tutorial) &&
                     (RunInfo.ParkAction == GameRunInfo.ParkActionType.StageCompleted))
            {
                Managers.Profiles.Player.LastGame.Car = 100;
                Managers.Profiles.Player.LastGame.GameMode = (byte)AppRunner.GameModeType.TimeAttack;
                Managers.Profiles.Player.LastGame.Stage = (byte) AppRunner.StageType.SimpleParking;
                Managers.Profiles.Player.LastGame.Level = 1;

                Managers.Runner.Car = 100;
                Managers.Runner.GameMode = AppRunner.GameModeType.TimeAttack;
                Managers.Runner.Stage = AppRunner.StageType.SimpleParking;
                Managers.Runner.Level = Managers.Profiles.Player.LastGame.Level;

                // This check must run before Levels is cleared below. If the list is already
                // empty, All returns true and the achievement is still granted.
                if (Managers.Profiles.Player.Levels.All(l => l.ProgressPoints != 0))
                    AppRunner.Achieve(AppRunner.AchievementsTypes.AchievementStageSimpleParking);

                Managers.Profiles.Player.TutorialDone = true;

                // Let's remove the levels from the profile.
                Managers.Profiles.Player.Levels.Clear();
                Managers.Profiles.Player.UnlockedCars.Clear();

                // Saved right away, because the tutorial flag and the cleared level and car lists
                // would otherwise only live in memory.
                Managers.Profiles.Save(true, false);
            }

            // A short pause before the action buttons appear.
            yield return new WaitForSeconds(0.200f);

            if (RunInfo.GameMode == AppRunner.GameModeType.FreeRide)
            {
                Buttons.RefreshFreeRide(RunInfo.ParkAction);
            }
            else if (RunInfo.GameMode == AppRunner.GameModeType.ValetParking)
            {
                Buttons.RefreshValetParking();
            }
            else
            {
                Buttons.Refresh(RunInfo.ParkAction, true, RunInfo.StageType == AppRunner.StageType.Tutorial);
            }

            // The countdown starts only after the buttons are shown. It starts only for a
            // non-tutorial crash that left the flashback tile Enabled.
            if ((RunInfo.StageType != AppRunner.StageType.Tutorial) && _showFlashback)
                StartCoroutine("FlashbackTimer");
        }

        /// <summary>
        /// Builds the list of achievement types to re-check after a successful park and passes it
        /// to AppRunner.Achieve in a single call. Six general types are always included, plus types
        /// for the mode and, for some modes, the stage. Any mode other than the four handled throws
        /// ArgumentOutOfRangeException, which ends RefreshAfter before its button refresh runs.
        /// </summary>
        private void CallAchievements()
        {
            var achievements = new List<AppRunner.AchievementsTypes>
                {
                    AppRunner.AchievementsTypes.GameProgress,
                    AppRunner.AchievementsTypes.TotalCoins,
                    AppRunner.AchievementsTypes.TotalStars,
                    AppRunner.AchievementsTypes.PlayerLevel,
                    AppRunner.AchievementsTypes.DistanceDriven,
                    AppRunner.AchievementsTypes.DistanceDrivenSingleCar,
                };

            switch (RunInfo.GameMode)
            {
                case AppRunner.GameModeType.TimeAttack:
                    achievements.Add(AppRunner.AchievementsTypes.ParkedTimesTimeAttack);

                    if (RunInfo.StageType == AppRunner.StageType.SimpleParking)
                    {
                        achievements.Add(AppRunner.AchievementsTypes.TaCarsSimpleParking);
                        achievements.Add(AppRunner.AchievementsTypes.TaStarsSimpleParking);
                    }
                    else if (RunInfo.StageType == AppRunner.StageType.Supermarket)
                    {
                        achievements.Add(AppRunner.AchievementsTypes.TaCarsSupermarket);
                        achievements.Add(AppRunner.AchievementsTypes.TaStarsSupermarket);
                    }
                    else if (RunInfo.StageType == AppRunner.StageType.NewbiesArea)
                        achievements.Add(AppRunner.AchievementsTypes.TaStarsNewbiesArea);

                    break;

                case AppRunner.GameModeType.FreeRide:
                    achievements.Add(AppRunner.AchievementsTypes.LevelsFreeRide);
                    achievements.Add(AppRunner.AchievementsTypes.ParkedTimesFreeRide);

                    if (RunInfo.StageType == AppRunner.StageType.SimpleParking)
                        achievements.Add(AppRunner.AchievementsTypes.FrCarsSimpleParking);
                    else if (RunInfo.StageType == AppRunner.StageType.Supermarket)
                        achievements.Add(AppRunner.AchievementsTypes.FrCarsSupermarket);

                    break;

                case AppRunner.GameModeType.LostInAction:
                    achievements.Add(AppRunner.AchievementsTypes.LevelsLostInAction);
                    achievements.Add(AppRunner.AchievementsTypes.ParkedTimesLostInAction);

                    if (RunInfo.StageType == AppRunner.StageType.AmazingMaze)
                        achievements.Add(AppRunner.AchievementsTypes.LiaCarsAmazinMaze);
                    break;

                case AppRunner.GameModeType.ValetParking:
                    achievements.Add(AppRunner.AchievementsTypes.ParkedTimesValetParking);
                    break;

                default:
                    throw new ArgumentOutOfRangeException();
            }

            AppRunner.Achieve(achievements);
        }

        /// <summary>
        /// Gives the player 20 seconds to choose a flashback. The ring is refilled every frame:
        /// remaining seconds times 0.05 maps 20 s to 1.0 and 10 s to 0.5. When time runs out, the
        /// tile is set to Disabled.
        /// </summary>
        private IEnumerator FlashbackTimer()
        {
            var deadline = Time.time + 20.0f;
            while (Time.time < deadline)
            {
                FlashbackTimeLeftSprite.fillAmount = (deadline - Time.time) * 0.05f;
                // Yielding 0 resumes on the next frame.
                yield return 0;
            }
            FlashbackTimeLeftSprite.fillAmount = 0;

            FailureFlashback.ResetState(GameGuiFailure.FailureTileState.Disabled);
        }

        /// <summary>
        /// Records a flashback in the player's totals and lowers the crash count of the run's mode
        /// by one. The callers run this before changing scene. Valet parking and any other mode not
        /// listed throw ArgumentOutOfRangeException.
        /// </summary>
        private void ManageProfileOnFlashback()
        {
            Managers.Profiles.Player.Statistics.Totals.Flashbacks++;

            switch (RunInfo.GameMode)
            {
                case AppRunner.GameModeType.TimeAttack:
                    Managers.Profiles.Player.Statistics.Totals.GamesTimeAttack.Crashed--;
                    break;
                case AppRunner.GameModeType.FreeRide:
                    Managers.Profiles.Player.Statistics.Totals.GamesFreeRide.Crashed--;
                    break;
                case AppRunner.GameModeType.LostInAction:
                    Managers.Profiles.Player.Statistics.Totals.GamesLostInAction.Crashed--;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Leaves the results for the garage with the car-upgrade screen as the second scene. The
        /// banner ad is hidden first.
        /// </summary>
        private void BtnCarUpgrade(GameObject button)
        {
            AppAdvertisement.HideAd(AppAdvertisement.AdType.Banner);
            Managers.Runner.InitialScene = SceneType.Garage;
            Managers.Runner.InitialScene2 = SceneType.CarUpgrades;

            StartCoroutine(BackToMenu());
        }

        private void BtnFinish(GameObject button)
        {
            AppAdvertisement.HideAd(AppAdvertisement.AdType.Banner);

            // Valet parking restores the mode, car, stage and level the runner held before, from
            // its Prev fields. Every other mode sets the profile's last-played level back to 1.
            if (RunInfo.GameMode == AppRunner.GameModeType.ValetParking)
            {
                Managers.Runner.GameMode = Managers.Runner.PrevGameMode;
                Managers.Runner.Car = Managers.Runner.PrevCar;
                Managers.Runner.Stage = Managers.Runner.PrevStage;
                Managers.Runner.Level = Managers.Runner.PrevLevel;
            }
            else
            {
                Managers.Profiles.Player.LastGame.Level = 1;
            }

            Managers.Runner.InitialScene = SceneType.Garage;
            Managers.Runner.InitialScene2 = SceneType.None;

            StartCoroutine(BackToMenu());
        }

        private void BtnNext(GameObject button)
        {
            // Next, retry and start-again all go through ShowScene with no target scene. Only the
            // string argument tells them apart.
            StartCoroutine(ShowScene(SceneType.None, "WinFinish_BtnNext"));
        }

        private void BtnRetry(GameObject button)
        {
            StartCoroutine(ShowScene(SceneType.None, "WinFinish_BtnRetry"));
        }

        private void BtnStartAgain(GameObject button)
        {
            StartCoroutine(ShowScene(SceneType.None, "WinFinish_BtnStartAgain"));
        }

        /// <summary>
        /// Runs when a flashback video finishes. It sends an ads analytics event and then takes the
        /// same path as a free flashback: it closes the options, updates the statistics, stops the
        /// countdown and opens the flashback scene. Nothing is charged.
        /// </summary>
        private void AdvertisementWrapperOnFlashbackVideoCompleted(object sender, EventArgs eventArgs)
        {
            GoogleAnalytics.SendEvent("Ads", "video", "Flashback", 1L);

            _failureOptionsReady = false;
            ManageProfileOnFlashback();

            StopCoroutine("FlashbackTimer");

            ShowScene(SceneType.GameFlashback);
        }

        /// <summary>
        /// Resolves a flashback request, trying each way in order. The newbies area and practice
        /// mode are always free. Next comes the video route when the economy enables it and the
        /// tile is ready for video. Then a free flashback is consumed and the profile saved, or, if
        /// coins are short, the no-money window opens; otherwise the coin cost is spent.
        /// </summary>
        private void BtnFlashback(GameObject button)
        {
            if (!_failureOptionsReady)
                return;

            AppAdvertisement.HideAd(AppAdvertisement.AdType.Banner);

            // Newbies area or practice mode --> can flashback an unlimited number of times.
            if ((RunInfo.StageType == AppRunner.StageType.NewbiesArea) ||
                Managers.AppGameGui.GameManager.PracticeMode)
            {
                _failureOptionsReady = false;
                ManageProfileOnFlashback();

                StopCoroutine("FlashbackTimer");

                ShowScene(SceneType.GameFlashback);
                return;
            }

            // Watch a video to continue.
            if (AppRunner.GameConfig.Settings.Economy.FlashbackAfterVideo && FailureFlashback.ReadyForVideo)
            {
                // If no flashback video is available, the tile is refreshed to Enabled with the
                // current free count and cost, and the handler returns. The player can then tap
                // again.
                if (!AppAdvertisement.IsAvailable(
                    AppAdvertisement.AdType.Video, AppAdvertisement.VideoType.Flashback))
                {
                    FailureFlashback.Reset(GameGuiFailure.FailureTileState.Enabled,
                                           Managers.Profiles.Player.UnlockedFeatures.FreeFlashbacks,
                                           Managers.Runner.Config.Settings.Costs.Flashback, false);
                    return;
                }

                // The tile is disabled while the video plays. The rest of the flashback happens in
                // AdvertisementWrapperOnFlashbackVideoCompleted.
                FailureFlashback.ResetState(GameGuiFailure.FailureTileState.Disabled);

                AppAdvertisement.ShowAd(AppAdvertisement.AdType.Video,
                                        AppAdvertisement.VideoType.Flashback);
                return;
            }

            if (Managers.Profiles.Player.UnlockedFeatures.FreeFlashbacks > 0)
            {
                _failureOptionsReady = false;
                ManageProfileOnFlashback();
                Managers.Profiles.Player.UnlockedFeatures.FreeFlashbacks--;
                Managers.Profiles.Save(true, false);

                StopCoroutine("FlashbackTimer");

                ShowScene(SceneType.GameFlashback);
            }
            else if (Managers.Runner.Config.Settings.Costs.Flashback > Managers.Profiles.Player.OwnedCoins)
            {
                // The window receives this object so it knows which screen opened it. This
                // interface is hidden until BtnWindowCancel shows it again.
                NoMoneyWindow.Refresh(gameObject);
                InterfaceObject.SetActive(false);
                StartCoroutine(NoMoneyWindow.Show(true));
            }

            else
            {
                _failureOptionsReady = false;
                ManageProfileOnFlashback();
                // The flashback cost is passed as the middle argument of ActionSpend; the other
                // two are 0.
                Managers.Profiles.ActionSpend(0, Managers.Runner.Config.Settings.Costs.Flashback, 0);

                StopCoroutine("FlashbackTimer");

                ShowScene(SceneType.GameFlashback);
            }
        }

        /// <summary>
        /// Runs when a skip-level video finishes. It sends an ads analytics event and skips without
        /// payment. On a completed stage it finishes through BtnFinish; otherwise it opens the
        /// skip-level scene.
        /// </summary>
        private void AdvertisementWrapperOnSkipLevelVideoCompleted(object sender, EventArgs eventArgs)
        {
            GoogleAnalytics.SendEvent("Ads", "video", "SkipLevel", 1L);
            _failureOptionsReady = false;
            if (RunInfo.ParkAction == GameRunInfo.ParkActionType.StageCompleted)
                BtnFinish(FailureSkipLevel.Button.gameObject);
            else
                StartCoroutine(ShowScene(SceneType.None, "WinFinish_BtnSkipLevel"));
        }

        /// <summary>
        /// Resolves a skip request. Payment applies only in one case: the level has no progress
        /// yet, it is not a tutorial, the skip is not already paid, and the stage is not the
        /// newbies area. In that case the video route comes first, then a free skip, which is
        /// consumed and saved, and then the coin cost, with the no-money window if coins are short.
        /// In every other case the skip is free.
        /// </summary>
        private void BtnSkipLevel(GameObject button)
        {
            if (!_failureOptionsReady)
                return;
            if ((RunInfo.ProgressOld == 0) && (RunInfo.StageType != AppRunner.StageType.Tutorial))
            {
                if (!_skipAlreadyPaid && (RunInfo.StageType != AppRunner.StageType.NewbiesArea))
                {
                    if (AppRunner.GameConfig.Settings.Economy.SkipLevelAfterVideo && FailureSkipLevel.ReadyForVideo)
                    {
                        if (!AppAdvertisement.IsAvailable(
                            AppAdvertisement.AdType.Video, AppAdvertisement.VideoType.SkipLevel))
                        {
                            FailureSkipLevel.Reset(GameGuiFailure.FailureTileState.Enabled,
                                                   Managers.Profiles.Player.UnlockedFeatures.FreeSkipLevel,
                                                   Managers.Runner.Config.Settings.Costs.SkipLevel, false);
                            return;
                        }

                        FailureSkipLevel.ResetState(GameGuiFailure.FailureTileState.Disabled);

                        AppAdvertisement.ShowAd(AppAdvertisement.AdType.Video,
                                                AppAdvertisement.VideoType.SkipLevel);
                        return;
                    }

                    if (Managers.Profiles.Player.UnlockedFeatures.FreeSkipLevel > 0)
                    {
                        // Only skips taken through the free or coin routes add to LevelsSkipped.
                        // Free cases and video skips do not count.
                        Managers.Profiles.Player.Statistics.Totals.LevelsSkipped++;

                        Managers.Profiles.Player.UnlockedFeatures.FreeSkipLevel--;
                        Managers.Profiles.Save(true, false);
                    }
                    else
                    {
                        if (Managers.Runner.Config.Settings.Costs.SkipLevel > Managers.Profiles.Player.OwnedCoins)
                        {
                            NoMoneyWindow.Refresh(gameObject);
                            InterfaceObject.SetActive(false);
                            StartCoroutine(NoMoneyWindow.Show(true));
                            return;
                        }

                        Managers.Profiles.Player.Statistics.Totals.LevelsSkipped++;
                        Managers.Profiles.ActionSpend(0, Managers.Runner.Config.Settings.Costs.SkipLevel, 0);
                    }
                }
            }

            // Reached for free skips and after payment. The video route returns earlier and
            // finishes in the video event handler.
            _failureOptionsReady = false;
            if (RunInfo.ParkAction == GameRunInfo.ParkActionType.StageCompleted)
                BtnFinish(button);
            else
                StartCoroutine(ShowScene(SceneType.None, "WinFinish_BtnSkipLevel"));
        }

        /// <summary>
        /// Clears the Animating flag on the reward panels and all three progress bars. RefreshAfter
        /// also calls it when the count-up ends.
        /// </summary>
        private void BackColliderTap()
        {
            SuccessPanels.Animating = false;
            LevelProgressFr.Animating = false;
            LevelProgressLia.Animating = false;
            LevelProgressTa.Animating = false;
        }

        /// <summary>
        /// Closes the no-money window and brings this interface back. It reverses the step taken
        /// when coins were short; the player can then try again.
        /// </summary>
        private void BtnWindowCancel()
        {
            NoMoneyWindow.Refresh(null);
            StartCoroutine(NoMoneyWindow.Show(false));
            InterfaceObject.SetActive(true);
        }

        /// <summary>
        /// Closes the no-money window and goes to the coin store. The banner ad is hidden first.
        /// </summary>
        private void BtnWindowStore()
        {
            AppAdvertisement.HideAd(AppAdvertisement.AdType.Banner);
            NoMoneyWindow.Refresh(null);
            StartCoroutine(NoMoneyWindow.Show(false));
            ShowScene(SceneType.StoreCoins);
        }

        /// <summary>
        /// Dismisses the world-record popup, stopping its sound if it is still playing, and posts a
        /// world-record story with the new and previous times. It then calls Show(true) again;
        /// because ProcessedWorldRecord is now set, that call shows the normal results.
        /// </summary>
        private void BtnWorldRecordOk()
        {
            if (_wrSound != null)
                _wrSound.Stop();
            WorldRecord.SetActive(false);
            AppFacebooks.StoryWorldRecord(GameLocalization.Game.Stages.GetStageName(RunInfo.StageType),
                                          RunInfo.LevelNumber, RunInfo.BestTimeNew, RunInfo.WorldsRecordOld,
                                          RunInfo.CarType);
            StartCoroutine(Show(true));
        }

        private void BtnWatchVideo()
        {
            // The offer is hidden at once so the video cannot be requested twice. This handler
            // grants no reward itself.
            WatchVideo.SetActive(false);
            AppAdvertisement.ShowAd(AppAdvertisement.AdType.Video, AppAdvertisement.VideoType.None);
        }

        private void BtnGoogleLeaderboards()
        {
            if (AppGooglePlus.IsAuthenticated)
            {
                AppGooglePlus.ShowLeaderboards();
            }
            else
            {
                // When not signed in, a sign-in is attempted first, and the leaderboards open only
                // if it succeeds. A failed or cancelled sign-in does nothing.
                AppGooglePlus.SignIn(delegate(bool b)
                    {
                        if (b) AppGooglePlus.ShowLeaderboards();
                    }, false);
            }
        }
    }
}
