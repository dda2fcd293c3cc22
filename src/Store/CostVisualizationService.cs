/*
 * How a cost is shown: the commodity's icon, its amount formatted for display (whole numbers with
 * group separators) and its name; an in-app cost shows the platform store's price for the product
 * instead, with no icon or name.
 */
using System.Collections.Generic;
using System.Linq;
using Sticky.Utils;
using Sticky.Utils.Services;
using Store.IAP;
using UnityEngine;

namespace Store
{
	/// <summary>
	/// Turns a cost into what the UI shows: an icon from the sprite library, the amount formatted
	/// for display, and the commodity's name. An in-app cost is priced by the IIapInterface service
	/// instead and shows no icon or name. The data is fixed once built.
	/// </summary>
	public class CostVisualizationData
	{
		public CostVisualizationData(Sprite icon, string formattedQuantity, StringItem name)
		{
			Icon = icon;
			FormattedQuantity = formattedQuantity;
			Name = name;
		}

		public Sprite Icon { get; private set; }
		public string FormattedQuantity { get; private set; }
		public StringItem Name { get; private set; }
	}

	public class CostVisualizationService : IService
	{
		private readonly CommoditySpriteLibrary spriteLibrary;
		private readonly CommodityDescriptionLibrary descriptionLibrary;

		public CostVisualizationService(CommoditySpriteLibrary spriteLibrary, CommodityDescriptionLibrary descriptionLibrary)
		{
			this.spriteLibrary = spriteLibrary;
			this.descriptionLibrary = descriptionLibrary;
		}

		public string GetFormattedQuantity(CommodityQuantity quantity)
		{
			// N0 uses the current culture's group separator and rounds to a whole number. For
			// example, 12345.6 shows as "12,346" under an English culture.
			return quantity.Quantity.ToString("N0");
		}

		public CostVisualizationData VisualizeCostWithName(CommodityQuantity quantity)
		{
			return new CostVisualizationData(spriteLibrary.GetSprite(quantity.Type), GetFormattedQuantity(quantity), descriptionLibrary.GetCommodityName(quantity));
		}

		public CostVisualizationData VisualizeCostWithName(ICost cost)
		{
			IAPCost iapCost = cost as IAPCost;
			if (iapCost == null)
			{
				// Any cost that is not an IAPCost is cast to CommodityCost, so another ICost type
				// would throw InvalidCastException here.
				return VisualizeCostWithName(((CommodityCost)cost).Quantity);
			}
			// The store is looked up through the global locator on each call, not passed to the
			// constructor.
			IIapInterface store = (IIapInterface)ServiceLocator.Instance.Get(typeof(IIapInterface));
			return new CostVisualizationData(null, store.GetPrice(iapCost.Identifier), null);
		}

		public IEnumerable<CostVisualizationData> GetVisualizationsWithName(Transaction transaction, Inventory context)
		{
			// ToList runs the visualisation at once. The list is empty once the inventory has
			// bought every tier, because GetCosts then has no current tier.
			return transaction.GetCosts(context).Select(cost => VisualizeCostWithName(cost)).ToList();
		}
	}

	public class CostVisualizationServiceFactory : IServiceFactory<CostVisualizationService>
	{
		public CostVisualizationService Construct(IServiceLocator serviceLocator)
		{
			return new CostVisualizationService(serviceLocator.Get<CommoditySpriteLibrary>(), serviceLocator.Get<CommodityDescriptionLibrary>());
		}
	}
}
