/*
 * Adds the distance from each DistanceRunEvent to CurrentValue and marks the objective completed
 * once Progress reaches 1.
 */
using Sticky.Utils;

namespace Objectives
{
	/// <summary>
	/// Keeps track of the total distance currently run
	/// </summary>
    public class RunDistanceObjective : Objective
    {
		protected override void TrackObjective ()
		{
			globalEvents.Subscribe<DistanceRunEvent>(OnDistance, true);
		}

		protected override void StopTracking ()
		{
			globalEvents.Unsubscribe<DistanceRunEvent>(OnDistance);
		}

		/// <summary>
		/// This method is virtual so subclasses can filter events before the distance is added.
		/// </summary>
		protected virtual void OnDistance(DistanceRunEvent evt)
		{
			CurrentValue += evt.distanceSinceLastUpdate;
			if (Progress >= 1)
			{
				Completed = true;
			}
		}
    }
}
