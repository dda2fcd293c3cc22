/*
 * One tracked run attempt with its list of events, serialised to JSON under snake_case keys.
 */
using System.Collections;
using System.Collections.Generic;
using static Sticky.Utils.JSON;
using UnityEngine;

namespace WebService
{
    [System.Serializable]
    public class TrackingAttempt
    {
        [JsonName("area_id")]
        public string AreaId;

        [JsonName("mission_id")]
        public string MissionId;

        [JsonName("time_total")]
        public float TotalTime;

        [JsonName("version")]
        public string Version;

        /// <summary>
        /// Filled from the running device whenever an instance is created, as is Platform below.
        /// </summary>
        [JsonName("device_id")]
        public string DeviceId = SystemInfo.deviceUniqueIdentifier;

        [JsonName("events")]
        public IList<TrackingEvent> Events;

        [JsonName("platform")]
        public string Platform = Application.platform.ToString();
    }
}
