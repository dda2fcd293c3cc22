/*
 * Declares an error screen type that adds nothing to ErrorScreen.
 */
namespace MazeRunner
{
	public class ErrorNoInternetScreen : ErrorScreen
	{
		public ErrorNoInternetScreen() {}
	}
}
