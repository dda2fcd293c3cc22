/*
 * Maps a commodity type's identifier to a rarity, read from a settings table whose values are
 * parsed as RarityMetaData names. A null table fails construction with an exception.
 */
using System;
using System.Collections;

using Sticky.Utils.Services;
using Store;
using Sticky.Utils.Data;
using UnityEngine;

namespace MazeRunner
{
    /// <summary>
    /// A service that provides the rarity for given commodity type.
    /// </summary>
    public class PartRarityService : IService
    {
        private Hashtable rarity;
        public PartRarityService (Hashtable rarity) 
        {
            this.rarity = rarity;
            if (rarity == null)
                throw new Exception ("[PartRarityService] Settings is missing a 'partPickup_rarity' entry!");
        }

        public RarityMetaData GetRarity (CommodityType type) {
            string identifier = type.Identifier;
            // Missing identifiers are logged and answered with ANY instead of failing.
            if (!rarity.ContainsKey(identifier)) {
                Debug.LogError(string.Format("[PartRarityService] Settings doesn't have a rarity defined for '{0}'.", identifier));
                return RarityMetaData.ANY;
            }

            // The stored value is turned to text and parsed; Enum.Parse throws ArgumentException
            // if the text matches no member name or number.
            RarityMetaData result = (RarityMetaData)Enum.Parse(typeof(RarityMetaData), rarity[identifier].ToString());
            return result;
        }
    }
}
