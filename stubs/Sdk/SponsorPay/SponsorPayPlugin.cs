// Stand-in for the SponsorPay (Fyber) plugin: no network and no real video; offers are always available, a started video closes
// finished on the next frame and, when the offer request asked for it, the virtual currency server then grants one video's coins.
using UnityEngine;

namespace SponsorPay
{
    public class SponsorPayPlugin
    {
        private const double CoinsPerVideo = 5;
        private const string FinishedVideo = "CLOSE_FINISHED";

        private bool rewardNotification = true;
        private bool vcsNotification = true;
        private bool queryVCS;
        private int transactions;

        public event NativeExceptionHandler OnNativeExceptionReceived;
        public event BrandEngageRequestResponseReceivedHandler OnBrandEngageRequestResponseReceived;
        public event BrandEngageResultHandler OnBrandEngageResultReceived;
        public event BrandEngageRequestErrorReceivedHandler OnBrandEngageRequestErrorReceived;
        public event DeltaOfCoinsResponseReceivedHandler OnDeltaOfCoinsReceived;
        public event ErrorHandler OnDeltaOfCoinsRequestFailed;

        /// <summary>
        /// securityToken is unused here; the real plugin signs its virtual currency server requests
        /// with it.
        /// </summary>
        public void Start(string appId, string userId, string securityToken)
        {
            Debug.Log("[SponsorPay plugin] Started app " + appId + " for user " + userId);
        }

        public void ShowBrandEngageRewardNotification(bool show)
        {
            rewardNotification = show;
        }

        public void ShowVCSNotifications(bool show)
        {
            vcsNotification = show;
        }

        public void RequestBrandEngageOffers(string currencyName, bool queryVCS)
        {
            this.queryVCS = queryVCS;
            SdkCallbacks.Send(() => OnBrandEngageRequestResponseReceived?.Invoke(true));
        }

        public void StartBrandEngage()
        {
            SdkCallbacks.Send(() =>
            {
                if (rewardNotification)
                {
                    Debug.Log("[SponsorPay plugin] Thanks for watching: your reward is on its way");
                }
                OnBrandEngageResultReceived?.Invoke(FinishedVideo);
                if (queryVCS)
                {
                    if (vcsNotification)
                    {
                        Debug.Log("[SponsorPay plugin] You earned " + CoinsPerVideo + " coins");
                    }
                    // The delta is always one video's coins, with no server query, and transaction
                    // ids count up from 1 for each plugin instance.
                    OnDeltaOfCoinsReceived?.Invoke(CoinsPerVideo, "transaction-" + ++transactions);
                }
            });
        }
    }

    public class RequestError
    {
    }

    public class SuccessfulCurrencyResponse
    {
    }
}
