/*
 * Builds the StageObjectiveService: for every chapter a collection of objectives handed out by the
 * chapter's stage progression, both kept in the chapter's own data packet.
 */
using System.Collections.Generic;
using MazeRunner;
using Sticky.Utils.Data;
using Sticky.Utils.Services;
using Store;

namespace Objectives
{
	public class StageObjectiveServiceFactory : IServiceFactory<StageObjectiveService>
	{
		private const int MAX_CONCURRENT_OBJECTIVES = 3;

		public StageObjectiveService Construct(IServiceLocator serviceLocator)
		{
			var chapterService = serviceLocator.Get<ChapterService>();
			var stageService = serviceLocator.Get<StageService>();
			var wallet = serviceLocator.Get<Wallet>();
			var localDataManager = serviceLocator.Get<LocalDataManager>();

			var collections = new Dictionary<ChapterService.Chapter, IObjectiveCollection>();
			foreach (var chapter in chapterService.AllChapters)
			{
				var data = localDataManager.GetDataPacket("objectives_" + chapter.identifier);
				var scheduler = new StageProgressionObjectiveScheduler(MAX_CONCURRENT_OBJECTIVES, chapterService, chapter, stageService, data, wallet);
				collections[chapter] = new ObjectiveCollection(scheduler, data, localDataManager);
			}
			return new StageObjectiveService(collections, chapterService);
		}
	}
}
