/*
 * Builds the StageProgressionService on the StageService and the stage objectives.
 */
using Objectives;
using Sticky.Utils.Services;

namespace MazeRunner
{
	public class StageProgressionServiceFactory : IServiceFactory<StageProgressionService>
	{
		public StageProgressionService Construct(IServiceLocator serviceLocator)
		{
			return new StageProgressionService(serviceLocator.Get<StageService>(), serviceLocator.Get<StageObjectiveService>());
		}
	}
}
