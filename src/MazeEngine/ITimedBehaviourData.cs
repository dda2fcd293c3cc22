/*
 * Runtime data of an obstacle timed to the runner: how many seconds until the runner reaches it,
 * at its current speed and without sprinting, once known; ResetRuntimeData forgets them.
 */
namespace MazeEngine
{
	public interface ITimedBehaviourData
	{
		bool TimeDistanceAvailable { get; }
		float PlayerTimeDistance { get; set; }
		float PlayerTimeDistanceWithoutSprint { get; set; }

		void ResetRuntimeData();
	}
}
