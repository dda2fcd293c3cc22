/*
 * Builds a PartsAvailabilityService from the locator's ConfigDataManager and ChapterService; the
 * service reads its pickup weights from the config manager when constructed.
 */
using Sticky.Utils.Config;
using Sticky.Utils.Services;

namespace MazeRunner
{
    public class PartsAvailabilityServiceFactory : IServiceFactory<PartsAvailabilityService>
    {
        public PartsAvailabilityService Construct( IServiceLocator serviceLocator )
        {
            ConfigDataManager configDataManager = serviceLocator.Get<ConfigDataManager>();
            ChapterService chapterService = serviceLocator.Get<ChapterService>();

            return new PartsAvailabilityService(configDataManager, chapterService);
        }
    }
}
