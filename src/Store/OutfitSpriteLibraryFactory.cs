/*
 * Builds the outfit sprite library over the graphic library and the palettes.
 */
using GalvaVik;
using MazeRunner;
using Sticky.Utils.Services;

namespace Store
{
	public class OutfitSpriteLibraryFactory : IServiceFactory<OutfitSpriteLibrary>
	{
		public OutfitSpriteLibrary Construct(IServiceLocator serviceLocator)
		{
			return new OutfitSpriteLibrary(serviceLocator.Get<CommodityGraphicLibrary>(), serviceLocator.Get<PaletteService>());
		}
	}
}
