/*
 * The unlocks of the stage last completed in the current chapter, for the result screen after a
 * stage is won; none while no stage of the chapter is completed.
 */
using System.Collections.Generic;
using Sticky.Utils.Services;
using Store;

namespace MazeRunner
{
	public class LastCompletedStageUnlocksService : IService, IStageUnlocksService
	{
		private readonly ChapterService chapterService;
		private readonly Wallet wallet;

		public LastCompletedStageUnlocksService(ChapterService chapterService, Wallet wallet)
		{
			this.chapterService = chapterService;
			this.wallet = wallet;
		}

		public IEnumerable<CommodityQuantity> Unlocks
		{
			get
			{
				var chapter = chapterService.CurrentChapter;
				var completedStages = (int)wallet.GetCommodityQuantity(new CommodityType(chapter.identifier)).Quantity;
				return completedStages > 0 ? chapter.stages[completedStages - 1].unlocks : new List<CommodityQuantity>();
			}
		}
	}

	public class LastCompletedStageUnlocksServiceFactory : IServiceFactory<LastCompletedStageUnlocksService>
	{
		public LastCompletedStageUnlocksService Construct(IServiceLocator serviceLocator)
		{
			return new LastCompletedStageUnlocksService(serviceLocator.Get<ChapterService>(), serviceLocator.Get<Wallet>());
		}
	}
}
