namespace UserInterface
{
    using System;
    using UnityEngine;

    /// <summary>
    /// The buttons of the finish window; all hidden until the results have been shown.
    /// </summary>
    [Serializable]
    public class GameGuiFinishButtons
    {
        public GameObject Next;
        public GameObject Retry;
        public GameObject StartAgain;
        public GameObject Finish;
        public GameObject CarUpgrade;

        public void Reset()
        {
            Set(false, false, false, false, false);
        }

        /// <summary>
        /// Time attack and lost in action: next after a park, retry after a failure (and after a
        /// won level when allowRetry, outside the tutorial), finish to leave; the tutorial is left
        /// only by completing it.
        /// </summary>
        public void Refresh(GameRunInfo.ParkActionType action, bool allowRetry, bool tutorial)
        {
            var parked = action == GameRunInfo.ParkActionType.Parked;
            var failed = action == GameRunInfo.ParkActionType.TooSlow || action == GameRunInfo.ParkActionType.Crashed;
            Set(parked, failed || (allowRetry && !tutorial), false,
                !tutorial || action == GameRunInfo.ParkActionType.StageCompleted, failed && !tutorial);
        }

        /// <summary>
        /// Free ride: next after a park, otherwise start the ride again.
        /// </summary>
        public void RefreshFreeRide(GameRunInfo.ParkActionType action)
        {
            var parked = action == GameRunInfo.ParkActionType.Parked;
            var failed = action == GameRunInfo.ParkActionType.TooSlow || action == GameRunInfo.ParkActionType.Crashed;
            Set(parked, false, !parked, true, failed);
        }

        /// <summary>
        /// A valet parking job can only be finished.
        /// </summary>
        public void RefreshValetParking()
        {
            Set(false, false, false, true, false);
        }

        private void Set(bool next, bool retry, bool startAgain, bool finish, bool carUpgrade)
        {
            Next.SetActive(next);
            Retry.SetActive(retry);
            StartAgain.SetActive(startAgain);
            Finish.SetActive(finish);
            CarUpgrade.SetActive(carUpgrade);
        }
    }
}
