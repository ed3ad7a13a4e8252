// Stand-in for the AdBuddiz SDK binding (old lower-case API): one interstitial, ready once initialised.
public static class AdBuddizBinding
{
    /// <summary>How many ads have been shown.</summary>
    public static int AdsShown;
    private static bool _initialized;

    public static void init() { _initialized = true; }

    public static bool isReadyToShowAd() { return _initialized; }

    public static void showAd() { if (_initialized) AdsShown++; }
}
