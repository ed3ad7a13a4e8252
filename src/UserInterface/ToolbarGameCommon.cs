/*
 * Shows the current stage name and a game-mode icon, plus a level counter in the modes that have
 * levels. Show must run before Refresh, because Refresh rebuilds the label from the stage name
 * that Show stores. Hide only hides the holder and keeps that name.
 */
namespace UserInterface
{
    using System;
    using Management;
    using UnityEngine;

    [Serializable]
    public class ToolbarGameCommon
    {
        public GameObject Holder;
        public UISprite GameModeIcon;
        /// <summary>
        /// Indexed by mode: 0 for time attack, 1 for free ride, 2 for lost in action and 3 for
        /// valet parking, so the array needs at least four entries.
        /// </summary>
        public string[] GameModeSprites;
        public UILabel StageLevelInfo;

        private string _stageName = string.Empty;

        public void Hide()
        {
            Holder.SetActive(false);
        }

        public void Show(AppRunner.GameModeType mode, AppRunner.StageType stage)
        {
            Holder.SetActive(true);

            _stageName = GameLocalization.Game.Stages.GetStageName(stage);

            switch (mode)
            {
                case AppRunner.GameModeType.TimeAttack:
                    GameModeIcon.spriteName = GameModeSprites[0];
                    // The level numbers are not known yet, so the counter shows -/- until Refresh
                    // supplies them.
                    StageLevelInfo.text = string.Format("{0}{1}{2} -/-", _stageName, Environment.NewLine, GameLocalization.Game.Labels.GameLevel);
                    break;

                case AppRunner.GameModeType.FreeRide:
                    GameModeIcon.spriteName = GameModeSprites[1];
                    StageLevelInfo.text = _stageName;
                    break;

                case AppRunner.GameModeType.LostInAction:
                    GameModeIcon.spriteName = GameModeSprites[2];
                    StageLevelInfo.text = string.Format("{0}{1}{2} -/-", _stageName, Environment.NewLine, GameLocalization.Game.Labels.GameLevel);
                    break;

                case AppRunner.GameModeType.ValetParking:
                    GameModeIcon.spriteName = GameModeSprites[3];
                    StageLevelInfo.text = _stageName;
                    break;

                // Any other mode throws after the holder is already shown and the stage name
                // already stored.
                default:
                    throw new ArgumentOutOfRangeException();
            }

            GameModeIcon.MakePixelPerfect();
        }

        public void Refresh(int currentLevel, int totalLevels)
        {
            // For a stage named X at level 2 of 5, this gives X, a line break, then the level
            // label and 2/5.
            StageLevelInfo.text = string.Format("{0}{1}{2} {3}/{4}", _stageName, Environment.NewLine, GameLocalization.Game.Labels.GameLevel, currentLevel, totalLevels);
        }
    }
}
