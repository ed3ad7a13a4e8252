// Stand-in for the SponsorPay (Fyber) Unity plugin 6.x: offer wall and virtual-currency deltas.
using System.Globalization;

namespace SponsorPay
{
    public delegate void DeltaOfCoinsResponseReceivedHandler(double deltaOfCoins, string transactionId);
    public delegate void ErrorHandler(RequestError error);
    public delegate void NativeExceptionHandler(string message);
    public delegate void OfferWallResultHandler(string message);

    public class RequestError { }

    /// <summary>
    /// The "native SDK" answers through the Handle* methods, as its messages to the game object would.
    /// Each visit of the offer wall earns OfferWallEarnings, paid at the next RequestNewCoins.
    /// </summary>
    public class SponsorPayPlugin
    {
        private const double OfferWallEarnings = 10;

        private double _unpaid;
        private int _transactions;
        private bool _started;

        public event DeltaOfCoinsResponseReceivedHandler OnDeltaOfCoinsReceived;
        public event ErrorHandler OnDeltaOfCoinsRequestFailed;
        public event NativeExceptionHandler OnNativeExceptionReceived;
        public event OfferWallResultHandler OnOfferWallResultReceived;

        /// <summary>Plugins outlive the scene (the game keeps one in a static field).</summary>
        private static readonly System.Collections.Generic.List<SponsorPayPlugin> Live = new System.Collections.Generic.List<SponsorPayPlugin>();

        public SponsorPayPlugin(string gameObjectName) { Live.Add(this); }

        /// <summary>A new run: every plugin forgets its session, its earnings and its listeners.</summary>
        internal static void ResetState()
        {
            foreach (var plugin in Live)
            {
                plugin._unpaid = 0;
                plugin._started = false;
                plugin.OnDeltaOfCoinsReceived = null;
                plugin.OnDeltaOfCoinsRequestFailed = null;
                plugin.OnNativeExceptionReceived = null;
                plugin.OnOfferWallResultReceived = null;
            }
        }

        /// <summary>Starts a session and returns its credentials token.</summary>
        public string Start(string appId, string userId, string securityToken)
        {
            _started = true;
            return appId + "/" + userId;
        }

        public void RequestNewCoins(string currencyName)
        {
            if (!_started)
            {
                OnDeltaOfCoinsRequestFailed?.Invoke(new RequestError());
                return;
            }
            var delta = _unpaid;
            _unpaid = 0;
            HandleCurrencyDeltaOfCoinsMessageFromSDK(delta.ToString(CultureInfo.InvariantCulture) + ";T" + ++_transactions);
        }

        public void LaunchOfferWall(string currencyName)
        {
            UnityEngine.Engine.Show("SponsorPay offer wall");
            _unpaid += OfferWallEarnings;
            HandleOfferWallResultFromSDK("CLOSE_FINISHED");
        }

        public void HandleOfferWallResultFromSDK(string message) { OnOfferWallResultReceived?.Invoke(message); }

        /// <summary>message: "delta;transactionId".</summary>
        public void HandleCurrencyDeltaOfCoinsMessageFromSDK(string message)
        {
            var parts = message.Split(';');
            OnDeltaOfCoinsReceived?.Invoke(double.Parse(parts[0], CultureInfo.InvariantCulture), parts[1]);
        }

        public void HandleBrandEngageStatusMessageFromSDK(string message) { }

        public void HandleBrandEngageResultFromSDK(string message) { }

        public void HandleInterstitialStatusMessageFromSDK(string message) { }

        public void HandleInterstitialResultFromSDK(string message) { }

        public void HandleException(string message) { OnNativeExceptionReceived?.Invoke(message); }
    }
}
