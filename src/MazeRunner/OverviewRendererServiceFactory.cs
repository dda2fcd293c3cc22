/*
 * Starts the overview from the party's current selection. A null selection leaves the service
 * flagged as having no character.
 */
using Sticky.Utils.Services;
using Sticky.Utils;

namespace MazeRunner
{
    public class OverviewRendererServiceFactory : IServiceFactory<OverviewRendererService>
    {
        public OverviewRendererService Construct(IServiceLocator serviceLocator)
        {   
            PartyService partyService = serviceLocator.Get<PartyService>();
            OverviewRendererService service = new OverviewRendererService(partyService.CurrentSelection);
            return service;
        }
    }
}
