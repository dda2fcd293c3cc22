/*
 * Service factory that builds a CutsceneRunnerService, resolving the CoroutineService it depends
 * on from the service locator.
 */
using Sticky.Utils;
using Sticky.Utils.Services;

namespace MazeRunner
{
    public class CutsceneRunnerServiceFactory : IServiceFactory<CutsceneRunnerService>
    {
        public CutsceneRunnerService Construct(IServiceLocator serviceLocator)
        {
            var coroutineService = serviceLocator.Get<CoroutineService>();
            return new CutsceneRunnerService(coroutineService);
        }
    }
}
