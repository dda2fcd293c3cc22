/*
 * The swipe that takes a side path off a segment at a corner.
 */
namespace MazeRuntime
{
	public enum CornerInputDirection
	{
		Left,
		Right
	}
}
