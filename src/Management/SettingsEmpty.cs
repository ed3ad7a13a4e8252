namespace Management
{
    // Settings sections the code declares but reads nothing from.

    [System.Serializable]
    public class SettingsCoreLoop
    {
    }

    [System.Serializable]
    public class SettingsStages
    {
    }

    [System.Serializable]
    public class SettingsGoogleAnalytics
    {
    }

    [System.Serializable]
    public class SettingsLimitedOffer
    {
    }
}
