/*
 * Builds a PELSARALoginService from the service locator by pairing Configuration.ApiAppId with the
 * GlobalEvents instance and the Facebook login service.
 */
using Sticky.Utils.Services;
using Sticky.Utils.Services.Internal;
namespace Sticky.Utils.PELSARA
{
    public class PELSARALoginServiceFactory : IServiceFactory<PELSARALoginService>, IServiceFactory
    {
        public PELSARALoginService Construct
        (
            IServiceLocator serviceLocator
        )
        {
            GlobalEvents globalEvents = serviceLocator.Get<GlobalEvents> ();

            // The Facebook service is held only through the ILoginService interface before being
            // handed to the PELSARA service.
            Sticky.Utils.Users.ILoginService facebookLoginService = serviceLocator.Get<Sticky.Utils.Facebook.FacebookLoginService>();

            return new PELSARALoginService (Configuration.ApiAppId, facebookLoginService, globalEvents);
        }
    }
}
