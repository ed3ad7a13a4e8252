/*
 * Runs the game-mode chooser screen. When the screen is shown, each configured mode entry is laid
 * out and coloured by comparing the player's level with that mode's required level from settings.
 * Each click handler stores the chosen mode on the runner and then opens the stage picker. Show
 * sets Clickable before the base transition runs, so clicks are ignored from the moment hiding
 * starts. Reset and the click handlers read the same required-level settings but check them
 * separately, and only the handlers skip the check when the runner's RapidGameDev flag is set.
 */
using Management;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace UserInterface
{
    /// <summary>
    /// Inspector-serialized entry for one mode button; Reset reads Type to pick the required level
    /// and writes the other fields to show the locked or unlocked look.
    /// </summary>
    [Serializable]
    public class StagePickerGameMode
    {
        public AppRunner.GameModeType Type;
        public GameObject Parent;
        public Vector3 DefaultPosition;
        public Color EnabledColor;
        public UISprite Background;
        public GameObject Glow;
        public UILabel RequiresLevel;
    }

    public class GameModeHelper : UserInterfaceHelper
    {
        /// <summary>
        /// Every entry's Type must be TimeAttack, FreeRide or LostInAction, otherwise Reset throws
        /// ArgumentOutOfRangeException partway through the list.
        /// </summary>
        public List<StagePickerGameMode> GameModes;
        /// <summary>
        /// Background colour for locked entries, used in place of the entry's own EnabledColor.
        /// </summary>
        public Color DisabledColor;

        #region Hidden

        [HideInInspector]
        public bool Clickable { get; set; }

        #endregion

        #region Mono

        private void Awake()
        {
            InterfaceObject.SetActive(false);
        }

        #endregion

        #region Public

        public override IEnumerator Show(bool visible)
        {
            // Set before the base transition so the flag is already true while the show animation
            // plays and false as soon as a hide begins.
            Clickable = visible;
            if (visible)
            {
                // Entries are updated before the base transition runs, so the screen appears with
                // the current lock state.
                Reset();
            }

            yield return StartCoroutine(base.Show(visible));
        }

        #endregion

        #region Protected

        private void Reset()
        {
            foreach (var gameMode in GameModes)
            {
                // This starting value is never used: every case overwrites it, and the default
                // case throws.
                int requiredLevel = 1;
                switch (gameMode.Type)
                {
                    case AppRunner.GameModeType.TimeAttack:
                        requiredLevel = Managers.Runner.Config.Settings.GameModes.TimeAttackReqLevel;
                        break;
                    case AppRunner.GameModeType.FreeRide:
                        requiredLevel = Managers.Runner.Config.Settings.GameModes.FreeRideReqLevel;
                        break;
                    case AppRunner.GameModeType.LostInAction:
                        requiredLevel = Managers.Runner.Config.Settings.GameModes.LostInActionReqLevel;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
                // A mode is disabled only when the requirement exceeds the player's level; for
                // example, a requirement of 5 enables the mode at level 5 and disables it at level
                // 4.
                var isDisabled = requiredLevel > Managers.Profiles.Player.PlayerLevel;
                gameMode.Parent.SetActive(true);
                gameMode.Parent.transform.localPosition = gameMode.DefaultPosition;
                // The label text is always written but is only made visible for disabled entries,
                // on the next lines.
                gameMode.RequiresLevel.text = string.Format(GameLocalization.Game.Labels.ModeReq, requiredLevel);
                gameMode.Background.color = isDisabled ? DisabledColor : gameMode.EnabledColor;
                gameMode.RequiresLevel.gameObject.SetActive(isDisabled);
                gameMode.Glow.gameObject.SetActive(!isDisabled);
            }
        }

        #endregion

        #region OnClick Handlers

        /// <summary>
        /// Handlers ignore clicks while Clickable is false; otherwise a player below the TimeAttack
        /// requirement hears the error sound, unless RapidGameDev bypasses the check.
        /// </summary>
        private void GameModeTa(GameObject button)
        {
            if(!Clickable) return;
            // Uses < against the same setting that Reset compares with >, so the click check and
            // the displayed lock agree.
            if (!Managers.Runner.RapidGameDev && Managers.Profiles.Player.PlayerLevel < Managers.Runner.Config.Settings.GameModes.TimeAttackReqLevel)
            {
                NGUITools.PlaySound(SoundError); 
                return;
            } 

            NGUITools.PlaySound(SoundClick);
            Managers.Runner.GameMode = AppRunner.GameModeType.TimeAttack;
            ShowScene(SceneType.StagePicker);
        }

        private void GameModeFr(GameObject button)
        {
            if (!Clickable) return;
            if (!Managers.Runner.RapidGameDev && Managers.Profiles.Player.PlayerLevel < Managers.Runner.Config.Settings.GameModes.FreeRideReqLevel)
            {
                NGUITools.PlaySound(SoundError);
                return;
            }

            NGUITools.PlaySound(SoundClick);
            Managers.Runner.GameMode =AppRunner.GameModeType.FreeRide;
            ShowScene(SceneType.StagePicker);
        }

        private void GameModeLia(GameObject button)
        {
            if (!Clickable) return;
            if (!Managers.Runner.RapidGameDev && Managers.Profiles.Player.PlayerLevel < Managers.Runner.Config.Settings.GameModes.LostInActionReqLevel)
            {
                NGUITools.PlaySound(SoundError);
                return;
            }

            NGUITools.PlaySound(SoundClick);
            Managers.Runner.GameMode = AppRunner.GameModeType.LostInAction;
            ShowScene(SceneType.StagePicker);
        }

        #endregion
    }
}
