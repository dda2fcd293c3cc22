/*
 * Builds a CommodityTrackerService for the service locator by fetching the shared Wallet and
 * passing it in together with the flag true.
 */
using Sticky.Utils.Services;
using Store;

namespace MazeRunner
{
    /// <summary>
    /// Factory class for the CommodityTrackerService
    /// </summary>
    public class CommodityTrackerServiceFactory : IServiceFactory<CommodityTrackerService>
    {
        public CommodityTrackerService Construct( IServiceLocator serviceLocator )
        {
            Wallet wallet = serviceLocator.Get<Wallet>();

            return new CommodityTrackerService( wallet, true );
        }
    }
}
