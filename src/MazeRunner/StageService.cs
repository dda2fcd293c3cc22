/*
 * Derives the player's stage in each chapter from a wallet commodity named after the chapter
 * identifier, clamped to the chapter's stage list. Advancing adds one to that commodity and to
 * Level. Start and Stop record the current chapter's stage index, so ProgressedLastRun can tell
 * whether a run moved it forward. Stage visits are stored as PlayerPrefs flags keyed by chapter
 * identifier and stage number.
 */
using System;
using Store;
using Sticky.Utils;
using Sticky.Utils.Services;
using UnityEngine;

namespace MazeRunner
{
	/// <summary>
	/// Service that should be used for all interactions with stages.
	/// </summary>
	public class StageService : BasicRunnableService
	{
		/// <summary>
		/// The empty default handler lets the event be raised without a null check.
		/// </summary>
		public event Action<ChapterService.Chapter, ChapterService.Stage> OnStageCompleted = (a, b) => { };

		private ChapterService chapterService;
		private Wallet wallet;

		public StageService(ChapterService chapterService, Wallet wallet)
		{
			this.chapterService = chapterService;
			this.wallet = wallet;
		}

		public int StageAtStart { get; private set; }
		public int StageAtFinish { get; private set; }
		public bool ProgressedLastRun { get { return StageAtFinish > StageAtStart; } }

		public ChapterService.Stage PreviousStage
		{
			get
			{
				var current = CurrentStage;
				// On the first stage the index clamps to 0, so previous equals current and null is
				// returned.
				var index = Mathf.Max(current.StageIndex - 1, 0);
				var previous = chapterService.CurrentChapter.stages[index];
				return previous == current ? null : previous;
			}
		}

		/// <summary>
		/// Gets the current stage that the player is at.
		/// </summary>
		/// <value>The current stage.</value>
		public ChapterService.Stage CurrentStage
		{
			get { return GetCurrentStageForChapter(chapterService.CurrentChapter); }
		}

		public override void Start()
		{
			// Start, Stop and PreviousStage all dereference CurrentStage, which is null for a
			// chapter with no stages.
			StageAtStart = CurrentStage.StageIndex;
		}

		public override void Stop()
		{
			StageAtFinish = CurrentStage.StageIndex;
		}

		/// <summary>
		/// Gets the current stage for chapter.
		/// </summary>
		/// <returns>The current stage for chapter.</returns>
		/// <param name="chapter">Chapter.</param>
		public ChapterService.Stage GetCurrentStageForChapter(ChapterService.Chapter chapter)
		{
			if (chapter.stages.Count == 0)
			{
				Debug.Log("There are no stages defined in chapter: " + chapter.identifier);
				return null;
			}

			var chapterCommodity = new CommodityType(chapter.identifier);
			// The quantity is truncated to int and clamped. For example, 3 stages with a quantity
			// of 5 gives index 2, so the player stays on the last stage; a negative quantity gives
			// index 0.
			var stageIndex = (int) wallet.GetCommodityQuantity(chapterCommodity).Quantity;
			var clamped = Mathf.Clamp(stageIndex, 0, chapter.stages.Count - 1);
			return chapter.stages[clamped];
		}

		public void GetHighestStageAndChapter(out ChapterService.Chapter highestChapter, out ChapterService.Stage highestStage)
		{
			// The search starts from chapter 0 even if it is locked, and switches only to an
			// unlocked chapter with a strictly higher ChapterNumber.
			highestChapter = chapterService.GetChapter(0);
			foreach (var chapter in chapterService.AllChapters)
			{
				if (!chapter.isLocked && chapter.ChapterNumber > highestChapter.ChapterNumber)
				{
					highestChapter = chapter;
				}
			}

			highestStage = GetCurrentStageForChapter(highestChapter);
		}

		/// <summary>
		/// Advances to the next stage in the chapter.
		/// </summary>
		public void AdvanceStage(ChapterService.Chapter chapter = null)
		{
			chapter = chapter ?? chapterService.CurrentChapter;
			// The event is raised before the wallet changes, so handlers receive the stage being
			// completed.
			OnStageCompleted(chapter, GetCurrentStageForChapter(chapter));

			wallet.AddCommodityQuantity(new CommodityQuantity(Commodities.Level, 1));
			wallet.AddCommodityQuantity(new CommodityQuantity(new CommodityType(chapter.identifier), 1));
		}

		public void SaveVisitOfCurrentStage()
		{
			// The key joins the chapter identifier and stage number, such as "ch1_3" for
			// identifier "ch1" and stage 3.
			var key = chapterService.CurrentChapter.identifier + "_" + CurrentStage.StageNumber;
			PlayerPrefs.SetInt(key, 1);
		}

		public bool GetVisitOfCurrentStage()
		{
			var key = chapterService.CurrentChapter.identifier + "_" + CurrentStage.StageNumber;
			// GetInt returns 0 for a missing key, so a stage never saved reads as not visited.
			var visited = PlayerPrefs.GetInt(key);
			return visited == 1;
		}
	}
}
