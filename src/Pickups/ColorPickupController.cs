/*
 * Decides when a color pickup may spawn and creates it. Initialize loads the prefab and settings,
 * subscribes to DistanceRunEvent to add up distance run, and draws an unowned locked color.
 * IsValid needs a pending color, enough distance and a one-in-three roll. SpawnPickup gives the
 * pending color to the new pickup, then calls Reset to zero the distance and draw the next color.
 */
using UnityEngine;
using Sticky.Utils.Services;
using Sticky.Utils.Config;
using System.Collections;
using MazeRunner;
using Store;
using GalvaVik;
using Sticky.Utils;
using System;

namespace Pickups
{
    public class ColorPickupController : IDisposable, IPickupController
    {
        private GameObject colorPickupPrefab;
        private Hashtable settings;
        private GlobalEvents globalEvents;
        private PaletteService paletteService;

        private Transaction colorPickup;
        private float distanceSinceLastPickup;

        private float MinDistBetweenPickups
        {
            get
            {
                // Read from PickupSettings.json on each access, with a default of 1000.
                return settings.GetFloat("colorPickup_minDistBetweenPickups", 1000f);
            }
        }

        /// <summary>
        /// Lower than the value of 1 returned by the other controllers here, so
        /// PickupSelectorService tries this one after them.
        /// </summary>
        public int Priority
        {
            get
            {
                return 0;
            }
        }

        #region Public methods

        /// <summary>
        /// Checks run in order: a color must be pending, any override must name this type,
        /// ignoreRestriction skips the rest, and then distance and chance apply. For example, with
        /// the default of 1000, 999 run fails and 1000 passes the distance check, because the
        /// comparison is strictly less-than.
        /// </summary>
        public bool IsValid(Type overrideType, RarityMetaData rarity, bool ignoreRestriction)
        {
            if(colorPickup == null)
            {
                return false;
            }

            if (overrideType != null && overrideType != typeof(ColorPickupController))
            {
                return false;
            }

            if (ignoreRestriction)
            {
                return true;
            }

            if (distanceSinceLastPickup < MinDistBetweenPickups)
            {
                return false;
            }

            // The integer Range excludes its maximum, so it returns 0, 1 or 2, and one roll in
            // three succeeds.
            return UnityEngine.Random.Range(0, 3) == 0;
        }

        public void Initialize(IServiceLocator serviceLocator)
        {
            colorPickupPrefab = Resources.Load<GameObject>("Pickup_Color");
            settings = serviceLocator.Get<ConfigDataManager>().GetHashtableForFileName("PickupSettings.json");
            globalEvents = serviceLocator.Get<GlobalEvents>();
            paletteService = serviceLocator.Get<PaletteService>();
            globalEvents.Subscribe<DistanceRunEvent>(OnDistance, true);

            colorPickup = paletteService.GetUnownedLockedColor();
        }

        public GameObject SpawnPickup(RarityMetaData rarity)
        {
            GameObject pickup = GameObject.Instantiate(colorPickupPrefab) as GameObject;
            pickup.GetComponent<ColorPickup>().SetTransaction(colorPickup);

            // Called after SetTransaction so the spawned pickup keeps the current color while the
            // controller draws the next one.
            Reset();

            return pickup;
        }

        public void Dispose()
        {
            if (globalEvents != null)
            {
                globalEvents.Unsubscribe<DistanceRunEvent>(OnDistance);
            }
        }

        public void Reset()
        {
            distanceSinceLastPickup = 0;
            colorPickup = paletteService.GetUnownedLockedColor();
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
