/*
 * Builds a PELSARAUserService from the locator, giving it the PELSARA login service, GlobalEvents
 * and LocalDataManager.
 */
using Sticky.Utils.Services;
using Sticky.Utils.Services.Internal;
using Sticky.Utils.Data;

namespace Sticky.Utils.PELSARA
{
    public class PELSARAUserServiceFactory : IServiceFactory<PELSARAUserService>, IServiceFactory
    {

        public PELSARAUserService Construct
        (
            IServiceLocator serviceLocator
        )
        {
            PELSARALoginService loginService = serviceLocator.Get<PELSARALoginService>();
            GlobalEvents globalEvents = serviceLocator.Get<GlobalEvents>();
            LocalDataManager dataManager = serviceLocator.Get<LocalDataManager>();
            // Its user data is the "pelsaraUserData" packet from that same manager, fetched with
            // the flag set to true.
            return new PELSARAUserService(loginService, globalEvents, dataManager.GetDataPacket("pelsaraUserData", true), dataManager);
        }
    }
}
