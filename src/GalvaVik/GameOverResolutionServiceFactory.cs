/*
 * Factory that builds a fresh GameOverResolutionService on each Construct call and ignores the
 * service locator passed in.
 */
using Sticky.Utils.Services;
using Sticky.Utils.Services.Internal;

namespace GalvaVik
{
    public class GameOverResolutionServiceFactory : IServiceFactory<GameOverResolutionService>, IServiceFactory
    {
        public GameOverResolutionService Construct(IServiceLocator serviceLocator)
        {
            return new GameOverResolutionService();
        }
    }
}
