/*
 * Resolves the wallet, catalog, local data manager and palette service from the locator and builds
 * a CharacterCreationService. The palette is passed on to each Character it creates, for outfit
 * colours.
 */
using Sticky.Utils.Services;
using Store;
using Sticky.Utils.Data;

namespace MazeRunner
{
    public class CharacterCreationServiceFactory : IServiceFactory<CharacterCreationService>
    {
        public CharacterCreationService Construct(IServiceLocator serviceLocator)
        {
            Wallet wallet = serviceLocator.Get<Wallet>();
            Catalog catalog = serviceLocator.Get<Catalog>();
            LocalDataManager localDataManager = serviceLocator.Get<LocalDataManager>();
            GalvaVik.PaletteService palette = serviceLocator.Get<GalvaVik.PaletteService>();
            CharacterCreationService charManager = new CharacterCreationService(wallet, catalog, localDataManager, palette);
            return charManager;
        }
    }
}
