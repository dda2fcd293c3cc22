/*
 * Chooses which special pickup to spawn. PickupSelectorServiceFactory finds every
 * IPickupController type by reflection and creates one instance of each. The service initializes
 * each instance once in its constructor. GetSpecialPickup tries the controllers from highest to
 * lowest Priority and returns the first pickup spawned by a controller whose IsValid accepts the
 * request.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Sticky.Utils;
using Sticky.Utils.Services;
using SLinq;

namespace Pickups
{
    public class PickupSelectorService : IService
    {
		private readonly IEnumerable<IPickupController> controllers;

		public PickupSelectorService(IServiceLocator serviceLocator, IEnumerable<IPickupController> controllers)
		{
			this.controllers = controllers;

			foreach (IPickupController controller in controllers)
			{
				controller.Initialize(serviceLocator);
			}
		}

        public GameObject GetSpecialPickup(Type overrideType = null, RarityMetaData rarity = 0, bool ignoreRestrictions = false)
        {
            // Sorted again on every call. With the controllers shown, priority 1 controllers are
            // tried before ColorPickupController at 0.
            IEnumerable<IPickupController> sortedControllers = controllers.OrderByDescending(spc => spc.Priority);
            foreach (IPickupController controller in sortedControllers)
            {
                if(!controller.IsValid(overrideType, rarity, ignoreRestrictions))
                {
                    continue;
                }

                GameObject spawnedControllerPickup = controller.SpawnPickup(rarity);
                // A valid controller that spawns null is skipped; null is returned when no
                // controller produces a pickup.
                if (spawnedControllerPickup != null)
                {
                    return spawnedControllerPickup;
                }
            }

            return null;
        }

		public void Reset()
		{
			foreach (IPickupController controller in controllers) {
				// Each controller decides what resetting means; ColorPickupController also draws a
				// new color.
				controller.Reset();
			}
		}
   	}

    public class PickupSelectorServiceFactory : IServiceFactory<PickupSelectorService>
    {
		public PickupSelectorService Construct(IServiceLocator serviceLocator)
        {
			// Materialized once so that every later enumeration sees the same initialized
			// instances. The lazy iterator below would otherwise create fresh, uninitialized
			// controllers each time.
			var specialPickupControllers = FindSpecialPickupControllers().ToArray();

			return new PickupSelectorService(serviceLocator, specialPickupControllers);
		}

		private IEnumerable<IPickupController> FindSpecialPickupControllers()
		{
			foreach (Type t in Reflect.AllTypesFrom(typeof(IPickupController), null, true, false))
			{
				// Activator.CreateInstance needs a public parameterless constructor on each
				// controller type.
				yield return Activator.CreateInstance(t) as IPickupController;
			}
		}
    }
}
