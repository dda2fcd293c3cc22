/*
 * Builds a RewardHandler from the "AdReward" FlowCanvas resource handle and the Wallet taken from
 * the service locator at construction time.
 */
using Sticky.Utils;
using Sticky.Utils.Flow;
using Sticky.Utils.Services;
using Store;

namespace Ads
{
    public class RewardHandlerFactory : IServiceFactory<RewardHandler>
    {
        public RewardHandler Construct(IServiceLocator serviceLocator)
        {
            ResourceHandle<FlowCanvas> canvas = ResourceHandle.Load<FlowCanvas>("AdReward");
            Wallet wallet = serviceLocator.Get<Wallet>();
            return new RewardHandler(canvas, wallet);
        }
    }
}
