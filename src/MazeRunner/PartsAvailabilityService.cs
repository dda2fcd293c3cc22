/*
 * Lists the part commodities that can be picked up in a chapter, from highest to lowest configured
 * weight. The partPickup_spawnWeights table from PickupSettings.json is read once in the
 * constructor. Each query takes that chapter's entry and then its difficulty-0 values.
 */
using System.Collections;
using System.Collections.Generic;
using SLinq;
using Sticky.Utils;
using Sticky.Utils.Config;
using Sticky.Utils.Services;
using Store;

namespace MazeRunner
{
    public class PartsAvailabilityService : IService
    {
        /// <summary>
        /// Pairs a commodity with its parsed weight, used only for sorting.
        /// </summary>
        private struct PartRarity
        {
            public CommodityType Type;
            public float Rarity;

            public PartRarity(CommodityType type, float rarity )
            {
                Type = type;
                Rarity = rarity;
            }
        }

        ChapterService chapterService;

        private Hashtable pickupSettings;
        private Hashtable pickupWeightTotalTable;

        public PartsAvailabilityService(ConfigDataManager configDataManager, ChapterService chapterService)
        {
            this.chapterService = chapterService;
            pickupSettings = configDataManager.GetHashtableForFileName("PickupSettings.json");
            pickupWeightTotalTable = pickupSettings.GetTable("partPickup_spawnWeights");
        }

        public IEnumerable<CommodityType> GetAvailablePartsInCurrentChapter()
        {
            return GetAvailablePartsInChapter(chapterService.CurrentChapter);
        }

        public IEnumerable<CommodityType> GetAvailablePartsInChapter(ChapterService.Chapter chapter)
        {
            // A missing chapter or difficulty entry falls back to an empty table, which gives an
            // empty sequence.
            Hashtable pickupWeightsInThisChapter = pickupWeightTotalTable.GetMapped( "chapter", chapter.ChapterNumber, new Hashtable()) as Hashtable;

            Hashtable pickupWeights = DifficultyUtils.GetDifficultyBased( pickupWeightsInThisChapter, new DifficultyLevel(0), new Hashtable() ) as Hashtable;

            List<PartRarity> rarityList = new List<PartRarity>();
            foreach( DictionaryEntry de in pickupWeights )
            {
                // Keys become commodity type names and values are parsed as floats; weights of 5
                // and 20 put the part weighted 20 first.
                rarityList.Add(new PartRarity(new CommodityType(de.Key.ToString()), float.Parse(de.Value.ToString())));
            }

            var sortedRarityList = rarityList.OrderByDescending(t => t.Rarity);

            // Because the method uses yield return, none of this work runs until the result is
            // enumerated, and it runs again on each enumeration.
            foreach (var tuup in sortedRarityList)
            {
                yield return tuup.Type;
            }
        }
    }
}
