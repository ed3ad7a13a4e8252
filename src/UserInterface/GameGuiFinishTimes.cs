namespace UserInterface
{
    using System;
    using Base;
    using Management;
    using UnityEngine;

    /// <summary>
    /// The time rows of the finish window: this run's time and the world record (time attack only).
    /// </summary>
    [Serializable]
    public class GameGuiFinishTimes
    {
        private const string NoTime = "--:--.--";

        public GameObject Parent;
        public UILabel Time;
        public UILabel WorldRecord;

        public void Reset(GameRunInfo info)
        {
            Parent.SetActive(info.GameMode == AppRunner.GameModeType.TimeAttack);
            Time.text = info.ParkSuccess ? BaseBehaviour.FormatTime(info.BestTimeNew) : NoTime;

            // A new record replaces the old one; no record at all shows the placeholder.
            var record = info.WorldsBestTime ? info.BestTimeNew : info.WorldsRecordOld;
            WorldRecord.text = record > 0f ? BaseBehaviour.FormatTime(record) : NoTime;
        }
    }
}
