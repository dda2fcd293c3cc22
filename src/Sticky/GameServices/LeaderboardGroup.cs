/*
 * Inspector-serialized data that pairs a group Id with its list of mapped poster types and ids.
 */
using System;
using UnityEngine;

namespace Sticky.GameServices
{
	[Serializable]
	public class LeaderboardGroup
	{
		[SerializeField]
		public string Id = null;
		[SerializeField]
		public LeaderboardMappedType[] ImplementationGroups = null;

	}
}
