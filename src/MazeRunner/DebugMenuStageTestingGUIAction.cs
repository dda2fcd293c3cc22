/*
 * Debug GUI panel listing every chapter from ChapterService that also exists in the
 * ChapterDatabase resource, with a Play button per level. The constructor fills two parallel
 * lists, chapters and chapterIndices, so position cai in one matches the other. Play parses the
 * stage number from the level identifier and stores it, zero-based, as the wallet quantity of a
 * commodity named after the chapter. It then makes that chapter current, force-resets stage
 * objectives and dispatches ToGame.
 */
using MazeEngine;
using Objectives;
using Sticky;
using Sticky.Utils;
using Sticky.Utils.Services;
using Store;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace MazeRunner
{
	/// <summary>
	/// Allows designers to test different stages in the game.
	/// </summary>
	public class DebugMenuStageTestingGUIAction : DebugMenuBaseGUIAction
	{
		private const string CHAPTERDATABASE_PATH = "ChapterDatabase";

		private ChapterService chapterService;
		private StageObjectiveService stageObjectiveService;
		private Wallet wallet;

		private List<ILevel[]> chapters;
		/// <summary>
		/// Entry i is the chapter index whose level array is chapters[i].
		/// </summary>
		private List<int> chapterIndices = new List<int>();

		public DebugMenuStageTestingGUIAction()
		{
			stageObjectiveService = ServiceLocator.Instance.Get<StageObjectiveService>();
			chapterService = ServiceLocator.Instance.Get<ChapterService>();
			wallet = ServiceLocator.Instance.Get<Wallet>();

			var chapterDatabase = ResourceHandle.Load<ChapterDatabase>(CHAPTERDATABASE_PATH).Value;

			if (chapterDatabase == null)
			{
				throw new Exception("[DebugMenuStageTestingGUIAction] No 'ChapterDatabase' found at path: " + CHAPTERDATABASE_PATH);
			}

			chapters = new List<ILevel[]>();

			foreach (var chapter in chapterService.AllChapters)
			{
				// Chapters absent from the database are skipped, so the stored indices may have
				// gaps.
				if (chapterDatabase.HasChapter(chapter.ChapterIndex))
				{
					chapters.Add(chapterDatabase.GetLevels(chapter.ChapterIndex).ToArray());
					chapterIndices.Add(chapter.ChapterIndex);
				}
			}
		}

		/// <summary>
		/// Called during our OnGUI callback.
		/// </summary>
		protected override void DrawContent()
		{
			for (int cai = 0; cai < chapters.Count; ++cai)
			{
				ChapterService.Chapter chapter = chapterService.GetChapter(chapterIndices[cai]);
				ILevel[] levels = chapters[cai];

				// Chapter header.
				GUILayout.Label(chapter.identifier);

				// Levels in this chapter.
				GUILayout.BeginVertical(GUI.skin.box);

				for (int li = 0; li < levels.Length; ++li)
				{
					ILevel level = levels[li];

					GUILayout.BeginHorizontal(GUI.skin.box);

					TextAnchor temp = labelStyle.alignment;
					labelStyle.alignment = TextAnchor.MiddleLeft;
					GUILayout.Label(level.Identifier, labelStyle, GUILayout.ExpandWidth(true));
					labelStyle.alignment = temp;

					// Stays -1 unless the click happens and parsing succeeds.
					int levelNumber = -1;
					// The click is evaluated first, so parsing runs only on click. The number is
					// the text after the last "Stage", so an identifier ending "Stage12" gives 12.
					// If that text isn't an integer, TryParse fails and the click does nothing.
					if (GUILayout.Button("Play", buttonStyle, GUILayout.Width(buttonWidth * 0.5f), GUILayout.Height(buttonHeight)) &&
						int.TryParse(level.Identifier.Substring(level.Identifier.LastIndexOf("Stage") + 5), out levelNumber))
					{
						// For example, Stage12 becomes stage index 11.
						--levelNumber; // switching from "level index" to "stage index"

						// The stage index is written into the wallet before the chapter is made
						// current and objectives are reset.
						wallet.SetCommodityQuantity(new CommodityQuantity(new CommodityType(chapter.identifier), levelNumber));
						chapterService.CurrentChapter = chapter;
						stageObjectiveService.ForceReset();
						eventDispatcher.Invoke(new ToGame());
					}

					GUILayout.EndHorizontal();
				}

				GUILayout.EndVertical();

			}
		}
	}
}
