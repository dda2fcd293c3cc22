using Sticky.Utils.Flow;

namespace MazeRunner
{
	/// <summary>
	/// Flow event that triggers when the debug stage testing menu is desired.
	/// </summary>
	public class FlowEventDebugStageTest : FlowEvent
	{
		public FlowEventDebugStageTest()
		{

		}
	}
}
