/*
 * Adapts the MoPub Android plugin to the game's interstitial and banner interfaces.
 * PrepareInterstitial requests an ad, and OnInterstitialLoaded marks it ready. PlayInterstitial
 * shows the ad only when it is ready, keeping the caller's callback until a dismiss reports true
 * or a failure reports false. Banners are created on demand, and banner load, banner failure and
 * app pauses are relayed through GlobalEvents as BannerLoadedEvent or BannerClosedEvent.
 */
using UnityEngine;

public class MoPubAdAdaptor : IAdAdapter, IInterstitialInterface, IBannerInterface, Sticky.Utils.Services.IService {
    /// <summary>
    /// Pending PlayInterstitial callback, invoked once by the dismiss or failure handler and then
    /// cleared.
    /// </summary>
    private InterstitialCallback callback;

    private Sticky.Utils.UnityCallbackService callbackService;

    /// <summary>
    /// Set when an interstitial has loaded and cleared as soon as it is shown; PrepareInterstitial
    /// skips its request while this is set.
    /// </summary>
    private bool readyToShow;

    /// <summary>
    /// True between ShowBanner and HideBanner, so the failure and pause handlers only hide a banner
    /// that is actually up.
    /// </summary>
    private bool isShowing;

    public string Name {
        get {
            return "MoPub Adaptor";
        }
    }

    public bool IsAdAvailable {
        get {
            return true;
        }
    }

    public bool IsBannerAvailable {
        get {
            return true;
        }
    }

    /// <summary>
    /// Picks the tablet or phone interstitial unit from Configuration using
    /// ApplicationUtils.IsTablet, and logs both ids on every read.
    /// </summary>
    private string InterstitialAdUnitId {
        get {
            Debug.Log(("[MoPubAdAdaptor] InterstitialAdUnitId IsTablet: " + ApplicationUtils.IsTablet() + " tablet: " + Configuration.MoPubTabletInterstitialId + " phone: " + Configuration.MoPubPhoneInterstitialId));
            return ((!ApplicationUtils.IsTablet()) ? Configuration.MoPubPhoneInterstitialId : Configuration.MoPubTabletInterstitialId);
        }
    }

    private string BannerAdUnitId {
        get {
            Debug.Log(("[MoPubAdAdaptor] BannerAdUnitId IsTablet: " + ApplicationUtils.IsTablet() + " tablet: " + Configuration.MoPubTabletBannerId + " phone: " + Configuration.MoPubPhoneBannerId));
            return ((!ApplicationUtils.IsTablet()) ? Configuration.MoPubPhoneBannerId : Configuration.MoPubTabletBannerId);
        }
    }

    /// <summary>
    /// Reads UnityCallbackService from the global ServiceLocator to hear pauses, reports the app
    /// open to MoPub, then subscribes to MoPub banner and interstitial events.
    /// </summary>
    public MoPubAdAdaptor() {
        this.callbackService = Sticky.Utils.Services.ServiceLocator.Instance.Get<Sticky.Utils.UnityCallbackService>();
        this.callbackService.OnApplicationPauseEvent += new System.Action<bool>(this.OnApplicationPaused);

        MoPubAndroid.reportApplicationOpen();
        Debug.Log ("Android");

        //MoPub-specific event handlers
        MoPubManager.onAdFailedEvent += OnAdFailed;
        MoPubManager.onAdLoadedEvent += OnAdLoaded;

        //Interstitial Event handlers
        MoPubManager.onInterstitialLoadedEvent += OnInterstitialLoaded;
        MoPubManager.onInterstitialFailedEvent += OnInterstitialFailed;
        MoPubManager.onInterstitialDismissedEvent += OnInterstitialDismissed;
    }

    public void BeginCheckAvailability() {
        // No-op for MoPub
    }

    public void PrepareInterstitial()
    {
        if (!IsAdAvailable || readyToShow) { return; };
        Debug.Log("[MoPub] Request interstitial");
        MoPubAndroid.requestInterstitialAd(InterstitialAdUnitId, string.Empty);
    }

    public bool PlayInterstitial(VideoType type, InterstitialCallback callback)
    {
        // Without a loaded ad, the callback gets false at once and nothing is stored for later.
        if (!IsAdAvailable || !readyToShow)
        {
            if (callback != null)
            {
                callback(false);
            }
            callback = null;
            return false;
        }

        this.callback = callback;

        // PlayImpl clears readyToShow before showing, so a second play has to wait for another
        // load.
        this.PlayImpl ();

        return true;
    }

    public void ShowBanner() {
        MoPubAndroid.createBanner(this.BannerAdUnitId, MoPubAdPosition.TopCenter);
        MoPubAndroid.showBanner(true);
        this.isShowing = true;
    }

    public void HideBanner() {
        MoPubAndroid.showBanner(false);
        MoPubAndroid.destroyBanner();
        this.isShowing = false;
    }

    private void PlayImpl() {
        readyToShow = false;
        Debug.Log (" IPLAY IMPL");
        MoPubAndroid.showInterstitialAd(InterstitialAdUnitId);
    }

    private void OnInterstitialLoaded() {
        Debug.Log("[MoPub] OnInterstitialLoaded");
        readyToShow = true;
    }

    /// <summary>
    /// Reports false to a pending play; if no play is pending, the failure is only logged.
    /// </summary>
    private void OnInterstitialFailed() {
        Debug.Log("[MoPub] OnInterstitialFailed");
        if (callback != null) {
            callback(false);
            callback = null;
        }
    }

    private void OnInterstitialDismissed() {
        Debug.Log("[MoPub] OnDiSSMISSED");
        if (callback != null) {
            callback(true);
            callback = null;
        }
    }

    private void OnAdLoaded(float adHeight) {
        Debug.Log(string.Format("[MoPubAdaptor] OnAdLoaded; ad is {0} pixels high", adHeight.ToString()));

        // Every banner load shows the banner again and broadcasts its height through GlobalEvents.
        MoPubAndroid.showBanner(true);

        Sticky.Utils.Services.ServiceLocator.Instance.Get<Sticky.Utils.GlobalEvents>().Invoke<BannerLoadedEvent>(new BannerLoadedEvent(adHeight));
    }

    private void OnAdFailed() {
        Debug.Log("[MoPubAdaptor] OnAdFailed. Hide the Banner, if there is one.");

        // Hides the banner and sends BannerClosedEvent only when ShowBanner left one up.
        if ( this.isShowing ) {
            Debug.Log ("[MoPubAdaptor] OnAdFailed. Hide the Banner, if there is one.");
            this.HideBanner();
            Sticky.Utils.Services.ServiceLocator.Instance.Get<Sticky.Utils.GlobalEvents>().Invoke<BannerClosedEvent>(new BannerClosedEvent());
        }
    }

    /// <summary>
    /// Runs for both pause and resume, since paused is only logged; either way it hides a shown
    /// banner and broadcasts BannerClosedEvent.
    /// </summary>
    private void OnApplicationPaused(bool paused) {
        Debug.Log(("[MoPubAdaptor] OnApplicationPaused. Hide the Banner, if there is one." + paused));
        if (this.isShowing) {
            Debug.Log(("[MoPubAdaptor] OnApplicationPaused. Hide the Banner, if there is one." + paused));
            this.HideBanner();
            Sticky.Utils.Services.ServiceLocator.Instance.Get<Sticky.Utils.GlobalEvents>().Invoke<BannerClosedEvent>(new BannerClosedEvent());
        }
    }
}
