/*
 * A serializable SerializedType with no members of its own; LeaderboardMappedType uses it as its
 * poster field type.
 */
using System;
using Sticky.Utils;

namespace Sticky.GameServices
{
	[Serializable]
	public class ILeaderboardScorePosterType : SerializedType
	{
	}
}
