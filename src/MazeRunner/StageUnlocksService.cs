/*
 * Exposes the unlocks of StageService's current stage as a sequence, which is empty when there is
 * no current stage.
 */
using System.Collections.Generic;
using Sticky.Utils.Services;
using Store;

namespace MazeRunner
{
    public class StageUnlocksService : BasicService, IStageUnlocksService
    {
		private StageService stageService;
		private Wallet wallet;
		private ChapterService chapterService;

        public StageUnlocksService(StageService stageService)
        {
			this.stageService = stageService;
        }

        /// <summary>
        /// Because this is an iterator, the current stage is read again each time the sequence is
        /// enumerated.
        /// </summary>
        public IEnumerable<CommodityQuantity> Unlocks
        {
            get
            {
				var stage = stageService.CurrentStage;
				if (stage == null)
				{
					yield break;
				}

				foreach (var cq in stage.unlocks)
				{
					yield return cq;
				}
            }
        }
    }
}
