using Sticky.Utils.Flow;

namespace MazeRunner
{
	/// <summary>
	/// Flow event that triggers when the debug narrative cutscene menu is desired.
	/// </summary>
	public class FlowEventDebugNarrativeCutscene : FlowEvent
	{
		public FlowEventDebugNarrativeCutscene()
		{

		}
	}
}
