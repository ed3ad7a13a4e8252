using Base;
using Management;

namespace UserInterface
{
    /// <summary>
    /// Holds the game scene's start windows (one per game mode) and the finish window.
    /// </summary>
    public class GameGuiHelper : BaseBehaviour
    {
        public GameGuiStartWindow WindowStartTa;
        public GameGuiStartWindow WindowStartFr;
        public GameGuiStartWindow WindowStartLia;
        public GameGuiStartWindow WindowStartVp;
        public GameGuiFinishHelper WindowFinish;

        /// <summary>
        /// Redraws the start buttons, e.g. when unlimited fuel and repairs run out.
        /// </summary>
        public void RefreshStartButton()
        {
            WindowStartTa.RefreshStartButton();
            WindowStartFr.RefreshStartButton();
            WindowStartLia.RefreshStartButton();
            WindowStartVp.RefreshStartButton();
        }

        /// <summary>
        /// Before leaving a run for the garage: valet parking hands back the game played before it,
        /// as the finish window does.
        /// </summary>
        internal static void PrepareBackToGarage()
        {
            AppAdvertisement.HideAd(AppAdvertisement.AdType.Banner);
            var runner = UserInterfaceHelper.Managers.Runner;
            if (runner.GameMode == AppRunner.GameModeType.ValetParking)
            {
                runner.GameMode = runner.PrevGameMode;
                runner.Car = runner.PrevCar;
                runner.Stage = runner.PrevStage;
                runner.Level = runner.PrevLevel;
            }

            runner.InitialScene = UserInterfaceHelper.SceneType.Garage;
            runner.InitialScene2 = UserInterfaceHelper.SceneType.None;
        }
    }
}
