/*
 * Spawns one pickup as a child of this obstacle once the player's time distance to it drops below
 * seven, getting the instance from the pickup selector service. The requested type is
 * SoftCurrencyPickupController for soft-currency spawners and the stored override otherwise. The
 * stored rarity and force flag are passed alongside it.
 */
using System;
using MazeEngine;
using Sticky.Utils.Services;
using UnityEngine;

namespace Pickups
{
    public class PickupSpawner : ObstacleBehaviour
    {
        private const float PLAYER_ETA_BEFORE_SPAWN = 7f;

        [SerializeField]
        private bool softCurrencyPickup;

        private GameObject pickupInstance;

        private bool spawned;

        public bool IsSoftCurrencyPickup
        {
            get { return softCurrencyPickup; }
        }

        protected void Start()
        {
            // Removes any children present at start so only the spawned pickup sits under this
            // object.
            ClearChildren();
        }

        protected void Update()
        {
            // PlayerTimeDistance is infinite until set, so nothing spawns before timing data
            // arrives. The spawned flag stops later frames from spawning again.
            if (!spawned && data != null && data.PlayerTimeDistance < PLAYER_ETA_BEFORE_SPAWN)
            {
                SpawnPickup();
                spawned = true;
            }
        }

        protected void OnDrawGizmos()
        {
            // Marks an empty spawner with a magenta sphere in the scene view.
            if (transform.childCount == 0)
            {
                Gizmos.color = Color.magenta;
                Gizmos.DrawSphere(transform.position, 0.5f);
            }
        }

        public void RespawnPickup()
        {
            ClearChildren();
            SpawnPickup();
        }

        protected override void RegisterDataDependencies()
        {
            // Soft-currency spawners declare no data, so their obstacle data carries no rarity,
            // force or override entries.
            if (softCurrencyPickup)
                return;

            this.RegisterDependency("rarity", RarityMetaData.ANY);
            this.RegisterDependency("forceSpawn", false);
            this.RegisterDependency("overrideType", new SerializedDataConstrainedType<IPickupController>(null));
        }

        protected override void OnReset()
        {
        }

        private void SpawnPickup()
        {
            var pickupType = softCurrencyPickup
                ? typeof (SoftCurrencyPickupController)
                : (Type) GetDependencyData<SerializedDataType>("overrideType");

            var services = ServiceLocator.Instance;
            var selectorService = services.Get<PickupSelectorService>();
            pickupInstance = selectorService.GetSpecialPickup(
                pickupType,
                GetDependencyData<RarityMetaData>("rarity"),
                GetDependencyData<bool>("forceSpawn"));

            if (pickupInstance != null)
            {
                // The pickup is placed at the spawner's origin with no extra rotation. A null
                // result leaves the spawner empty.
                pickupInstance.transform.SetParent(transform);
                pickupInstance.transform.localPosition = Vector3.zero;
                pickupInstance.transform.localRotation = Quaternion.identity;
            }
        }

        private void ClearChildren()
        {
            for (var i = transform.childCount - 1; i >= 0; i--)
            {
                Destroy(transform.GetChild(i).gameObject);
            }
        }
    }
}
