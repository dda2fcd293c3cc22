/*
 * One user's score in a score table.
 */
using Sticky.Utils.Users;

namespace Sticky.Utils.Score
{
	public class UserScore
	{
		public IUser User { get; set; }
		public int Score { get; set; }
	}
}
