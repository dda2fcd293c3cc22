/*
 * Loads the chapter and stage catalogue from a JSON specification and tracks which chapter is
 * selected. Construction deserializes it, numbers chapters and stages from 1, gives every
 * objective a unique identifier, attaches thumbnails, and hands each chapter the wallet and this
 * service. Chapters then read their lock and completion state from the wallet and call
 * GetUnlockStage to find the stage that grants their unlock. The selected index persists in
 * PlayerPrefs, and changing it raises OnChapterSelected.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Sticky.Utils;
using Sticky.Utils.Club;
using Sticky.Utils.Interaction;
using Sticky.Utils.Localization;

using Sticky.Utils.Services;
using Sticky.Utils.Config;
using MazeRunner.Interaction;
using Objectives;

using Store;



using Sticky.Utils.Analytics;


//==============================================================================
// ChapterService
//==============================================================================
namespace MazeRunner
{
    public class ChapterService
        : IService
    {
        #region Events
        /// <summary>
        /// Receives the previous and the newly selected chapter; the empty default handler lets it
        /// be raised without a null check.
        /// </summary>
        public event Action<Chapter, Chapter> OnChapterSelected = (a, b) => { };
        #endregion

        #region Constructors

        public ChapterService(string specification, ChapterDatabase database, Store.Wallet wallet)
        {
            this.chapterSet = BuildChapterSet(specification, database, wallet);
        }

        #endregion

        #region Classes

        /// <summary>
        /// StageNumber is set by BuildChapterSet, counting from 1 within the chapter, so StageIndex
        /// is zero-based.
        /// </summary>
        [Serializable]
        public class Stage
        {
            [SerializeField] public List<ObjectiveSpecification> objectives;
			[SerializeField] public ObjectiveSpecification finalObjective;
			[SerializeField] public List<CommodityQuantity> unlocks;
			/// <summary>
			/// HasSandstorm reports the inverse of this flag.
			/// </summary>
			[SerializeField] private bool blockSandstorm;

			public int StageNumber
			{
				get;
				set;
			}

			public int StageIndex
			{
				get { return StageNumber - 1; }
			}

	        public bool HasSandstorm
	        {
		        get { return !blockSandstorm; }
	        }

            public override string ToString()
            {
                // Shows at most the first three objectives, printing none for each missing one.
                return string.Format("\t[Stage: StageNumber={0}] {1} {2} {3}",
                    StageNumber,
                    objectives.Count >= 1 ? objectives[0].Objective.ToString() : "none",
                    objectives.Count >= 2 ? objectives[1].Objective.ToString() : "none",
                    objectives.Count >= 3 ? objectives[2].Objective.ToString() : "none");
            }
        }

        /// <summary>
        /// Init must run before isLocked or CompletedAllStages, because both use the wallet and
        /// service that Init stores.
        /// </summary>
        [Serializable]
        public class Chapter
        {
            [SerializeField] public string identifier;
            [SerializeField] public string titleLocalizationKey;
            [SerializeField] public string unlock;
            [SerializeField] public bool available;
            [SerializeField] public List<Stage> stages;

	        private Store.Wallet wallet;
	        private ChapterService chapterService;

			public int ChapterNumber
			{
				get;
				set;
			}

			public int ChapterIndex
			{
				get { return ChapterNumber - 1; }
			}

	        public Sprite Thumbnail
	        {
		        get;
		        set;
	        }

            /// <summary>
            /// Set only as a side effect of reading isLocked, to the chapter and stage whose
            /// unlocks grant this chapter's unlock commodity; 0 until then.
            /// </summary>
            public int LockedByChapter
            {
                get;
                private set;
            }

            public int LockedByStage
            {
                get;
                private set;
            }

	        public bool isLocked
	        {
		        get
		        {
					// A null or empty unlock means the chapter is never locked.
					if (string.IsNullOrEmpty(unlock)) {
						return false;
					}
					SetUnlockNumbers();
					CommodityType unlockComm = new CommodityType(unlock);
					Commodity requiredQuantity = wallet.GetCommodityQuantity(unlockComm);
					// Locked while the wallet holds zero or less of the unlock commodity.
					return requiredQuantity.Quantity <= 0.0f;
		        }
	        }

	        public bool CompletedAllStages
	        {
		        get
		        {
			        // Progress is a commodity named by the chapter identifier, truncated to int:
			        // with 5 stages, 5.0 counts as complete and 4.9 does not.
			        int percentOfCompletion = (int)wallet.GetCommodityQuantity(new CommodityType(identifier)).Quantity;
			        return percentOfCompletion >= stages.Count;
		        }
	        }

	        public void Init(Store.Wallet wallet, ChapterService chapterService)
	        {
		        this.wallet = wallet;
		        this.chapterService = chapterService;
	        }

            private void SetUnlockNumbers() {
                if (string.IsNullOrEmpty(unlock)) {
                    return;
                }
                var unlockComm = new Store.CommodityType(unlock);
                var unlockFind = chapterService.GetUnlockStage(unlockComm);
                // When no stage lists the unlock, the earlier lock numbers are kept and only a
                // warning is logged.
                if (unlockFind != null) {
                    LockedByChapter = unlockFind.Item1.ChapterNumber;
                    LockedByStage = unlockFind.Item2.StageNumber;
                }
                else {
                    Debug.LogWarning("Item is locked, but no unlock found in chapter unlocks!");
                }
            }

            public override string ToString()    
            {
                string str = string.Format("[Chapter: ChapterNumber={0}]\n", ChapterNumber);
                foreach (var st in stages) 
                {
                    str += st.ToString() + "\n";
                }
                return str;
            }
        }


        [Serializable]
        private class ChapterSet
        {
            [SerializeField] public List<Chapter> chapters;

            public override string ToString()
            {
                string str = string.Empty;
                foreach(var c in chapters)
                {
                    str += c.ToString() + "\n";                    
                }
                return str;
            }
        }

        #endregion



        #region Chapter State

        /// <summary>
        /// PlayerPrefs key for the selected chapter index, which defaults to 0 when nothing is
        /// stored.
        /// </summary>
        const string INDEX_KEY = "!!%%^^&";
        private int currentChapterIndex
        {
            get
            {
                return PlayerPrefs.GetInt(INDEX_KEY, 0);
            }

            set
            {
                PlayerPrefs.SetInt(INDEX_KEY, value);
            }
        }


        public Chapter CurrentChapter
        {
            get
            {
                return chapterSet.chapters[currentChapterIndex];
            }
	        set
	        {
				// Re-selecting the current chapter raises no event; otherwise the old chapter is
				// captured before the index is overwritten.
				if (value != CurrentChapter) {
					var oldChapter = CurrentChapter;
		            currentChapterIndex = chapterSet.chapters.IndexOf(value);
					OnChapterSelected(oldChapter, CurrentChapter);
				}
	        }
        }

        public IEnumerable<Chapter> AllChapters
        {
			get
			{
				return this.chapterSet.chapters;
			}
        }

        public Chapter GetChapter(int chapterIndex) {
            // Out-of-range indexes return null instead of throwing.
            if (chapterIndex < 0 || chapterIndex >= this.chapterSet.chapters.Count) {
                return null;
            }
            return this.chapterSet.chapters[chapterIndex];
        }

        public IEnumerable<ObjectiveSpecification> AllObjectives
        {
	        get
	        {
				return EnumerateAllObjectives();
	        }
        }

        #endregion

		#region non interface temporary methods
        /// <summary>
        /// Returns the first match in chapter, stage and unlock order, or null when no stage lists
        /// the type.
        /// </summary>
        public Tuple<Chapter, Stage> GetUnlockStage(CommodityType t) {
            foreach(var chapter in chapterSet.chapters) {
                foreach(var stage in chapter.stages) {
                    foreach(var unlock in stage.unlocks) {
                        if(unlock.Type == t) {
                            return new Tuple<Chapter, Stage>(chapter, stage);
                        }
                    }
                }
            }
            return null;
        }
		#endregion


        #region non interface private methods

        /// <summary>
        /// Every chapter needs a stages list and every stage an objectives list and a
        /// finalObjective, because these are iterated without null checks.
        /// </summary>
        ChapterSet BuildChapterSet(string specification, ChapterDatabase database, Store.Wallet wallet)
        {
			ChapterSet chapterSet = JSON.ToObject<ChapterSet>(specification);


            int chapterCounter = 0;
			int objectiveCounter = 0;

            foreach (var chapter in chapterSet.chapters)
            {
                chapterCounter++;
				//give the chapter a reference to the wallet so it can tell if it was completed
	            chapter.Init(wallet, this);
				chapter.ChapterNumber = chapterCounter;
                // Looked up by zero-based index, so database entry 0 serves chapter 1.
                chapter.Thumbnail = database.GetThumbnail(chapter.ChapterIndex);
                int stageCounter = 0;
                foreach (var stage in chapter.stages)
                {
                    stageCounter++;
					stage.StageNumber = stageCounter;
                    // Missing unlock lists become empty so GetUnlockStage can scan every stage.
                    if (stage.unlocks == null) {
                        stage.unlocks = new List<CommodityQuantity>();
                    }
					foreach (var objective in stage.objectives)
					{
						objective.UniqueIdentifier = objectiveCounter;
						objectiveCounter++;
					}

					stage.finalObjective.UniqueIdentifier = objectiveCounter;
					// Example: three objectives get 0, 1, 2 and the final objective gets 3, so the
					// next stage starts at 1003. After the chapter, the counter rounds up to the
					// next multiple of 1,000,000, even from an exact multiple, so chapter 2 starts
					// at 1000000.
					objectiveCounter += 1000;
                }
				//Round up to the next million
				objectiveCounter = objectiveCounter + 1000000 - (objectiveCounter % 1000000);
            }


            return chapterSet;
        }


		/// <summary>
		/// Yields each stage's objectives followed by its final objective, chapter by chapter,
		/// lazily.
		/// </summary>
		private IEnumerable<ObjectiveSpecification> EnumerateAllObjectives()
		{
	        foreach (var chapter in chapterSet.chapters)
	        {
				foreach (var stage in chapter.stages)
				{
					foreach (var objective in stage.objectives)
					{
						yield return objective;
					}

					yield return stage.finalObjective;
				}
	        }
		}
		#endregion

        #region non interface private variable

        private Store.Wallet wallet;
        ChapterSet chapterSet;

        #endregion
    }
}
