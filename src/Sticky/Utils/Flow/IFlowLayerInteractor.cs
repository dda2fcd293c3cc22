/*
 * Lets an object be handed the flow layer it works with.
 */
namespace Sticky.Utils.Flow
{
	public interface IFlowLayerInteractor
	{
		void RegisterFlowLayer(FlowLayer flowLayer);
	}
}
