/*
 * Raised when a runner starts its run, so objectives that time a single runner start counting.
 */
using Sticky.Utils;

namespace Objectives
{
	public class RunnerBeginEvent : IEvent
	{
	}
}
