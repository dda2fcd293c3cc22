/*
 * Something the player can buy or be given: an identifier, tags and a list of tiers. An instanced
 * transaction makes a commodity instance of the type with its identifier, and its benefits become
 * that instance's stats; otherwise the benefits go to the wallet. Which tier is current depends on
 * the inventory it is bought for (the wallet, or the instance being upgraded): it is the first tier
 * that inventory has not bought yet.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Store
{
	[Serializable]
	public class Transaction
	{
		[SerializeField] private string identifier;
		[SerializeField] private bool instanced;
		[SerializeField] private List<string> tags = new List<string>();
		[SerializeField] private List<Tier> tiers = new List<Tier>();

		private Transaction()
		{
		}

		public Transaction(string identifier, bool instanced = false)
		{
			this.identifier = identifier;
			this.instanced = instanced;
		}

		public string Identifier
		{
			get { return identifier; }
		}

		public bool IsInstanced
		{
			get { return instanced; }
		}

		public int TotalNumberOfTiers
		{
			get { return tiers.Count; }
		}

		public IEnumerable<Tier> Tiers
		{
			get { return tiers; }
		}

		public void AddTags(params Tag[] tags)
		{
			this.tags.AddRange(tags.Select(tag => tag.ToString()));
		}

		public bool HasTags(params Tag[] tags)
		{
			return tags.All(tag => this.tags.Contains(tag.ToString()));
		}

		public void AddTier(Tier tier)
		{
			tiers.Add(tier);
		}

		public int GetTierIndex(Inventory context)
		{
			return context.GetTiersBought(this);
		}

		public Tier GetCurrentBuyableTier(Inventory context)
		{
			int index = GetTierIndex(context);
			return index < tiers.Count ? tiers[index] : null;
		}

		public IEnumerable<ICost> GetCosts(Inventory context)
		{
			Tier tier = GetCurrentBuyableTier(context);
			return tier == null ? Enumerable.Empty<ICost>() : tier.GetCosts();
		}

		public bool IsIAP(Inventory context)
		{
			return GetCosts(context).Any(cost => cost is IAPCost);
		}

		public IEnumerable<CommodityQuantity> GetBenefits(Inventory context)
		{
			Tier tier = GetCurrentBuyableTier(context);
			return tier == null ? Enumerable.Empty<CommodityQuantity>() : tier.GetBenefits();
		}

		public IEnumerable<CommodityQuantity> GetBenefitsWithCommodityType(Inventory context, CommodityType type)
		{
			return GetBenefits(context).Where(benefit => benefit.Type == type);
		}

		// The stats of the tiers the inventory has bought, or of the first tier if it has bought none.
		public IEnumerable<CommodityQuantity> GetStats(Inventory context)
		{
			return SumOfTiers(Math.Max(GetTierIndex(context), 1));
		}

		// The stats the inventory will have once it buys the current tier.
		public IEnumerable<CommodityQuantity> GetUpcomingStats(Inventory context)
		{
			return SumOfTiers(GetTierIndex(context) + 1);
		}

		private IEnumerable<CommodityQuantity> SumOfTiers(int count)
		{
			return tiers.Take(count).SelectMany(tier => tier.GetBenefits())
				.GroupBy(benefit => benefit.Type)
				.Select(group => new CommodityQuantity(group.Key, group.Sum(benefit => benefit.Quantity)));
		}
	}
}
