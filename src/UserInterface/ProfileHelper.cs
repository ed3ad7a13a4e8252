/*
 * Fills the profile statistics screen each time it is shown and enables the leaderboard button
 * according to Google Play sign-in. Refresh copies totals, item counts, completion figures and
 * per-mode results from the player's profile and the game config into labels. RefreshGooglePlus is
 * public, so the button can be updated without a full refresh. Start caches the panel, so Show
 * must not run before Start.
 */
using System.Collections;
using System.Linq;
using Base;
using Management;
using UnityEngine;

namespace UserInterface
{
    public class ProfileHelper : UserInterfaceHelper
    {
        public UILabel PlayerName;

        public UILabel GameCompleted;
        public UILabel Achievments;
        public UILabel CarsUnlocked;
        public UILabel UpgradesApplied;

        public UILabel TimeAttackWon;
        public UILabel TimeAttackTooSlow;
        public UILabel TimeAttackCrashed;

        public UILabel FreeRideWon;
        public UILabel FreeRideCrashed;

        public UILabel LostInActionWon;
        public UILabel LostInActionCrashed;

        public UILabel StarsWon;
        public UILabel StarsSpend;
        public UILabel StarsBought;
        public UILabel CoinsWon;
        public UILabel CoinsSpend;
        public UILabel CoinsBought;

        public UILabel TimeInGame;
        public UILabel SkippedLevels;
        public UILabel Flashbacks;
        public UILabel ConesHit;
        public UILabel BrokenMirrors;
        public UILabel DistanceDriven;

        public UIImageButton GoogleLeaderboards;

        #region Hidden

        private UIPanel _panel;

        #endregion

        #region Mono

        private void Start()
        {
            InterfaceObject.SetActive(false);
            _panel = InterfaceObject.GetComponent<UIPanel>();
        }

        #endregion

        #region Public

        public override IEnumerator Show(bool visible)
        {
            if (visible)
            {
                // Widgets are made non-static only while labels are rewritten, then static again
                // before the transition.
                _panel.widgetsAreStatic = false;
                Refresh();
                RefreshGooglePlus();
                _panel.widgetsAreStatic = true;
            }
            yield return StartCoroutine(base.Show(visible));
        }

        public void RefreshGooglePlus()
        {
            GoogleLeaderboards.isEnabled = AppGooglePlus.IsAuthenticated;
        }
        #endregion

        #region Protected

        private void Refresh()
        {
            PlayerName.text = Managers.Profiles.Player.AccountName;

            var stats = Managers.Profiles.Player.Statistics;

            // Sum of per-mode distances; the divisions below by 1609 and 1000 treat it as metres,
            // so 16090 shows as 10.00 MI and 16.09 KM.
            var distanceDriven = stats.Totals.GamesTimeAttack.DistanceDriven +
                                 stats.Totals.GamesFreeRide.DistanceDriven +
                                 stats.Totals.GamesLostInAction.DistanceDriven;
            // Time.time, the seconds since startup, is added to the stored total before it is
            // formatted in minutes.
            TimeInGame.text = FormatTimeMinutes(stats.Totals.TimeInGame + Time.time);
            SkippedLevels.text = stats.Totals.LevelsSkipped.ToString();
            Flashbacks.text = stats.Totals.Flashbacks.ToString();
            ConesHit.text = stats.Totals.RoadConesHit.ToString();
            BrokenMirrors.text = stats.Totals.MirrorsBreaked.ToString();
            DistanceDriven.text = string.Format("{0:#,##0.00} MI\n{1:#,##0.00} KM",
                distanceDriven/1609f,
                distanceDriven/1000f);

            StarsWon.text = stats.Items.StarsWon.ToString();
            StarsSpend.text = stats.Items.StarsSpend.ToString();
            StarsBought.text = stats.Items.StarsBought.ToString();
            CoinsWon.text = stats.Items.CoinsWon.ToString();
            CoinsSpend.text = stats.Items.CoinsSpend.ToString();
            CoinsBought.text = stats.Items.CoinsBought.ToString();

            // GetGameProgress is inherited; its progress value is shown as a percentage with two
            // decimals.
            var gameProgress = GetGameProgress();
            GameCompleted.text = string.Format("{0:0.00}%", gameProgress.Progress);
            CarsUnlocked.text = string.Format("{0}/{1}", gameProgress.CarsOwned, gameProgress.CarsTotal);
            UpgradesApplied.text = string.Format("{0}/{1}", gameProgress.UpgradesOwned, gameProgress.UpgradesTotal);
            // The total counts every progress step of every configured achievement; two
            // achievements with 3 and 2 steps give a total of 5.
            Achievments.text = string.Format("{0}/{1}", Managers.Profiles.Player.Achievements.Count,
                Managers.Runner.Config.Achievements.Sum(p => p.Progress.Length));

            TimeAttackWon.text = stats.Totals.GamesTimeAttack.Won.ToString();
            TimeAttackTooSlow.text = stats.Totals.GamesTimeAttack.TooSlow.ToString();
            TimeAttackCrashed.text = stats.Totals.GamesTimeAttack.Crashed.ToString();

            FreeRideWon.text = stats.Totals.GamesFreeRide.Won.ToString();
            FreeRideCrashed.text = stats.Totals.GamesFreeRide.Crashed.ToString();

            LostInActionWon.text = stats.Totals.GamesLostInAction.Won.ToString();
            LostInActionCrashed.text = stats.Totals.GamesLostInAction.Crashed.ToString();
        }

        #endregion

        #region OnPress

        /// <summary>
        /// Opens the leaderboards regardless of sign-in; the button is only enabled when
        /// authenticated.
        /// </summary>
        private void BtnGoogleLeaderboards()
        {
            AppGooglePlus.ShowLeaderboards();
        }

        #endregion
    }
}
