/*
 * Amounts of commodities, and how many tiers of each transaction have been bought, kept in a data
 * container: the wallet's lives in the save data, a run's in memory. A run's inventory also holds
 * the instanced transactions picked up on the way, to be given at the next checkpoint. Every change
 * of an amount is announced with the old and new amounts and the tier that caused it (none for a
 * pickup or a gift).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sticky.Utils.Data;

namespace Store
{
	public class Inventory
	{
		private const string QUANTITIES = "quantities";
		private const string TIERS = "tiers";

		protected readonly IDataContainer data;
		internal readonly List<Transaction> instancedTransactions = new List<Transaction>();

		public event Action<Inventory, CommodityType, float, float, Tier> CommodityQuantityChangedEvent = delegate { };

		public Inventory(IDataContainer data)
		{
			this.data = data;
		}

		public CommodityQuantity GetCommodityQuantity(CommodityType type)
		{
			return new CommodityQuantity(type, Section(QUANTITIES).GetFloat(type.Identifier, 0f));
		}

		public void AddCommodityQuantity(CommodityQuantity quantity, Tier tier = null)
		{
			AddCommodityQuantity(quantity.Type, quantity.Quantity, tier);
		}

		public void AddCommodityQuantity(CommodityType type, float quantity, Tier tier)
		{
			ChangeQuantity(type, quantity, tier);
			OnChanged();
		}

		public void SetCommodityQuantity(CommodityQuantity quantity)
		{
			ChangeQuantity(quantity.Type, quantity.Quantity - GetCommodityQuantity(quantity.Type).Quantity, null);
			OnChanged();
		}

		public void AddInstancedTransaction(Transaction transaction)
		{
			instancedTransactions.Add(transaction);
		}

		public void Clear()
		{
			data.Clear();
			instancedTransactions.Clear();
		}

		internal List<CommodityQuantity> Quantities
		{
			get
			{
				IDataContainer quantities = Section(QUANTITIES);
				return quantities.GetKeys().Select(key => new CommodityQuantity(new CommodityType(key), quantities.GetFloat(key, 0f))).ToList();
			}
		}

		internal void ChangeQuantity(CommodityType type, float quantity, Tier tier)
		{
			float oldValue = GetCommodityQuantity(type).Quantity;
			Section(QUANTITIES).Set(type.Identifier, oldValue + quantity);
			CommodityQuantityChangedEvent(this, type, oldValue, oldValue + quantity, tier);
		}

		internal int GetTiersBought(Transaction transaction)
		{
			return Section(TIERS).GetInt(transaction.Identifier, 0);
		}

		internal void RecordTier(Transaction transaction, Tier tier)
		{
			if (!tier.IsRepeatable)
			{
				Section(TIERS).Set(transaction.Identifier, GetTiersBought(transaction) + 1);
			}
		}

		protected virtual void OnChanged()
		{
		}

		protected IDataContainer Section(string key)
		{
			IDataContainer section = data.GetDataContainer(key, null);
			if (section == null)
			{
				section = new DataContainer();
				data.Set(key, (DataContainer)section);
			}
			return section;
		}
	}
}
