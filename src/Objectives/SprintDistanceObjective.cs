/*
 * Counts pickups of a configured commodity made while SprintAbility reports itself active,
 * completing once Progress reaches 1. The commodity is read from custom save data and defaults to
 * SoftCurrency.
 */
using Sticky.Utils;
using Sticky.Utils.Services;
using Store;
using MazeRunner;

namespace Objectives
{
	public class SprintDistanceObjective : Objective
	{
		private PartyService partyService;
		private CommodityType characterID;
		private SprintAbility sprintAbility;
		
		private CommodityType commodityID;
		
		protected override void TrackObjective ()
		{
			var serviceLocator = ServiceLocator.Instance;

			// SprintAbility is resolved here, before the pickup subscription, because OnCollect
			// reads it.
			sprintAbility = serviceLocator.Get<SprintAbility>();

			var identifier = SaveData.Custom.GetString("commodity", Commodities.SoftCurrency.Identifier);
			commodityID = new CommodityType(identifier);

			globalEvents.Subscribe<CommodityPickupEvent>(OnCollect, true);
		}
		
		protected override void StopTracking ()
		{
			globalEvents.Unsubscribe<CommodityPickupEvent>(OnCollect);
		}

        private void OnCollect(CommodityPickupEvent evt)
        {
            // A pickup made while sprint is inactive, or of any other commodity, changes nothing.
            if (sprintAbility.AbilityActive && commodityID == evt.type)
            {
                CurrentValue++;
                if (Progress >= 1)
                {
                    Completed = true;
                }
            }
        }
    }
}
