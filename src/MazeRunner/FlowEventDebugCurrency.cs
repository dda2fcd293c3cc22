using Sticky.Utils.Flow;

namespace MazeRunner
{
	/// <summary>
	/// Flow event that triggers when the debug currency menu is desired.
	/// </summary>
	public class FlowEventDebugCurrency : FlowEvent
	{
		public FlowEventDebugCurrency()
		{

		}
	}
}
