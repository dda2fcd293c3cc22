/*
 * Decides when a part pickup may spawn and which part it is. Initialize indexes every part prefab
 * under the Parts resource folder by rarity and commodity type, and subscribes to DistanceRunEvent
 * to add up distance run. IsValid needs prefabs at the requested rarity, no conflicting override,
 * and distance above a minimum that depends on chapter and difficulty. SpawnPickup zeroes the
 * distance, picks a part by weights that also depend on chapter and difficulty, and instantiates
 * its prefab.
 */
using UnityEngine;
using Sticky.Utils.Services;
using Sticky.Utils.Config;
using System.Collections.Generic;
using System.Collections;
using MazeRunner;
using Store;
using Sticky.Utils;
using System;
using SLinq;

namespace Pickups
{
    public class PartPickupController : IDisposable, IPickupController
    {
        #region [const data]
        /// <summary>
        /// Resources folder scanned by LoadPartPickups.
        /// </summary>
        private const string PICKUPFOLDER_PATH = "Parts";
        #endregion

        #region [private data]
        private Hashtable settings;
        private DifficultyService difficultyService;
        private PartRarityService rarityService;
        private ChapterService chapterService;
        private GlobalEvents globalEvents;
        /// <summary>
        /// Outer key is rarity and inner key is the part's commodity type. The entry for rarity 0
        /// holds every valid part.
        /// </summary>
        private Dictionary<RarityMetaData, Dictionary<CommodityType, GameObject>> partPrefabs;
        private float distanceSinceLastPickup;
        #endregion

        #region [IPickupController]
        public int Priority
        {
            get
            {
                return 1;
            }
        }

        private float MinDistBetweenPickups
        {
            get
            {
                // The "partPickup_minDistBetweenPickups" table is indexed by the current chapter
                // number. An empty Hashtable stands in when the chapter has no entry. A value is
                // then chosen for the current difficulty, with 100 as the default.
                return (float)DifficultyUtils.GetDifficultyBased(
                            settings.GetTable("partPickup_minDistBetweenPickups").GetMapped("chapter", chapterService.CurrentChapter.ChapterNumber, new Hashtable()) as Hashtable,
                            difficultyService.CurrentDifficulty,
                            100f);
            }
        }
        #endregion

        #region [Public methods]
        public bool IsValid(Type overrideType, RarityMetaData rarity, bool ignoreRestriction)
        {
            // Checked before the override test. Every defined RarityMetaData value has an entry,
            // possibly empty, because LoadPartPickups adds one per enum value.
            if(partPrefabs[rarity].Count == 0)
            {
                return false;
            }

            if (overrideType != null && overrideType != typeof (PartPickupController))
            {
                return false;
            }

            if (ignoreRestriction)
            {
                return true;
            }

            // Strictly greater, like the hard-currency controller.
            return distanceSinceLastPickup > MinDistBetweenPickups;
        }

        public void Initialize(IServiceLocator serviceLocator)
        {
            settings = serviceLocator.Get<ConfigDataManager>().GetHashtableForFileName("PickupSettings.json");
            difficultyService = serviceLocator.Get<DifficultyService>();
            rarityService = serviceLocator.Get<PartRarityService>();
            chapterService = serviceLocator.Get<ChapterService>();
            // Must run before globalEvents is used and before any IsValid call, since partPrefabs
            // is read there.
            partPrefabs = LoadPartPickups(PICKUPFOLDER_PATH);
            globalEvents = serviceLocator.Get<GlobalEvents>();
            globalEvents.Subscribe<DistanceRunEvent>(OnDistance, true);
        }

        public GameObject SpawnPickup(RarityMetaData rarity)
        {
            distanceSinceLastPickup = 0;
            // Chooses among the parts stored for the requested rarity, passing GetSpawnWeight as
            // the weight for each candidate.
            CommodityType partToSpawn = SelectPartToSpawn(partPrefabs[rarity].Keys);

            GameObject pickupToSpawn = partPrefabs[rarity][partToSpawn];
            GameObject pickup = GameObject.Instantiate(pickupToSpawn) as GameObject;

            return pickup;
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

        #region [private methods]
        private CommodityType SelectPartToSpawn(IEnumerable<CommodityType> partTypes)
        {
            return partTypes.WeightedRandom(GetSpawnWeight);
        }

        private float GetSpawnWeight(CommodityType type)
        {
            // Rebuilds the weight table on every call, so weights follow the current chapter and
            // difficulty. The table is keyed by commodity identifier.
            Hashtable weights = DifficultyUtils.GetDifficultyBased(
                                settings.GetTable("partPickup_spawnWeights").GetMapped("chapter", chapterService.CurrentChapter.ChapterNumber, new Hashtable()) as Hashtable,
                                difficultyService.CurrentDifficulty, new Hashtable()) as Hashtable;

            // A part with no configured weight gets 0.
            if(weights == null || !weights.ContainsKey(type.Identifier))
            {
                return 0;
            }
            return (float)weights[type.Identifier];

        }

        /// <summary>
        /// Builds one inner dictionary per RarityMetaData value. For each, it reloads every prefab
        /// in the folder and skips, with a log message, any prefab lacking a CommodityPickup or
        /// whose commodity lacks the part tag.
        /// </summary>
        private Dictionary<RarityMetaData, Dictionary<CommodityType, GameObject>> LoadPartPickups(string path)
        {
            Dictionary<RarityMetaData, Dictionary<CommodityType, GameObject>> result = new Dictionary<RarityMetaData, Dictionary<CommodityType, GameObject>>();

            foreach(RarityMetaData rarity in Enum.GetValues(typeof(RarityMetaData)))
            {
                Dictionary<CommodityType, GameObject> prefabsAtRarity = new Dictionary<CommodityType, GameObject>();
                result.Add(rarity, prefabsAtRarity);

                GameObject[] prefabs = Resources.LoadAll<GameObject>(path);
                foreach (GameObject pickupPrefab in prefabs)
                {
                    CommodityPickup commodityPickup = pickupPrefab.GetComponent<CommodityPickup>();
                    if (commodityPickup == null)
                    {
                        Debug.Log(string.Format("[PartPickupController] Invalid prefab in part folder: Prefab '{0}' is missing a 'CommodityPickup' component", pickupPrefab.name));
                        continue;
                    }

                    // The CommodityType property throws for an unknown identifier, which stops
                    // Initialize.
                    CommodityType commodityType = commodityPickup.CommodityType;

                    if (!commodityType.HasTag(Store.Tags.PartTag))
                    {
                        Debug.Log(string.Format("[PartPickupController] Invalid prefab in part folder: Prefab '{0}' has commodityType {1} which is not a part!", pickupPrefab.name, commodityPickup.CommodityType));
                        continue;
                    }

                    // Rarity 0 takes every valid part, while other rarities take only parts that
                    // PartRarityService assigns to them. For example, parts A of rarity r1 and B
                    // of rarity r2 give 0 → {A, B}, r1 → {A}, r2 → {B}. Dictionary.Add throws if
                    // two prefabs share a commodity type within one rarity.
                    if (rarity == 0 || rarity == rarityService.GetRarity(commodityPickup.CommodityType))
                    {
                        prefabsAtRarity.Add(commodityPickup.CommodityType, pickupPrefab);
                    }
                }
            }

            return result;
        }
        #endregion
    }
}
