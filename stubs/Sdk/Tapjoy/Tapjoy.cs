// Stand-in for Tapjoy's Unity plugin: no network and no real offers; it connects on the first call, answers on the next frame,
// and the offer wall, once shown, has the player complete one offer worth its points before it closes.
using System;

namespace TapjoyUnity
{
    public static class Tapjoy
    {
        private const string Currency = "TapPoints";
        private const int PointsPerOffer = 20;
        private const int OfferWallView = 0;

        private static bool connected;
        /// <summary>
        /// The balance lives only in memory and starts at 0 on each run; Tapjoy keeps it on its
        /// servers.
        /// </summary>
        private static int balance;

        public static event Action OnConnectSuccess;
        public static event Action OnConnectFailure;
        public static event Action<string, int> OnGetCurrencyBalanceResponse;
        public static event Action<string> OnGetCurrencyBalanceResponseFailure;
        public static event Action<string, int> OnSpendCurrencyResponse;
        public static event Action<string> OnSpendCurrencyResponseFailure;
        public static event Action<string, int> OnAwardCurrencyResponse;
        public static event Action<string> OnAwardCurrencyResponseFailure;
        public static event Action<string, int> OnEarnedCurrency;
        public static event Action OnVideoStart;
        public static event Action<string> OnVideoError;
        public static event Action OnVideoComplete;
        public static event Action<int> OnViewDidOpen;
        public static event Action<int> OnViewDidClose;
        public static event Action<string> OnOffersResponseFailure;

        public static void GetCurrencyBalance()
        {
            Answer(() => OnGetCurrencyBalanceResponse?.Invoke(Currency, balance));
        }

        public static void SpendCurrency(int amount)
        {
            Answer(() =>
            {
                // Spending more than the balance fails locally with a fixed message and leaves the
                // balance unchanged.
                if (amount > balance)
                {
                    OnSpendCurrencyResponseFailure?.Invoke("Balance too low");
                    return;
                }
                balance -= amount;
                OnSpendCurrencyResponse?.Invoke(Currency, balance);
            });
        }

        public static void ShowOffers()
        {
            Answer(() => OnViewDidOpen?.Invoke(OfferWallView));
            Answer(() =>
            {
                balance += PointsPerOffer;
                OnEarnedCurrency?.Invoke(Currency, PointsPerOffer);
                OnViewDidClose?.Invoke(OfferWallView);
            });
        }

        private static void Answer(Action answer)
        {
            if (!connected)
            {
                connected = true;
                SdkCallbacks.Send(() => OnConnectSuccess?.Invoke());
            }
            SdkCallbacks.Send(answer);
        }
    }
}
