/*
 * Tells whether a camp should be spawned, which is true exactly when the current objectives
 * include a ReachCampObjective; the factory builds the service from the locator's
 * StageObjectiveService.
 */
using Objectives;
using Sticky.Utils.Services;
using Sticky.Utils.Services.Internal;

namespace MazeRunner
{
	public class CampSpawnService : IService
	{
		private IObjectiveCollection objectiveService;

		public CampSpawnService(IObjectiveCollection objectiveService)
		{
			this.objectiveService = objectiveService;
		}

		public bool ShouldSpawnCamp
		{
			get
			{
				foreach(var objective in objectiveService.CurrentObjectives)
				{
					// One matching objective is enough; an empty collection gives false.
					if( objective is ReachCampObjective )
					{
						return true;
					}
				}
				
				return false;
			}
		}
	}

	public class CampSpawnServiceFactory : IServiceFactory<CampSpawnService>
	{
		public CampSpawnService Construct( IServiceLocator serviceLocator )
		{
			var objectiveCollection = serviceLocator.Get<StageObjectiveService>();
			return new CampSpawnService( objectiveCollection );
		}
	}
}
