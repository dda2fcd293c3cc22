/*
 * JSON model that reads a single integer rank from a reply's "data" field.
 */
using static Sticky.Utils.JSON;

namespace Sticky.GameServices
{
	public class LeaderboardRank
	{
		[JsonName("data")]
		public int Rank = 0;

	}
}
