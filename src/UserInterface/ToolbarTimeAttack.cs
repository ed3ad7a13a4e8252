/*
 * Runs the time-attack clock against three goal times, stepping the trophy from gold to silver to
 * bronze to none as each goal passes. _lastStarsCount holds the current tier, from 3 down to 0,
 * and picks which goal is shown and counted down to. _beeps tracks which of the three warning
 * beeps before that goal have played. Reset must run first to store the goal times. Refresh then
 * follows the clock forward, while RefreshFlashback sets the tier directly from a time, so the
 * tier can rise again.
 */
namespace UserInterface
{
    using System;
    using Base;
    using Management;
    using Stages;
    using UnityEngine;

    [Serializable]
    public class ToolbarTimeAttack
    {
        public GameObject Holder;

        public UILabel Time;
        public UILabel GoalTime;
        public UILabel WorldTime;

        public UISprite TrophyIcon;
        public UISprite UnlimitedTimeIcon;

        public string TrophyGoldName;
        public string TrophySilverName;
        public string TrophyBronzeName;
        public string TrophyOffName;

        public AudioClip Beep1;
        public AudioClip Beep2;

        /// <summary>
        /// Goal times: First is the limit for gold, Second for silver and Third for bronze.
        /// </summary>
        private SerialTime _refTimes;
        private int _lastStarsCount;
        private int _beeps;

        /// <summary>
        /// With this power-up, passing the second goal hides the goal time and shows the unlimited
        /// icon instead of the third goal, and passing the third goal keeps bronze.
        /// </summary>
        [HideInInspector]
        public bool UnlimitedTimePowerUp { get; set; }

        public void Reset(SerialTime times, string worldTime)
        {
            _refTimes = times;
            _lastStarsCount = 3;
            // 3 means no warning beep has played yet for the goal currently ahead.
            _beeps = 3;
            UnlimitedTimePowerUp = false;
            UnlimitedTimeIcon.enabled = false;

            TrophyIcon.spriteName = TrophyGoldName;
            Time.text = BaseBehaviour.FormatTime(0f);
            GoalTime.text = BaseBehaviour.FormatTime(_refTimes.First);
            WorldTime.text = worldTime;
        }

        public void Refresh(float time)
        {
            Time.text = BaseBehaviour.FormatTime(time);

            // Warning beeps count down toward whichever goal is still ahead.
            if (_lastStarsCount == 3)
            {
                Beep(_refTimes.First, time);
            }

            if (_lastStarsCount == 2)
            {
                Beep(_refTimes.Second, time);
            }

            if (_lastStarsCount == 1)
            {
                Beep(_refTimes.Third, time);
            }

            // The first two crossings return at once, so a time that is already past two goals
            // advances only one tier per call.
            if (time > _refTimes.First && _lastStarsCount == 3)
            {
                // Re-arms all three warning beeps for the next goal.
                _beeps = 3;
                NGUITools.PlaySound(Beep2);
                BeepAnim(Color.red);
                GoalTime.text = BaseBehaviour.FormatTime(_refTimes.Second);
                _lastStarsCount = 2;
                TrophyIcon.spriteName = TrophySilverName;
                UnlimitedTimeIcon.enabled = false;
                return;
            }

            if (time > _refTimes.Second && _lastStarsCount == 2)
            {
                _beeps = 3;
                NGUITools.PlaySound(Beep2);
                BeepAnim(Color.red);

                if (UnlimitedTimePowerUp)
                {
                    GoalTime.text = string.Empty;
                    UnlimitedTimeIcon.enabled = true;
                }
                else
                {
                    GoalTime.text = BaseBehaviour.FormatTime(_refTimes.Third);
                }

                _lastStarsCount = 1;
                TrophyIcon.spriteName = TrophyBronzeName;
                return;
            }

            // Without the power-up, the run is marked too slow and the trophy turns off; with it,
            // bronze stays and no goal time is shown.
            if (time > _refTimes.Third && _lastStarsCount == 1)
            {
                _beeps = 3;

                if (UnlimitedTimePowerUp)
                {
                    NGUITools.PlaySound(Beep2);
                    BeepAnim(Color.red);
                    GoalTime.text = string.Empty;
                    UnlimitedTimeIcon.enabled = true;
                    TrophyIcon.spriteName = TrophyBronzeName;
                }
                else
                {
                    NGUITools.PlaySound(Beep2);
                    BeepAnim(Color.red);
                    GoalTime.text = GameLocalization.Game.Labels.TooSlow;
                    TrophyIcon.spriteName = TrophyOffName;
                }

                // Tier 0 matches none of the checks above, so later calls only update the clock
                // text.
                _lastStarsCount = 0;
            }
        }

        /// <summary>
        /// Unlike Refresh, this plays no sound or flash and re-arms all three beeps. It checks from
        /// the slowest goal down, so the first match sets the tier.
        /// </summary>
        public void RefreshFlashback(float time)
        {
            Time.text = BaseBehaviour.FormatTime(time);
            _beeps = 3;

            if (time > _refTimes.Third)
            {
                if (UnlimitedTimePowerUp)
                {
                    GoalTime.text = string.Empty;
                    UnlimitedTimeIcon.enabled = true;
                    TrophyIcon.spriteName = TrophyBronzeName;
                }
                else
                {
                    GoalTime.text = GameLocalization.Game.Labels.TooSlow;
                    TrophyIcon.spriteName = TrophyOffName;
                }

                _lastStarsCount = 0;
                return;
            }

            if (time > _refTimes.Second)
            {
                if (UnlimitedTimePowerUp)
                {
                    GoalTime.text = string.Empty;
                    UnlimitedTimeIcon.enabled = true;
                }
                else
                {
                    GoalTime.text = BaseBehaviour.FormatTime(_refTimes.Third);
                }

                _lastStarsCount = 1;
                TrophyIcon.spriteName = TrophyBronzeName;
                return;
            }

            if (time > _refTimes.First)
            {
                GoalTime.text = BaseBehaviour.FormatTime(_refTimes.Second);
                _lastStarsCount = 2;
                TrophyIcon.spriteName = TrophySilverName;
                UnlimitedTimeIcon.enabled = false;
                return;
            }

            if (time <= _refTimes.First)
            {
                GoalTime.text = BaseBehaviour.FormatTime(_refTimes.First);
                _lastStarsCount = 3;
                TrophyIcon.spriteName = TrophyGoldName;
                UnlimitedTimeIcon.enabled = false;
            }
        }

        private void Beep(float refTime, float time)
        {
            // Each beep fires inside a 0.2-second window at 3, 2 and 1 seconds before refTime;
            // with a refTime of 30, a time of 27.1 plays the first beep and drops _beeps to 2. A
            // beep whose window was skipped still allows the later ones, but once a later beep
            // plays, the earlier ones cannot.
            if (refTime - 1f < time && refTime - 0.8f > time && _beeps >= 1)
            {
                _beeps = 0;
                NGUITools.PlaySound(Beep1);
                BeepAnim(Color.yellow);
                return;
            }

            if (refTime - 2f < time && refTime - 1.8f > time && _beeps >= 2)
            {
                _beeps = 1;
                NGUITools.PlaySound(Beep1);
                BeepAnim(Color.yellow);
                return;
            }

            if (refTime - 3f < time && refTime - 2.8f > time && _beeps >= 3)
            {
                _beeps = 2;
                NGUITools.PlaySound(Beep1);
                BeepAnim(Color.yellow);
            }
        }

        private void BeepAnim(Color color)
        {
            // Flashes the clock in the given colour at 1.5 times its size, then tweens it back to
            // white and normal size.
            Time.color = color;
            Time.transform.localScale = Vector3.one * 1.5f;
            TweenColor col = TweenColor.Begin(Time.gameObject, 0.6f, Color.white);
            TweenScale scale = TweenScale.Begin(Time.gameObject, 0.4f, Vector3.one);
            col.PlayForward();
            scale.PlayForward();
        }
    }
}
