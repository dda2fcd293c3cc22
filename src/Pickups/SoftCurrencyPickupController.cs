/*
 * Provides soft-currency pickups. Initialize fetches the boost service and both prefab handles,
 * and SpawnPickup must come after it. SpawnPickup returns an unparented copy of the double prefab
 * while the doubler boost is active, and of the normal prefab otherwise.
 */
using System;
using Boosts;
using JetBrains.Annotations;
using Sticky.Utils;
using Sticky.Utils.Services;
using UnityEngine;

namespace Pickups
{
    public class SoftCurrencyPickupController : IDisposable, IPickupController
    {
        private BoostControllerService boostService;
        private ResourceHandle<GameObject> softCurrencyPrefabResource;
        private ResourceHandle<GameObject> doubleSoftCurrencyPrefabResource;

        public int Priority
        {
            get { return 0; }
        }

        [UsedImplicitly]
        public bool IsValid(Type overrideType, RarityMetaData rarity, bool ignoreRestrictions)
        {
            // Matches only when the requested override type is exactly this class, which
            // PickupSpawner passes for soft-currency spawners. Rarity and restrictions are
            // ignored.
            return overrideType != null && overrideType == typeof (SoftCurrencyPickupController);
        }

        public void Initialize(IServiceLocator serviceLocator)
        {
            boostService = serviceLocator.Get<BoostControllerService>();
            softCurrencyPrefabResource = ResourceHandle.Load<GameObject>("Pickup_SoftCurrency");
            doubleSoftCurrencyPrefabResource = ResourceHandle.Load<GameObject>("Pickup_DoubleSoftCurrency");
        }

        [UsedImplicitly]
        public GameObject SpawnPickup(RarityMetaData rarity)
        {
            var prefab = boostService.IsBoostActive<SoftCurrencyDoublerBoost>()
                ? doubleSoftCurrencyPrefabResource.Value
                : softCurrencyPrefabResource.Value;

            return UnityEngine.Object.Instantiate(prefab);
        }

        public void Dispose()
        {
        }

        public void Reset()
        {
        }
    }
}
