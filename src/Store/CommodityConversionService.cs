/*
 * Prices commodities in gems (hard currency), for buying out what the player lacks. The gem price
 * of one unit of each commodity that can be bought out is config data (CommodityConversion.json);
 * a price is rounded up to whole gems.
 */
using System;
using System.Collections;
using Sticky.Utils.Config;
using Sticky.Utils.Services;
using UnityEngine;

namespace Store
{
	public class CommodityConversionService : IService
	{
		private readonly Hashtable gemsPerUnit;

		public CommodityConversionService(ConfigDataManager configDataManager)
		{
			gemsPerUnit = configDataManager.GetHashtableForFileName("CommodityConversion.json");
		}

		public CommodityQuantity ConvertToGems(CommodityQuantity quantity)
		{
			float gems = quantity.Quantity * Convert.ToSingle(gemsPerUnit[quantity.Type.Identifier]);
			return new CommodityQuantity(Commodities.HardCurrency, Mathf.CeilToInt(gems));
		}
	}

	public class CommodityConversionServiceFactory : IServiceFactory<CommodityConversionService>
	{
		public CommodityConversionService Construct(IServiceLocator serviceLocator)
		{
			return new CommodityConversionService(serviceLocator.Get<ConfigDataManager>());
		}
	}
}
