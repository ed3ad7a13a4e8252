// Stand-in for the AdColony Unity plugin 2.x: V4VC (rewarded video) zones.
using System.Collections.Generic;

public class AdColony
{
    public delegate void V4VCResultDelegate(bool success, string currencyName, int amount);

    public static V4VCResultDelegate OnV4VCResult;

    /// <summary>The dashboard's virtual currency per zone id; a zone not listed reports its id as the currency name.</summary>
    public static readonly Dictionary<string, string> ZoneCurrencies = new Dictionary<string, string>();

    private static readonly HashSet<string> Zones = new HashSet<string>();

    internal static void ResetState()
    {
        OnV4VCResult = null;
        ZoneCurrencies.Clear();
        Zones.Clear();
    }

    public static void Configure(string appVersion, string appId, params string[] zoneIds)
    {
        foreach (var zone in zoneIds)
            if (zone != null) Zones.Add(zone);
    }

    public static bool IsV4VCAvailable(string zoneId) { return zoneId != null && Zones.Contains(zoneId); }

    /// <summary>Plays the zone's video to the end and reports the reward through OnV4VCResult.</summary>
    public static bool ShowV4VC(bool popupResult, string zoneId)
    {
        if (!IsV4VCAvailable(zoneId)) return false;
        UnityEngine.Engine.Show("AdColony video");
        string currency;
        if (!ZoneCurrencies.TryGetValue(zoneId, out currency)) currency = zoneId;
        OnV4VCResult?.Invoke(true, currency, 1);
        return true;
    }
}
