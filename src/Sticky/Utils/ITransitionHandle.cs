/*
 * Tracks a single transition and raises events when it ends, is skipped or is allowed to switch.
 * Each event has a matching state flag, and the handle also reports whether it blocks
 * interactivity.
 */
using System;

namespace Sticky.Utils
{
	public interface ITransitionHandle
	{
		string Name { get; }
		event Action Ended;
		event Action Skipped;
		event Action AllowedToSwitch;

		bool IsEnded { get; }
		bool IsSkipped { get; }
		bool IsSwitchAllowed { get; }

		bool BlockInteractivity { get; }

		void AllowSwitch ();
		void Skip ();
	}
}
