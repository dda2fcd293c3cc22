/*
 * The game's one door to the ad networks, each reached through its adaptor service: rewarded videos
 * (SponsorPay), interstitials and the banner (MoPub) and the offer wall (Tapjoy). What a video or
 * the offer wall grants goes through the reward handler (wallet and reward screen) before the
 * caller's callback; a limited video is refused once AdLimiter has allowed one this run. The banner
 * counts as visible from the adaptor's BannerLoadedEvent until it is hidden or closed.
 */
using System;
using Sticky.Utils;
using Sticky.Utils.Services;

namespace Ads
{
    public class AdManager : IService
    {
        public event Action<float> OnBannerBecameVisible = height => { };
        public event Action OnBannerBecameInvisible = () => { };

        private RewardHandler rewardHandler;

        public AdManager()
        {
            GlobalEvents globalEvents = ServiceLocator.Instance.Get<GlobalEvents>();
            globalEvents.Subscribe<BannerLoadedEvent>(OnBannerLoaded);
            globalEvents.Subscribe<BannerClosedEvent>(e => OnBannerClosed());
        }

        public bool IncentivisedAdAvailable
        {
            get { return Incentivised.IsIncentivisedAdAvailable; }
        }

        public bool OfferWallAvailable
        {
            get { return OfferWall.IsOfferWallAvailable; }
        }

        public bool BannerVisible { get; private set; }

        private static IIncentivisedAdInterface Incentivised
        {
            get { return ServiceLocator.Instance.Get<SponsorPayAdaptor>(); }
        }

        private static IInterstitialInterface Interstitial
        {
            get { return ServiceLocator.Instance.Get<MoPubAdAdaptor>(); }
        }

        private static IBannerInterface Banner
        {
            get { return ServiceLocator.Instance.Get<MoPubAdAdaptor>(); }
        }

        private static IOfferWallInterface OfferWall
        {
            get { return ServiceLocator.Instance.Get<TapjoyOfferwallAdaptor>(); }
        }

        public RewardHandler GetRewardHandler()
        {
            return rewardHandler ?? (rewardHandler = ServiceLocator.Instance.Get<RewardHandler>());
        }

        public void SetRewardHandler(RewardHandler rewardHandler)
        {
            this.rewardHandler = rewardHandler;
        }

        public void BeginCheckAvailabilityIncentivisedAd()
        {
            Incentivised.BeginCheckAvailability();
        }

        public void BeginCheckAvailabilityInterstitial()
        {
            Interstitial.BeginCheckAvailability();
        }

        public void PlayVideoForCurrency(RewardCallback callback, bool limited)
        {
            if (limited && !ServiceLocator.Instance.Get<AdLimiter>().RequestLimitedAd())
            {
                callback(false, null, 0);
                return;
            }
            Incentivised.PlayVideoForCurrency((success, currency, amount) => GetRewardHandler().HandleReward(callback, success, currency, amount));
        }

        public void ShowOfferWall(RewardCallback callback)
        {
            OfferWall.ShowOfferWall((success, currency, amount) => GetRewardHandler().HandleReward(callback, success, currency, amount));
        }

        public void PrepareInterstitial()
        {
            Interstitial.PrepareInterstitial();
        }

        public void PlayInterstitial(VideoType type, InterstitialCallback callback)
        {
            Interstitial.PlayInterstitial(type, callback);
        }

        public void ShowBanner()
        {
            if (Banner.IsBannerAvailable)
            {
                Banner.ShowBanner();
            }
        }

        public void HideBanner()
        {
            Banner.HideBanner();
            OnBannerClosed();
        }

        private void OnBannerLoaded(BannerLoadedEvent banner)
        {
            BannerVisible = true;
            OnBannerBecameVisible(banner.Height);
        }

        private void OnBannerClosed()
        {
            BannerVisible = false;
            OnBannerBecameInvisible();
        }
    }
}
