/*
 * JSON model that reads the "total" count from a leaderboard's collection info.
 */
using static Sticky.Utils.JSON;

namespace Sticky.GameServices
{
	public class LeaderboardCollectionInfo
	{
		[JsonName("total")]
		public int Total = 0;
	}
}
