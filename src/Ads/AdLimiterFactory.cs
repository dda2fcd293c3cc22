/*
 * Builds a fresh AdLimiter for the service locator and needs no other services.
 */
using Sticky.Utils.Services;
using Sticky.Utils;

namespace Ads
{
    public class AdLimiterFactory : IServiceFactory<AdLimiter>
    {
        public AdLimiter Construct(IServiceLocator serviceLocator)
        {
            return new AdLimiter();
        }
    }
}
