/*
 * Declares the same stack registration method as ILayerRequester, but under a separate interface.
 */
namespace Sticky.Utils.Flow
{
	public interface ILayerStackInteractor
	{
		void RegisterFlowLayerStack(FlowLayerStack flowLayerStack);
	}
}
