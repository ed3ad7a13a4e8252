/*
 * Shows overall game progress and current car progress as percentages with one decimal.
 */
namespace UserInterface
{
    using System;
    using UnityEngine;

    [Serializable]
    public class ToolbarGameProgress
    {
        public GameObject Parent;
        public UILabel GameProgress;
        public UILabel CarProgress;

        public void Refresh(float gameProgress, float carProgress)
        {
            // Values are printed without scaling, so 12.34 shows 12.3% while 0.5 would show 0.5%.
            GameProgress.text = string.Format("{0:0.0}%", gameProgress);
            CarProgress.text = string.Format("{0:0.0}%", carProgress);
        }
    }
}
