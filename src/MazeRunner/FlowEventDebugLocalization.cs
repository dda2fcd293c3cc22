using Sticky.Utils.Flow;

namespace MazeRunner
{
    /// <summary>
    /// Flow event that triggers when the debug localization menu is desired.
    /// </summary>
    public class FlowEventDebugLocalization : FlowEvent
    {
        public FlowEventDebugLocalization()
        {

        }
    }
}
