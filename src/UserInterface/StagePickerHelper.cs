using Management;
using UnityEngine;

namespace UserInterface
{
    /// <summary>
    /// Stage picker between the game modes and the level picker; rebuilds one tile per stage the
    /// current mode plays each time it is shown.
    /// </summary>
    public class StagePickerHelper : TilePickerHelper
    {
        #region Protected

        protected override void DrawTiles()
        {
            var runner = Managers.Runner;
            foreach (var config in runner.Config.Stages)
            {
                // The tutorial is played from the main menu only; lost in action plays only stages
                // whose data holds mazes.
                if (config.Type == AppRunner.StageType.Tutorial ||
                    (runner.GameMode == AppRunner.GameModeType.LostInAction && runner.LoadLevelXml(config.Type).Maze.Count == 0))
                {
                    continue;
                }

                var stageTile = NewTile<StageTile>(config.Type.ToString());
                stageTile.Stage = config.Type;
                stageTile.StageName.text = GameLocalization.Game.Stages.GetStageName(config.Type);
                stageTile.Completed.SetActive(Managers.Profiles.Player.CompletedStages.Exists(
                    s => s.StageType == (byte)config.Type && s.GameMode == (byte)runner.GameMode));
            }
        }

        #endregion

        #region OnClick Handlers

        private void TileSelect(GameObject button)
        {
            NGUITools.PlaySound(SoundClick);
            Managers.Runner.Stage = button.GetComponent<StageTile>().Stage;
            ShowScene(SceneType.StageLevels);
        }

        #endregion
    }
}
