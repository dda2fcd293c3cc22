/*
 * Math.Lerp for a store quantity: the count between two quantities of one commodity, so displays
 * can count up from one to the other.
 */
using Store;
using UnityEngine;

namespace Sticky.Utils
{
	public static partial class Math
	{
		public static CommodityQuantity Lerp(CommodityQuantity a, CommodityQuantity b, float t)
		{
			return new CommodityQuantity(b.Type, Mathf.Lerp(a.Quantity, b.Quantity, t));
		}
	}
}
