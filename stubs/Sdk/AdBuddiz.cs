// Stand-in for the AdBuddiz SDK binding (old lower-case API): one interstitial, ready once initialised.
public static class AdBuddizBinding
{
    /// <summary>How many ads have been shown.</summary>
    public static int AdsShown;
    private static bool _initialized;

    public static void init() { _initialized = true; }

    public static bool isReadyToShowAd() { return _initialized; }

    internal static void ResetState() { AdsShown = 0; _initialized = false; }

    /// <summary>The ad's activity covers the game, so the application is paused until it closes.</summary>
    public static void showAd()
    {
        if (!_initialized) return;
        AdsShown++;
        UnityEngine.Engine.Show("AdBuddiz interstitial");
        UnityEngine.Engine.ApplicationPause(true);
        UnityEngine.Engine.ApplicationPause(false);
    }
}
