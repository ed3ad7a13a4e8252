using UnityEngine;

namespace UserInterface
{
    /// <summary>
    /// The in-game pause window. AppGameGui pauses the game on entering it, shows the banner and
    /// resumes the game (or opens the finish window after a finished run) on GameControls.
    /// </summary>
    public class PauseHelper : UserInterfaceHelper
    {
        private void Start()
        {
            InterfaceObject.transform.localPosition = new Vector3(0, 600, 0);
            InterfaceObject.SetActive(false);
        }

        private void BtnResume()
        {
            ShowScene(SceneType.GameControls);
        }

        /// <summary>
        /// Plays the level again from its start window.
        /// </summary>
        private void BtnRestart()
        {
            StartCoroutine(ShowScene(SceneType.None, "WinPause_BtnRestart"));
        }

        private void BtnSettings()
        {
            ShowScene(SceneType.Settings);
        }

        private void BtnLevels()
        {
            ShowScene(SceneType.StageLevels);
        }

        private void BtnMechanic()
        {
            ShowScene(SceneType.CarMechanic);
        }

        private void BtnStore()
        {
            ShowStore(SceneType.Store);
        }

        /// <summary>
        /// Leaves the run for the garage.
        /// </summary>
        private void BtnMenu()
        {
            GameGuiHelper.PrepareBackToGarage();
            StartCoroutine(BackToMenu());
        }
    }
}
