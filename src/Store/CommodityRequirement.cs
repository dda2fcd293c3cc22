/*
 * A requirement to hold at least an amount of a commodity, such as the unlock a stage grants.
 */
using System;
using UnityEngine;

namespace Store
{
	[Serializable]
	public class CommodityRequirement : IRequirement
	{
		[SerializeField] private CommodityQuantity quantity;

		public CommodityQuantity Quantity
		{
			get { return quantity; }
		}
	}
}
