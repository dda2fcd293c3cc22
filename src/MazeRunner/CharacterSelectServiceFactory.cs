/*
 * Loads the display prefab from a Resources folder by its path name and passes it to a new
 * CharacterSelectService. Resources.Load returns null if no GameObject is found at that path.
 */
using Sticky.Utils.Services;
using UnityEngine;

namespace MazeRunner
{
    public class CharacterSelectServiceFactory : IServiceFactory<CharacterSelectService>
    {
        private const string CHARACTER_SELECT_DISPLAY_PREFAB_PATH = "CharacterSelectDisplay";

        public CharacterSelectService Construct(IServiceLocator serviceLocator)
        {
            var prefab = Resources.Load<GameObject> (CHARACTER_SELECT_DISPLAY_PREFAB_PATH);
            CharacterSelectService service = new CharacterSelectService(prefab);
            return service;
        }
    }
}
