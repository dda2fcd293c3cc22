/*
 * Builds the display service for the locator, handing it the graphic library the locator already
 * holds.
 */
using Sticky.Utils.Services;

namespace MazeRunner
{
    public class PartyCharacterDisplayServiceFactory : IServiceFactory<PartyCharacterDisplayService>
    {
		public PartyCharacterDisplayService Construct(IServiceLocator serviceLocator)
		{
			var graphicLibrary = serviceLocator.Get<CommodityGraphicLibrary>();
			return new PartyCharacterDisplayService(graphicLibrary);
		}
    }
}
