/*
 * One event in a tracked run, serialised to JSON under snake_case keys; positions are whole
 * numbers and Time is a float.
 */
using static Sticky.Utils.JSON;
using UnityEngine;
using UnityEngine.Networking;

namespace WebService{
	[System.Serializable]
	public class TrackingEvent{
		/// <summary>
		/// Values start at 1, so a default 0 matches no named type.
		/// </summary>
		public enum TrackingEventType
		{
			Victory = 1,
			Revive = 2,
			GiveUp = 3,
			OutOfTime = 4,
			Death = 5,
			Quit = 6
		}

		[JsonName("type")]
		public TrackingEventType Type;

		[JsonName("segment_id")]
		public string SegmentId;
		
		[JsonName("hazard_id")]
		public string HazardId;
		
		[JsonName("pos_x")]
		public int PositionX;

		[JsonName("pos_z")]
		public int PositionZ;

		[JsonName("time")]
		public float Time;
	}
}
