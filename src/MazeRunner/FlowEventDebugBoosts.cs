using Sticky.Utils.Flow;

namespace MazeRunner
{
	/// <summary>
	/// Flow event that triggers when the debug boosts menu is desired.
	/// </summary>
	public class FlowEventDebugBoosts : FlowEvent
	{
		public FlowEventDebugBoosts()
		{

		}
	}
}
