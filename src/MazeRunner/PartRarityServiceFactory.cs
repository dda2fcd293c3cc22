/*
 * Reads the partPickup_rarity table from PickupSettings.json through the config data manager. The
 * as cast yields null if the entry is absent or not a Hashtable, which the service constructor
 * rejects.
 */
using System.Collections;
using Sticky.Utils.Services;
using Sticky.Utils.Config;

namespace MazeRunner 
{
    public class PartRarityServiceFactory : IServiceFactory<PartRarityService>
    {
        public PartRarityService Construct(IServiceLocator serviceLocator)
        {
            ConfigDataManager manager = serviceLocator.Get<ConfigDataManager>();
            Hashtable settings = manager.GetHashtableForFileName("PickupSettings.json");
            Hashtable rarity = settings["partPickup_rarity"] as Hashtable;
            return new PartRarityService(rarity);
        }
    }
}
