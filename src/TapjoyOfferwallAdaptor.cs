/*
 * Adapts the Tapjoy offerwall to the game's reward callback. The constructor subscribes to Tapjoy
 * events and requests a balance, and the connect events set IsOfferWallAvailable. ShowOfferWall
 * and CheckOfferWall store a one-shot internalCallback that the next balance response runs, and
 * closing the offerwall view installs another one and asks for the balance again. A positive
 * balance is spent. The spend result then releases pendingReward, which reports either success
 * with the amount or false with 0 under "hardcurrency".
 */
using UnityEngine;
using TapjoyUnity;
using System;

public class TapjoyOfferwallAdaptor : IAdAdapter, IOfferWallInterface, Sticky.Utils.Services.IService
{   
    /// <summary>
    /// The last callback given to ShowOfferWall or CheckOfferWall. It is kept across calls and used
    /// by the view-close and show-failure handlers.
    /// </summary>
    private RewardCallback callback;
    /// <summary>
    /// One-shot handler for the next balance response. Each balance success or failure runs and
    /// clears it, and setting it again replaces any handler that has not yet run.
    /// </summary>
    private Action<string, int> internalCallback;
    /// <summary>
    /// Set just before SpendCurrency; the spend response runs it once with the spend outcome.
    /// </summary>
    private Action<bool> pendingReward;

    /// <summary>
    /// Subscribing also sends a first balance request. Its answer is only logged unless a Show or
    /// Check call has set internalCallback first.
    /// </summary>
    public TapjoyOfferwallAdaptor(GameObject tapjoy)
    {
        SubscribeCallbacks ();
    }

    public string Name
    {
        get
        {
            return "TapJoy Adaptor";
        }
    }

    public bool IsOfferWallAvailable
    {
        get;
        private set;
    }

    private void SubscribeCallbacks()
    {
        Tapjoy.OnConnectSuccess += HandleTapjoyConnectSuccess;
        Tapjoy.OnConnectFailure += HandleTapjoyConnectFailed;

        Tapjoy.OnGetCurrencyBalanceResponse += HandleGetTapPointsSucceeded;
        Tapjoy.OnGetCurrencyBalanceResponseFailure += HandleGetTapPointsFailed;

        Tapjoy.OnSpendCurrencyResponse += HandleSpendTapPointsSucceeded;
        Tapjoy.OnSpendCurrencyResponseFailure += HandleSpendTapPointsFailed;

        Tapjoy.OnAwardCurrencyResponse += HandleAwardTapPointsSucceeded;
        Tapjoy.OnAwardCurrencyResponseFailure += HandleAwardTapPointsFailed;
        Tapjoy.OnEarnedCurrency += HandleTapPointsEarned;

        Tapjoy.OnVideoStart += HandleVideoAdStarted;
        Tapjoy.OnVideoError += HandleVideoAdFailed;
        Tapjoy.OnVideoComplete += HandleVideoAdCompleted;

        Tapjoy.OnViewDidOpen += HandleViewOpened;
        Tapjoy.OnViewDidClose += HandleViewClosed;

        Tapjoy.OnOffersResponseFailure += HandleShowOffersFailed;

        // Force a call to the Tapjoy server to retrieve latest amount of TapPoints.
        Tapjoy.GetCurrencyBalance();
    }

    private void HandleTapjoyConnectSuccess()
    {
        this.IsOfferWallAvailable = true;
        Debug.Log("Tapjoy connect success!");
    }

    private void HandleTapjoyConnectFailed()
    {
        this.IsOfferWallAvailable = false;
        Debug.Log("Tapjoy connect failed");
    }

    private void HandleGetTapPointsSucceeded(string currency, int points)
    {
        Debug.Log("C#: HandleGetTapPointsSucceeded: " + currency + " " + points);
        if (internalCallback != null)
        {
            internalCallback(currency, points);
            internalCallback = null;
        }
    }

    private void HandleGetTapPointsFailed(string error)
    {
        Debug.Log("C#: HandleGetTapPointsFailed: " + error);
        if (internalCallback != null)
        {
            // A failed balance read is passed on as zero points, so the handler reports failure.
            internalCallback(null, 0);
            internalCallback = null;
        }
    }

    public void HandleSpendTapPointsSucceeded(string currency, int points)
    {
        UnityEngine.Debug.Log("C#: HandleSpendTapPointsSucceeded: " + currency + " " + points);
        GrantPendingReward(true);
    }

    private void HandleSpendTapPointsFailed(string error)
    {
        UnityEngine.Debug.Log("C#: HandleSpendTapPointsFailed " + error);
        GrantPendingReward(false);
    }

    /// <summary>
    /// Clears the field before invoking it, so the reward runs only once and any new pendingReward
    /// set inside it is kept.
    /// </summary>
    private void GrantPendingReward(bool spent)
    {
        Action<bool> reward = pendingReward;
        pendingReward = null;
        if (reward != null)
        {
            reward(spent);
        }
    }

    /// <summary>
    /// Award and earned-currency responses are only logged; they grant nothing.
    /// </summary>
    private void HandleAwardTapPointsSucceeded(string currency, int points)
    {
        UnityEngine.Debug.Log ("C#: HandleAwardTapPointsSucceeded");
        UnityEngine.Debug.Log ("Total TapPoints: " + currency + " " + points);
    }

    private void HandleAwardTapPointsFailed(string error)
    {
        UnityEngine.Debug.Log("C#: HandleAwardTapPointsFailed " + error);
    }

    private void HandleTapPointsEarned(string currency, int points)
    {
        UnityEngine.Debug.Log("Got points! " + currency + " " + points);
    }

    private void HandleShowOffersFailed(string error)
    {
        UnityEngine.Debug.Log("C#: HandleShowOffersFailed " + error);

        // Reports failure but keeps callback, so a later view close can still use it.
        if (callback != null)
        {
            callback(false, "hardcurrency", 0);
        }
    }

    private void HandleVideoAdStarted()
    {
        UnityEngine.Debug.Log("C#: HandleVideoAdStarted");
    }

    private void HandleVideoAdFailed(string error)
    {
        UnityEngine.Debug.Log("C#: HandleVideoAdFailed: " + error);
    }

    private void HandleVideoAdCompleted()
    {
        UnityEngine.Debug.Log("C#: HandleVideoAdCompleted");
    }

    private void HandleViewOpened(int viewType)
    {
        UnityEngine.Debug.Log("C#: HandleViewOpened");
    }

    private void HandleViewClosed(int viewType)
    {
        // Closing the view re-reads the balance and reports through the stored callback. For
        // example, a balance of 50 spends 50, then calls back (true, "hardcurrency", 50) if the
        // spend succeeds, or (false, "hardcurrency", 0) if it fails.
        internalCallback = (type, amount) =>
            {
                UnityEngine.Debug.Log ("C#: HandleViewClosed");
                UnityEngine.Debug.Log ("Awarding TapPoints: " + type + " " + amount);

                if (this.callback != null)
                {
                    if (amount > 0)
                    {
                        // Captures the current callback, so a later ShowOfferWall that replaces
                        // the field does not redirect this reward.
                        RewardCallback cb = this.callback;
                        pendingReward = ok => cb(ok, "hardcurrency", ok ? amount : 0);
                        Tapjoy.SpendCurrency(amount);
                    }
                    else
                    {
                        this.callback(false, "hardcurrency", 0);
                    }
                }
           };

        //Tapjoy.GetCurrencyBalance is async call. must add in callback
        Tapjoy.GetCurrencyBalance();
    }

    /// <summary>
    /// Checks for earned points without opening the offerwall. It follows the same balance, spend
    /// and report path as a view close, but uses this callback.
    /// </summary>
    public void CheckOfferWall(RewardCallback callback){
        this.callback = callback;

        internalCallback = (type, amount) =>
        {
            UnityEngine.Debug.Log ("C#: Checking Balance CheckOfferWall");
            UnityEngine.Debug.Log ("Awarding TapPoints: " + type + " " + amount);

            if (callback != null)
            {
                if (amount > 0)
                {
                    pendingReward = ok => callback(ok, "hardcurrency", ok ? amount : 0);
                    Tapjoy.SpendCurrency(amount);
                }
                else
                {
                    callback(false, "hardcurrency", 0);
                }
            }
        };

        //Tapjoy.GetCurrencyBalance is async call
        Tapjoy.GetCurrencyBalance();
    }

    /// <summary>
    /// The internalCallback set here runs only if a balance response arrives before the view
    /// closes, because HandleViewClosed replaces it. The close path then reports through the stored
    /// callback.
    /// </summary>
    public void ShowOfferWall(RewardCallback callback)
    {
        this.callback = callback;

        this.internalCallback = (type, amount) =>
            {
                UnityEngine.Debug.Log ("C#: Checking Balance ShowOfferWall");
                UnityEngine.Debug.Log ("Awarding TapPoints: " + type + " " + amount);

                if (callback != null)
                {
                    if (amount > 0)
                    {
                        pendingReward = ok => callback(ok, "hardcurrency", ok ? amount : 0);
                        Tapjoy.SpendCurrency(amount);
                    }
                    else
                    {
                        callback(false, "hardcurrency", 0);
                    }
                }
            };

        Tapjoy.ShowOffers();
    }
}
