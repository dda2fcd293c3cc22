/*
 * Inspector-serialized pair of a score poster type and an id. ScorePosterType returns the
 * serialized poster as a System.Type through an implicit conversion.
 */
using System;
using UnityEngine;

namespace Sticky.GameServices
{
	[Serializable]
	public class LeaderboardMappedType
	{
		public System.Type ScorePosterType { get { return poster; } }
		public string Id { get { return id; } }
		
		[SerializeField] private ILeaderboardScorePosterType poster;
		[SerializeField] private string id;
	}
}
