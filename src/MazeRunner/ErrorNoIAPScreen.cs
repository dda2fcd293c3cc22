/*
 * Declares an error screen type that adds nothing to ErrorScreen.
 */
namespace MazeRunner
{
	public class ErrorNoIAPScreen : ErrorScreen
	{
		public ErrorNoIAPScreen() {}
	}
}
