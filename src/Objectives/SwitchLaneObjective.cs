/*
 * Increments the value for each RunnerSwitchLaneEvent and completes once Progress reaches 1.
 */
using MazeRunner;
using Sticky.Utils;

namespace Objectives
{
    public class SwitchLaneObjective : Objective
    {
		protected override void TrackObjective ()
		{
			globalEvents.Subscribe<RunnerSwitchLaneEvent>(OnSwitchLane, true);
		}

		protected override void StopTracking ()
		{
			globalEvents.Unsubscribe<RunnerSwitchLaneEvent>(OnSwitchLane);
		}

		private void OnSwitchLane(RunnerSwitchLaneEvent evt)
		{
			CurrentValue++;
			if (Progress >= 1)
			{
				Completed = true;
			}
		}
    }
}
