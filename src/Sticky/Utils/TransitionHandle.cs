/*
 * The handle of one running transition. The routine behind it may allow the switch early; the
 * switch is allowed at the latest when the transition ends. A handler added to an event that has
 * already been raised runs at once, so callers may subscribe after a transition that finished
 * within the frame it started.
 */
using System;

namespace Sticky.Utils
{
	public class TransitionHandle : ITransitionHandle
	{
		private Action ended;
		private Action skipped;
		private Action allowedToSwitch;

		public TransitionHandle(string name)
		{
			Name = name;
		}

		public string Name { get; private set; }

		public event Action Ended
		{
			add { if (IsEnded) value(); else ended += value; }
			remove { ended -= value; }
		}

		public event Action Skipped
		{
			add { if (IsSkipped) value(); else skipped += value; }
			remove { skipped -= value; }
		}

		public event Action AllowedToSwitch
		{
			add { if (IsSwitchAllowed) value(); else allowedToSwitch += value; }
			remove { allowedToSwitch -= value; }
		}

		public bool IsEnded { get; private set; }
		public bool IsSkipped { get; private set; }
		public bool IsSwitchAllowed { get; private set; }

		// Input stays blocked until the transition has ended.
		public bool BlockInteractivity { get { return !IsEnded; } }

		public void AllowSwitch()
		{
			if (IsSwitchAllowed)
				return;
			IsSwitchAllowed = true;
			if (allowedToSwitch != null)
				allowedToSwitch();
		}

		public void Skip()
		{
			if (IsSkipped)
				return;
			IsSkipped = true;
			if (skipped != null)
				skipped();
		}

		public void End()
		{
			AllowSwitch();
			if (IsEnded)
				return;
			IsEnded = true;
			if (ended != null)
				ended();
		}
	}
}
