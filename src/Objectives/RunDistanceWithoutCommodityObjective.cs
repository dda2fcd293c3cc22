/*
 * Counts run distance but resets it to zero whenever the configured commodity is picked up. The
 * commodity is read from custom save data and defaults to UncommonPart1.
 */
using Store;

namespace Objectives
{
	public class RunDistanceWithoutCommodityObjective : RunDistanceObjective
	{
		private CommodityType commodityID;
		protected override void TrackObjective ()
		{
			base.TrackObjective();
			var identifier = SaveData.Custom.GetString("commodity", Commodities.UncommonPart1.Identifier);
			commodityID = new CommodityType(identifier);
			
			globalEvents.Subscribe<CommodityPickupEvent>(OnCollect, true);
		}
		
		protected override void StopTracking ()
		{
			// The base call removes the distance subscription.
			base.StopTracking();
			globalEvents.Unsubscribe<CommodityPickupEvent>(OnCollect);
		}

		private void OnCollect(CommodityPickupEvent evt)
		{
			if (commodityID == evt.type)
			{
				CurrentValue = 0;
			}
		}
	}
}
