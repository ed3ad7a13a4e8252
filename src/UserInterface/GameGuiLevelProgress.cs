namespace UserInterface
{
    using System;
    using System.Collections;
    using UnityEngine;

    /// <summary>
    /// The level-progress stars of one game mode in the finish window.
    /// </summary>
    [Serializable]
    public class GameGuiLevelProgress
    {
        public GameObject Parent;
        public UISprite[] Stars;
        public string StarOn;
        public string StarOff;

        /// <summary>
        /// Seconds between two stars lighting up.
        /// </summary>
        public float StarDelay = 0.4f;

        /// <summary>
        /// Cleared to make a running AnimateStar jump to its end.
        /// </summary>
        [HideInInspector]
        public bool Animating;

        /// <summary>
        /// Lights the first progress stars.
        /// </summary>
        public void Refresh(int progress)
        {
            for (var i = 0; i < Stars.Length; i++)
            {
                Stars[i].spriteName = i < progress ? StarOn : StarOff;
            }
        }

        /// <summary>
        /// Lights the stars from the old to the new progress one by one, each with the star sound.
        /// </summary>
        public IEnumerator AnimateStar(int from, int to, AudioClip starSound)
        {
            Refresh(from);
            for (var progress = from + 1; progress <= to && Animating; progress++)
            {
                yield return new WaitForSeconds(StarDelay);
                if (!Animating)
                {
                    break;
                }

                Refresh(progress);
                NGUITools.PlaySound(starSound);
            }

            Refresh(to);
        }
    }
}
