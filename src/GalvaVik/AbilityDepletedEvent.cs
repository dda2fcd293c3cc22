/*
 * Event carrying the chargeable boost whose active check has just ended.
 */
using Boosts;
using Sticky.Utils;

namespace GalvaVik
{
	public class AbilityDepletedEvent : IEvent
	{
		public readonly ChargableOutfitAbilityBoost Boost;

		public AbilityDepletedEvent(ChargableOutfitAbilityBoost boost)
		{
			Boost = boost;
		}
	}
}
