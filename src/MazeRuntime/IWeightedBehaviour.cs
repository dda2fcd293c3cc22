/*
 * A behaviour whose effect is set through a float weight.
 */
namespace MazeRuntime
{
	public interface IWeightedBehaviour 
	{
		void SetWeight (float weight);
	}
}
