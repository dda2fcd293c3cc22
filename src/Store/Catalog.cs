/*
 * Everything the store sells or the game hands out, shipped as data (Resources "Catalog"): the
 * commodity types with their tags, and the transactions. Transactions are found by tags (a match
 * carries all of them), by identifier, or by tags and a benefit one of their tiers gives.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sticky.Utils.Services;
using UnityEngine;

namespace Store
{
	public class Catalog : ScriptableObject, IService
	{
		[SerializeField] private List<CommodityType> commodityTypes = new List<CommodityType>();
		[SerializeField] private List<Transaction> transactions = new List<Transaction>();

		internal IEnumerable<CommodityType> CommodityTypes
		{
			get { return commodityTypes; }
		}

		public Transaction FindTransaction(params Tag[] tags)
		{
			return transactions.FirstOrDefault(transaction => transaction.HasTags(tags));
		}

		public List<Transaction> FindTransactions(params Tag[] tags)
		{
			return transactions.Where(transaction => transaction.HasTags(tags)).ToList();
		}

		public Transaction FindTransactionByIdentfier(string identifier)
		{
			return transactions.FirstOrDefault(transaction => transaction.Identifier == identifier);
		}

		public Transaction FindTransactionWithTagsAndBenefits(Tag[] tags, CommodityQuantity[] benefits)
		{
			return transactions.FirstOrDefault(transaction => transaction.HasTags(tags)
				&& benefits.All(wanted => transaction.Tiers.Any(tier => tier.GetBenefits().Any(benefit => benefit.Type == wanted.Type && benefit.Quantity >= wanted.Quantity))));
		}
	}

	public class CatalogServiceFactory : IServiceFactory<Catalog>
	{
		public Catalog Construct(IServiceLocator serviceLocator)
		{
			Catalog catalog = Resources.Load<Catalog>("Catalog");
			if (catalog == null)
			{
				throw new Exception("[CatalogServiceFactory] No 'Catalog' found in resources");
			}
			return catalog;
		}
	}
}
