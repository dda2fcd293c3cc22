/*
 * JSON model of one leaderboard row: the score, the rank and the player's social user data. It is
 * also Unity-serializable.
 */
using static Sticky.Utils.JSON;
using Sticky.Utils.Users;

namespace Sticky.GameServices
{
	[System.Serializable]
	public class LeaderboardEntry
	{
		[JsonName("score")]
		public float Score = 0;
		[JsonName("rank")]
		public int Rank = 0;
		[JsonName("player")]
		public UserData.SocialUser User = null;
	}
}
