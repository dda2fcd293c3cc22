/*
 * Builds the camp site service from the camp library, chapter, stage and party services fetched
 * from the locator. The flow layer stack is not supplied here and is registered separately through
 * RegisterFlowLayerStack.
 */
using Sticky.Utils.Services;

namespace MazeRunner
{
    public class CampSiteServiceFactory : IServiceFactory<CampSiteService>
    {
        public CampSiteService Construct(IServiceLocator serviceLocator)
        {
            CampSiteLibrary gfxLibrary = serviceLocator.Get<CampSiteLibrary>();
            ChapterService chapters = serviceLocator.Get<ChapterService>();
            StageService stages = serviceLocator.Get<StageService>();
            PartyService party = serviceLocator.Get<PartyService>();

            return new CampSiteService(gfxLibrary, chapters, stages, party);
        }
    }
}
