/*
 * Counts the net change in each commodity quantity that the inventory reports between Start and
 * Stop. When excludeBoughtItems is set, changes that arrive with a tier having any costs are
 * ignored. Start replaces the counters, so each run counts from zero.
 */
using System.Collections.Generic;
using System.Linq;
using Sticky.Utils.Services;
using Store;
using UnityEngine;

namespace MazeRunner
{
	public class CommodityTrackerService : BasicRunnableService
	{
		private bool excludeBoughtItems;
		private Inventory inventory;
		private Dictionary<CommodityType, int> counters = new Dictionary<CommodityType, int>();

		public CommodityTrackerService(Inventory inventory, bool excludeBoughtItems = true)
		{
			this.inventory = inventory;
			this.excludeBoughtItems = excludeBoughtItems;
		}

		public override void Start()
		{
			base.Start();

			this.counters = new Dictionary<CommodityType, int>();
			this.inventory.CommodityQuantityChangedEvent += OnCommodityChanged;
		}

		public override void Stop()
		{
			base.Stop();

			this.inventory.CommodityQuantityChangedEvent -= OnCommodityChanged;
		}

		public int GetCount(CommodityType type)
		{
			this.Ensure(type);
			// A type not seen before is added with zero, so the result is 0 instead of a missing
			// key.
			return this.counters[type];
		}

		public int GetCount(Tag tag)
		{
			var counter = 0;
			foreach (var type in Commodities.GetCommodityTypesByTag(tag))
			{
				counter += GetCount(type);
			}

			return counter;
		}

		private void Ensure(CommodityType type)
		{
			if (!this.counters.ContainsKey(type))
			{
				this.counters.Add(type, 0);
			}
		}

		private void OnCommodityChanged(Inventory instance, CommodityType type, float oldValue, float newValue, Tier tier)
		{
			if (this.excludeBoughtItems && tier != null && tier.GetCosts().Any())
			{
				return;
			}

			this.Ensure(type);
			// The difference is rounded after subtracting: going from 2.0 to 4.6 adds 3, and a
			// drop from 5 to 3 subtracts 2.
			this.counters[type] += Mathf.RoundToInt(newValue - oldValue);
		}
	}
}
