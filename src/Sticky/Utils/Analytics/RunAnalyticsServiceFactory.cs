/*
 * Builds a RunAnalyticsService by fetching each of its dependencies from the service locator and
 * passing them to the constructor.
 */
using MazeRunner;
using Sticky.Utils.Data;
using Sticky.Utils.Services;

namespace Sticky.Utils.Analytics
{
	public class RunAnalyticsServiceFactory : IServiceFactory<RunAnalyticsService>
	{
		public RunAnalyticsService Construct(IServiceLocator serviceLocator) {
			var analytics = serviceLocator.Get<AmazonAnalyticsService>();
			var coroutineService = serviceLocator.Get<CoroutineService>();
			var commodityTrackerService = serviceLocator.Get<CommodityTrackerService>();
			var chapterService = serviceLocator.Get<ChapterService>();
			var stageService = serviceLocator.Get<StageService>();
			var localDataManager = serviceLocator.Get<LocalDataManager>();
			var globalEvents = serviceLocator.Get<GlobalEvents>();
			var storeWallet = serviceLocator.Get<Store.Wallet>();
			// The arguments pass the stage service before the chapter service, which is a
			// different order from the one used to fetch them.
			var service = new RunAnalyticsService(
				analytics, coroutineService, commodityTrackerService, stageService, chapterService, localDataManager, globalEvents, storeWallet
			);

			return service;
		}
	}
}
