/*
 * The last objective of a stage: reach the camp. While it is among the current objectives the level
 * ends in a camp, and the run won there completes it.
 */
using MazeRunner;

namespace Objectives
{
	public class ReachCampObjective : Objective
	{
		protected override void TrackObjective()
		{
			globalEvents.Subscribe<RunnerEndEvent>(OnRunnerEnd, true);
		}

		protected override void StopTracking()
		{
			globalEvents.Unsubscribe<RunnerEndEvent>(OnRunnerEnd);
		}

		private void OnRunnerEnd(RunnerEndEvent evt)
		{
			if (evt.result == RunnerEndEvent.Result.WIN)
			{
				CurrentValue = TotalValue;
				Completed = true;
			}
		}
	}
}
