namespace UserInterface
{
    using System;
    using UnityEngine;

    /// <summary>
    /// One floating "+N" notice of the toolbar. The accumulating floats (stars, coins, experience,
    /// time penalty) stay up while CurrentDisplayTime is topped up by new values.
    /// </summary>
    [Serializable]
    public class ToolbarFloat
    {
        public GameObject Float;
        public UILabel Value;

        /// <summary>
        /// Seconds an accumulating float stays up after its last increase.
        /// </summary>
        public float DisplayTime = 2f;

        [HideInInspector]
        public int CurrentValue;

        [HideInInspector]
        public float CurrentDisplayTime;

        public void DisableFloat()
        {
            Float.SetActive(false);
        }

        /// <summary>
        /// Shows the float at once and fades it in.
        /// </summary>
        public void Animate()
        {
            Float.SetActive(true);
            TweenAlpha.Begin(Float, 0.25f, 1f).from = 0f;
        }

        public void UpdatePosition(float x)
        {
            var position = Float.transform.localPosition;
            position.x = x;
            Float.transform.localPosition = position;
        }

        /// <summary>
        /// Adds to the running total and writes it after the icon, e.g. "[*] +15" or "[@] -50".
        /// </summary>
        public void IncreaseValue(int value, string icon)
        {
            CurrentValue += value;
            IncreaseValue(string.Format("{0} {1}{2:#,##0}", icon, CurrentValue > 0 ? "+" : string.Empty, CurrentValue));
        }

        public void IncreaseValue(string text)
        {
            Value.text = text;
            CurrentDisplayTime = DisplayTime;
        }
    }
}
