/*
 * Static entry points for loading runner-death records by hazard and app version, and for saving a
 * tracking attempt; both callbacks are optional.
 */
using UnityEngine;
using UnityEngine.Networking;
using System;
using System.Collections.Generic;

namespace WebService{
    public static class WebServiceClient{

        public static void LoadRunnerDeath(string hazardId, string appVersion, 
            Action<TrackRunnerDeathResult[]> callback = null){
            var query = new Dictionary<string, object> { { "hazard_id", hazardId }, { "app_version", appVersion } };
            Web.Invoke<TrackRunnerDeathResult[]>("tracking/deaths", query, (code, deaths) => {
                if (callback != null) callback(deaths);
            });
        }

        public static void SaveAttempt(TrackingAttempt attempt, 
            Action<Web.ResponseCode> callback = null){
            Web.Invoke("tracking/attempts", attempt, code => {
                if (callback != null) callback(code);
            }, Web.RequestMethod.POST);
        }
    }
}
