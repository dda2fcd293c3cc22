using Sticky.Utils.Flow;

namespace MazeRunner
{
	/// <summary>
	/// Flow event that skips way to playing a stage.
	/// </summary>
	public class FlowEventDebugPlayTest : FlowEvent
	{
		public FlowEventDebugPlayTest()
		{

		}
	}
}
