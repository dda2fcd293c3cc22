/*
 * Builds a StageService from the ChapterService and Wallet resolved through the given service
 * locator.
 */
using Sticky.Utils.Services;
using Store;

namespace MazeRunner
{
    public class StageServiceFactory : IServiceFactory<StageService>
    {
        public StageService Construct (IServiceLocator serviceLocator)
        {
            var chapterService = serviceLocator.Get<ChapterService>();
            var wallet = serviceLocator.Get<Wallet>();
            return new StageService(chapterService, wallet);
        }
    }
}
