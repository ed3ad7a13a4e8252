using System;
using System.Collections;
using Management;
using UnityEngine;

namespace UserInterface
{
    /// <summary>
    /// The start window of a game mode: the stage and level, the start button (marked when the car
    /// must see the mechanic first), the level list and the mechanic.
    /// </summary>
    public class GameGuiStartWindow : UserInterfaceHelper
    {
        public UILabel Title;
        public GameObject MechanicHint;

        /// <summary>
        /// The game manager's start rule: a car it uses that has no fuel or is wrecked cannot drive.
        /// </summary>
        private static bool NeedsMechanic
        {
            get
            {
                var car = AppRunner.CarInfo.Owned;
                return Stages.GameManager.UsesCar() && (car.CurrentFuel <= 0 || car.CurrentDamage >= car.MaxDamage);
            }
        }

        private void Start()
        {
            InterfaceObject.transform.localPosition = new Vector3(0, 600, 0);
            InterfaceObject.SetActive(false);
        }

        public override IEnumerator Show(bool visible)
        {
            if (visible)
            {
                // Levels are counted in time attack and lost in action, as on the toolbar.
                var runner = Managers.Runner;
                var stage = GameLocalization.Game.Stages.GetStageName(runner.Stage);
                Title.text = runner.GameMode == AppRunner.GameModeType.TimeAttack || runner.GameMode == AppRunner.GameModeType.LostInAction
                                 ? string.Format("{0}{1}{2} {3}", stage, Environment.NewLine, GameLocalization.Game.Labels.GameLevel, runner.Level)
                                 : stage;
                RefreshStartButton();
                // Back from the mechanic or the level list (entered from the pause) the toolbar shows the run again.
                Managers.AppGameGui.Toolbar.ShowBackButton(false);
            }

            yield return StartCoroutine(base.Show(visible));
        }

        public void RefreshStartButton()
        {
            MechanicHint.SetActive(NeedsMechanic);
        }

        /// <summary>
        /// The game manager drives off (to GameControls), or sends the car to the mechanic. The
        /// banner of the start window goes first.
        /// </summary>
        private void BtnStart()
        {
            AppAdvertisement.HideAd(AppAdvertisement.AdType.Banner);
            StartCoroutine(ShowScene(SceneType.None, "WinStart_BtnStart"));
        }

        private void BtnLevels()
        {
            ShowScene(SceneType.StageLevels);
        }

        private void BtnMechanic()
        {
            ShowScene(SceneType.CarMechanic);
        }

        private void BtnMenu()
        {
            GameGuiHelper.PrepareBackToGarage();
            StartCoroutine(BackToMenu());
        }
    }
}
