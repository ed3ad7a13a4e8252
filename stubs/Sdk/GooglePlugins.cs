// Stand-in for the game's Google plug-ins: Plugins.Google.Analytics (event hits) and Plugins.Google.Android (store page).

namespace Plugins.Google.Analytics
{
    public static class GoogleAnalytics
    {
        /// <summary>Events go nowhere: there is no analytics service here.</summary>
        public static void SendEvent(string category, string action, string label, long value)
        {
        }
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
