using Sticky.Utils.Flow;

namespace MazeRunner
{
	/// <summary>
	/// Flow event that triggers when the debug server menu is desired.
	/// </summary>
	public class FlowEventDebugServer : FlowEvent
	{
		public FlowEventDebugServer()
		{

		}
	}
}
