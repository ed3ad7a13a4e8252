using System;
using System.Collections;
using System.Linq;
using Base;
using Management;
using UnityEngine;
using UserInterface;
using SceneType = UserInterface.UserInterfaceHelper.SceneType;

namespace Stages
{
    /// <summary>
    /// The game scene's controller: prepares the level of the runner's stage, times the run, ends
    /// it as parked, crashed or too slow, fills the run result and opens the finish window. The
    /// windows reach it by the WinStart_* and WinFinish_* messages; the car's triggers and
    /// collisions by OnParked, OnCrashed and OnTooSlow, the level's by OnWaypoint, OnBonusStar,
    /// OnTimePenalty, OnUnlimitedTime and OnDriven.
    /// </summary>
    public class GameManager : BaseBehaviour
    {
        /// <summary>
        /// Seconds a flashback winds the run back.
        /// </summary>
        public float FlashbackSeconds = 3f;

        private AppGameGui _gui;
        private StageSerializable _stage;
        private SerialTime _times;
        private int _levels;
        private float _time;
        private float _distance;
        private int _waypoints;
        private int _bonusStars;
        private bool _running;
        private bool _paused;

        /// <summary>
        /// Successful parks in a row this session.
        /// </summary>
        private static int _parkingStreak;

        public bool Parked { get; private set; }
        public bool Crashed { get; private set; }
        public bool TooSlow { get; private set; }

        /// <summary>
        /// A practice run: unlimited flashbacks, no skipping.
        /// </summary>
        public bool PracticeMode { get; }

        public bool EnvironmentHighQuality { get; private set; }

        private static MainMenuManagers Managers
        {
            get { return UserInterfaceHelper.Managers; }
        }

        private IEnumerator Start()
        {
            _gui = FindObjectOfType(typeof(AppGameGui)) as AppGameGui;
            _gui.GameManager = this;

            AppAdvertisement.GetInstance().Initialize(Managers.Runner.Config.Settings.Advertising, Managers.Profiles.Player.SessionNr);

            AppFacebooks.Init();
            SetEnvironmentQuality(Managers.Profiles.Options.Graphics.HighQualityEnv);
            UpdateSounds();

            // Every window parks itself in its Start before the first one is shown.
            yield return null;

            yield return StartCoroutine(_gui.Run());
            PrepareLevel();
            yield return StartCoroutine(_gui.SwitchScenes(StartScene()));
        }

        private void Update()
        {
            if (Crashed && _gui.ActiveScene == SceneType.GameFlashback && !_gui.SwitchingScenes)
            {
                Flashback();
            }

            if (!_running || _paused)
            {
                return;
            }

            _time += Time.deltaTime;
            if (Managers.Runner.GameMode == AppRunner.GameModeType.TimeAttack)
            {
                _gui.Toolbar.TimeAttack.Refresh(_time);
                if (_times.Third > 0f && _time > _times.Third && !_gui.Toolbar.TimeAttack.UnlimitedTimePowerUp)
                {
                    OnTooSlow();
                }
            }
        }

        /// <summary>
        /// The start window of the current mode; the tutorial opens with its own window.
        /// </summary>
        private static SceneType StartScene()
        {
            if (Managers.Runner.Stage == AppRunner.StageType.Tutorial)
            {
                return SceneType.GameTutorial;
            }

            switch (Managers.Runner.GameMode)
            {
                case AppRunner.GameModeType.FreeRide:
                    return SceneType.GameWindowStartFreeRide;
                case AppRunner.GameModeType.LostInAction:
                    return SceneType.GameWindowStartLostInAction;
                case AppRunner.GameModeType.ValetParking:
                    return SceneType.GameWindowStartValetParking;
                default:
                    return SceneType.GameWindowStartTimeAttack;
            }
        }

        /// <summary>
        /// Loads the runner's level and resets the run and the toolbar for it.
        /// </summary>
        private void PrepareLevel()
        {
            var runner = Managers.Runner;
            _stage = runner.LoadLevelXml();
            _levels = runner.GameMode == AppRunner.GameModeType.LostInAction ? _stage.Maze.Count : _stage.Levels.Count;
            runner.Level = Mathf.Clamp(runner.Level, 1, Math.Max(1, _levels));

            var level = runner.Level <= _stage.Levels.Count ? _stage.Levels[runner.Level - 1] : new SerialLevel();
            _times = level.Times.FirstOrDefault(t => t.CarId == runner.Car) ?? level.Times.FirstOrDefault() ?? new SerialTime();

            Parked = Crashed = TooSlow = false;
            _running = false;
            _time = _distance = 0f;
            _waypoints = _bonusStars = 0;
            PauseGame(false);

            var toolbar = _gui.Toolbar;
            toolbar.ShowBackButton(false);
            switch (runner.GameMode)
            {
                case AppRunner.GameModeType.TimeAttack:
                    toolbar.Common.Refresh(runner.Level, _levels);
                    toolbar.TimeAttack.Reset(_times, FormatTime(WorldRecord()));
                    break;
                case AppRunner.GameModeType.FreeRide:
                    var record = FindLevel();
                    toolbar.FreeRide.Reset();
                    toolbar.FreeRide.Refresh(record == null ? 0 : record.ProgressPoints);
                    break;
                case AppRunner.GameModeType.LostInAction:
                    toolbar.Common.Refresh(runner.Level, _levels);
                    var maze = _stage.Maze[runner.Level - 1];
                    // The reward shown is the progress point a lost-in-action park pays (Finish).
                    toolbar.LostInAction.Reset(1, maze.BonusStars, maze.Waypoints);
                    break;
            }

            if (runner.GameMode != AppRunner.GameModeType.ValetParking)
            {
                Managers.Profiles.UpdateLastGame(runner.Car, runner.GameMode, runner.Stage, (byte)runner.Level);
            }
        }

        private static Profiles.ProfilePlayerLevel FindLevel()
        {
            var runner = Managers.Runner;
            return Managers.Profiles.Player.Levels.FirstOrDefault(l => l.GameMode == (byte)runner.GameMode && l.Stage == (byte)runner.Stage &&
                                                                       l.Car == runner.Car && l.LevelNumber == runner.Level);
        }

        /// <summary>
        /// The best time known for the level: the best reference time of any car, or the player's
        /// own best on it in any car when faster.
        /// </summary>
        private float WorldRecord()
        {
            var runner = Managers.Runner;
            var level = runner.Level <= _stage.Levels.Count ? _stage.Levels[runner.Level - 1] : null;
            var record = level == null || level.Times.Count == 0 ? float.MaxValue : level.Times.Min(t => t.First);
            foreach (var l in Managers.Profiles.Player.Levels.Where(l => l.GameMode == (byte)runner.GameMode &&
                                                                         l.Stage == (byte)runner.Stage && l.LevelNumber == runner.Level && l.BestTime > 0))
            {
                record = Math.Min(record, l.BestTime);
            }

            return record == float.MaxValue ? 0f : record;
        }

        /// <summary>
        /// The car cannot drive without fuel or when wrecked, outside the free stages and unlimited
        /// time.
        /// </summary>
        internal static bool UsesCar()
        {
            var runner = Managers.Runner;
            return AppRunner.CarInfo.Owned != null && runner.GameMode != AppRunner.GameModeType.ValetParking &&
                   runner.Stage != AppRunner.StageType.Tutorial && runner.Stage != AppRunner.StageType.NewbiesArea &&
                   Managers.Profiles.Player.UnlockedFeatures.UnlimitedFuelRepairSeconds <= 0;
        }

        /// <summary>
        /// Start button of the start windows and the tutorial window: drives off, using one fuel
        /// point; an empty or wrecked car goes to the mechanic instead.
        /// </summary>
        private void WinStart_BtnStart()
        {
            // A run left through the pause menu starts over, also one that ended while paused.
            if (_running || Parked || Crashed || TooSlow)
            {
                PrepareLevel();
            }

            var car = AppRunner.CarInfo.Owned;
            if (UsesCar())
            {
                if (car.CurrentFuel <= 0 || car.CurrentDamage >= car.MaxDamage)
                {
                    StartCoroutine(_gui.SwitchScenes(SceneType.CarMechanic));
                    return;
                }

                car.CurrentFuel--;
                Managers.Profiles.Save(true, false);
                _gui.Toolbar.RefreshFuelRepairs();
            }

            _running = true;
            StartCoroutine(_gui.SwitchScenes(SceneType.GameControls));
        }

        /// <summary>
        /// A level was picked in the level list during the game.
        /// </summary>
        private void WinStart_ChangedLevel()
        {
            Restart(Managers.Runner.Level);
        }

        private void WinFinish_BtnNext()
        {
            Restart(Managers.Runner.Level + 1);
        }

        private void WinFinish_BtnRetry()
        {
            Restart(Managers.Runner.Level);
        }

        private void WinFinish_BtnStartAgain()
        {
            Restart(1);
        }

        /// <summary>
        /// Skipping opens the next level (its record) without playing this one.
        /// </summary>
        private void WinFinish_BtnSkipLevel()
        {
            var runner = Managers.Runner;
            if (runner.Level < _levels)
            {
                Managers.Profiles.Player.GetLevel((byte)runner.GameMode, (byte)runner.Stage, runner.Car, runner.Level + 1);
            }

            Restart(runner.Level + 1);
        }

        private void WinPause_BtnRestart()
        {
            Restart(Managers.Runner.Level);
        }

        private void Restart(int level)
        {
            Managers.Runner.Level = level > _levels ? 1 : level;
            PrepareLevel();
            Managers.Profiles.Save(true, false);
            StartCoroutine(_gui.SwitchScenes(StartScene()));
        }

        public void PauseGame(bool paused)
        {
            _paused = paused;
            _gui.Toolbar.GamePaused = paused;
        }

        public void SetEnvironmentQuality(bool highQuality)
        {
            EnvironmentHighQuality = highQuality;
        }

        /// <summary>
        /// Applies the mute-sound option to the scene's audio.
        /// </summary>
        public void UpdateSounds()
        {
            var volume = Managers.Profiles.Options.Sound.MuteSound ? 0f : 1f;
            foreach (AudioSource source in FindObjectsOfType(typeof(AudioSource)))
            {
                source.volume = volume;
            }
        }

        /// <summary>
        /// Free ride: takes the stars collected so far, which ends the run as parked.
        /// </summary>
        public void ToolClaimFreeRideStars()
        {
            if (Managers.Runner.GameMode == AppRunner.GameModeType.FreeRide)
            {
                OnParked();
            }
        }

        /// <summary>
        /// The car has stopped in its parking place.
        /// </summary>
        public void OnParked()
        {
            if (EndRun())
            {
                Parked = true;
                Finish();
            }
        }

        public void OnCrashed()
        {
            if (!EndRun())
            {
                return;
            }

            Crashed = true;
            var car = AppRunner.CarInfo.Owned;
            if (UsesCar() && car.CurrentDamage < car.MaxDamage)
            {
                car.CurrentDamage++;
                _gui.Toolbar.RefreshFuelRepairs();
            }

            Finish();
        }

        public void OnTooSlow()
        {
            if (EndRun())
            {
                TooSlow = true;
                Finish();
            }
        }

        /// <summary>
        /// Lost in action: the car reached a waypoint of the maze.
        /// </summary>
        public void OnWaypoint()
        {
            _gui.Toolbar.LostInAction.RefreshProgress(++_waypoints);
        }

        /// <summary>
        /// Lost in action: the car took a bonus star; a park pays it with the extra stars.
        /// </summary>
        public void OnBonusStar()
        {
            _gui.Toolbar.LostInAction.RefreshBonus(++_bonusStars);
        }

        /// <summary>
        /// Time attack: seconds added to the run's time.
        /// </summary>
        public void OnTimePenalty(int seconds)
        {
            _time += seconds;
            _gui.Toolbar.AnimateToolbarFloatText(ToolbarHelper.ToolbarFloatType.TimePenalty, seconds);
        }

        /// <summary>
        /// Time attack: the unlimited-time power-up lets the run go on past the last goal time.
        /// </summary>
        public void OnUnlimitedTime()
        {
            _gui.Toolbar.TimeAttack.UnlimitedTimePowerUp = true;
        }

        /// <summary>
        /// The car drove that many meters.
        /// </summary>
        public void OnDriven(float meters)
        {
            _distance += meters;
        }

        private bool EndRun()
        {
            if (!_running || Parked || Crashed || TooSlow)
            {
                return false;
            }

            _running = false;
            return true;
        }

        /// <summary>
        /// A paid flashback: winds the run back and drives on, as the same attempt.
        /// </summary>
        private void Flashback()
        {
            Crashed = false;
            FindLevel().Attempt--;
            // The crash's finish has passed on the distance driven so far.
            _distance = 0f;
            _time = Math.Max(0f, _time - FlashbackSeconds);
            if (Managers.Runner.GameMode == AppRunner.GameModeType.TimeAttack)
            {
                _gui.Toolbar.TimeAttack.RefreshFlashback(_time);
            }

            // A run that crashed while paused comes here from the finish window shown on resuming.
            PauseGame(false);
            _gui.Toolbar.ShowBackButton(false);
            _running = true;
            StartCoroutine(_gui.SwitchScenes(SceneType.GameControls));
        }

        /// <summary>
        /// Records the run in the level's profile entry and opens the finish window with the result.
        /// Progress points: time attack 3/2/1 for the gold/silver/bronze reference time (SerialTime
        /// First/Second/Third), free ride 3 per park (one of 5 stars, 15 at most), lost in action 1.
        /// Rewards: new progress points pay stars (the car's Multiplier and the bonus stars taken add
        /// the extras), experience is points x ExperienceMultiplier x RewardsMultipler, plus
        /// ExperienceMultiplier for a first try and per level of a completed stage; a new best time
        /// pays WorldsBestCoins and WorldsBestExperience; valet parking pays the paycheck and the
        /// streak bonus in coins.
        /// </summary>
        private void Finish()
        {
            var runner = Managers.Runner;
            var economy = runner.Config.Settings.Economy;
            var info = new GameRunInfo
            {
                StageType = runner.Stage,
                GameMode = runner.GameMode,
                CarType = runner.Car,
                LevelNumber = runner.Level,
                LastLevel = runner.GameMode != AppRunner.GameModeType.ValetParking && runner.Level >= _levels,
                BestTimeNew = _time,
                WorldsRecordOld = runner.GameMode == AppRunner.GameModeType.TimeAttack ? WorldRecord() : 0f,
                LevelDistance = _distance
            };

            info.ParkAction = Parked
                ? (info.LastLevel ? GameRunInfo.ParkActionType.StageCompleted : GameRunInfo.ParkActionType.Parked)
                : (TooSlow ? GameRunInfo.ParkActionType.TooSlow : GameRunInfo.ParkActionType.Crashed);

            _parkingStreak = Parked ? _parkingStreak + 1 : 0;
            info.ParkingStreak = _parkingStreak;

            var points = 0;
            if (runner.GameMode != AppRunner.GameModeType.ValetParking)
            {
                var level = Managers.Profiles.Player.GetLevel((byte)runner.GameMode, (byte)runner.Stage, runner.Car, runner.Level);
                level.Attempt++;
                info.Attempt = level.Attempt;
                info.ProgressOld = info.ProgressNew = level.ProgressPoints;
                info.GoogleLevelPointsOld = info.GoogleLevelPoints = level.LeaderboardsScore;

                if (Parked)
                {
                    switch (runner.GameMode)
                    {
                        case AppRunner.GameModeType.TimeAttack:
                            points = _time <= _times.First ? 3 : _time <= _times.Second ? 2 : 1;
                            info.ProgressNew = Math.Max(info.ProgressOld, points);
                            info.WorldsBestTime = runner.Stage != AppRunner.StageType.Tutorial && info.WorldsRecordOld > 0f && _time < info.WorldsRecordOld;
                            if (level.BestTime == 0f || _time < level.BestTime)
                            {
                                level.BestTime = _time;
                                level.LeaderboardsScore = Mathf.RoundToInt((1f - level.BestTime / (_times.Third + runner.Config.DifficultyNormalSeconds)) * 1000);
                            }

                            break;
                        case AppRunner.GameModeType.FreeRide:
                            points = 3;
                            info.ProgressNew = Math.Min(15, info.ProgressOld + points);
                            break;
                        default:
                            points = 1;
                            info.ProgressNew = Math.Max(info.ProgressOld, points);
                            break;
                    }

                    level.ProgressPoints = info.ProgressNew;
                    info.GoogleLevelPoints = level.LeaderboardsScore;
                }
            }

            if (Parked)
            {
                var reward = info.Reward;
                var gained = runner.GameMode == AppRunner.GameModeType.FreeRide
                    ? info.ProgressNew / 3 - info.ProgressOld / 3
                    : info.ProgressNew - info.ProgressOld;
                reward.StarsLevel = gained;
                var multiplier = AppRunner.CarInfo.Settings.Multiplier;
                reward.StarsExtras = (multiplier > 1f ? Mathf.RoundToInt(gained * (multiplier - 1f)) : 0) + _bonusStars;
                reward.ExpLevel = Mathf.RoundToInt(Math.Max(1, points) * economy.ExperienceMultiplier * economy.RewardsMultipler);
                reward.ExpFirstTry = info.Attempt == 1 ? economy.ExperienceMultiplier : 0;
                reward.ExpExtras = info.ParkAction == GameRunInfo.ParkActionType.StageCompleted ? _levels * economy.ExperienceMultiplier : 0;
                if (info.WorldsBestTime)
                {
                    reward.CoinsWorldsBest = economy.WorldsBestCoins;
                    reward.ExpBestTime = economy.WorldsBestExperience;
                }

                if (runner.GameMode == AppRunner.GameModeType.ValetParking)
                {
                    reward.CoinsWorldsBest = runner.ValetParkingPaycheck + runner.ValetParkingStreak;
                }

                AppGooglePlus.UpdateLeaderboards();
            }

            Managers.Profiles.Save(true, false);
            _gui.GameGui.WindowFinish.RunInfo = info;
            // A run that ends while paused shows its finish window on resuming (AppGameGui.SwitchScenes).
            if (!_paused)
            {
                StartCoroutine(_gui.SwitchScenes(SceneType.GameWindowFinish));
            }
        }
    }
}
