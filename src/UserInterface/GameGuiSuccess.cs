namespace UserInterface
{
    using System;
    using System.Collections;
    using UnityEngine;

    /// <summary>
    /// One reward row of the finish window.
    /// </summary>
    [Serializable]
    public class GameGuiSuccessRow
    {
        public GameObject Parent;
        public UILabel Title;
        public UILabel Amount;
    }

    /// <summary>
    /// The reward panels of the finish window: coins and stars on one side, experience on the
    /// other. The finish window counts the rows up one after another with AnimatePart.
    /// </summary>
    [Serializable]
    public class GameGuiSuccess
    {
        /// <summary>
        /// Steps a row counts up in, and the seconds between them.
        /// </summary>
        private const int Steps = 20;
        private const float StepTime = 0.05f;

        public GameObject Parent;

        public GameGuiSuccessRow RewardWorldsBest;
        public GameGuiSuccessRow RewardTotal;
        public GameGuiSuccessRow RewardLevel;
        public GameGuiSuccessRow RewardExtras;

        public GameGuiSuccessRow ExpTotal;
        public GameGuiSuccessRow ExpLevel;
        public GameGuiSuccessRow ExpBestTime;
        public GameGuiSuccessRow ExpFirstTry;
        public GameGuiSuccessRow ExpExtras;

        /// <summary>
        /// Cleared to make a running AnimatePart jump to its end.
        /// </summary>
        [HideInInspector]
        public bool Animating;

        /// <summary>
        /// Shows the panels only for a successful park; the world's best (or paycheck) row only in
        /// the modes that have one. Every amount starts at 0.
        /// </summary>
        public void Reset(bool parkSuccess, bool showWorldsBestRow)
        {
            Parent.SetActive(parkSuccess);
            RewardWorldsBest.Parent.SetActive(showWorldsBestRow);
            foreach (var row in new[] { RewardWorldsBest, RewardTotal, RewardLevel, RewardExtras, ExpTotal, ExpLevel, ExpBestTime, ExpFirstTry, ExpExtras })
            {
                Write(row.Amount, 0);
            }
        }

        /// <summary>
        /// Writes the final amounts of an already processed run.
        /// </summary>
        public void SetAll(GameRunInfo info)
        {
            var reward = info.Reward;
            Write(RewardWorldsBest.Amount, reward.CoinsWorldsBest);
            Write(RewardLevel.Amount, reward.StarsLevel);
            Write(RewardExtras.Amount, reward.StarsExtras);
            Write(RewardTotal.Amount, reward.StarsTotal);
            Write(ExpLevel.Amount, reward.ExpLevel);
            Write(ExpBestTime.Amount, reward.ExpBestTime);
            Write(ExpFirstTry.Amount, reward.ExpFirstTry);
            Write(ExpExtras.Amount, reward.ExpExtras);
            Write(ExpTotal.Amount, reward.ExpTotal);
        }

        /// <summary>
        /// Counts part from 0 to amount, and total (when given) from totalStart to totalStart +
        /// amount, with a tick per step.
        /// </summary>
        public IEnumerator AnimatePart(UILabel total, UILabel part, int totalStart, int amount, AudioSource tick)
        {
            var step = Math.Max(1, amount / Steps);
            var shown = 0;
            while (Animating && shown < amount)
            {
                shown = Math.Min(amount, shown + step);
                Write(total, part, totalStart, shown);
                tick.Play();
                yield return new WaitForSeconds(StepTime);
            }

            Write(total, part, totalStart, amount);
        }

        private static void Write(UILabel total, UILabel part, int totalStart, int shown)
        {
            Write(part, shown);
            if (total != null)
            {
                Write(total, totalStart + shown);
            }
        }

        private static void Write(UILabel label, int amount)
        {
            label.text = string.Format("{0:#,##0}", amount);
        }
    }
}
