using Sticky.Utils.Flow;

namespace MazeRunner
{
	/// <summary>
	/// Flow event that triggers when the debug daily events menu is desired.
	/// </summary>
	public class FlowEventDebugDailyEvents : FlowEvent
	{
		public FlowEventDebugDailyEvents()
		{

		}
	}
}
