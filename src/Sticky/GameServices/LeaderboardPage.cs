/*
 * Holds a list of leaderboard entries that can be indexed and enumerated, and that takes local
 * score updates. AddScore updates the user's entry, or inserts one if the user has none. It then
 * sorts by descending score and renumbers ranks from the rank the top entry had before the update.
 */
namespace Sticky.GameServices
{
	using System.Collections;
	using System.Collections.Generic;
	using Sticky.Utils;
	using Logger = Sticky.Utils.Logger;

	public class LeaderboardPage : IEnumerable<LeaderboardEntry>
	{
		private List<LeaderboardEntry> entries;
		private int firstRank;

		public LeaderboardPage(LeaderboardEntry[] entries)
		{
			this.entries = new List<LeaderboardEntry>(entries);
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		/// <summary>
		/// Comparing b against a puts higher scores first.
		/// </summary>
		private static int SortScore(LeaderboardEntry a, LeaderboardEntry b)
		{
			return b.Score.CompareTo(a.Score);
		}


		public void AddScore(UserData.SocialUser user, float score)
		{
			// Worked example: entries ranked 11 (score 50) and 12 (score 40), then a new user
			// scores 45. The order becomes 50, 45, 40 with ranks 11, 12 and 13. An empty page
			// starts at rank 1.
			firstRank = (entries.Count > 0) ? entries[0].Rank : 1;

			LeaderboardEntry entry;

			if (!TryFindEntryByUserId(user.id, out entry))
			{
				entry = new LeaderboardEntry();

				entry.User = user;
				entries.Add (entry);
			}

			entry.Score = score;

			entries.Sort(SortScore);

			for (var i = 0; i < entries.Count; i++)
			{
				entries[i].Rank = firstRank + i;
			}
		}

		public LeaderboardEntry this[int key]
		{
			get { return entries[key]; }
		}

		public int count
		{
			get { return entries.Count; }
		}

		#region IEnumerable implementation

		public IEnumerator<LeaderboardEntry> GetEnumerator()
		{
			return entries.GetEnumerator();
		}

		#endregion

		/// <summary>
		/// Matches entries on User.id. On a miss, the out value is a new, unattached entry, and
		/// AddScore replaces it.
		/// </summary>
		private bool TryFindEntryByUserId(string userId, out LeaderboardEntry foundEntry)
		{
			foundEntry = new LeaderboardEntry();

			foreach (var entry in entries)
			{
				if (entry.User.id == userId)
				{
					foundEntry = entry;
					return true;
				}
			}
			return false;
		}
	}
}
