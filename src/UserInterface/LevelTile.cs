/*
 * Draws one level tile: its number, background, lock icon and a sub-panel for the current mode.
 * UpdateTile treats a null progress record as locked and enables at most one of the two
 * sub-panels, TimeAttack or LostInAction; other modes show neither. Backgrounds and label colours
 * separate levels that have progress points from those with none.
 */
using System;
using Base;
using Management;
using Profiles;
using UnityEngine;

namespace UserInterface
{

    [Serializable]
    public class LevelTileTimeAttack
    {
        public GameObject Parent;
        public UILabel BestTime;
        public UISprite Trophy;
        public UISprite Star1;
        public UISprite Star2;
        public UISprite Star3;

        /// <summary>
        /// When enabled is false the panel is hidden and level is never read, so a null level is
        /// only acceptable in that case, as UpdateTile arranges for locked tiles.
        /// </summary>
        public void Reset(bool enabled, ProfilePlayerLevel level)
        {
            Parent.SetActive(enabled);
            if(!enabled) return;

            // A best time of zero or less shows a placeholder instead of a formatted time.
            BestTime.text = level.BestTime > 0 ? BaseBehaviour.FormatTime(level.BestTime) : "--:--.--";
            // ProgressPoints is used directly as an index, so it must lie within the length of
            // TrophyNames.
            Trophy.spriteName = UserInterfaceHelper.TrophyNames[level.ProgressPoints];
            BestTime.color = level.ProgressPoints == 0 ? Color.black : Color.white;
            // Each star lights once points pass its position; for example, 2 points light stars 1
            // and 2 and leave star 3 grey.
            var star1 = level.ProgressPoints > 0 ? new Color(1,1,1,1) : new Color(0.3f,0.3f,0.3f,1);
            var star2 = level.ProgressPoints > 1 ? new Color(1,1,1,1) : new Color(0.3f,0.3f,0.3f,1);
            var star3 = level.ProgressPoints > 2 ? new Color(1,1,1,1) : new Color(0.3f,0.3f,0.3f,1);
            Star1.color = star1;
            Star2.color = star2;
            Star3.color = star3;
        }
    }

    [Serializable]
    public class LevelTileLostInAction
    {
        public GameObject Parent;
        public UILabel MazeSize;
        public UISprite Star;

        public void Reset(bool enabled, ProfilePlayerLevel level, string mazeSize)
        {
            Parent.SetActive(enabled);
            if (!enabled) return;

            MazeSize.color = level.ProgressPoints == 0 ? Color.black : Color.white;
            MazeSize.text = mazeSize;
            // Unlike the TimeAttack stars, this star is dimmed through alpha (0.3) rather than a
            // grey colour.
            Star.color = new Color(1, 1, 1, level.ProgressPoints > 0 ? 1 : 0.3f);
        }
    }

    public class LevelTile : BaseBehaviour
    {
        public UISprite Background;
        public UILabel LevelNumber;
        public GameObject Lock;

        public LevelTileTimeAttack TimeAttack;
        public LevelTileLostInAction LostInAction;

        #region Getter / Setters
        public int Level { get; private set; }
        public bool Locked { get; private set; }
        #endregion

        /// <summary>
        /// Set once by LevelPickerHelper.Start and shared by all tiles.
        /// </summary>
        public static string StandardBackName;
        public static string CompletedBackName;

        public void UpdateTile(AppRunner.GameModeType gameMode, int levelNr, ProfilePlayerLevel level, string mazeSize)
        {
            Level = levelNr;
            // A tile is locked exactly when it has no progress record; the picker supplies blank
            // records for levels it leaves open.
            Locked = level == null;
            Background.spriteName = level == null || level.ProgressPoints == 0 ? StandardBackName : CompletedBackName;
            LevelNumber.color = level == null || level.ProgressPoints==0 ? Color.black:Color.white;
            LevelNumber.text = "" + levelNr;
            Lock.SetActive(Locked);

            // Both sub-panels are always reset, so the one not matching the mode is hidden even on
            // a reused tile.
            TimeAttack.Reset(!Locked && gameMode == AppRunner.GameModeType.TimeAttack, level);
            LostInAction.Reset(!Locked && gameMode == AppRunner.GameModeType.LostInAction, level, mazeSize);
        }
    }
}
