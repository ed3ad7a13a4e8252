/*
 * Inspector-set references for the player level number and its progress bar.
 */
namespace UserInterface
{
    using System;
    using UnityEngine;

    [Serializable]
    public class ToolbarLevel
    {
        public Transform LevelHolder;
        public UISprite LevelProgressBar;
        public UILabel LevelValue;
    }
}
