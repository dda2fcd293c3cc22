/*
 * Inspector-serialized data that maps a set of Unity runtime platforms to a leaderboard Id.
 */
using System;
using UnityEngine;

namespace Sticky.GameServices
{
	[Serializable]
	public class LeaderboardPlatform
	{
		[SerializeField]
		public RuntimePlatform[] Platform = null;
		[SerializeField]
		public string Id = null;

	}
}
