/*
 * The standings of a score table as a score server answers them: the player's rank and score, and
 * the ten best scores.
 */
namespace Sticky.Utils.Score
{
	public class HighscoreData
	{
		public int Rank { get; set; }
		public int Score { get; set; }
		public UserScore[] Top10 { get; set; }
	}
}
