/*
 * Loads the chapter database asset by name, fetches the perleveldata packet from local data, and
 * resolves the chapter and stage services to build the selector.
 */
using Sticky.Utils.Services;
using Sticky.Utils;
using Sticky.Utils.Data;

namespace MazeRunner
{
    /// <summary>
    /// A factory to create the base stage selector service.
    /// </summary>
    public class StageSelectorServiceFactory : IServiceFactory<StageSelectorService>
    {
        public StageSelectorService Construct(IServiceLocator serviceLocator)
        {
            // If the loaded handle's Value is null, the selector constructor throws
            // ArgumentNullException.
            ChapterDatabase chapterDB = ResourceHandle.Load<ChapterDatabase>("ChapterDatabase").Value;
            
            LocalDataManager localDataManager = serviceLocator.Get<LocalDataManager>();
            DataPacket data = localDataManager.GetDataPacket("perleveldata", true);
            ChapterService chapterService = serviceLocator.Get<ChapterService>();
            StageService stageService = serviceLocator.Get<StageService>();
            StageSelectorService stageSelector = new StageSelectorService(chapterDB, data, chapterService, stageService);

            return stageSelector;
        }
    }
}
