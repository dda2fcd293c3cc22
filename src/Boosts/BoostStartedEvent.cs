/*
 * Carries a boost that has started, in a read-only field.
 */
using Sticky.Utils;

namespace Boosts
{
	public class BoostStartedEvent : IEvent
	{
		public readonly IBoost Boost;

		public BoostStartedEvent(IBoost boost)
		{
			this.Boost = boost;
		}
	}
}
