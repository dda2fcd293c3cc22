/*
 * One level of a transaction: what it costs, what the buyer must hold, and what it gives. A
 * repeatable tier stays the current one after it is bought; any other is bought once, and the
 * next tier follows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Store
{
	[Serializable]
	public class Tier
	{
		[SerializeField] private bool repeatable;
		[SerializeField] private List<CommodityCost> costs = new List<CommodityCost>();
		[SerializeField] private List<IAPCost> iapCosts = new List<IAPCost>();
		[SerializeField] private List<CommodityRequirement> requirements = new List<CommodityRequirement>();
		[SerializeField] private List<CommodityQuantity> benefits = new List<CommodityQuantity>();

		public bool IsRepeatable
		{
			get { return repeatable; }
		}

		public void SetRepeatable(bool repeatable)
		{
			this.repeatable = repeatable;
		}

		public void AddCost(ICost cost)
		{
			if (cost is IAPCost)
			{
				iapCosts.Add((IAPCost)cost);
			}
			else
			{
				costs.Add((CommodityCost)cost);
			}
		}

		public IEnumerable<ICost> GetCosts()
		{
			return costs.Cast<ICost>().Concat(iapCosts);
		}

		public IEnumerable<CommodityRequirement> GetRequirements()
		{
			return requirements;
		}

		public void AddBenefit(CommodityQuantity benefit)
		{
			benefits.Add(benefit);
		}

		public void AddBenefit(IEnumerable<CommodityQuantity> benefits)
		{
			this.benefits.AddRange(benefits);
		}

		public IEnumerable<CommodityQuantity> GetBenefits()
		{
			return benefits;
		}
	}
}
