// Stand-in for the Vungle Unity plugin 2.x: rewarded video, watched to the end when played.
using System;

public static class Vungle
{
    /// <summary>Length in seconds of the video the stand-in plays.</summary>
    private const double VideoLength = 15;
    private static bool _initialized;

    /// <summary>(time watched, total duration) once a video ends.</summary>
    public static event Action<double, double> onAdViewedEvent;

    internal static void ResetState()
    {
        _initialized = false;
        onAdViewedEvent = null;
    }

    public static void init(string androidAppId, string iosAppId) { _initialized = true; }

    public static bool isAdvertAvailable() { return _initialized; }

    public static void setSoundEnabled(bool enabled) { }

    public static void playAd(bool incentivized, string user, int orientation)
    {
        if (!_initialized) return;
        UnityEngine.Engine.Show("Vungle video");
        onAdViewedEvent?.Invoke(VideoLength, VideoLength);
    }
}
