/*
 * Decides when a hard-currency pickup may spawn and creates it. Initialize reads settings, loads
 * the prefab handle and subscribes to DistanceRunEvent to add up distance run. IsValid allows a
 * spawn once that distance exceeds the configured minimum, with no random roll. SpawnPickup and
 * Reset both zero the distance. Dispose removes the subscription.
 */
using UnityEngine;
using System.Collections;
using System;
using Sticky.Utils;
using Sticky.Utils.Services;
using Sticky.Utils.Config;

namespace Pickups
{
    public class HardCurrencyPickupController : IDisposable, IPickupController
    {
        #region [private data]
        private Hashtable settings;
        private ResourceHandle<GameObject> prefabResource;
        private GlobalEvents globalEvents;
        private float distanceSinceLastPickup;
        #endregion

        #region [IPickupController]
        public int Priority
        {
            get
            {
                // Equal to PartPickupController's priority, so which of the two is tried first is
                // not fixed here.
                return 1;
            }
        }

        private float MinDistBetweenPickups
        {
            get
            {
                // Read on each access from PickupSettings.json, with a default of 100.
                float min = settings.GetFloat("hardCurrencyPickup_minDistBetweenPickups", 100);
                return min;
            }
        }
        #endregion

        #region [Public methods]
        public bool IsValid(Type overrideType, RarityMetaData rarity, bool ignoreRestriction)
        {
            if (overrideType != null && overrideType != typeof (HardCurrencyPickupController))
            {
                return false;
            }

            if(ignoreRestriction)
            {
                return true;
            }

            // Strictly greater: with the default of 100, exactly 100 run is not enough, but 100.5
            // is.
            return distanceSinceLastPickup > MinDistBetweenPickups;
        }

        public void Initialize(IServiceLocator serviceLocator)
        {
            settings = serviceLocator.Get<ConfigDataManager>().GetHashtableForFileName("PickupSettings.json");
            prefabResource = ResourceHandle.Load<GameObject>("Pickup_HardCurrency");
            globalEvents = serviceLocator.Get<GlobalEvents>();
            globalEvents.Subscribe<DistanceRunEvent>(OnDistance, true);
        }

        public GameObject SpawnPickup(RarityMetaData rarity)
        {
            // The distance is zeroed before instantiating, so the next spawn needs another full
            // minimum distance.
            distanceSinceLastPickup = 0;

            return GameObject.Instantiate(prefabResource.Value) as GameObject;
        }

        public void Dispose()
        {
            if(globalEvents != null)
            {
                globalEvents.Unsubscribe<DistanceRunEvent>(OnDistance);
            }
        }

        public void Reset()
        {
            distanceSinceLastPickup = 0;
        }
        #endregion
        #region EventHandlers

        private void OnDistance(DistanceRunEvent evt)
        {
            distanceSinceLastPickup += evt.distanceSinceLastUpdate;
        }

        #endregion
    }
}
