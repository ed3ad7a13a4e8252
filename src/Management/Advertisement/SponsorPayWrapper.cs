/*
 * Connects the SponsorPay offer wall to the player's currency. One static plugin is shared by all
 * instances and built with this object's name. Initialize subscribes the handlers, starts the SDK
 * with the player's account key and asks for the currency earned since the last request. Each
 * delta received is credited through ActionEarn, and each offer wall result triggers another
 * request.
 */
using SponsorPay;
using static UserInterface.UserInterfaceHelper;

namespace Management.Advertisement
{
    public class SponsorPayWrapper : AdvertisementWrapper
    {
        public string AppId = "YOUR_APP_ID";
        public string SecurityToken = "YOUR_SECURITY_TOKEN";
        public string CustomCurrencyName = "Stars";

        public static SponsorPayPlugin PluginInstance;

        private void Awake()
        {
            // Builds the shared plugin here only when this wrapper is already marked initialized
            // and no plugin exists.
            if (PluginInstance == null && IsInitialized)
                PluginInstance = new SponsorPayPlugin(this.gameObject.name);
        }

        public override void Initialize()
        {
            if (PluginInstance == null)
                PluginInstance = new SponsorPayPlugin(this.gameObject.name);

            PluginInstance.OnDeltaOfCoinsReceived += new DeltaOfCoinsResponseReceivedHandler(OnSPDeltaOfCoinsReceived);
            PluginInstance.OnDeltaOfCoinsRequestFailed += new ErrorHandler(OnSPDeltaOfCoinsRequestFailed);
            PluginInstance.OnNativeExceptionReceived += new NativeExceptionHandler(OnNativeExceptionReceivedFromSDK);
            PluginInstance.OnOfferWallResultReceived += new OfferWallResultHandler(OnOFWResultReceived);
            // Started with the player's account key, so Managers.Profiles must already have a
            // player loaded.
            PluginInstance.Start(AppId, Managers.Profiles.Player.AccountKey, SecurityToken);
            PluginInstance.RequestNewCoins(CustomCurrencyName);
        }

        public override bool IsOfferWallAvaliable()
        {
            return true;
        }

        public override void ShowOfferWall()
        {
            PluginInstance.LaunchOfferWall(CustomCurrencyName);
        }

        /// <summary>
        /// These pass raw SDK message strings on to the plugin's matching handler.
        /// </summary>
        private void OnSPOfferWallResultFromSDK(string message) { PluginInstance.HandleOfferWallResultFromSDK(message); }

        private void OnSPCurrencyDeltaOfCoinsMessageFromSDK(string message) { PluginInstance.HandleCurrencyDeltaOfCoinsMessageFromSDK(message); }

        private void OnSPBrandEngageStatusMessageFromSDK(string message) { PluginInstance.HandleBrandEngageStatusMessageFromSDK(message); }

        private void OnSPBrandEngageResultFromSDK(string message) { PluginInstance.HandleBrandEngageResultFromSDK(message); }

        private void OnSPInterstitialMessageFromSDK(string message) { PluginInstance.HandleInterstitialStatusMessageFromSDK(message); }

        private void OnSPInterstitialResultFromSDK(string message) { PluginInstance.HandleInterstitialResultFromSDK(message); }

        private void OnExceptionFromSDK(string message) { PluginInstance.HandleException(message); }

        private void OnNativeExceptionReceivedFromSDK(string message)
        {
            // Replaces this network's records with AdType 0 by one new record stamped with the
            // local time.
            Managers.Profiles.Player.Ads.RemoveAll(a => a.AdNetwork == (byte)AdNetwork && a.AdType == 0);
            Managers.Profiles.Player.Ads.Add(new Profiles.ProfileAds { AdNetwork = (byte)AdNetwork, Created = System.DateTime.Now});
        }

        private void OnOFWResultReceived(string message)
        {
            // The wall result carries no amount; the earned currency arrives in
            // OnSPDeltaOfCoinsReceived after this request.
            PluginInstance.RequestNewCoins(CustomCurrencyName);
        }

        public void OnSPDeltaOfCoinsReceived(double deltaOfCoins, string lastTransactionId)
        {
            // The fractional part is dropped, so 2.7 credits 2, and no minimum is applied here,
            // unlike video rewards.
            Managers.Profiles.ActionEarn((int)deltaOfCoins, 0, 0);
        }

        public void OnSPDeltaOfCoinsRequestFailed(RequestError error)
        {
        }
    }
}
