/*
 * A given amount of one commodity type: a price, a reward, a stat, or what an inventory holds. Shipped
 * data writes it as {"type": identifier, "quantity": amount}.
 */
using System;

namespace Store
{
	[Serializable]
	public class CommodityQuantity : Commodity
	{
		private CommodityQuantity()
		{
		}

		public CommodityQuantity(CommodityType type, float quantity)
		{
			this.type = type.Identifier;
			this.quantity = quantity;
		}
	}
}
