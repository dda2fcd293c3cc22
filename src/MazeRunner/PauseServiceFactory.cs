/*
 * Builds a PauseService from the locator's TimeManagerService and CutsceneRunnerService; the
 * service loads its PauseLayer canvas itself in its constructor.
 */
using Sticky.Utils.Services;

namespace MazeRunner
{
    /// <summary>
    /// Factory class for the PauseService
    /// </summary>
    public class PauseServiceFactory : IServiceFactory<PauseService>
    {
        public PauseService Construct( IServiceLocator serviceLocator )
        {
            Sticky.Utils.TimeManagerService timeManagerService = serviceLocator.Get<Sticky.Utils.TimeManagerService>();
            CutsceneRunnerService cutsceneRunnerService = serviceLocator.Get<CutsceneRunnerService>();

            return new PauseService( timeManagerService, cutsceneRunnerService );
        }
    }
}
