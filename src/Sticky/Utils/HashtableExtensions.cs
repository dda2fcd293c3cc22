/*
 * Reads typed values out of decoded JSON tables (config files), with a default for a missing key, and looks up
 * "mapped" entries: among the keys that carry a number (checkpoint_3, difficulty_6, ...), the entry with the
 * highest number that is not above the one asked for.
 */
using System;
using System.Collections;
using System.Text.RegularExpressions;

namespace Sticky.Utils
{
	public static class HashtableExtensions
	{
		public static float GetFloat(this Hashtable table, string key, float defaultValue)
		{
			return table != null && table[key] != null ? Convert.ToSingle(table[key]) : defaultValue;
		}

		public static int GetInt(this Hashtable table, string key, int defaultValue)
		{
			return table != null && table[key] != null ? Convert.ToInt32(table[key]) : defaultValue;
		}

		public static Hashtable GetTable(this Hashtable table, string key)
		{
			return table == null ? null : table[key] as Hashtable;
		}

		public static object GetMapped(this Hashtable table, string prefix, int number, object defaultValue)
		{
			return table.GetMapped(new Regex("^" + Regex.Escape(prefix) + "_([0-9]+)$", RegexOptions.IgnoreCase), number, defaultValue);
		}

		public static object GetMapped(this Hashtable table, Regex pattern, int number, object defaultValue)
		{
			object found = defaultValue;
			int best = -1;
			foreach (DictionaryEntry entry in table)
			{
				var match = pattern.Match(entry.Key.ToString());
				int mapped;
				if (match.Success && int.TryParse(match.Groups[1].Value, out mapped) && mapped <= number && mapped > best)
				{
					best = mapped;
					found = entry.Value;
				}
			}
			return found;
		}

		public static string ClampIfOver(this string text, int maxLength)
		{
			return text.Length > maxLength ? text.Substring(0, maxLength) : text;
		}
	}
}
