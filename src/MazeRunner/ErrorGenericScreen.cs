/*
 * Declares a generic error screen that adds nothing to ErrorScreen.
 */
namespace MazeRunner
{
	public class ErrorGenericScreen : ErrorScreen
	{
		public ErrorGenericScreen() {}
	}
}
