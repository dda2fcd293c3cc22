using Sticky.Utils.Flow;

namespace MazeRunner
{
	/// <summary>
	/// Flow event that triggers when the debug hazard testing menu is desired.
	/// </summary>
	public class FlowEventDebugHazardTest : FlowEvent
	{
		public FlowEventDebugHazardTest()
		{

		}
	}
}
