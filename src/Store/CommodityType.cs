/*
 * One kind of commodity (a currency, a part, a runner, an outfit, a stat, an unlock...), named by its
 * identifier; two types with the same identifier are equal. A type knows its tags: the ones it was
 * made with, else the ones the catalogue gives its identifier.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Store
{
	[Serializable]
	public struct CommodityType
	{
		[SerializeField] private string identifier;
		[SerializeField] private List<string> tags;

		public CommodityType(string identifier) : this(identifier, null)
		{
		}

		public CommodityType(string identifier, Tag[] tags)
		{
			this.identifier = identifier;
			this.tags = tags == null ? null : new List<string>(Array.ConvertAll(tags, tag => tag.ToString()));
		}

		public string Identifier
		{
			get { return identifier; }
		}

		public bool HasTag(Tag tag)
		{
			bool found;
			List<string> own = tags ?? Commodities.GetCommodityTypeByName(identifier, out found).tags;
			return own != null && own.Contains(tag.ToString());
		}

		public override bool Equals(object obj)
		{
			return obj is CommodityType && ((CommodityType)obj).identifier == identifier;
		}

		public override int GetHashCode()
		{
			return identifier == null ? 0 : identifier.GetHashCode();
		}

		public static bool operator ==(CommodityType a, CommodityType b)
		{
			return a.identifier == b.identifier;
		}

		public static bool operator !=(CommodityType a, CommodityType b)
		{
			return a.identifier != b.identifier;
		}

		public override string ToString()
		{
			return identifier;
		}
	}
}
