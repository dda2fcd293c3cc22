/*
 * Sent on the global events when the runner picks up a commodity during a run.
 */
using Pickups;
using Sticky.Utils;

namespace Store
{
	public class CommodityPickupEvent : IEvent
	{
		public readonly Pickup pickup;
		public readonly CommodityType type;

		public CommodityPickupEvent(Pickup pickup, CommodityType type)
		{
			this.pickup = pickup;
			this.type = type;
		}
	}
}
