/*
 * A cost paid from the wallet in a commodity (currency or parts).
 */
using System;
using UnityEngine;

namespace Store
{
	[Serializable]
	public class CommodityCost : ICost
	{
		[SerializeField] private CommodityQuantity quantity;

		private CommodityCost()
		{
		}

		public CommodityCost(CommodityQuantity quantity)
		{
			this.quantity = quantity;
		}

		public CommodityCost(CommodityType type, float quantity) : this(new CommodityQuantity(type, quantity))
		{
		}

		public CommodityQuantity Quantity
		{
			get { return quantity; }
		}

		public CommodityType CommodityType
		{
			get { return quantity.Type; }
		}
	}
}
