// Stand-in for the Flurry Android plugin: no network; it logs the session, user and events it is given.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class FlurryAndroid
{
    /// <summary>
    /// initializeAds and enableTestAds are ignored; nothing reaches Flurry.
    /// </summary>
    public static void onStartSession(string apiKey, bool initializeAds, bool enableTestAds)
    {
        Debug.Log("[Flurry] Session started with key " + apiKey);
    }

    public static void setUserID(string userId)
    {
        Debug.Log("[Flurry] User " + userId);
    }

    public static void logEvent(string eventName, bool isTimed)
    {
        Debug.Log("[Flurry] Event " + eventName + (isTimed ? " (timed)" : ""));
    }

    public static void logEvent(string eventName, Dictionary<string, string> parameters, bool isTimed)
    {
        Debug.Log("[Flurry] Event " + eventName + (isTimed ? " (timed) " : " ") + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)));
    }

    public static void endTimedEvent(string eventName)
    {
        Debug.Log("[Flurry] End of timed event " + eventName);
    }
}
