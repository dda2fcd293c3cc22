/*
 * A tutorial condition that is always met. When consumed, it credits the wallet with the commodity
 * costs of every catalog transaction tagged as both outfit and tutorial.
 */
using System.Collections.Generic;
using Store;
using Sticky.Utils.Services;
using UnityEngine;

namespace GalvaVik
{
	public class TutorialGiveResources : ITutorialCondition
	{
		public bool IsValid
		{
			get
			{
				return true;
			}
		}

		public void Initalize(Component component)
		{
		}

		public void Consume()
		{
			this.GiveResourcesForTutorialOutfit();
		}

		private void GiveResourcesForTutorialOutfit()
		{
			Catalog catalog = ServiceLocator.Instance.Get<Catalog>();
			Wallet wallet = ServiceLocator.Instance.Get<Wallet>();
			List<Transaction> list = catalog.FindTransactions(new Tag[]
			{
				Tags.OutfitTag,
				Tags.TutorialTag
			});
			for (int i = 0; i < list.Count; i++)
			{
				// Each commodity cost of each matching transaction is added in full, so two
				// matching transactions each costing 50 of one currency add 100. Costs of other
				// kinds are skipped.
				IEnumerable<ICost> costs = list[i].GetCosts(wallet);
				foreach (ICost cost in costs)
				{
					CommodityCost commodityCost = cost as CommodityCost;
					if (commodityCost != null)
					{
						wallet.AddCommodityQuantity(commodityCost.CommodityType, commodityCost.Quantity.Quantity, null);
					}
				}
			}
		}
	}
}
