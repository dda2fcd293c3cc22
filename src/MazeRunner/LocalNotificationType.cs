/*
 * Kinds of local notification: none, or one for a short or a long stretch of inactivity.
 */
namespace MazeRunner
{
	public enum LocalNotificationType
	{
		None,
		ShortInactivity,
		LongInactivity,
	}
}
