/*
 * Builds the scrollable table of level tiles for the runner's current mode, car and stage, and
 * handles clicks on them. Each Show(true) destroys the previous tiles and clones the prefab once
 * per level, or once per maze in LostInAction. Each clone is matched to the player's saved
 * progress record for that level. Start must run before the first Show, because it sets the clip
 * range and the static back names that every LevelTile uses. A click stores the chosen level on
 * the runner, then either starts the game or, when the menu is the in-game GUI, switches level
 * from inside the game.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Base;
using Management;
using Profiles;
using UnityEngine;

namespace UserInterface
{
    public class LevelPickerHelper : UserInterfaceHelper
    {
        public string StandardBackName;
        public string CompletedBackName;

        public UIPanel DraggablePanel;
        public UITable Table;
        public GameObject PrefabTile;
        public Vector4 DraggableClipRange;

        /// <summary>
        /// Holds the tiles cloned by DrawTiles; they are destroyed and the list cleared at the
        /// start of each rebuild.
        /// </summary>
        private readonly List<LevelTile> _tiles = new List<LevelTile>();

        #region Mono

        private void Awake()
        {
            InterfaceObject.SetActive(true);
            DraggablePanel.gameObject.SetActive(true);
        }

        private void Start()
        {
            // Clip height is the NGUI root's manual height minus 60, centred half that height plus
            // 60 below the origin; for example, a height of 800 gives w = 740 and y = -430.
            DraggableClipRange.w = NguiRoot.manualHeight - 60;
            DraggableClipRange.y = DraggableClipRange.w*-.5f - 60;
            // Static values shared by all tiles; they must be set before any tile's UpdateTile
            // runs.
            LevelTile.StandardBackName = StandardBackName;
            LevelTile.CompletedBackName = CompletedBackName;
            InterfaceObject.SetActive(false);
            PrefabTile.SetActive(false);
        }

        #endregion

        #region Public

        public override IEnumerator Show(bool visible)
        {
            // Widgets are marked non-static while tiles are rebuilt and repositioned, and static
            // again once the table has been laid out.
            DraggablePanel.widgetsAreStatic = false;
            if (visible)
            {
                DrawTiles();
            }

            yield return StartCoroutine(base.Show(visible));
            // Repositioning waits until the base show transition has finished.
            Table.Reposition();
            DraggablePanel.widgetsAreStatic = true;
        }
        #endregion
        #region Protected

        protected void DrawTiles()
        {
            foreach (var tile in _tiles)
                Destroy(tile.gameObject);
            _tiles.Clear();

            var stage = Managers.Runner.LoadLevelXml();

            // Restores the clip range, zeroes the panel's vertical offset and resets the drag
            // position, so every rebuild starts scrolled to the top.
            DraggablePanel.clipRange = DraggableClipRange;
            var pos = DraggablePanel.transform.localPosition;
            pos.y = 0;
            DraggablePanel.transform.localPosition = pos;
            var panel = DraggablePanel.GetComponent<UIDraggablePanel>();
            panel.ResetPosition();
            var prefabButton = PrefabTile.GetComponent<UIButtonMessage>();
            // The handler name is set on the prefab before cloning so that every clone sends
            // clicks to the same method; the in-game GUI gets the in-game variant.
            prefabButton.functionName = Managers.Menu is AppGameGui ? "TileSelectDuringGame" : "TileSelect";
            // The prefab is activated so its clones are active, and it is deactivated again after
            // the loop.
            PrefabTile.SetActive(true);

            var tableTransform = Table.transform;
            // Level numbers run from 1 to count; LostInAction counts mazes, and every other mode
            // counts levels.
            var count = Managers.Runner.GameMode == AppRunner.GameModeType.LostInAction ? stage.Maze.Count : stage.Levels.Count;
            // Budget of three unplayed or unscored levels that stay open. Records with points are
            // always open, records with zero points use up budget, and missing records become
            // blank records while budget remains. Example: levels 1 and 2 scored, level 3 at 0
            // points (budget 2), levels 4 and 5 missing and opened (budget 0), level 6 missing and
            // locked.
            var lockCounter = 3;
            for (var i = 1; i <= count; i++)
            {
                var newTile = Instantiate(PrefabTile) as GameObject;
                newTile.transform.parent = tableTransform;
                newTile.name = "Level_" + i;
                newTile.transform.localPosition = Vector3.zero;
                newTile.transform.localScale = Vector3.one;
                // A record matches only when its level number, car, stage and mode all equal the
                // runner's current values; stage and mode are stored as bytes.
                var levelProf =
                    Managers.Profiles.Player.Levels.FirstOrDefault(
                        l =>
                            l.LevelNumber == i && l.Car == Managers.Runner.Car &&
                            l.Stage == ((byte) Managers.Runner.Stage) && l.GameMode == ((byte) Managers.Runner.GameMode));
                var levelTile = newTile.GetComponent<LevelTile>();
                if (levelProf != null && levelProf.ProgressPoints == 0) lockCounter--;
                if (levelProf == null && lockCounter > 0)
                {
                    levelProf = new ProfilePlayerLevel();
                    lockCounter--;
                }

                // Every tile gets its level and lock; LostInAction tiles also get the maze size.
                if (Managers.Runner.GameMode != AppRunner.GameModeType.LostInAction)
                {
                    levelTile.UpdateTile(Managers.Runner.GameMode, i, levelProf, string.Empty);
                }
                else if (Managers.Runner.GameMode == AppRunner.GameModeType.LostInAction)
                {
                    // Mazes are 0-based while levels are 1-based, hence i-1; a maze 8 by 6 is
                    // shown as "8x6".
                    levelTile.UpdateTile(Managers.Runner.GameMode, i, levelProf, string.Format("{0}x{1}", stage.Maze[i-1].SizeX, stage.Maze[i-1].SizeY));
                }

                _tiles.Add(levelTile);
            }
            PrefabTile.SetActive(false);
            // Reset a second time so the drag bounds take in the newly added tiles.
            panel.ResetPosition();
        }

        #endregion

        #region OnClick Handlers

        /// <summary>
        /// Locked tiles play the error sound unless RapidGameDev is set; otherwise the level is
        /// stored on the runner and the RunGame coroutine starts.
        /// </summary>
        private void TileSelect(GameObject button)
        {
            var tile = button.GetComponent<LevelTile>();
            if (tile.Locked && !Managers.Runner.RapidGameDev)
            {
                NGUITools.PlaySound(SoundError);
                return;
            }

            NGUITools.PlaySound(SoundClick);
            Managers.Runner.Level = tile.Level;
            StartCoroutine(RunGame());
        }

        /// <summary>
        /// In-game counterpart of TileSelect: after the same lock check it hands the level change
        /// to ShowScene instead of starting a new run.
        /// </summary>
        private void TileSelectDuringGame(GameObject button)
        {
            var tile = button.GetComponent<LevelTile>();
            if (tile.Locked && !Managers.Runner.RapidGameDev)
            {
                NGUITools.PlaySound(SoundError);
                return;
            }

            NGUITools.PlaySound(SoundClick);
            Managers.Runner.Level = tile.Level;
            StartCoroutine(ShowScene(SceneType.None, "WinStart_ChangedLevel"));
        }
        #endregion
    }
}
