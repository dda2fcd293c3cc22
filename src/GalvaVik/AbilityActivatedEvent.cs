/*
 * Event raised with the double-tap ability boost that has just been started.
 */
using Boosts;
using Sticky.Utils;

namespace GalvaVik
{
	public class AbilityActivatedEvent : IEvent
	{
		public readonly ActivatedOutfitAbilityBoost Boost;

		public AbilityActivatedEvent(ActivatedOutfitAbilityBoost boost)
		{
			Boost = boost;
		}
	}
}
