/*
 * Resolves the coroutine service and config data manager from the locator and wraps them in a new
 * InitializationService, whose status begins as NONE.
 */
using Sticky.Utils;
using Sticky.Utils.Services;
using Sticky.Utils.Config;

namespace MazeRunner
{
    public class InitializationServiceFactory : IServiceFactory<InitializationService>
    {
        public InitializationService Construct(IServiceLocator serviceLocator)
        {
            CoroutineService coroutineService = serviceLocator.Get<CoroutineService>();
            ConfigDataManager configDataManager = serviceLocator.Get<ConfigDataManager>();
            InitializationService initService = new InitializationService(coroutineService, configDataManager);

            return initService;
        }
    }
}
