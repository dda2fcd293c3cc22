/*
 * Builds the StageUnlocksService on the StageService.
 */
using Sticky.Utils.Services;

namespace MazeRunner
{
	public class StageUnlocksServiceFactory : IServiceFactory<StageUnlocksService>
	{
		public StageUnlocksService Construct(IServiceLocator serviceLocator)
		{
			// Each call returns a new StageUnlocksService, sharing whatever StageService the given
			// locator hands back.
			return new StageUnlocksService(serviceLocator.Get<StageService>());
		}
	}
}
