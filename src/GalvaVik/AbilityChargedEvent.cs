/*
 * Event carrying the chargeable boost whose charge has just reached full.
 */
using Boosts;
using Sticky.Utils;

namespace GalvaVik
{
	public class AbilityChargedEvent : IEvent
	{
		public readonly ChargableOutfitAbilityBoost Boost;

		public AbilityChargedEvent(ChargableOutfitAbilityBoost boost)
		{
			Boost = boost;
		}
	}
}
