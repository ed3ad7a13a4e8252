// Stand-in for the Unity Ads 1.x SDK (UnityEngine.Advertisements): a video is ready once initialized and plays to the end.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Finished }

    public class ShowOptions
    {
        public bool pause { get; set; }
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        public enum DebugLevel { None = 0, Error = 1 }

        private static bool _initialized;

        public static DebugLevel debugLevel { get; set; }
        public static bool allowPrecache { get; set; }

        internal static void ResetState() => _initialized = false;

        public static void Initialize(string appId, bool testMode = false) => _initialized = true;

        /// <summary>
        /// Ignores the zone: true once Initialize ran, whereas Unity Ads reports whether a video is
        /// loaded.
        /// </summary>
        public static bool isReady(string zoneId = null) => _initialized;

        public static void Show(string zoneId = null, ShowOptions options = null)
        {
            if (_initialized) Engine.Show("UnityAds video");
            options?.resultCallback?.Invoke(_initialized ? ShowResult.Finished : ShowResult.Failed);
        }
    }
}
