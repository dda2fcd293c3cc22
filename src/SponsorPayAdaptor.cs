/*
 * Wraps the SDK plugin so the game can show one rewarded video at a time. BeginCheckAvailability
 * clears the availability flag and requests offers, and the plugin's response event sets the flag.
 * PlayVideoForCurrency stores the callback and starts the video only when the flag is set. The
 * stored callback is invoked once, then cleared: with true and the rounded coin delta when coins
 * arrive, or with false on request errors, coin request failures or any video result other than a
 * finished close.
 */
using System;
using SponsorPay;
using Sticky.Utils.Services;
using UnityEngine;
using Object = UnityEngine.Object;

public class SponsorPayAdaptor : IAdAdapter, IIncentivisedAdInterface, IService
{
  private const string REWARD_TYPE = "hardcurrency";
  private const string SUCCESSFUL_VIEW_RESPONSE = "CLOSE_FINISHED";

  private readonly SponsorPayPlugin plugin;
  private bool isAvailable;

  private RewardCallback rewardCallback;

  public SponsorPayAdaptor(SponsorPayPlugin plugin)
  {
    this.plugin = plugin;

    plugin.OnNativeExceptionReceived += OnNativeExceptionReceivedFromSDK;

    plugin.OnBrandEngageRequestResponseReceived += OnSPBrandEngageResponseReceived;
    plugin.OnBrandEngageResultReceived += OnBrandEngageResultReceived;
    plugin.OnBrandEngageRequestErrorReceived += OnBrandEngageRequestErrorReceived;

    plugin.OnDeltaOfCoinsReceived += OnSPDeltaOfCoinsReceived;
    plugin.OnDeltaOfCoinsRequestFailed += OnSPDeltaOfCoinsRequestFailed;

    // The SDK's own reward and currency notifications are turned off here and again before each
    // play.
    plugin.ShowBrandEngageRewardNotification(false);
    plugin.ShowVCSNotifications(false);

    plugin.Start(Configuration.SponsorPayAppId, SystemInfo.deviceUniqueIdentifier, Configuration.SponsorPaySecurityToken);

    Log("Initialized");

  }

  public string Name
  {
    get { return "Fyber Adaptor"; }
  }

  public bool IsIncentivisedAdAvailable
  {
    get { return isAvailable; }
  }

  private void OnBrandEngageRequestErrorReceived(string message)
  {
    Log("BrandEngageRequest ERROR: " + message);

    FalseCallback();
  }

  public void BeginCheckAvailability()
  {
    // Cleared first so a stale true is not reported while the new request is pending.
    isAvailable = false;
    plugin.RequestBrandEngageOffers(null, true);
    Log("Request Brand Engage");
  }

  public void PlayVideoForCurrency(RewardCallback callback)
  {
    // Replaces any pending callback without invoking it.
    rewardCallback = callback;

    if (isAvailable)
    {
      plugin.ShowBrandEngageRewardNotification(false);
      plugin.ShowVCSNotifications(false);
      Log("Starting brand-engage");
      plugin.StartBrandEngage();
      // Cleared after starting, so another play needs a fresh availability check.
      isAvailable = false;
    }
    else
    {
      FalseCallback();
      Log("Not available");
    }
  }

  private void OnNativeExceptionReceivedFromSDK(string message)
  {
    Log("Native exception: " + message);
  }

  private void OnSPBrandEngageResponseReceived(bool offersAvailable)
  {
    Log("IsAvailable response received: " + offersAvailable);
    isAvailable = offersAvailable;
  }

  private void OnBrandEngageResultReceived(string message)
  {
    Log("Video result received: " + (message ?? "null"));

    // A finished view grants nothing here; the reward comes through the coin delta event.
    if (message != SUCCESSFUL_VIEW_RESPONSE && rewardCallback != null)
    {
      FalseCallback();
    }
  }

  private void OnSPDeltaOfCoinsReceived(double deltaOfCoins, string lastTransactionId)
  {
    Log("VCS response, coins: " + deltaOfCoins + " transactionID: " + lastTransactionId);

    // The delta is rounded to whole units, so 2.6 coins becomes 3.
    var reward = Mathf.RoundToInt((float)deltaOfCoins);

    if (rewardCallback != null)
    {
      rewardCallback.Invoke(true, REWARD_TYPE, reward);
      rewardCallback = null;
    }
  }

  private void OnSPDeltaOfCoinsRequestFailed(RequestError error)
  {
    Log("VCS response, error: " + error);
    FalseCallback();
  }

  private static void Log(string message)
  {
    Debug.Log(string.Format("[SponsorPay] {0}", message));
  }

  private void FalseCallback()
  {
    if (rewardCallback != null)
    {
      rewardCallback.Invoke(false, REWARD_TYPE, 0);
      rewardCallback = null;
    }
  }
}
