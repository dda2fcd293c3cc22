/*
 * Carries the boost being ended; raised just before Deactivate runs.
 */
using Sticky.Utils;

namespace Boosts
{
	public class BoostEndedEvent : IEvent
	{
		public readonly IBoost Boost;

		public BoostEndedEvent(IBoost boost)
		{
			this.Boost = boost;
		}
	}
}
