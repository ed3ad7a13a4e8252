using System.Collections;
using System.Collections.Generic;
using Management;
using UnityEngine;

namespace UserInterface
{
    /// <summary>
    /// Stage picker between the game modes and the level picker; rebuilds one tile per stage the
    /// current mode plays each time it is shown.
    /// </summary>
    public class StagePickerHelper : UserInterfaceHelper
    {
        public UITable Table;
        public GameObject PrefabTile;

        private readonly List<StageTile> _tiles = new List<StageTile>();

        #region Mono

        private void Start()
        {
            InterfaceObject.SetActive(false);
            PrefabTile.SetActive(false);
        }

        #endregion

        #region Public

        public override IEnumerator Show(bool visible)
        {
            if (visible)
            {
                DrawTiles();
            }

            yield return StartCoroutine(base.Show(visible));
            Table.Reposition();
        }

        #endregion

        #region Protected

        private void DrawTiles()
        {
            foreach (var tile in _tiles)
                Destroy(tile.gameObject);
            _tiles.Clear();

            var runner = Managers.Runner;
            // The prefab is enabled only while cloning so the copies start active.
            PrefabTile.SetActive(true);
            foreach (var config in runner.Config.Stages)
            {
                // The tutorial is played from the main menu only; lost in action plays only stages
                // whose data holds mazes.
                if (config.Type == AppRunner.StageType.Tutorial ||
                    (runner.GameMode == AppRunner.GameModeType.LostInAction && runner.LoadLevelXml(config.Type).Maze.Count == 0))
                {
                    continue;
                }

                var newTile = Instantiate(PrefabTile) as GameObject;
                newTile.transform.parent = Table.transform;
                newTile.name = config.Type.ToString();
                newTile.transform.localPosition = Vector3.zero;
                newTile.transform.localScale = Vector3.one;
                var stageTile = newTile.GetComponent<StageTile>();
                stageTile.Stage = config.Type;
                stageTile.StageName.text = GameLocalization.Game.Stages.GetStageName(config.Type);
                stageTile.Completed.SetActive(Managers.Profiles.Player.CompletedStages.Exists(
                    s => s.StageType == (byte)config.Type && s.GameMode == (byte)runner.GameMode));
                _tiles.Add(stageTile);
            }

            PrefabTile.SetActive(false);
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
