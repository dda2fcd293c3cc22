/*
 * Extension that fetches a Hashtable value by difficulty from keys matching difficulty_N, ignoring
 * case. A null table returns the default, and the pattern is built once and shared.
 */
using System.Text.RegularExpressions;
using Sticky.Utils;

namespace MazeRunner
{
	public static class DifficultyUtils
	{
		private static Regex difficultyPattern;

		public static object GetDifficultyBased(this System.Collections.Hashtable table, DifficultyLevel difficulty, object defaultVal) {
			if (table == null) {
				return defaultVal;
			}

			if (difficultyPattern == null) {
				difficultyPattern = new Regex(@"^difficulty_([0-9]+)$", RegexOptions.IgnoreCase);
			}

			return table.GetMapped(difficultyPattern, difficulty.Level, defaultVal);
		}
	}
}
