/*
 * Lets an object be handed the flow layer stack it works with.
 */
namespace Sticky.Utils.Flow
{
	public interface ILayerRequester
	{
		void RegisterFlowLayerStack(FlowLayerStack flowLayerStack);
	}
}
