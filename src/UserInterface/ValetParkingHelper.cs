/*
 * Runs the valet-parking side job: when it becomes available, a countdown panel, a detail screen
 * with streak and pay, and mission start. The profile's NextWork holds when the job opens;
 * SetupNextWork sets it a random number of seconds ahead, both when it is missing and after each
 * started mission. Refresh picks the car, resets a broken streak and writes pay values to the
 * runner. BtnStartMission relies on the car and the day span that Refresh leaves behind. The
 * runner's current mode, car, stage and level are saved into its Prev fields before the mission
 * replaces them.
 */
using System;
using System.Collections;
using System.Linq;
using Base;
using Management;
using Profiles;
using UnityEngine;
using Random = UnityEngine.Random;

namespace UserInterface
{
    public class ValetParkingHelper : UserInterfaceHelper
    {
        public UILabel Value1;
        public UILabel Value2;
        public UILabel Value3;
        public UILabel Value4;
        public UISprite CarImage;
        public GameObject Panel;
        public GameObject TimerPanel;
        public UILabel Timer;
        public UISprite Icon;
        public TweenWidth IconTweenW;
        public TweenHeight IconTweenH;
        public UIPlaySound IconSound;
        public UIButtonMessage IconMessage;

        #region Hidden

        /// <summary>
        /// Whole calendar days between the last job and today, set by Refresh and read by
        /// BtnStartMission to decide whether the streak grows.
        /// </summary>
        private TimeSpan _lastMissionSpan;
        /// <summary>
        /// Icon size captured in Start and restored in PanelShow, undoing any size changes from the
        /// width and height tweens.
        /// </summary>
        private int _iconWidth, _iconHeight;
        private bool _panelVisible;
        /// <summary>
        /// 100 means no car is chosen yet; Refresh picks one and BtnStartMission clears it, so
        /// repeated Refresh calls keep the same car until a mission starts.
        /// </summary>
        private byte _car = 100;

        #endregion

        #region Mono

        private void Start()
        {
            InterfaceObject.SetActive(false);
            _iconWidth = Icon.width;
            _iconHeight = Icon.height;
            IconMessage.enabled = false;
        }
        #endregion

        #region Public

        /// <summary>
        /// Reading this has a side effect: it schedules NextWork if none exists. It is true only
        /// when the tutorial is done and NextWork is now or earlier.
        /// </summary>
        public bool IsAvailable
        {
            get
            {
                if (!Managers.Profiles.Player.ValetParking.NextWork.HasValue)
                    SetupNextWork();

                return Managers.Profiles.Player.TutorialDone &&
                       DateTime.Compare(Managers.Profiles.Player.ValetParking.NextWork.Value, DateTime.Now) <= 0;
            }
        }

        public override IEnumerator Show(bool visible)
        {
            if (visible) { Refresh(); }
            yield return StartCoroutine(base.Show(visible));
        }

        public void PanelShow(bool visible)
        {
            _panelVisible = visible;
            if (visible)
            {
                var isAvailable = IsAvailable;
                // When the job is unavailable the countdown shows, the icon plays the error sound
                // and its click message stays disabled.
                TimerPanel.SetActive(!isAvailable);
                Icon.width = _iconWidth;
                Icon.height = _iconHeight;
                IconSound.audioClip = isAvailable ? SoundClick : SoundError;
                IconMessage.enabled = isAvailable;

                if (!isAvailable)
                    StartCoroutine("ValetTimer");
            }
            else
            {
                StopCoroutine("ValetTimer");
            }
            
            Panel.SetActive(visible);
        }

        public static void SetupNextWork()
        {
            // NextWork becomes now plus a random number of seconds between MinInterval and
            // MaxInterval from the settings.
            Managers.Profiles.Player.ValetParking.NextWork = DateTime.Now.AddSeconds(
                        Random.Range(Managers.Runner.Config.Settings.ValetParking.MinInterval,
                            Managers.Runner.Config.Settings.ValetParking.MaxInterval));
    
        }

        #endregion

        #region Protected

        private IEnumerator ValetTimer()
        {
            while (true)
            {
                // NextWork.Value is safe to read here because PanelShow evaluated IsAvailable,
                // which sets it, before starting this loop.
                var span = Managers.Profiles.Player.ValetParking.NextWork.Value - DateTime.Now;
                // A negative remaining span means the job is due; the loop ends and the panel is
                // refreshed only if it is still open and the job available (else it would restart the timer).
                if (span.TotalSeconds < 0)
                {
                    if (_panelVisible && IsAvailable)
                    {
                        PanelShow(true);
                    }
                    yield break;
                }
                else
                {
                    // The countdown label is updated once per second.
                    Timer.text = FormatTimeHoursMinutesSeconds((float)span.TotalSeconds);
                    yield return new WaitForSeconds(1);
                }
            }
        }

        private void Refresh()
        {
            if (_car == 100)
            {
                // Reseeds Unity's shared random generator with whole seconds since startup, then
                // picks a car from the configured valet list.
                Random.seed = (int)Time.time;
                _car = AppRunner.GameConfig.Settings.ValetParking.Cars[Random.Range(0,AppRunner.GameConfig.Settings.ValetParking.Cars.Count)];
            }

            var config = Managers.Runner.Config.Cars.FirstOrDefault(c => c.Type == _car);

            CarImage.spriteName = config.AtlasName;
            var pos = CarImage.transform.localPosition;
            // The car image sits 40 units above the configured car-picker vertical position.
            pos.y = config.CarPickerVertPosition + 40;
            CarImage.transform.localPosition = pos;
            CarImage.MakePixelPerfect();

            if (Managers.Profiles.Player.ValetParking.LastWork.HasValue)
            {
                // Times are cut to dates so the span counts calendar days: a job at 23:00
                // yesterday and now 01:00 gives 1 day and keeps the streak, while 2 or more days
                // reset it.
                var lastWork = new DateTime(
                    Managers.Profiles.Player.ValetParking.LastWork.Value.Year,
                    Managers.Profiles.Player.ValetParking.LastWork.Value.Month,
                    Managers.Profiles.Player.ValetParking.LastWork.Value.Day);
                var today = new DateTime(DateTime.Now.Year,DateTime.Now.Month,DateTime.Now.Day);
                _lastMissionSpan = today - lastWork;
                if (_lastMissionSpan.TotalDays > 1)
                    Managers.Profiles.Player.ValetParking.CurrentStreak = 0;
            }
            else
            {
                Managers.Profiles.Player.ValetParking.CurrentStreak = 0;
                // MaxValue makes the later TotalDays > 0 check count a first-ever job toward the
                // streak.
                _lastMissionSpan = TimeSpan.MaxValue;
            }

            Managers.Runner.ValetParkingPaycheck = Managers.Runner.Config.Settings.ValetParking.Paycheck;
            // Streak bonus is the streak times StreakValue, capped at StreakMax; a streak of 4
            // with a value of 50 and a max of 150 gives 200, capped to 150.
            Managers.Runner.ValetParkingStreak = Managers.Profiles.Player.ValetParking.CurrentStreak *
                                                 Managers.Runner.Config.Settings.ValetParking.StreakValue;
            if (Managers.Runner.ValetParkingStreak >
                Managers.Runner.Config.Settings.ValetParking.StreakMax)
                Managers.Runner.ValetParkingStreak =
                    Managers.Runner.Config.Settings.ValetParking.StreakMax;

            if (Managers.Profiles.Player.ValetParking.LastWork.HasValue)
            {
                var sinceLastWork = DateTime.Now - Managers.Profiles.Player.ValetParking.LastWork.Value;
                // Elapsed time is floored: under 24 hours it shows as hours, otherwise as whole
                // days, so 30 hours shows as 1 day.
                var hours = Mathf.FloorToInt((float)sinceLastWork.TotalHours);
                if (hours < 24)
                {
                    Value1.text = string.Format("{0} {1}", hours, GameLocalization.Game.ValetParking.GetHourAgo(hours));
                }

                else
                {
                    var days = Mathf.FloorToInt((float)sinceLastWork.TotalDays);
                    Value1.text = string.Format("{0} {1}", days, GameLocalization.Game.ValetParking.GetDayAgo(days));
                }
            }
            else
            {
                Value1.text = GameLocalization.Game.ValetParking.NotAvailableShort;
            }

            Value2.text = string.Format("{0} {1}",
                Managers.Profiles.Player.ValetParking.CurrentStreak,
                GameLocalization.Game.ValetParking.GetDayRow(Managers.Profiles.Player.ValetParking.CurrentStreak));
            Value3.text = Managers.Runner.ValetParkingPaycheck.ToString();
            Value4.text = string.Format("{0} / {1}", Managers.Runner.ValetParkingStreak,Managers.Runner.Config.Settings.ValetParking.StreakMax);
        }

        #endregion
        
        #region OnClick Handlers
        private void BtnStartMission()
        {
            // The previous session is stored so it can be restored after the mission.
            Managers.Runner.PrevGameMode = Managers.Runner.GameMode;
            Managers.Runner.PrevCar = Managers.Runner.Car;
            Managers.Runner.PrevStage = Managers.Runner.Stage;
            Managers.Runner.PrevLevel = Managers.Runner.Level;
            Managers.Runner.GameMode = AppRunner.GameModeType.ValetParking;
            Managers.Runner.Car = _car;
            // The stage is drawn from the configured valet list, and the level is then drawn from
            // that stage's level count.
            Managers.Runner.Stage = AppRunner.GameConfig.Settings.ValetParking.Stages[Random.Range(0, AppRunner.GameConfig.Settings.ValetParking.Stages.Count)];
            // Random.Range with ints excludes the upper bound, so + 1 lets the last level be picked.
            Managers.Runner.Level = Random.Range(1, Managers.Runner.Config.Stages.FirstOrDefault(s => s.Type == Managers.Runner.Stage).Levels + 1);

            AppRunner.CarInfo.Type = _car;
            // The loaned car gets a random paint and rim index within the config arrays, upgrade
            // levels from 0 to 2, and fuel and damage limits of 10.
            AppRunner.CarInfo.Owned = new ProfilePlayerCar(_car)
            {
                BodyColorNr = Random.Range(0, Managers.Runner.Config.Customization.RepaintColors.Length),
                RimsSetNr = Random.Range(0, Managers.Runner.Config.Customization.Rims.Length),
                CurrentFuel = 10,
                MaxFuel = 10,
                MaxDamage = 10,
                UpgradeAcceleration = Random.Range(0, 3),
                UpgradeBraking = Random.Range(0, 3),
                UpgradeSpeed = Random.Range(0, 3),
                UpgradeTurning = Random.Range(0, 3)
            };

            AppRunner.CarInfo.Config = Managers.Runner.Config.Cars.FirstOrDefault(c => c.Type == _car);
            AppRunner.CarInfo.Settings = Managers.Runner.Config.Settings.Cars.FirstOrDefault(c => c.Type == _car);
            // Clears the chosen car so the next Refresh picks a new one.
            _car = 100;

            Managers.Profiles.Player.ValetParking.LastWork = DateTime.Now;
            // The next job is scheduled from the moment this mission starts.
            SetupNextWork();

            // The streak grows only if the last job was on an earlier day; a second job the same
            // day adds nothing, and a first job counts as one after a break. This relies on Refresh
            // having set the span.
            if (_lastMissionSpan.TotalDays > 0)
                Managers.Profiles.Player.ValetParking.CurrentStreak++;
            
            AppRunner.Achieve(AppRunner.AchievementsTypes.ValetParkingStreak);

            StartCoroutine(RunGame());
        }
        #endregion
    }
}
