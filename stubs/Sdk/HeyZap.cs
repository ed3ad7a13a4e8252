// Stand-in for the HeyZap SDK (old lower-case API): interstitials and incentivized videos by tag.
using System.Collections.Generic;

public class HeyzapAds
{
    public const int FLAG_NO_OPTIONS = 0;
    internal static bool Started;

    public static void start(string publisherId, int options) { Started = true; }

    internal static void ResetState() { Started = false; }
}

/// <summary>Interstitials are fetched by the SDK itself once started; show reports "show" then "hide".</summary>
public class HZInterstitialAd
{
    public delegate void AdDisplayListener(string state, string tag);
    private static AdDisplayListener _listener;

    public static void setDisplayListener(AdDisplayListener listener) { _listener = listener; }

    internal static void ResetState() { _listener = null; }

    public static bool isAvailable(string tag) { return HeyzapAds.Started; }

    public static void show(string tag)
    {
        if (!isAvailable(tag)) { _listener?.Invoke("failed", tag); return; }
        UnityEngine.Engine.Show("HeyZap interstitial");
        _listener?.Invoke("show", tag);
        _listener?.Invoke("hide", tag);
    }
}

/// <summary>
/// A fetched video is available until shown; show plays it to the end ("show", "incentivized_result_complete", "hide"),
/// or the user skips it (SkipVideo: "incentivized_result_incomplete").
/// </summary>
public class HZIncentivizedAd
{
    public static bool SkipVideo;
    public delegate void AdDisplayListener(string state, string tag);
    private static AdDisplayListener _listener;
    private static readonly HashSet<string> Fetched = new HashSet<string>();

    public static void setDisplayListener(AdDisplayListener listener) { _listener = listener; }

    internal static void ResetState() { _listener = null; Fetched.Clear(); SkipVideo = false; }

    public static void fetch(string tag)
    {
        if (!HeyzapAds.Started) return;
        Fetched.Add(tag);
        _listener?.Invoke("available", tag);
    }

    public static bool isAvailable(string tag) { return Fetched.Contains(tag); }

    public static void show(string tag)
    {
        if (!Fetched.Remove(tag)) { _listener?.Invoke("failed", tag); return; }
        UnityEngine.Engine.Show("HeyZap video");
        _listener?.Invoke("show", tag);
        _listener?.Invoke(SkipVideo ? "incentivized_result_incomplete" : "incentivized_result_complete", tag);
        _listener?.Invoke("hide", tag);
    }
}
