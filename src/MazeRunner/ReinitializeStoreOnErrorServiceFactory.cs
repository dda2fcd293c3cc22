/*
 * Builds the store reinitialization service from the IAP wrapper and global events fetched from
 * the service locator, so the service subscribes as soon as it is built.
 */
using Sticky.Utils;
using Sticky.Utils.Services;
using UnityEngine;

namespace MazeRunner
{
public class ReinitializeStoreOnErrorServiceFactory : IServiceFactory<ReinitializeStoreOnErrorService>
{
    public ReinitializeStoreOnErrorService Construct(IServiceLocator serviceLocator)
    {
        var iapWrapper = serviceLocator.Get<Store.IAP.IapWrapper>();
        var globalEvents = serviceLocator.Get<GlobalEvents>();
        return new ReinitializeStoreOnErrorService(iapWrapper, globalEvents);
    }
}
}
