// Stand-in for the RateThisApp plugin: no store page opens; the request is logged and the app counts as rated.
using UnityEngine;

public static class RateThisAppPlugin
{
    public static bool WasRated;

    public static void RateThisAppImmediately(string appStoreId)
    {
        Debug.Log("[RateThisApp] Store page of " + appStoreId + " requested");
        WasRated = true;
    }
}
