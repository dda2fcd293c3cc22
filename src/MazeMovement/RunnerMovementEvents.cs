/*
 * Events of the runner's movement: it jumped, it stumbled, it was put back on the track, and it
 * entered another segment of the maze (from null when it is first placed).
 */
using MazeRuntime;
using Sticky.Utils;

namespace MazeMovement
{
	public class RunnerJumpEvent : IEvent
	{
	}

	public class RunnerStumbledEvent : IEvent
	{
	}

	public class RunnerRepositionedEvent : IEvent
	{
	}

	public class RunnerEnteredSegmentEvent : IEvent
	{
		public readonly MazeView view;
		public readonly Segment from;
		public readonly Segment to;

		public RunnerEnteredSegmentEvent(MazeView view, Segment from, Segment to)
		{
			this.view = view;
			this.from = from;
			this.to = to;
		}
	}
}
