// Stand-in for the Google Play Games plugin for Unity: sign-in, achievements, leaderboards of a local player.
using System;
using System.Collections.Generic;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        /// <summary>Whether the next Authenticate signs the player in (a test may set it false).</summary>
        public static bool SignInSucceeds = true;

        public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();

        /// <summary>The player's achievements on the server: id and the progress reported (100 = unlocked).</summary>
        public readonly Dictionary<string, double> Achievements = new Dictionary<string, double>();
        /// <summary>Scores reported: leaderboard id and score, in order.</summary>
        public readonly List<KeyValuePair<string, long>> Scores = new List<KeyValuePair<string, long>>();
        public readonly List<string> LeaderboardUIShown = new List<string>();

        private bool _signedIn;

        internal static void ResetState()
        {
            SignInSucceeds = true;
            Instance._signedIn = false;
            Instance.Achievements.Clear();
            Instance.Scores.Clear();
            Instance.LeaderboardUIShown.Clear();
        }

        public bool IsAuthenticated() { return _signedIn; }

        public void Authenticate(Action<bool> callback)
        {
            _signedIn = SignInSucceeds;
            callback?.Invoke(_signedIn);
        }

        public void SignOut() { _signedIn = false; }

        public void ReportProgress(string achievementId, double progress, Action<bool> callback)
        {
            if (_signedIn)
            {
                double old;
                Achievements[achievementId] = Achievements.TryGetValue(achievementId, out old) ? Math.Max(old, progress) : progress;
            }
            callback?.Invoke(_signedIn);
        }

        /// <summary>Null until signed in (the achievements load with the sign-in).</summary>
        public BasicApi.Achievement GetAchievement(string achievementId)
        {
            if (!_signedIn) return null;
            double progress;
            return new BasicApi.Achievement { IsUnlocked = Achievements.TryGetValue(achievementId, out progress) && progress >= 100 };
        }

        public void ShowAchievementsUI() { }

        public void ShowLeaderboardUI(string leaderboardId) { LeaderboardUIShown.Add(leaderboardId); }

        public void ReportScore(long score, string leaderboardId, Action<bool> callback)
        {
            if (_signedIn) Scores.Add(new KeyValuePair<string, long>(leaderboardId, score));
            callback?.Invoke(_signedIn);
        }
    }
}

namespace GooglePlayGames.BasicApi
{
    public class Achievement
    {
        public bool IsUnlocked { get; set; }
    }
}
