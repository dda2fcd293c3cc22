/*
 * Resolves the completed-objective, coroutine, player and stage-objective services from the
 * locator and builds an ObjectiveFeedbackService from them, passing null for the progress canvas
 * handle.
 */
using Sticky.Utils.Services;
using Objectives;
using Sticky.Utils;
using Player;

namespace MazeRunner
{
	public class ObjectiveFeedbackServiceFactory : IServiceFactory<ObjectiveFeedbackService>
	{
		public ObjectiveFeedbackService Construct(IServiceLocator serviceLocator)
		{	
			CompletedObjectiveService completedObjectives = serviceLocator.Get<CompletedObjectiveService>();
            CoroutineService coroutineService = serviceLocator.Get<CoroutineService>();
            PlayerService playerService = serviceLocator.Get<PlayerService>();
            StageObjectiveService stageObjectives = serviceLocator.Get<StageObjectiveService>();
            var service = new ObjectiveFeedbackService(completedObjectives, coroutineService, 
                stageObjectives, null, playerService);
			return service;
		}
	}
}
