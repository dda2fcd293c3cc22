/*
 * Asset-backed service that looks up the name, description and activation text for a commodity
 * type. Each public getter resolves through one linear search of the serialized settings array.
 * The CommodityQuantity overloads just use the quantity's Type. An entry matches when its
 * CommodityName equals the type's Identifier. A miss yields null rather than an exception, so
 * callers must null-check results.
 */
using System;
using UnityEngine;
using Sticky.Utils;
using Sticky.Utils.Services;


namespace Store
{
	public class CommodityDescriptionLibrary : ScriptableObject, IService 
	{
		/// <summary>
		/// Order matters: when two entries share a commodity name, the first one in the array wins.
		/// </summary>
		[SerializeField] private CommodityDescriptionSettings[] commoditySettings;

		public StringItem GetCommodityName(CommodityQuantity commodityQuantity) 
		{
			CommodityDescriptionSettings settings = GetCommoditySettings (commodityQuantity.Type);
			if (settings == null) {
				return null;
			}

			return settings.Name;
		}

		public StringItem GetCommodityName(CommodityType commodityType) 
		{
			CommodityDescriptionSettings settings = GetCommoditySettings (commodityType);
			if (settings == null) {
				return null;
			}

			return settings.Name;
		}

		public StringItem GetCommodityDescription(CommodityQuantity commodityQuantity)
		{
			return GetCommodityDescription (commodityQuantity.Type);
		}

		public StringItem GetCommodityDescription(CommodityType commodityType)
		{
			CommodityDescriptionSettings settings = GetCommoditySettings (commodityType);
			if (settings == null) {
				return null;
			}

			return settings.Description;
		}

		public StringItem GetCommodityActivation(CommodityQuantity commodityQuantity)
		{
			return GetCommodityActivation (commodityQuantity.Type);
		}

		public StringItem GetCommodityActivation(CommodityType commodityType)
		{
			CommodityDescriptionSettings settings = GetCommoditySettings (commodityType);
			if (settings == null) {
				return null;
			}

			return settings.Activation;
		}

		/// <summary>
		/// Adds no caching, so each public call rescans the array from the start.
		/// </summary>
		private CommodityDescriptionSettings GetCommoditySettings(CommodityType commodityType) 
		{
			CommodityDescriptionSettings settings = PerformGetCommoditySettings (commodityType);

			return settings;
		}

		private CommodityDescriptionSettings PerformGetCommoditySettings(CommodityType commodityType) 
		{
			foreach (CommodityDescriptionSettings settings in commoditySettings) {
				// Compares with string ==, so matching is ordinal and case-sensitive; for example,
				// "Shield" does not match "shield".
				if (settings.CommodityName == commodityType.Identifier) {
					return settings;
				}
			}

			return null;
		}
	}
}
