/*
 * Resolves the local data manager, character creation service and wallet, fetches the data packet
 * named party, and passes all four to a new PartyService.
 */
using Store;
using Sticky.Utils;
using Sticky.Utils.Data;
using Sticky.Utils.Services;

namespace MazeRunner
{   
    public class PartyFactory : IServiceFactory<PartyService>
    {
        public PartyService Construct(IServiceLocator serviceLocator)
        {
            LocalDataManager localDataManager = serviceLocator.Get<LocalDataManager>();
            CharacterCreationService characterCreation = serviceLocator.Get<CharacterCreationService>();
            Wallet wallet = serviceLocator.Get<Wallet>();
            DataPacket dataPacket = localDataManager.GetDataPacket("party", true);
            PartyService service = new PartyService(characterCreation, dataPacket, wallet, localDataManager);
            return service;
        }
    }
}
