/*
 * Holds maze tuning values; segmentDepth returns the low-end depth, 5, used as build depth.
 */
using Sticky.Utils;
public class MazeConfiguration
{
	private SecureInt highEndDepth = new SecureInt(7);

	private SecureInt lowEndDepth = new SecureInt(5);

	public SecureInt obstacleDepth = new SecureInt(3);

	public SecureFloat cullAngle = new SecureFloat(300f);

	public SecureInt segmentDepth
	{
		get
		{
			return lowEndDepth;
		}
	}
}
