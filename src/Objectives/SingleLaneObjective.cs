/*
 * A run distance objective whose distance resets to zero on every lane switch.
 */
using MazeRunner;
using Sticky.Utils;
using Sticky.Utils.Flow;
using Sticky.Utils.Services;

namespace Objectives
{
    public class SingleLaneObjective : RunDistanceObjective
    {
		private Timer timer;
		
		protected override void TrackObjective ()
		{
			base.TrackObjective();
			globalEvents.Subscribe<RunnerSwitchLaneEvent>(OnSwitchLane, true);
		}

		protected override void StopTracking ()
		{
			base.StopTracking();
			globalEvents.Unsubscribe<RunnerSwitchLaneEvent>(OnSwitchLane);
		}

		private void OnSwitchLane(RunnerSwitchLaneEvent evt)
		{
			CurrentValue = 0;
		}
    }
}
