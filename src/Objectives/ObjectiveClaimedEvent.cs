/*
 * Raised when the reward of an objective is claimed.
 */
using Sticky.Utils;

namespace Objectives
{
	public class ObjectiveClaimedEvent : IEvent
	{
		public ObjectiveClaimedEvent(Objective objective)
		{
			Objective = objective;
		}

		public Objective Objective { get; private set; }
	}
}
