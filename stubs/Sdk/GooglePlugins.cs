// Stand-in for the game's Google plug-ins: Plugins.Google.Analytics (event hits) and Plugins.Google.Android (store page).
using System.Collections.Generic;

namespace Plugins.Google.Analytics
{
    public static class GoogleAnalytics
    {
        /// <summary>Every event sent, in order.</summary>
        public static readonly List<(string Category, string Action, string Label, long Value)> Events = new List<(string, string, string, long)>();

        public static void SendEvent(string category, string action, string label, long value)
        {
            Events.Add((category, action, label, value));
        }

        internal static void ResetState() { Events.Clear(); }
    }
}

namespace Plugins.Google.Android
{
    public static class GoogleAndroid
    {
        /// <summary>How many times the game's Play-store page was opened.</summary>
        public static int RateCount;

        public static void Rate()
        {
            RateCount++;
            UnityEngine.Engine.Show("Play-store page");
        }

        internal static void ResetState() { RateCount = 0; }
    }
}
