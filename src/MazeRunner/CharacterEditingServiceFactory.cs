/*
 * Seeds the editing service with the party's current selection, which must not be null because the
 * constructor reads its outfit.
 */
using Sticky.Utils.Services;
using Sticky.Utils;
using Store;

namespace MazeRunner
{
    public class CharacterEditingServiceFactory : IServiceFactory<CharacterEditingService>
    {
        public CharacterEditingService Construct(IServiceLocator serviceLocator)
        {
            PartyService party = serviceLocator.Get<PartyService>();
            CharacterEditingService service = new CharacterEditingService(party.CurrentSelection);
            return service;
        }
    }
}
