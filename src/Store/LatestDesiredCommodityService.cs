/*
 * Remembers the commodity the player last set out to get, so the currency store opens on the tab
 * that sells it. Until one is set it names no commodity.
 */
using Sticky.Utils.Services;

namespace Store
{
	public class LatestDesiredCommodityService : IService
	{
		public LatestDesiredCommodityService()
		{
			DesiredCommodityQuantity = new CommodityQuantity(new CommodityType(), 0f);
		}

		public CommodityQuantity DesiredCommodityQuantity { get; private set; }

		public void SetDesiredCommodityQuantity(CommodityQuantity quantity)
		{
			DesiredCommodityQuantity = quantity;
		}
	}
}
