/*
 * Builds the PELSARA score server over the PELSARA user service, which gives the signed-in player.
 */
using Sticky.Utils.Services;

namespace Sticky.Utils.PELSARA
{
    public class PELSARAScoreServerFactory : IServiceFactory<PELSARAScoreServer>
    {
        public PELSARAScoreServer Construct(IServiceLocator serviceLocator)
        {
            return new PELSARAScoreServer(serviceLocator.Get<PELSARAUserService>());
        }
    }
}
