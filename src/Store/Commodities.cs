/*
 * The commodity types the game names, and the catalogue's types looked up by identifier or by tag.
 * The catalogue asset (Resources "Catalog") lists every type with its tags.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Store
{
	/// <summary>
	/// Maps the catalogue's commodity types by identifier and names the types the game uses
	/// directly. The map is built once, on first use of the class, from the catalogue asset loaded
	/// from Resources; both lookups read only that map. The named types carry just an identifier,
	/// so when one is asked for a tag, CommodityType.HasTag finds the tags through this map.
	/// </summary>
	public static class Commodities
	{
		/// <summary>
		/// ToDictionary throws if two catalogue types share an identifier, which makes the first
		/// use of this class fail.
		/// </summary>
		private static readonly Dictionary<string, CommodityType> types = Resources.Load<Catalog>("Catalog").CommodityTypes.ToDictionary(type => type.Identifier);

		public static readonly CommodityType SoftCurrency = new CommodityType("softcurrency");
		public static readonly CommodityType HardCurrency = new CommodityType("hardcurrency");
		public static readonly CommodityType Level = new CommodityType("level");
		public static readonly CommodityType OutfitDefault = new CommodityType("outfit_default");
		public static readonly CommodityType Thomas = new CommodityType("thomas");
		public static readonly CommodityType UncommonPart1 = new CommodityType("part_uncommon_1");
		public static readonly CommodityType UnlockRunnerSlot2 = new CommodityType("unlock_runnerslot2");
		public static readonly CommodityType UnlockRunnerSlot3 = new CommodityType("unlock_runnerslot3");

		public static readonly CommodityType AbilityNone = new CommodityType("ability_none");
		public static readonly CommodityType AbilitySprint = new CommodityType("ability_sprint");
		public static readonly CommodityType AbilityShield = new CommodityType("ability_shield");
		public static readonly CommodityType AbilityCoinMagnet = new CommodityType("ability_coinmagnet");

		public static readonly CommodityType SprintRechargeSpeed = new CommodityType("sprint_rechargespeed");
		public static readonly CommodityType SprintScoreMultiplier = new CommodityType("sprint_scoremultiplier");
		public static readonly CommodityType ShieldActiveTime = new CommodityType("shield_activetime");
		public static readonly CommodityType ShieldRechargeSpeed = new CommodityType("shield_rechargespeed");
		public static readonly CommodityType CoinMagnetActiveTime = new CommodityType("coinmagnet_activetime");
		public static readonly CommodityType CoinMagnetRechargeCoins = new CommodityType("coinmagnet_rechargecoins");
		public static readonly CommodityType CoinMagnetRechargeSpeed = new CommodityType("coinmagnet_rechargespeed");

		public static CommodityType GetCommodityTypeByName(string name, out bool found)
		{
			CommodityType type;
			// A null name is looked up as the empty string, because Dictionary.TryGetValue throws
			// on a null key. A name the catalogue lacks gives found false and a default type whose
			// identifier is null.
			found = types.TryGetValue(name ?? string.Empty, out type);
			return type;
		}

		public static CommodityType[] GetCommodityTypesByTag(Tag tag)
		{
			// Builds a new array on each call. The order follows the dictionary's enumeration, not
			// the catalogue's list.
			return types.Values.Where(type => type.HasTag(tag)).ToArray();
		}
	}
}
