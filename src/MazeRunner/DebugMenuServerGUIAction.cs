/*
 * Class with only an empty constructor; it holds no state and draws nothing.
 */
namespace MazeRunner
{
	public class DebugMenuServerGUIAction
	{
		public DebugMenuServerGUIAction()
		{
		}
	}
}
