/*
 * Record of one runner death, as handed to the LoadRunnerDeath callback. Unlike TrackingEvent,
 * segment_id is an int, positions are floats and Platform is a Unity RuntimePlatform.
 */
using static Sticky.Utils.JSON;
using UnityEngine;

namespace WebService {
    public class TrackRunnerDeathResult {

        [JsonName("id")]
        public int Id;

        [JsonName("area_id")]
        public string AreaId;

        [JsonName("hazard_id")]
        public string HazardId;

        [JsonName("segment_id")]
        public int SegmentId;

        [JsonName("pos_x")]
        public float PosX;

        [JsonName("pos_z")]
        public float PosZ;

        [JsonName("total_deaths")]
        public int TotalDeath;

        [JsonName("app_version")]
        public string AppVersion;

        [JsonName("platform")]
        public RuntimePlatform Platform;

        /// <summary>
        /// Formats every field on one line, in declaration order, each labelled by name.
        /// </summary>
        public override string ToString()
        {
            return string.Format("Id: {0}, AreaId: {1}, HazardId: {2}, SegId: {3}, PosX: {4}, PosZ:{5}, TotalDeath: {6}, " +
                "AppVersion: {7}, Platform: {8}", Id, AreaId, HazardId, SegmentId, PosX, PosZ, TotalDeath, 
                AppVersion, Platform);
        }
    }
}
