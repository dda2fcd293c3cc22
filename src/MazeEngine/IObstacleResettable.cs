/*
 * An obstacle that can be put back to its starting state.
 */
namespace MazeEngine {

public interface IObstacleResettable
{
	void Reset ();
}

}
