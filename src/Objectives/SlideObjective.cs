/*
 * Increments the value for each RunnerSlideEvent and completes once Progress reaches 1.
 */
using MazeRunner;
using Sticky.Utils;
using Sticky.Utils.Flow;
using Sticky.Utils.Services;

namespace Objectives
{
	public class SlideObjective : Objective
	{
		protected override void TrackObjective ()
		{
			globalEvents.Subscribe<RunnerSlideEvent>(OnSwitchLane, true);
		}

		protected override void StopTracking ()
		{
			globalEvents.Unsubscribe<RunnerSlideEvent>(OnSwitchLane);
		}

		private void OnSwitchLane(RunnerSlideEvent evt)
		{
			CurrentValue++;
			if (Progress >= 1)
			{
				Completed = true;
			}
		}
	}
}
