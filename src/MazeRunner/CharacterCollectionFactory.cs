/*
 * Resolves the creation service, party, wallet and catalog from the locator and builds a
 * CharacterCollection from them, so the locator must be able to supply all four.
 */
using Sticky.Utils.Services;
using MazeRunner;
using Store;

namespace MazeRunner
{
    public class CharacterCollectionFactory : IServiceFactory<CharacterCollection>
    {
        public CharacterCollection Construct(IServiceLocator serviceLocator)
        {
            CharacterCreationService characterCreation = serviceLocator.Get<CharacterCreationService>();
            PartyService party = serviceLocator.Get<PartyService>();
            Wallet wallet = serviceLocator.Get<Wallet>();
            Catalog catalog = serviceLocator.Get<Catalog>();
            CharacterCollection collection = new CharacterCollection(characterCreation, party, wallet, catalog);
            return collection;
        }
    }
}
