using Management;

namespace UserInterface
{
    /// <summary>
    /// The result of one run, filled by the game manager and shown by the finish window.
    /// </summary>
    public class GameRunInfo
    {
        public enum ParkActionType
        {
            Parked,
            StageCompleted,
            TooSlow,
            Crashed
        }

        /// <summary>
        /// What a successful run pays; the totals are what the profile receives.
        /// </summary>
        public class RunReward
        {
            public int CoinsWorldsBest;
            public int StarsLevel;
            public int StarsExtras;
            public int ExpLevel;
            public int ExpBestTime;
            public int ExpFirstTry;
            public int ExpExtras;

            public int StarsTotal
            {
                get { return StarsLevel + StarsExtras; }
            }

            public int CoinsTotal
            {
                get { return CoinsWorldsBest; }
            }

            public int ExpTotal
            {
                get { return ExpLevel + ExpBestTime + ExpFirstTry + ExpExtras; }
            }
        }

        public AppRunner.StageType StageType;
        public AppRunner.GameModeType GameMode;
        public byte CarType;
        public int LevelNumber;
        public bool LastLevel;
        public int Attempt;

        public ParkActionType ParkAction;

        public bool ParkSuccess
        {
            get { return ParkAction == ParkActionType.Parked || ParkAction == ParkActionType.StageCompleted; }
        }

        public bool ParkFailure
        {
            get { return !ParkSuccess; }
        }

        /// <summary>
        /// This run's time in seconds.
        /// </summary>
        public float BestTimeNew;

        public float WorldsRecordOld;
        public bool WorldsBestTime;
        public bool ProcessedWorldRecord { get; set; }

        /// <summary>
        /// Rewards and statistics of this run have been applied.
        /// </summary>
        public bool Processed { get; set; }

        public int ProgressOld;
        public int ProgressNew;
        public int ParkingStreak;
        public float LevelDistance;

        public int GoogleLevelPointsOld;
        public int GoogleLevelPoints;

        public RunReward Reward = new RunReward();
    }
}
