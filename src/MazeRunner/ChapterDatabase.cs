/*
 * Stores chapters as a Unity asset and serves them by index. Each chapter is a thumbnail sprite
 * plus an array of level assets. Every lookup except HasChapter clamps its indices into range
 * instead of failing, and levels come back through the ILevel interface.
 */
using System.Collections.Generic;
using MazeEngine;
using UnityEngine;

namespace MazeRunner
{
	public class ChapterDatabase : ScriptableObject
	{
		[System.Serializable]
		public class Chapter
		{
			[SerializeField]
			public Sprite thumbnail;

			[SerializeField]
			public global::UnityEngine.Object[] levels;
		}

		[SerializeField]
		private Chapter[] chapters;

		public bool HasChapter(int chapter)
		{
			return chapter >= 0 && chapter < chapters.Length;
		}

		public Sprite GetThumbnail(int chapter)
		{
			// Out-of-range indices clamp: with 3 chapters, -1 gives chapter 0 and 7 gives chapter
			// 2.
			chapter = Mathf.Clamp(chapter, 0, chapters.Length - 1);
			return chapters[chapter].thumbnail;
		}

		public ILevel GetLevel(int chapter, int level)
		{
			chapter = Mathf.Clamp(chapter, 0, chapters.Length - 1);
			Chapter chapterEntry = chapters[chapter];
			level = Mathf.Clamp(level, 0, chapterEntry.levels.Length - 1);
			return chapterEntry.levels[level] as ILevel;
		}

		public IEnumerable<ILevel> GetLevels(int chapter)
		{
			chapter = Mathf.Clamp(chapter, 0, chapters.Length - 1);
			global::UnityEngine.Object[] array = chapters[chapter].levels;
			for (int i = 0; i < array.Length; i++)
			{
				global::UnityEngine.Object o = array[i];
				// Entries that don't implement ILevel are skipped rather than yielded as null.
				if (o is ILevel)
				{
					yield return o as ILevel;
				}
			}
		}
	}
}
