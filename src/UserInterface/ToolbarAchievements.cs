namespace UserInterface
{
    using System;
    using UnityEngine;

    /// <summary>
    /// The achievement pop-up of the toolbar; ToolbarHelper fills it and shows the queued
    /// achievements one after another.
    /// </summary>
    [Serializable]
    public class ToolbarAchievements
    {
        public GameObject Parent;
        public UILabel Title;

        public UISprite Glow;
        public Color GlowGold;
        public Color GlowBlue;

        public UISprite Trophy;
        public string TrophyDone;
        public string TrophyProgress;

        public UISprite[] Stars;
        public string StarDone;
        public string Star;

        /// <summary>
        /// Seconds the pop-up stays fully shown.
        /// </summary>
        public float Duration = 3f;

        /// <summary>
        /// Seconds of the fade in or out.
        /// </summary>
        public float FadeTime = 0.5f;

        public void Reset()
        {
            Parent.SetActive(false);
        }

        /// <summary>
        /// Fades the pop-up in or out and returns how long that takes.
        /// </summary>
        public float Show(bool visible)
        {
            TweenAlpha.Begin(Parent, FadeTime, visible ? 1f : 0f).from = visible ? 0f : 1f;
            return FadeTime;
        }
    }

    /// <summary>
    /// A newly reached tier of an achievement: CurrentProgress is the 0-based tier, ProgressLength
    /// the number of tiers.
    /// </summary>
    public class ToolbarAchievementWrapper
    {
        public int Id;
        public int CurrentProgress;
        public int ProgressLength;
    }
}
