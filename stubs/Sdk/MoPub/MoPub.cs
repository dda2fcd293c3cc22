// Stand-in for the MoPub plugin (MoPubAndroid, MoPubManager, MoPubAdPosition): no network and no real ad; on the next frame
// a requested interstitial has loaded, a shown one has been dismissed (or fails if none was loaded) and a created banner has loaded.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum MoPubAdPosition
{
    TopCenter
}

public static class MoPubManager
{
    public static Action onAdFailedEvent;
    public static Action<float> onAdLoadedEvent;
    public static Action onInterstitialLoadedEvent;
    public static Action onInterstitialFailedEvent;
    public static Action onInterstitialDismissedEvent;
}

public static class MoPubAndroid
{
    private const float BannerHeightDp = 50f;

    private static readonly HashSet<string> loadedInterstitials = new HashSet<string>();

    public static void reportApplicationOpen()
    {
        Debug.Log("[MoPub plugin] Application open reported");
    }

    public static void requestInterstitialAd(string adUnitId, string keywords)
    {
        SdkCallbacks.Send(() =>
        {
            loadedInterstitials.Add(adUnitId);
            MoPubManager.onInterstitialLoadedEvent?.Invoke();
        });
    }

    public static void showInterstitialAd(string adUnitId)
    {
        SdkCallbacks.Send(() =>
        {
            if (loadedInterstitials.Remove(adUnitId))
            {
                Debug.Log("[MoPub plugin] Interstitial " + adUnitId + " shown and closed");
                MoPubManager.onInterstitialDismissedEvent?.Invoke();
            }
            else
            {
                MoPubManager.onInterstitialFailedEvent?.Invoke();
            }
        });
    }

    public static void createBanner(string adUnitId, MoPubAdPosition position)
    {
        Debug.Log("[MoPub plugin] Banner " + adUnitId + " created at " + position);
        SdkCallbacks.Send(() => MoPubManager.onAdLoadedEvent?.Invoke(BannerHeightDp * Screen.dpi / 160f));
    }

    public static void showBanner(bool show)
    {
        Debug.Log("[MoPub plugin] Banner " + (show ? "shown" : "hidden"));
    }

    public static void destroyBanner()
    {
        Debug.Log("[MoPub plugin] Banner destroyed");
    }
}
