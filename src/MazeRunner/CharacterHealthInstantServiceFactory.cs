using Sticky.Utils.Services;

namespace MazeRunner 
{
    /// <summary>
    /// Creates the Character health instant service.
    /// Depends on Character Collection and the Game Service
    /// </summary>
    public class CharacterHealthInstantServiceFactory : IServiceFactory<CharacterHealthInstantService>
    {   
        public CharacterHealthInstantService Construct(IServiceLocator serviceLocator) 
        {   
            CharacterCollection collection = serviceLocator.Get<CharacterCollection>();
            GameService game = serviceLocator.Get<GameService>();
            var service = new CharacterHealthInstantService(collection, game);
            return service;
        }
    }
}
