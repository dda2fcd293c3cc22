/*
 * An amount of one commodity type. It reads as its amount wherever a number is wanted, so amounts
 * compare with each other and with numbers.
 */
using System;
using UnityEngine;

namespace Store
{
	[Serializable]
	public class Commodity
	{
		[SerializeField] protected string type;
		[SerializeField] protected float quantity;

		public CommodityType Type
		{
			get { return new CommodityType(type); }
		}

		public float Quantity
		{
			get { return quantity; }
		}

		public static implicit operator float(Commodity commodity)
		{
			return commodity.quantity;
		}

		public override string ToString()
		{
			return quantity + " " + type;
		}
	}
}
