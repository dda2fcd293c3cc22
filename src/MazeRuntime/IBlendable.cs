/*
 * A value that can be zeroed, take a weighted contribution from another blendable, be applied to a
 * realizable for a layer, and be cleaned up from it.
 */
namespace MazeRuntime
{
	public interface IBlendable 
	{
		void Zero();
		void Contribute (IBlendable blendable, float weight);
		void ApplyToRealizable (ILayerBlendable layerBlendable, IRealize realizable, float weight);
		void Cleanup (ILayerBlendable layerBlendable, IRealize realizable);
	}
}
