/*
 * Static entry points for loading runner-death records by hazard and app version, and for saving a
 * tracking attempt; both callbacks are optional.
 */
using UnityEngine;
using UnityEngine.Networking;
using System;

namespace WebService{
    public static class WebServiceClient{

        public static void LoadRunnerDeath(string hazardId, string appVersion, 
            Action<TrackRunnerDeathResult[]> callback = null){
        }

        public static void SaveAttempt(TrackingAttempt attempt, 
            Action<Web.ResponseCode> callback = null){
        }
    }
}
