/*
 * Builds a ReviveTransactionService from the locator's ConfigDataManager and TutorialStateService;
 * the service reads GameSettings.json when constructed and uses the tutorial state to choose its
 * base revive cost.
 */
using GalvaVik;
using Sticky.Utils.Config;
using Sticky.Utils.Services;

namespace MazeRunner
{
    /// <summary>
    /// Factory class for the ReviveTransactionService
    /// </summary>
    public class ReviveTransactionServiceFactory : IServiceFactory<ReviveTransactionService>
    {
        public ReviveTransactionService Construct( IServiceLocator serviceLocator )
        {
            ConfigDataManager settings = serviceLocator.Get<ConfigDataManager>();
            TutorialStateService tutorialStateService = serviceLocator.Get<TutorialStateService>();
            return new ReviveTransactionService( settings, tutorialStateService );
        }
    }
}
