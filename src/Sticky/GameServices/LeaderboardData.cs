/*
 * JSON model of a leaderboard reply: the entries under "data" and the collection info that holds
 * the total.
 */
using static Sticky.Utils.JSON;

namespace Sticky.GameServices
{
	public class LeaderboardData
	{
		[JsonName("data")]
		public LeaderboardEntry[] Scores = null;
		[JsonName("collection_info")]
		public LeaderboardCollectionInfo CollectionInfo = null;

	}
}
