/*
 * One owned commodity with an identity of its own (a runner, an outfit, a colour), kept in the
 * wallet's save data under its instance identifier. Its amounts are its stats. It stores its type and
 * the custom data the game keeps on it (the outfit a runner wears, an outfit's colour); its
 * transaction is the catalogue's one named like its type.
 */
using System.Collections.Generic;
using System.Linq;
using Sticky.Utils.Data;

namespace Store
{
	public class CommodityInstance : Inventory
	{
		internal const string TYPE = "type";
		private const string CUSTOM = "custom";

		private readonly Catalog catalog;

		public CommodityInstance(string instanceIdentifier, IDataContainer data, Catalog catalog) : base(data)
		{
			InstanceIdentifier = instanceIdentifier;
			this.catalog = catalog;
		}

		public string InstanceIdentifier { get; private set; }

		public CommodityType CommodityType
		{
			get { return new CommodityType(data.GetString(TYPE, null)); }
		}

		public Transaction AssociatedTransaction
		{
			get { return catalog.FindTransactionByIdentfier(CommodityType.Identifier); }
		}

		public IDataContainer CustomData
		{
			get { return Section(CUSTOM); }
		}

		public CommodityQuantity GetStat(CommodityType stat)
		{
			return GetCommodityQuantity(stat);
		}

		public IEnumerable<CommodityQuantity> GetStats(Tag tag)
		{
			return Quantities.Where(stat => stat.Type.HasTag(tag));
		}
	}
}
