/*
 * A layer that exposes its blendable and the weight it actually carries.
 */
namespace MazeRuntime
{
	public interface ILayerBlendable
	{
		float ActualWeight { get; }
		IBlendable Blendable { get; }
	}
}
