using Sticky.Utils.Flow;

namespace MazeRunner
{
	/// <summary>
	/// Flow event that triggers when the debug runner menu is desired.
	/// </summary>
	public class FlowEventDebugRunner : FlowEvent
	{
		public FlowEventDebugRunner()
		{

		}
	}
}
